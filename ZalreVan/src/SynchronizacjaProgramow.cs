/*
 * Keeps the central database's records of the WAPRO programs installed on this machine, and of the
 * update sets applied to them, in step with what is actually installed. It also answers whether a
 * program's database or files still need updating. obsluga_uslugi is the service cycle: under a
 * non-blocking lock it connects, runs telemetry, reconciles installed programs (synchronizuj),
 * reconciles update sets (uaktualnij_programy), downloads configuration and updates, and then
 * reconciles the sets again. Both reconciliations work inside transactions on the shared
 * Polaczenie.uwork and retry on failure through the shared static counter licznik. The
 * sprawdz_baze overloads query a program database's WAPRODBSTATE and aktywnosc_wfs tables to tell
 * whether the script files of pending sets were applied, and sprawdz_poprawnosc_programu compares
 * DLL and EXE files on disk with their expected versions and sizes.
 */
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Linq;
using AlmeVik;
using AlmeVik.RALSAVEL_UPDATE;
using PELSANIA.RALSAVEL;
using PELSANIA.RALSAVEL.RD.Base;
using PELSANIA.RALSAVEL.RD;
using System.Management;
using WaproUpdateKomunikacja.Telemetria;

namespace ZalreVan
{
    /// <summary>
    /// Holds only static members, so the lock, the retry counter and the connection state are
    /// shared by every caller in the process.
    /// </summary>
    public static class SynchronizacjaProgramow
    {
        /// <summary>
        /// Guards obsluga_uslugi; it is taken with Monitor.TryEnter, so an overlapping cycle is
        /// skipped rather than queued.
        /// </summary>
        public static readonly object m_oPadlock = new object();
        #region Funkcje odnoszące się do synchronizacji systemów wapro i plików instalacyjnych
        /// <summary>
        /// Attempt counter for the retry loops of synchronizuj_wewn and uaktualnij_programy_wewn.
        /// Each public wrapper resets it to 0 and each attempt adds 1. A failure seen while it is
        /// above 5 is logged instead of retried, which gives at most six attempts.
        /// </summary>
        static int licznik = 0;

        /// <summary>
        /// Entry point for reconciling installed programs; it resets the shared attempt counter so
        /// this call gets its own six attempts.
        /// </summary>
        public static void synchronizuj()
        {
            licznik = 0;
            synchronizuj_wewn();
        }

        /// <summary>
        /// One attempt at reconciling this machine's RALSAVEL_PROGRAMY_ZAINSTALOWANE rows with the
        /// WAPRO products detected as installed. Every existing row is first marked for removal,
        /// the mark is cleared on each row matched to a detected product instance, and rows still
        /// marked are deactivated. On any exception the attempt rolls back, waits two seconds and
        /// calls itself again until licznik passes 5.
        /// </summary>
        private static void synchronizuj_wewn()
        {
            try
            {
                // Cleared before anything else so that license state is rebuilt from this run's
                // data.
                ListaLicencji.Licencje.Clear();

                licznik++;
                Konfiguracja.pobierz(false);       
                // Every later change in this attempt runs inside this transaction on the shared
                // unit of work, and the catch below rolls it back.
                Polaczenie.uwork.BeginTransaction();
                XPCollection<RALSAVEL_PROGRAMY> programy = new XPCollection<RALSAVEL_PROGRAMY>(Polaczenie.uwork);
                programy.Reload();
                programy.Load();

                // With an empty program catalog no product can be matched, so the transaction is
                // dropped and nothing changes.
                if (programy.Count == 0)
                {
                    Polaczenie.uwork.RollbackTransaction();
                    return;
                }

                XPCollection<RALSAVEL_STANOWISKA> stanowiska = new XPCollection<RALSAVEL_STANOWISKA>(Polaczenie.uwork);
                stanowiska.Reload();
                stanowiska.Load();
                // Machine names are compared in upper case on both sides, so stored station names
                // match regardless of case.
                RALSAVEL_STANOWISKA stanowisko = stanowiska.ToList().Find(en => en.STANOWISKO.ToUpper() == Environment.MachineName.ToUpper());

                // A new or changed station row is committed at once, before the rest of the
                // reconciliation runs.
                if (stanowisko == null)
                {
                    stanowisko = new RALSAVEL_STANOWISKA(Polaczenie.uwork);
                    stanowisko.STANOWISKO = Environment.MachineName.ToUpper();
                    stanowisko.WERSJA_SYSTEMU = Polaczenie.GetWindowsVersionLog();
                    stanowisko.Save();
                    stanowisko.Session.CommitTransaction();
                }
                else if (stanowisko.WERSJA_SYSTEMU != Polaczenie.GetWindowsVersionLog())
                {
                    stanowisko.WERSJA_SYSTEMU = Polaczenie.GetWindowsVersionLog();
                    stanowisko.Save();
                    stanowisko.Session.CommitTransaction();
                }

                XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE> programy_zainstalowane = new XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>(Polaczenie.uwork);
                // The upper-cased machine name is concatenated into the criteria, and INSTALACJA
                // is upper-cased in the query so the two sides match.
                programy_zainstalowane.CriteriaString = "upper(INSTALACJA) = '" + Environment.MachineName.ToUpper() + "'";
                programy_zainstalowane.Reload();
                programy_zainstalowane.Load();

                // Mark phase: every row of this machine starts as a removal candidate. Rows
                // matched below are unmarked, and the rest are deactivated after the loop.
                programy_zainstalowane.ToList().ForEach(en => en.USUN = true);

                // The WAPRO database list is reloaded only after a fresh login; the license checks
                // below read it.
                if (Polaczenie.nowe_logowanie)
                    ListaBazWapro.przeladuj();

                WAPROProduct.RescanInstalled();

                WAPROProduct.Installed.ToList().ForEach(prd =>
                {
                    // Instances that lack an install location or a display version are ignored,
                    // because KATALOG and WERSJA are taken from them.
                    List<InstanceOfInstalledProduct> instancje = prd.Instances.ToList().FindAll(en => !String.IsNullOrEmpty(en.InstallLocation) && !String.IsNullOrEmpty(en.DisplayVersion));
                    foreach (InstanceOfInstalledProduct inst in instancje)
                    {
                        // GPS products are never recorded.
                        if (prd.Id != PELSANIA.RALSAVEL.ProductCodeId.GPS)
                        {
                            bool zapisz = false;
                            bool nowa_licencja = Polaczenie.nowe_logowanie;

                            // Rows are matched by program code only, so several instances of one
                            // product share a row, and the last instance processed leaves its
                            // KATALOG.
                            RALSAVEL_PROGRAMY_ZAINSTALOWANE prs = programy_zainstalowane.ToList().Find(en => en.PRG_KOD.PRG_KOD == (int)prd.Id);
                            if (prs == null)
                            {
                                // Products absent from the RALSAVEL_PROGRAMY catalog are skipped
                                // and get no row.
                                if (programy.ToList().Find(en => en.PRG_KOD == (int)prd.Id) == null)
                                    continue;

                                prs = new RALSAVEL_PROGRAMY_ZAINSTALOWANE(Polaczenie.uwork);
                                prs.INSTALACJA = Environment.MachineName.ToUpper();
                                prs.PRG_KOD = programy.ToList().Find(en => en.PRG_KOD == (int)prd.Id);
                                // A new row forces the license check below. It also clears both
                                // install dates, so obsluga_uslugi queries the web service for
                                // updates in this cycle.
                                nowa_licencja = true;
                                Konfiguracja.rekord.DATA_INSTALACJI_NEXT = DateTime.MinValue;
                                Konfiguracja.rekord.DATA_INSTALACJI_PREV = DateTime.MinValue;
                                zapisz = true;
                            }

                            // Every product except KSR_GESTOR takes the installed version.
                            // KSR_GESTOR takes it only while no version is stored yet; otherwise
                            // it goes to the upgrade-only branch below.
                            if (String.IsNullOrEmpty(prs.WERSJA) || prd.Id != PELSANIA.RALSAVEL.ProductCodeId.KSR_GESTOR)
                            {
                                if (!String.IsNullOrEmpty(prs.WERSJA))
                                {
                                    // Versions are compared as integers with the dots removed:
                                    // "2.5.1" becomes 251 and "2.6.0" becomes 260, so these two
                                    // differ. A version containing anything besides digits and
                                    // dots makes int.Parse throw, which sends the attempt to the
                                    // retry handler.
                                    if (int.Parse(inst.DisplayVersion.Replace(".", String.Empty)) != int.Parse(prs.WERSJA.Replace(".", String.Empty)))
                                    {
                                        Konfiguracja.rekord.DATA_INSTALACJI_NEXT = DateTime.MinValue;
                                        Konfiguracja.rekord.DATA_INSTALACJI_PREV = DateTime.MinValue;
                                        prs.NIE_POKAZUJ_INFO_WERSJA = false;
                                        // The dates and the flag are reset either way, but the row
                                        // is marked for saving only if the strings also differ
                                        // after trimming and upper-casing.
                                        if (prs.WERSJA.Trim().ToUpper() != inst.DisplayVersion.Trim().ToUpper())
                                            zapisz = true;
                                    }
                                }
                                else
                                {
                                    prs.NIE_POKAZUJ_INFO_WERSJA = false;
                                    zapisz = true;
                                }

                                prs.WERSJA = inst.DisplayVersion;
                            }
                            else if (int.Parse(inst.DisplayVersion.Replace(".", String.Empty)) > int.Parse(prs.WERSJA.Replace(".", String.Empty)))
                            {
                                prs.WERSJA = inst.DisplayVersion;
                                prs.NIE_POKAZUJ_INFO_WERSJA = false;
                                Konfiguracja.rekord.DATA_INSTALACJI_NEXT = DateTime.MinValue;
                                Konfiguracja.rekord.DATA_INSTALACJI_PREV = DateTime.MinValue;
                                zapisz = true;
                            }

                            // KSR_GESTOR ends up with Polaczenie.wersja, whatever the branches
                            // above assigned.
                            if (prs.PRG_KOD.PRG_KOD == (int)PELSANIA.RALSAVEL.ProductCodeId.KSR_GESTOR)
                            {
                                if (prs.WERSJA != Polaczenie.wersja)
                                    zapisz = true;

                                prs.WERSJA = Polaczenie.wersja;
                                prs.NIE_POKAZUJ_INFO_WERSJA = false;
                            }

                            // Unmark: this row matches an installed product, so the sweep after
                            // the loop leaves it active.
                            prs.USUN = false;

                            // Activity is recomputed only after a fresh login or for a newly
                            // created row, and a change in it marks the row for saving.
                            if (nowa_licencja)
                            {
                                bool poprzedna = prs.AKTYWNY;
                                prs.AKTYWNY = ListaBazWapro.licencja_aktywna(prd, prs);
                                if (prs.AKTYWNY != poprzedna)
                                    zapisz = true;
                            }

                            // An installation GUID is assigned once and then kept.
                            if (prs.GUID_INSTALACJI == Guid.Empty)
                            {
                                prs.GUID_INSTALACJI = Guid.NewGuid();
                            }

                            // These three fields are refreshed on every pass, but they do not set
                            // zapisz on their own.
                            prs.SYSTEM_OP = GetOSVersionAndCaption();
                            prs.PROCES = prd.Id.ToString();
                            prs.KATALOG = inst.InstallLocation;
                            if (zapisz)
                                prs.Save();
                        }
                    }
                });

                // Sweep: rows of this machine with no matching installed product are deactivated
                // rather than deleted, and their mark is cleared.
                programy_zainstalowane.ToList().FindAll(en => en.USUN).ForEach(en => {
                    en.AKTYWNY = false;
                    en.USUN = false;
                });

                programy_zainstalowane.Session.CommitTransaction();

                // Cleared only after a successful commit, so retries of a failed attempt still
                // behave as after a fresh login.
                Polaczenie.nowe_logowanie = false;
            }
            catch (Exception f)
            {
                // Every failure rolls back. Up to five failures are each followed by a two-second
                // pause and a fresh attempt; the sixth is only logged.
                Polaczenie.uwork.RollbackTransaction();

                if (licznik > 5)
                {
                    LogZdarzen.dodaj_log("Błąd podczas synchronizacji informacji o zainstalowanych programach " + f.Message, true);
                }
                else
                {
                    Thread.Sleep(2000);
                    synchronizuj_wewn();
                }
            }
        }

        /// <summary>
        /// Reads the OS caption and version through WMI and joins them with a space. If the query
        /// returns several rows the last one wins; no rows or any WMI error gives an empty string.
        /// </summary>
        private static string GetOSVersionAndCaption()
        {
            string resultString = "";
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption, Version FROM Win32_OperatingSystem");
            try
            {
                foreach (ManagementObject os in searcher.Get())
                {
                    var version = os["Version"].ToString();
                    resultString = os["Caption"].ToString() + " " + version;
                }
            }
            catch { }
            searcher.Dispose();
            return resultString;
        }

        /// <summary>
        /// One service cycle. It returns at once if another cycle holds the lock or if the
        /// connection cannot be initialised or opened. Once the lock is taken, the finally block
        /// releases it on every path.
        /// </summary>
        public static void obsluga_uslugi()
        {
            if (!Monitor.TryEnter(m_oPadlock))
                return;

            try
            {
                if (!Polaczenie.inicjuj_polaczenie())
                    return;

                if (!Polaczenie.polacz(true))
                    return;

                try
                {
                    // Dropping the identity map makes the following loads read current database
                    // values instead of objects cached in an earlier cycle.
                    Polaczenie.uwork.DropIdentityMap();
                    DevExpress.Data.CurrencyDataController.DisableThreadingProblemsDetection = true;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    Konfiguracja.pobierz(false);

                    // A missing configuration is only logged; the cycle goes on.
                    if (Konfiguracja.rekord == null)
                        LogZdarzen.dodaj_log("Usługa WAPRO Update - brak konfiguracji", true);

                    // Telemetry has its own handler, so its failure does not stop the
                    // reconciliation that follows.
                    try
                    {
                        WaproUpdateKomunikacja.Telemetria.Synchronizacja.synchronizuj(false, Konfiguracja.rekord);
                    }
                    catch (Exception b)
                    {
                        LogZdarzen.dodaj_log("Usługa WAPRO Update (telemetria) - " + b.Message, true);
                    }

                    // The order matters here. Program rows are reconciled first because
                    // uaktualnij_programy reads the active rows, and synchronizuj may clear the
                    // install dates tested below.
                    synchronizuj();
                    uaktualnij_programy(true);
                    PobieranieDanych.pobierz_konfiguracje_ws(false);

                    // With the frequency set to "RECZNIE" or "NIGDY", no updates are downloaded in
                    // the service cycle.
                    if (Konfiguracja.rekord.CZESTOTLIWOSC_TYP != "RECZNIE" && Konfiguracja.rekord.CZESTOTLIWOSC_TYP != "NIGDY")
                    {
                        // The web service is queried when the next install date has passed or the
                        // previous one is more than 14 days old. Dates reset to DateTime.MinValue
                        // by synchronizuj satisfy both tests. A PREV of five days ago with a
                        // future NEXT leaves only the FTP download.
                        if (Konfiguracja.rekord.DATA_INSTALACJI_NEXT < DateTime.Now || Konfiguracja.rekord.DATA_INSTALACJI_PREV.AddDays(14) < DateTime.Now)
                        {
                            PobieranieDanych.pobierz_aktualizacje_ws();
                            PobieranieDanych.pobierz_aktualizacje_ftp();
                        }
                        else
                        {
                            PobieranieDanych.pobierz_aktualizacje_ftp();
                        }

                        // Runs again so that sets downloaded in this cycle are reconciled with the
                        // installed programs.
                        uaktualnij_programy(true);
                    }
                }
                catch (Exception e)
                {
                    LogZdarzen.dodaj_log("Usługa WAPRO Update - " + e.Message, true);
                }
            }
            finally
            {
                Monitor.Exit(m_oPadlock);
            }
        }


        /// <summary>
        /// Entry point for reconciling update sets; it resets the shared attempt counter first and
        /// passes the flag on to every attempt.
        /// </summary>
        public static void uaktualnij_programy(bool _usluga)
        {
            licznik = 0;
            uaktualnij_programy_wewn(_usluga);
        }

        /// <summary>
        /// One attempt at reconciling update sets (RALSAVEL_ZESTAWY) with the active programs of
        /// this machine. It first deletes sets that no active program on any machine matches. Then,
        /// for each program, it compares the sets with the patch list read from the program's
        /// directory and adjusts this machine's install records and readiness rows
        /// (RALSAVEL_ZESTAWY_GOTOWOSC), committing per program. Failures follow the same rollback,
        /// pause and retry pattern as synchronizuj_wewn.
        /// </summary>
        public static void uaktualnij_programy_wewn(bool _usluga)
        {
            try
            {
                licznik++;
                Polaczenie.uwork.BeginTransaction();
                XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE> zainstalowane = new XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>(Polaczenie.uwork);
                // This collection holds active rows for this machine only. The next one holds
                // active rows of every machine and decides which sets are still referenced.
                zainstalowane.CriteriaString = "upper(INSTALACJA) = '" + Environment.MachineName.ToUpper() + "' AND AKTYWNY = 1";
                zainstalowane.Reload();
                zainstalowane.Load();
                XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE> zainstalowane_wszystkie = new XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>(Polaczenie.uwork);
                zainstalowane_wszystkie.CriteriaString = "AKTYWNY = 1";
                zainstalowane_wszystkie.Reload();
                zainstalowane_wszystkie.Load();
                XPCollection<RALSAVEL_ZESTAWY> zestawy_wszystkie = new XPCollection<RALSAVEL_ZESTAWY>(Polaczenie.uwork);
                zestawy_wszystkie.Reload();
                zestawy_wszystkie.Load();
                XPCollection<RALSAVEL_SLOWNIK_POWIADOMIEN> powiadomienia_slownik = new XPCollection<RALSAVEL_SLOWNIK_POWIADOMIEN>(Polaczenie.uwork);
                powiadomienia_slownik.Reload();
                powiadomienia_slownik.Load();

                // Failures in this clean-up are logged and the reconciliation continues without a
                // retry.
                try
                {
                    // A set is orphaned when no active row anywhere has the same program and
                    // version. The delete runs only if at least one such set exists. The
                    // transaction is then committed and reopened so the reloaded collection no
                    // longer holds the deleted sets.
                    if (zestawy_wszystkie.ToList().Find(z => !zainstalowane_wszystkie.ToList().Exists(p => p.PRG_KOD == z.PRG_KOD && p.WERSJA == z.WERSJA)) != null)
                    {
                        Polaczenie.uwork.Delete(zestawy_wszystkie.ToList().FindAll(z => !zainstalowane_wszystkie.ToList().Exists(p => p.PRG_KOD == z.PRG_KOD && p.WERSJA == z.WERSJA)));
                        Polaczenie.uwork.CommitTransaction();
                        Polaczenie.uwork.BeginTransaction();
                        zestawy_wszystkie.Reload();
                        zestawy_wszystkie.Load();
                    }
                }
                catch(Exception e)
                {
                    LogZdarzen.dodaj_log("Błąd podczas usuwania niepowiązanych zestawów - " + e.Message, true);
                }

                zainstalowane.ToList().ForEach(inst =>
                {
                    // ost_akt describes the state found in the program's directory; when it is
                    // null, the first pass below does nothing for that program.
                    Update_info ost_akt = Instalacja.sprawdzstanprogramu(inst.KATALOG);
                    List<RALSAVEL_ZESTAWY> zestawy = inst.zwroc_zestawy(true);

                    zestawy.ForEach(z =>
                    {
                        if (ost_akt != null)
                        {
                            // When the set has no install record for this machine, only a
                            // KSR_GESTOR set whose ZESTAW_NR is in the directory's patch list is
                            // registered as installed. List<Guid>.Find returns Guid.Empty when
                            // nothing matches, so comparing with Guid.Empty is the not-found test.
                            if (z.RALSAVEL_UPDATE_INSTALACJEs.ToList().Find(i => i.INSTALACJA.ToUpper() == inst.INSTALACJA.ToUpper()) == null)
                            {
                                if (inst.PRG_KOD.PRG_KOD == (int)PELSANIA.RALSAVEL.ProductCodeId.KSR_GESTOR && ost_akt.lista_poprawek.Find(l => l.CompareTo(z.ZESTAW_NR) == 0) != Guid.Empty && ost_akt.lista_poprawek.Count > 0)
                                {
                                    Instalacja.dodajdozainstalowanych(z, "");
                                }
                            }
                            else if (!z.TYLKOSQL)
                            {
                                // Reached when the set has a record for this machine but is
                                // missing from the patch list, or the list is empty.
                                if (ost_akt.lista_poprawek.Find(l => l.CompareTo(z.ZESTAW_NR) == 0) == Guid.Empty || ost_akt.lista_poprawek.Count == 0)
                                {
                                    // Here z already has an install record, so the count test
                                    // holds for z, and the search finds any other set linked to it
                                    // through ZESTAW_POWIAZANY in either direction. Only when no
                                    // such linked set exists are this machine's install records
                                    // removed from all non-SQL-only sets of the program.
                                    if (zestawy_wszystkie.ToList().Find(z2 => ((z2.ZESTAW_NR == z.ZESTAW_POWIAZANY || z.ZESTAW_NR == z2.ZESTAW_POWIAZANY) && z2.ID != z.ID &&
                                        ((z2.RALSAVEL_UPDATE_INSTALACJEs.Count > 0) || (z.RALSAVEL_UPDATE_INSTALACJEs.Count > 0)))) == null)
                                    {
                                        zestawy.FindAll(z2 => !z2.TYLKOSQL).ForEach(z2 =>
                                        {
                                            if (z2.RALSAVEL_UPDATE_INSTALACJEs.ToList().Find(i => i.INSTALACJA.ToUpper() == inst.INSTALACJA.ToUpper()) != null)
                                                z2.RALSAVEL_UPDATE_INSTALACJEs.ToList().Find(i => i.INSTALACJA.ToUpper() == inst.INSTALACJA.ToUpper()).Delete();
                                        });
                                    }
                                }
                            }
                        }
                    });

                    // Commits the removals and registrations before the second pass reads the
                    // install records again.
                    Polaczenie.uwork.CommitTransaction();

                    zestawy.ForEach(z =>
                    {
                        // Second pass, covering only sets without an install record for this
                        // machine. Each ends up with a readiness row for this machine, or without
                        // one when its STATUS says it is not installed.
                        if (z.RALSAVEL_UPDATE_INSTALACJEs.ToList().Find(i => i.INSTALACJA.ToUpper() == inst.INSTALACJA.ToUpper()) == null)
                        {
                            if (z.TYLKOSQL)
                            {
                                // An SQL-only set that no machine has an install record for gets a
                                // readiness row that follows its STATUS: added when it is
                                // installed, removed otherwise.
                                if (z.RALSAVEL_UPDATE_INSTALACJEs.ToList().Count == 0)
                                {
                                    if (z.STATUS == RALSAVEL_ZESTAWY.statusy.zainstalowany)
                                    {
                                        // The readiness row is matched on both installation name
                                        // and set, and is created only when missing, so repeated
                                        // cycles add no duplicates.
                                        if (z.RALSAVEL_ZESTAWY_GOTOWOSCs.ToList().Find(en => en.INSTALACJA == inst.INSTALACJA && en.ID_ZEST == z) == null)
                                        {
                                            RALSAVEL_ZESTAWY_GOTOWOSC gt = new RALSAVEL_ZESTAWY_GOTOWOSC(z.Session);
                                            gt.INSTALACJA = inst.INSTALACJA;
                                            z.RALSAVEL_ZESTAWY_GOTOWOSCs.Add(gt);
                                            gt.Save();
                                        }
                                    }
                                    else
                                    {
                                        if (z.RALSAVEL_ZESTAWY_GOTOWOSCs.ToList().Find(en => en.INSTALACJA == inst.INSTALACJA && en.ID_ZEST == z) != null)
                                            z.RALSAVEL_ZESTAWY_GOTOWOSCs.ToList().Find(en => en.INSTALACJA == inst.INSTALACJA && en.ID_ZEST == z).Delete();
                                    }
                                }
                                else
                                {
                                    // An SQL-only set with install records elsewhere is passed to
                                    // Instalacja.dodajdozainstalowanych. Its install records are
                                    // reloaded so the change is visible, and a readiness row is
                                    // added if missing.
                                    Instalacja.dodajdozainstalowanych(z, "");
                                    z.RALSAVEL_UPDATE_INSTALACJEs.Reload();
                                    z.RALSAVEL_UPDATE_INSTALACJEs.Load();
                                    if (z.RALSAVEL_ZESTAWY_GOTOWOSCs.ToList().Find(en => en.INSTALACJA == inst.INSTALACJA && en.ID_ZEST == z) == null)
                                    {
                                        RALSAVEL_ZESTAWY_GOTOWOSC gt = new RALSAVEL_ZESTAWY_GOTOWOSC(z.Session);
                                        gt.INSTALACJA = inst.INSTALACJA;
                                        z.RALSAVEL_ZESTAWY_GOTOWOSCs.Add(gt);
                                        gt.Save();
                                    }
                                }

                            }
                            else
                            {
                                // The same linked-set search as in the first pass, except that
                                // neither set has to carry a record for this machine. If no linked
                                // set is found, the readiness row follows STATUS; otherwise the
                                // set is handled like an SQL-only set used elsewhere.
                                if (zestawy_wszystkie.ToList().Find(z2 => ((z2.ZESTAW_NR == z.ZESTAW_POWIAZANY || z.ZESTAW_NR == z2.ZESTAW_POWIAZANY) && z2.ID != z.ID &&
                                    ((z2.RALSAVEL_UPDATE_INSTALACJEs.Count > 0) || (z.RALSAVEL_UPDATE_INSTALACJEs.Count > 0)))) == null)
                                {
                                    if (z.STATUS == RALSAVEL_ZESTAWY.statusy.zainstalowany)
                                    {
                                        if (z.RALSAVEL_ZESTAWY_GOTOWOSCs.ToList().Find(en => en.INSTALACJA == inst.INSTALACJA && en.ID_ZEST == z) == null)
                                        {
                                            RALSAVEL_ZESTAWY_GOTOWOSC gt = new RALSAVEL_ZESTAWY_GOTOWOSC(z.Session);
                                            gt.INSTALACJA = inst.INSTALACJA;
                                            z.RALSAVEL_ZESTAWY_GOTOWOSCs.Add(gt);
                                            gt.Save();
                                        }
                                    }
                                    else
                                    {
                                        if (z.RALSAVEL_ZESTAWY_GOTOWOSCs.ToList().Find(en => en.INSTALACJA == inst.INSTALACJA && en.ID_ZEST == z) != null)
                                            z.RALSAVEL_ZESTAWY_GOTOWOSCs.ToList().Find(en => en.INSTALACJA == inst.INSTALACJA && en.ID_ZEST == z).Delete();
                                    }
                                }
                                else
                                {
                                    Instalacja.dodajdozainstalowanych(z, "");
                                    z.RALSAVEL_UPDATE_INSTALACJEs.Reload();
                                    z.RALSAVEL_UPDATE_INSTALACJEs.Load();

                                    if (z.RALSAVEL_ZESTAWY_GOTOWOSCs.ToList().Find(en => en.INSTALACJA == inst.INSTALACJA && en.ID_ZEST == z) == null)
                                    {
                                        RALSAVEL_ZESTAWY_GOTOWOSC gt = new RALSAVEL_ZESTAWY_GOTOWOSC(z.Session);
                                        gt.INSTALACJA = inst.INSTALACJA;
                                        z.RALSAVEL_ZESTAWY_GOTOWOSCs.Add(gt);
                                        gt.Save();
                                    }
                                }
                            }
                        }
                    });

                    // When no set of the program's current version is still pending on the server
                    // (do_instalacji) and uninstalled, any postponement date on the program is
                    // cleared.
                    if (inst.PRG_KOD.RALSAVEL_ZESTAWYs.Where(z => z.WERSJA == inst.WERSJA && z.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji && !z.zainstalowany).FirstOrDefault() == null)
                    {
                        if (inst.PRG_KOD.ODROCZENIE != DateTime.MinValue)
                        {
                            inst.PRG_KOD.ODROCZENIE = DateTime.MinValue;
                            inst.Save();
                        }
                    }


                    // Commits per program, so work done for earlier programs is already committed
                    // if a later one fails.
                    zainstalowane.Session.CommitTransaction();                   
                });

                zainstalowane.Session.CommitTransaction();
            }
            catch (Exception f)
            {
                // Same pattern as synchronizuj_wewn: a rollback, then up to five retries two
                // seconds apart, with the sixth failure only logged.
                Polaczenie.uwork.RollbackTransaction();

                if (licznik > 5)
                {
                    LogZdarzen.dodaj_log("Błąd podczas synchronizacji informacji o zainstalowanych aktualizacjach " + f.Message, true);
                }
                else
                {
                    Thread.Sleep(2000);
                    uaktualnij_programy_wewn(_usluga);
                }
            }
        }

        /// <summary>
        /// Returns true as soon as one WAPRO database with this remapped program code and version
        /// reports false from sprawdz_zalogowanych for the given name. With no matching database it
        /// returns false.
        /// </summary>
        public static bool czy_bazy_danych_w_uzyciu(string nazwa, int id, string wersja)
        {
            foreach (BazyWapro baza in ListaBazWapro.bazy.FindAll(en => en.prg_kod_przemapowanie == id && en.wersja == wersja))
            {
                if (baza.sprawdz_zalogowanych(nazwa) == false)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Tells whether database _baza has applied all script files (.WF2, .WFS, .SQL) of the
        /// pending sets of this machine's active programs. It returns true when no such set exists
        /// or no connection is obtained. Otherwise a program with a missing script is flagged
        /// INSTALUJ = instaluj and saved, and the result is false.
        /// </summary>
        public static bool sprawdz_baze(string _baza)
        {
            XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE> prgzainstalowane = new XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>(Polaczenie.uwork);
            prgzainstalowane.CriteriaString = "upper(INSTALACJA) = '" + Environment.MachineName.ToUpper() + "' and AKTYWNY = 1";
            prgzainstalowane.Reload();
            prgzainstalowane.Load();
            bool bazaaktualna = true;
            bool bazaaktualna2 = true;
            // A quick test without touching the database: does any active program have a set that
            // is pending on the server, marked zainstalowanySQL, and carries at least one script
            // file? Extensions are compared case-insensitively.
            if (prgzainstalowane.ToList().
                Find(en => en.zwroc_zestawy(true).FindIndex(enz => enz.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji && enz.zainstalowanySQL && enz.pliki_v.ToList().FindIndex(enp => ((enp.ROZSZERZENIE.ToUpper() == ".WF2") || (enp.ROZSZERZENIE.ToUpper() == ".WFS") || (enp.ROZSZERZENIE.ToUpper() == ".SQL"))) != -1) != -1) != null)
            {
                using (var conn = Polaczenie.polacz_baza(_baza))
                {
                    if (conn == null)
                        return true;
                    try
                    {
                        prgzainstalowane.ToList().ForEach(prg =>
                        {
                            // Every program starts as not to be installed; only the first program
                            // found with a missing script is switched to instaluj.
                            prg.INSTALUJ = RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.nieinstaluj;
                            prg.zwroc_zestawy(false).FindAll(enz => enz.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji && enz.zainstalowanySQL && enz.pliki_v.ToList().FindIndex(enp => ((enp.ROZSZERZENIE.ToUpper() == ".WF2") || (enp.ROZSZERZENIE.ToUpper() == ".WFS") || (enp.ROZSZERZENIE.ToUpper() == ".SQL"))) != -1).ForEach(zes =>
                            {
                                // Once one missing script is found, bazaaktualna2 stops all
                                // further database checks across every program. A set whose
                                // program and version have no WAPRODBSTATE row is skipped, so it
                                // never makes the result false.
                                if (bazaaktualna2 && sprawdz_baze_srodek_zestaw(prg, conn))
                                {
                                    zes.pliki_v.ToList().FindAll(enp => ((enp.ROZSZERZENIE.ToUpper() == ".WF2") || (enp.ROZSZERZENIE.ToUpper() == ".WFS") || (enp.ROZSZERZENIE.ToUpper() == ".SQL"))).ForEach(plk =>
                                  {
                                      if (bazaaktualna2)
                                          if (!sprawdz_baze_srodek(plk, conn))
                                          {
                                              bazaaktualna2 = false;
                                              prg.INSTALUJ = RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.instaluj;
                                              prg.Save();
                                              bazaaktualna = false;
                                          }
                                  });
                                }
                            });
                            // Each program's change is committed separately.
                            prg.Session.CommitTransaction();
                        });
                    }
                    finally
                    {
                        // The connection is closed and its pool cleared even if a check throws.
                        if (conn.State.ToString() == "Open")
                            conn.Close();

                        SqlConnection.ClearPool(conn);            
                    }
                }

                return bazaaktualna;
            }
            else
                return true;
        }

        /// <summary>
        /// Variant for checking before installing a single file. It looks only at pending,
        /// SQL-installed sets positioned before _lp, and skips the file _plikinstalowany itself. It
        /// returns false when any of those script files has no aktywnosc_wfs entry, and true when
        /// all are present or no connection is obtained.
        /// </summary>
        public static bool sprawdz_baze(string _baza, RALSAVEL_PROGRAMY_ZAINSTALOWANE _prg, Guid _plikinstalowany, int _lp)
        {
            bool bazaaktualna = true;
          
            using (var conn = Polaczenie.polacz_baza(_baza))
            {
                if (conn == null)
                    return true;

                try
                {
                    _prg.zwroc_zestawy(false).FindAll(enz => enz.LP < _lp && enz.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji && enz.zainstalowanySQL && enz.pliki_v.ToList().FindIndex(enp => ((enp.ROZSZERZENIE.ToUpper() == ".WF2") || (enp.ROZSZERZENIE.ToUpper() == ".WFS") || (enp.ROZSZERZENIE.ToUpper() == ".SQL"))) != -1).ForEach(zes =>
                    {
                        // Once a missing script is found, the remaining sets are skipped; return
                        // leaves only the lambda for this set.
                        if (!bazaaktualna)
                            return;

                        if (sprawdz_baze_srodek_zestaw(_prg, conn))
                        {
                            zes.pliki_v.ToList().FindAll(enp => ((enp.ROZSZERZENIE.ToUpper() == ".WF2") || (enp.ROZSZERZENIE.ToUpper() == ".WFS") || (enp.ROZSZERZENIE.ToUpper() == ".SQL")) && (enp.PLIK_NR != _plikinstalowany)).ForEach(plk =>
                            {
                                if (!sprawdz_baze_srodek(plk, conn))
                                    bazaaktualna = false;
                            });
                        }
                    });
                }
                finally
                {
                    if (conn.State.ToString() == "Open")
                        conn.Close();

                    SqlConnection.ClearPool(conn);
                }
            }

            return bazaaktualna;
        }

        /// <summary>
        /// Opens the connection if needed and returns true when WAPRODBSTATE holds a row for the
        /// program code and version. Query and connection errors are logged and yield false. For
        /// the lookup, a WF_Server row is searched under the WFMAG code and a WFMAG row under
        /// WFMAG_OPT.
        /// </summary>
        private static bool sprawdz_baze_srodek_zestaw(RALSAVEL_PROGRAMY_ZAINSTALOWANE prg, SqlConnection conn)
        {
            try
            {
                if (conn.State.ToString() != "Open")
                    conn.Open();

                // WITH (NOLOCK) reads without waiting on locks held by other sessions.
                SqlCommand command = new SqlCommand("select 1 from WAPRODBSTATE with (nolock) where PRGKOD = @PRGKOD and PRGWER = @PRGWER", conn);
                command.CommandType = CommandType.Text;
                SqlParameter param_prgkod = new SqlParameter("@PRGKOD", SqlDbType.Int);
                if (prg.PRG_KOD.PRG_KOD == (int)PELSANIA.RALSAVEL.ProductCodeId.WF_Server)
                    param_prgkod.Value = (int)PELSANIA.RALSAVEL.ProductCodeId.WFMAG;
                else if (prg.PRG_KOD.PRG_KOD == (int)PELSANIA.RALSAVEL.ProductCodeId.WFMAG)
                    param_prgkod.Value = (int)PELSANIA.RALSAVEL.ProductCodeId.WFMAG_OPT;
                else
                    param_prgkod.Value = prg.PRG_KOD.PRG_KOD;
                command.Parameters.Add(param_prgkod);
                SqlParameter param_prgwer = new SqlParameter("@PRGWER", SqlDbType.VarChar);
                // The version is passed exactly as stored on the row, so a match needs identical
                // formatting.
                param_prgwer.Value = prg.WERSJA;
                command.Parameters.Add(param_prgwer);
                SqlDataReader dr = null;
                try
                {
                    dr = command.ExecuteReader();
                    if (dr.Read() == true)
                        return true;
                    else
                        return false;
                }
                catch (Exception e)
                {
                    LogZdarzen.dodaj_log("Sprawdzanie aktualizacji na bazie " + e.Message, true);
                    return false;
                }
                finally
                {
                    if (dr != null)
                        dr.Close();
                }
            }
            catch (Exception e)
            {
                LogZdarzen.dodaj_log("Sprawdzanie aktualizacji na bazie " + e.Message, true);
                return false;
            }
        }

        /// <summary>
        /// Returns true when aktywnosc_wfs lists the file, looked up by PLIK_NR converted with
        /// Guid.ToString (lower-case hex in 8-4-4-4-12 groups). Errors are logged and yield false,
        /// so an unreachable database counts as a missing script.
        /// </summary>
        private static bool sprawdz_baze_srodek(RALSAVEL_VIEW_PLIKI plk, SqlConnection conn)
        {
            try
            {
                if (conn.State.ToString() != "Open")
                    conn.Open();

                SqlCommand command = new SqlCommand("select 1 from aktywnosc_wfs with (nolock) where Nazwa_scr = @WFS", conn);
                command.CommandType = CommandType.Text;
                SqlParameter param_wfs = new SqlParameter("@WFS", SqlDbType.VarChar);
                param_wfs.Value = plk.PLIK_NR.ToString();
                command.Parameters.Add(param_wfs);
                SqlDataReader dr = null;
                try
                {
                    dr = command.ExecuteReader();
                    if (dr.Read() == true)
                        return true;
                    else
                        return false;
                }
                catch (Exception e)
                {
                    LogZdarzen.dodaj_log("Sprawdzanie aktualizacji na bazie " + e.Message, true);
                    return false;
                }
                finally
                {
                    if (dr != null)
                        dr.Close();
                }
            }
            catch (Exception e)
            {
                LogZdarzen.dodaj_log("Sprawdzanie aktualizacji na bazie " + e.Message, true);
                return false;
            }
        }

        /// <summary>
        /// Checks on disk the DLL and EXE files of the installed sets of one active program on this
        /// machine. It returns true only when a file is missing or differs in version or size, and
        /// the reason is logged. KSR_GESTOR, an unknown program or any other error returns false.
        /// </summary>
        public static bool sprawdz_poprawnosc_programu(int _prg)
        {
            try
            {
                if (_prg == (int)PELSANIA.RALSAVEL.ProductCodeId.KSR_GESTOR)
                    return false;

                List<lista_aktualnych_plikow> listaplikow = new List<lista_aktualnych_plikow>();

                XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE> prgzainstalowane = new XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>(Polaczenie.uwork);
                prgzainstalowane.CriteriaString = "upper(INSTALACJA) = '" + Environment.MachineName.ToUpper() + "' AND AKTYWNY = 1";
                prgzainstalowane.Reload();
                prgzainstalowane.Load();
                RALSAVEL_PROGRAMY_ZAINSTALOWANE progr = prgzainstalowane.ToList().Find(en => en.PRG_KOD.PRG_KOD == _prg);
                if (progr == null)
                    throw new Exception("Nie znaleziono programu WAPRO od kodzie " + _prg.ToString());

                // The returned list is discarded; the loop below reads progr.zestawy.
                progr.zwroc_zestawy(true);

                progr.zestawy.FindAll(z => z.zainstalowany).ForEach(z =>
                {
                    z.pliki_v.ToList().ForEach(p =>
                    {
                        // Only files outside the common structure are checked, and only DLL and
                        // EXE files by extension, compared case-insensitively.
                        if (!p.STRUKT_WPSOLNA && ((p.ROZSZERZENIE.ToUpper() == ".DLL") || (p.ROZSZERZENIE.ToUpper() == ".EXE")))
                        {
                            string katalog = progr.KATALOG;
                            string katalogdocelowy = p.STRUKT_WPSOLNA ? WAPROProduct.CommonPath : katalog;
                            // A non-empty KATALOG_DOCELOWY is taken relative to the program
                            // directory. For example, KATALOG "C:\P" with "Bin" gives "C:\P\Bin",
                            // to which NAZWA_DOCELOWA plus ROZSZERZENIE is appended.
                            if (!String.IsNullOrEmpty(p.KATALOG_DOCELOWY))
                                katalogdocelowy = Path.Combine(katalog, p.KATALOG_DOCELOWY);
                            string sciezkadopliku = Path.Combine(katalogdocelowy, p.NAZWA_DOCELOWA + p.ROZSZERZENIE);
                            // Paths are compared case-insensitively. When several sets ship the
                            // same file, the last set processed sets the expected version and
                            // size.
                            lista_aktualnych_plikow lp = listaplikow.Find(e => e.sciezka.ToUpper() == sciezkadopliku.ToUpper());
                            if (lp == null)
                            {
                                lp = new lista_aktualnych_plikow();
                                listaplikow.Add(lp);
                            }
                            lp.sciezka = sciezkadopliku;
                            lp.wersja = p.NUMER_WERSJI;
                            lp.rozmiar = p.ROZMIAR;
                        }
                    });
                });



                try
                {
                    // The first failing file throws and ends the check; later files are not
                    // examined.
                    listaplikow.ForEach(pl =>
                    {
                        if (!File.Exists(pl.sciezka))
                            throw new Exception("nie znaleziono pliku " + pl.sciezka);
                        FileInfo fn = new FileInfo(pl.sciezka);
                        FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(fn.FullName);

                        if (myFileVersionInfo.FileVersion != pl.wersja)
                            throw new Exception("błędna wersja pliku " + pl.sciezka + " (wersja pliku: " + myFileVersionInfo.FileVersion + ", wersja wymagana: " + pl.wersja + " )");

                        if (pl.rozmiar != fn.Length)
                            throw new Exception("błędny rozmiar pliku " + pl.sciezka + " (rozmiar pliku: " + fn.Length.ToString() + ", rozmiar wymagany: " + pl.rozmiar.ToString() + " )");
                    });
                }
                catch (Exception e)
                {
                    LogZdarzen.dodaj_log("Błąd weryfikowania stanu programu " + progr.PRG_KOD.NAZWA_WYWSWIETLANA + " : " + e.Message, true);
                    // Here true means the program's files do not match what its installed sets
                    // expect.
                    return true;
                }


            }
            catch (Exception e)
            {
                LogZdarzen.dodaj_log("Błąd weryfikowania stanu programu " + e.Message, true);
                return false;
            }

            return false;
        }
        #endregion
    }
}

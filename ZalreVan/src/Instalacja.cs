/*
 * Installs the pending update sets of the programs registered for this machine. uruchom holds a
 * shared lock for the whole run, refreshes program data, makes sure every pending set is
 * downloaded, installs each eligible set per program and reports the outcome through the pipe
 * client. Each set is unpacked into a temp folder, from the network share or from database rows,
 * by instaluj_kompresja or instaluj_bezkompresji. przetwarzaj_pliki then copies files over their
 * targets, keeping _cpy backups, and runs database scripts. odkrec restores the backups on failure
 * and usun_skopiowane deletes them afterwards. Services stopped along the way are collected in
 * listazatrzymanych and restarted at the end.
 */
using PELSANIA.RALSAVEL;
using PELSANIA.RALSAVEL.RD.Base;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Transactions;
using System.Xml.Serialization;
using AlmeVik;
using AlmeVik.RALSAVEL_UPDATE;
namespace ZalreVan
{
    /// <summary>
    /// Per-run state lives only in listazatrzymanych. uruchom serialises runs by holding
    /// SynchronizacjaProgramow.m_oPadlock from start to finish, and the closing and restarting
    /// helpers share that list within one run.
    /// </summary>
    public static class Instalacja
    {
        #region Consty
        /// <summary>
        /// Holds path fragments of services stopped during this run. zamknijprogram_in appends one
        /// entry per stopped service, so a fragment can repeat. uruchomPonownieZatrzymane starts
        /// every stopped service whose image path contains an entry. uruchom replaces the list at
        /// the start of each run.
        /// </summary>
        static List<string> listazatrzymanych;
        /// <summary>
        /// Native routine that loads a WF2 or WFS file into a database. Inputs go in as
        /// StringBuilder buffers. Status is an output buffer, and wgraj_wfs treats any text in it
        /// as an error message.
        /// </summary>
        [DllImport("waproadmin.dll", EntryPoint = "UpDateDBaseServiceApp")]
        static extern void UpDateDBaseServiceApp(StringBuilder Server, StringBuilder DBase, Int32 LoginType, Int32 progKod, Int32 wersja, Int32 nrWspolny, StringBuilder FileName, StringBuilder Guid, StringBuilder Desc, StringBuilder Status);
        #endregion

        /// <summary>
        /// One entry of the XML installation history: the set's version, number, ordinal and
        /// description, the install time, and the targets, databases and messages collected for it.
        /// The log file holds a List of these. Each writer reads the list, appends one entry and
        /// rewrites the whole file. An unreadable file is replaced by a new list that holds only
        /// the new entry.
        /// </summary>
        public class instalowana_aktualizacja
        {
            [XmlElement("Wersja")]
            public string wersja { get; set; }
            [XmlElement("Numer")]
            public string numer { get; set; }
            [XmlElement("Lp")]
            public int lp { get; set; }
            [XmlElement("Opis")]
            public string opis { get; set; }
            /// <summary>
            /// Local short date plus long time, formatted with the current culture; it is display
            /// text, not a parseable timestamp.
            /// </summary>
            [XmlElement("Data_instalacji")]
            public string data_instalacji { get; set; }
            /// <summary>
            /// Holds target paths for copied files. For database scripts it holds the target name
            /// followed by the checksum instead of a path.
            /// </summary>
            [XmlArray("Lista_plikow")]
            [XmlArrayItem("Plik")]
            public List<string> lista_plikow { get; set; }
            [XmlArray("Lista_baz")]
            [XmlArrayItem("Baza")]
            public List<string> lista_baz { get; set; }
            /// <summary>
            /// Collects skip notices as well as failures, such as an installed file with a higher
            /// version or a script already present on a database.
            /// </summary>
            [XmlArray("Lista_bledow")]
            [XmlArrayItem("Bład")]
            public List<string> lista_bledow { get; set; }
        }


        /// <summary>
        /// Uruchomienie instalacji
        /// </summary>
        public static void uruchom(typy_instalacji _typ_instal)
        {
            // The lock is released only in the finally block, so every exit frees it, including
            // the early return after a failed connection. Other code taking the same padlock waits
            // until the whole installation ends.
            Monitor.Enter(SynchronizacjaProgramow.m_oPadlock);
            {
                // Set together with blady when a set needs a newer server than
                // serwerinfo.numerwersji. It selects the final pipe message, and wersja_sql_min
                // carries the required version name into that message.
                bool blady_wersja_sql = false;
                string wersja_sql_min = "";
                try
                {
                    // Services stopped in earlier runs are forgotten here, so only services
                    // stopped during this run are restarted at the end.
                    listazatrzymanych = new List<string>();
                    // Dropping the identity map and forcing a collection makes later loads read
                    // fresh rows instead of objects cached from an earlier run.
                    Polaczenie.uwork.DropIdentityMap();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    // On a failed connection only the event log gets an entry; no pipe message is
                    // sent and nothing else runs.
                    if (!Polaczenie.polacz(true))
                    {
                        PELSANIA.RALSAVEL.RD.Base.HandleException.SaveToEventLog("Bład połaczenia z bazą danych", EventLogEntryType.Error);
                        return;
                    }
                    Polaczenie.nowe_logowanie = true;
                    SynchronizacjaProgramow.synchronizuj();
                    SynchronizacjaProgramow.uaktualnij_programy(true);
                    // Error rows this machine wrote in earlier runs are deleted first, matched
                    // case-insensitively on the machine name. After the run the table holds only
                    // this run's errors for the machine.
                    Polaczenie.uwork.BeginTransaction();
                    XPCollection<RALSAVEL_UPDATE_BLEDY_INSTALACJI> bledy_xpo = new XPCollection<RALSAVEL_UPDATE_BLEDY_INSTALACJI>(Polaczenie.uwork);
                    bledy_xpo.Criteria = CriteriaOperator.Parse("upper(INSTALACJA) = ?", Environment.MachineName.ToUpper());
                    bledy_xpo.Reload();
                    bledy_xpo.Load();
                    Polaczenie.uwork.Delete(bledy_xpo);
                    Polaczenie.uwork.CommitTransaction();
                    bool blady = false;
                    bool wymus_sql = false;
                    // Forced mode becomes a normal run with wymus_sql set, after this machine's
                    // record of installed sets is wiped. Each program folder's state file is
                    // emptied and its history log is overwritten with an empty list. Each set's
                    // installation row for this machine is deleted, so the sets no longer count as
                    // installed.
                    if (_typ_instal == typy_instalacji.normalna_wymuszona)
                    {
                        wymus_sql = true;
                        _typ_instal = typy_instalacji.normalna;
                        XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE> kolekcjaprogramow = new XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>(Polaczenie.uwork);
                        // Every program loop below uses this filter: active programs of this
                        // machine with a pending install action, that is INSTALUJ above zero.
                        kolekcjaprogramow.Criteria = CriteriaOperator.Parse("upper(INSTALACJA) = ? and AKTYWNY = 1 and INSTALUJ > 0", Environment.MachineName.ToUpper());
                        kolekcjaprogramow.Reload();
                        kolekcjaprogramow.Load();
                        kolekcjaprogramow.ToList().ForEach((RALSAVEL_PROGRAMY_ZAINSTALOWANE pr) =>
                        {
                            pr.Reload();
                            wyczyscstanprogramu(pr.KATALOG);
                            string nazwa_log = System.IO.Path.Combine(pr.KATALOG, "WAPROUpdateLOG.xml");
                            List<instalowana_aktualizacja> lista_instalowane = new List<instalowana_aktualizacja>();
                            XmlSerializer serializer_l = new XmlSerializer(typeof(List<instalowana_aktualizacja>));

                            using (StreamWriter sw = new StreamWriter(nazwa_log))
                            {
                                serializer_l.Serialize(sw, lista_instalowane);
                            }
                            pr.zwroc_zestawy(true).ForEach((RALSAVEL_ZESTAWY z) =>
                            {
                                // Find returns the first installation row of the set that belongs
                                // to this machine. For a TYLKOSQL set the predicate holds for any
                                // row, so that set's first row is deleted whichever machine wrote
                                // it.
                                pr.Session.Delete(z.RALSAVEL_UPDATE_INSTALACJEs.ToList().Find((RALSAVEL_UPDATE_INSTALACJE en) => en.INSTALACJA.ToUpper() == Environment.MachineName.ToUpper() || z.TYLKOSQL));
                            });
                        });
                        // A single commit covers all the deletes queued by the loop above.
                        kolekcjaprogramow.Session.CommitTransaction();
                    }
                    // Re-synchronising here refreshes the program data before set eligibility is
                    // evaluated, which matters after the forced reset.
                    SynchronizacjaProgramow.uaktualnij_programy(true);
                    // This is the deferral limit. Without a deferral the limit is ten years ahead,
                    // which admits every set. With ILOSC_DNI_ODROCZENIE 14 and
                    // DATA_GRANICZNA_ODROCZENIE on day D, the limit is D on every day before D+14.
                    // From day D+14 the ten-year limit applies again. Only sets whose DATA_DODANIA
                    // date is not after the limit are installed.
                    DateTime dataograniczenia = DateTime.Now.AddYears(10);
                    if (Konfiguracja.rekord.ILOSC_DNI_ODROCZENIE > 0)
                    {
                        if (Konfiguracja.rekord.DATA_GRANICZNA_ODROCZENIE.Date.AddDays(Konfiguracja.rekord.ILOSC_DNI_ODROCZENIE) > DateTime.Today)
                        {
                            dataograniczenia = Konfiguracja.rekord.DATA_GRANICZNA_ODROCZENIE.Date;
                        }
                    }
                    // Normal and base-only runs share this path; the emergency base run takes the
                    // else branch.
                    if (_typ_instal == typy_instalacji.normalna || _typ_instal == typy_instalacji.bazowa)
                    {
                        //Sprawdzanie i ewentualna aktualizacja przed instalacją
                        bool pobierz_ponownie = false;
                        {
                            XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE> kolekcjaprogramow = new XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>(Polaczenie.uwork);
                            kolekcjaprogramow.Criteria = CriteriaOperator.Parse("upper(INSTALACJA) = ? and AKTYWNY = 1 and INSTALUJ > 0", Environment.MachineName.ToUpper());
                            kolekcjaprogramow.Reload();
                            kolekcjaprogramow.Load();
                            kolekcjaprogramow.ToList().ForEach((RALSAVEL_PROGRAMY_ZAINSTALOWANE pr) =>
                            {
                                pr.Reload();
                                List<RALSAVEL_ZESTAWY> zestawy = pr.zwroc_zestawy(true);
                                // pobierz_ponownie turns true when any program has a set still to
                                // be downloaded. The nested tests reduce to three conditions:
                                // STATUS is not pobrany, the set is not installed or the run is
                                // forced, and STATUS_SERW is do_instalacji. czy_gotowy does not
                                // change the outcome, because a pobrany STATUS makes the inner
                                // return false anyway.
                                if (zestawy.Find((RALSAVEL_ZESTAWY z) =>
                                {
                                    if (!z.czy_gotowy || z.STATUS != RALSAVEL_ZESTAWY.statusy.pobrany)
                                    {
                                        if ((!z.zainstalowany || wymus_sql) && z.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji)
                                        {
                                            return z.STATUS != RALSAVEL_ZESTAWY.statusy.pobrany;
                                        }
                                    }
                                    return false;
                                }) != null)
                                {
                                    pobierz_ponownie = true;
                                }
                            });
                        }
                        if (pobierz_ponownie)
                        {
                            try
                            {
                                // Downloading is tried only with an internet connection. Any
                                // failure is only logged and the run continues; the same check
                                // inside the install loop then fails each program whose sets are
                                // still missing.
                                if (Polaczenie.CheckForInternetConnection())
                                {
                                    PobieranieDanych.pobierz_aktualizacje_ws();
                                    PobieranieDanych.pobierz_aktualizacje_ftp();
                                    SynchronizacjaProgramow.uaktualnij_programy(true);
                                }
                            }
                            catch (Exception ex)
                            {
                                AlmeVik.LogZdarzen.dodaj_log("Sprawdzanie aktualizacji - błąd " + ex.Message, true);
                            }
                        }
                        {
                            XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE> kolekcjaprogramow = new XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>(Polaczenie.uwork);
                            kolekcjaprogramow.Criteria = CriteriaOperator.Parse("upper(INSTALACJA) = ? and AKTYWNY = 1 and INSTALUJ > 0", Environment.MachineName.ToUpper());
                            kolekcjaprogramow.Reload();
                            kolekcjaprogramow.Load();
                            kolekcjaprogramow.ToList().ForEach((RALSAVEL_PROGRAMY_ZAINSTALOWANE pr) =>
                            {
                                pr.Reload();
                                List<RALSAVEL_ZESTAWY> zestawy = pr.zwroc_zestawy(true);
                                // licz is the progress total sent to the client: the number of
                                // files in all sets that pass the date, readiness, install-state
                                // and server-status tests. Example: two eligible sets with 3 and 5
                                // files give 8.
                                int licz = 0;
                                zestawy.FindAll((RALSAVEL_ZESTAWY z) => z.DATA_DODANIA.Date <= dataograniczenia.Date && z.czy_gotowy && (!z.zainstalowany || wymus_sql) && z.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji).ForEach((RALSAVEL_ZESTAWY z) => { licz += (z.pliki_v.ToList().Count()); });
                                Instalacja.sprawdzstanprogramu(pr.KATALOG);
                                PipeClient.PipeClientstart(false, PipeWymiana.akcje.instalacja_program, 0, pr.PRG_KOD.NAZWA_WYWSWIETLANA, "", licz);
                                AlmeVik.LogZdarzen.dodaj_log("Instalowanie aktualizacji programu " + pr.PRG_KOD.NAZWA_WYWSWIETLANA, false);
                                try
                                {
                                    // This is the same missing-download test, now per program. If
                                    // the download step did not complete, this program fails with
                                    // an error row and the loop moves on to the next program.
                                    if (zestawy.Find((RALSAVEL_ZESTAWY z) =>
                                      {
                                          if (!z.czy_gotowy || z.STATUS != RALSAVEL_ZESTAWY.statusy.pobrany)
                                          {
                                              if ((!z.zainstalowany || wymus_sql) && z.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji)
                                              {
                                                  return z.STATUS != RALSAVEL_ZESTAWY.statusy.pobrany;
                                              }
                                          }
                                          return false;
                                      }) != null)
                                    {
                                        throw new Exception("Nie wszystkie zestawy zostały pobrane z serwera WAPRO. Proszę spróbować ponownie.");
                                    }
                                    // Program code 12 takes a self-update path. The first ready,
                                    // downloaded, pending set flagged AUTOPOPRAWKA is not
                                    // installed in-process but handed to a separate executable.
                                    // The deferral date limit is not applied to this set.
                                    if (pr.PRG_KOD.PRG_KOD == 12)
                                    {
                                        var zauto = zestawy.Find((RALSAVEL_ZESTAWY z) =>
                              {
                                  if (z.czy_gotowy && (!z.zainstalowany || wymus_sql) && z.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji && z.STATUS == RALSAVEL_ZESTAWY.statusy.pobrany && z.AUTOPOPRAWKA)
                                      return true;
                                  else
                                      return false;
                              });
                                        if (zauto != null)
                                        {
                                            // A WERSJA_MINIMALNA of 0 means no requirement. A
                                            // value above the server's numerwersji fails this
                                            // program with the version error.
                                            if (zauto.WERSJA_MINIMALNA != 0 && zauto.WERSJA_MINIMALNA > serwerinfo.numerwersji)
                                            {
                                                blady_wersja_sql = true;
                                                wersja_sql_min = serwerinfo.zwroc_nazwe(zauto.WERSJA_MINIMALNA);
                                                throw new Exception("Aktualizacja programu " + pr.PRG_KOD.NAZWA_WYWSWIETLANA + ": " + zauto.OPIS + " nie mogła zostać zaistalowana. Wymagana jest minimalna wersja serwera " + serwerinfo.zwroc_nazwe(zauto.WERSJA_MINIMALNA));
                                            }
                                            // The helper executable is looked up in the folder of
                                            // the running executable. It is started hidden,
                                            // without the shell and with redirected streams.
                                            System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo(Path.Combine(Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName), "WaproInstalacjaSelf.exe"));
                                            start.UseShellExecute = false;
                                            start.RedirectStandardError = true;
                                            start.RedirectStandardInput = true;
                                            start.RedirectStandardOutput = true;
                                            start.CreateNoWindow = true;
                                            start.ErrorDialog = false;
                                            start.WindowStyle = ProcessWindowStyle.Hidden;
                                            //
                                            instalowana_aktualizacja ls = new instalowana_aktualizacja();
                                            ls.wersja = zauto.WERSJA;
                                            ls.lp = zauto.LP;
                                            ls.numer = zauto.ZESTAW_NR.ToString();
                                            ls.opis = zauto.LPOPIS;
                                            // The install time is recorded when the entry is
                                            // built, before the helper runs.
                                            ls.data_instalacji = System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToLongTimeString();
                                            ls.lista_baz = new List<string>();
                                            ls.lista_bledow = new List<string>();
                                            ls.lista_plikow = new List<string>();
                                            // With autoaktualizacja true, the set is only unpacked
                                            // and verified and the temp folder is returned. The
                                            // files are not copied here but listed for the helper.
                                            var sciezka = Instalacja.instaluj_kompresja(zauto, pr, false, true, false);
                                            //
                                            zauto.pliki_v.ToList().ForEach((RALSAVEL_VIEW_PLIKI p) =>
                                            {
                                                // Each file becomes a pliki_do_instalacji entry. Its
                                                // source is in the unpack folder under the server
                                                // file name. Its target is in the program folder, or
                                                // its KATALOG_DOCELOWY subfolder, under
                                                // NAZWA_DOCELOWA plus ROZSZERZENIE. Example: folder
                                                // C:\P, subfolder Raporty, name abc and extension
                                                // .dll give C:\P\Raporty\abc.dll.
                                                plik_do_instalacji plik = new plik_do_instalacji();
                                                plik.id_zestawu = zauto.ID;
                                                plik.nr_zest = zauto.ZESTAW_NR;
                                                plik.nr_pliku = p.PLIK_NR;
                                                plik.sciezka = Path.Combine(sciezka, p.SERWER_NAZWA_PLIKU);
                                                string katalogdocelowy = "";
                                                if (!string.IsNullOrEmpty(p.KATALOG_DOCELOWY))
                                                {
                                                    katalogdocelowy = Path.Combine(pr.KATALOG, p.KATALOG_DOCELOWY);
                                                }
                                                else
                                                    katalogdocelowy = pr.KATALOG;
                                                plik.sciezka_docelowa = Path.Combine(katalogdocelowy, p.NAZWA_DOCELOWA + p.ROZSZERZENIE);
                                                plik.odinstaluj = false;
                                                plik.nowy = p.NOWY;
                                                pliki_do_instalacji.pliki.Add(plik);
                                                ls.lista_plikow.Add(plik.sciezka_docelowa);
                                            });
                                            // This history entry goes to the log in the running
                                            // executable's folder, not to the program folder that
                                            // przetwarzaj_pliki writes to.
                                            string nazwa_log = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName), "WAPROUpdateLOG.xml");
                                            List<instalowana_aktualizacja> lista_instalowane = new List<instalowana_aktualizacja>();
                                            XmlSerializer deserializer_l = new XmlSerializer(typeof(List<instalowana_aktualizacja>));

                                            if (File.Exists(nazwa_log))
                                            {
                                                using (StreamReader reader = new StreamReader(nazwa_log))
                                                {
                                                    try
                                                    {
                                                        lista_instalowane = (List<instalowana_aktualizacja>)deserializer_l.Deserialize(reader);
                                                    }
                                                    catch
                                                    {
                                                        lista_instalowane = new List<instalowana_aktualizacja>();
                                                    }
                                                }
                                            }

                                            lista_instalowane.Add(ls);
                                            XmlSerializer serializer_l = new XmlSerializer(typeof(List<instalowana_aktualizacja>));
                                            using (StreamWriter sw = new StreamWriter(nazwa_log))
                                            {
                                                serializer_l.Serialize(sw, lista_instalowane);
                                            }
                                            // The order matters. The file list is saved and the
                                            // cleared install action committed before the pipe
                                            // server stops and the helper starts.
                                            pliki_do_instalacji.zapisz_do_pliku();
                                            Polaczenie.uwork.BeginTransaction();
                                            pr.INSTALUJ = RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.nieinstaluj;
                                            pr.Session.CommitTransaction();
                                            PipeServer.stop();
                                            System.Diagnostics.Process.Start(start);
                                            // return leaves only this program's lambda and skips
                                            // the commit and refresh at its end; the remaining
                                            // programs are still processed.
                                            return;
                                        }
                                    }
                                    // pomin_wszystko latches. Once one set must be skipped, every
                                    // later set in this program's list is skipped too, so no set
                                    // is installed after a skipped one.
                                    bool pomin_wszystko = false;
                                    zestawy.FindAll((RALSAVEL_ZESTAWY z) =>
                              {
                                  // Eligible sets pass the date limit, are ready and downloaded,
                                  // are pending on the server, and are not installed or the run is
                                  // forced.
                                  if (z.DATA_DODANIA.Date <= dataograniczenia.Date && z.czy_gotowy && (!z.zainstalowany || wymus_sql) && z.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji && z.STATUS == RALSAVEL_ZESTAWY.statusy.pobrany)
                                      return true;
                                  else
                                      return false;
                              }).ForEach((RALSAVEL_ZESTAWY z) =>
                              {
                                  bool _pomin = false;
                                  // The missing-download check is repeated before every set, so a
                                  // set that lost its downloaded state aborts the program's
                                  // remaining sets.
                                  if (zestawy.Find((RALSAVEL_ZESTAWY z_) =>
                                  {
                                      if (!z_.czy_gotowy || z_.STATUS != RALSAVEL_ZESTAWY.statusy.pobrany)
                                      {
                                          if ((!z_.zainstalowany || wymus_sql) && z_.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji)
                                          {
                                              return z_.STATUS != RALSAVEL_ZESTAWY.statusy.pobrany;
                                          }
                                      }
                                      return false;
                                  }) != null)
                                  {
                                      throw new Exception("Nie wszystkie zestawy zostały pobrane z serwera WAPRO. Proszę spróbować ponownie.");
                                  }
                                  // Reload reads the set's current row before its flags are used.
                                  z.Reload();

                                  // A base-only run skips sets that carry program files (not
                                  // TYLKOSQL), and with them every later set.
                                  if (!z.TYLKOSQL)
                                  {
                                      if (_typ_instal == typy_instalacji.bazowa)
                                      {
                                          _pomin = true;
                                          pomin_wszystko = true;
                                      }
                                  }
                                  //dla opcji zainstaluj bazową
                                  if (pr.INSTALUJ == RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.instaluj_bazowa)
                                  {
                                      // Programs marked instaluj_bazowa also skip sets that carry
                                      // files and need the program closed. A set with NIE_ZAMYKAJ
                                      // set is still installed.
                                      if (!z.TYLKOSQL && !z.NIE_ZAMYKAJ)
                                      {
                                          _pomin = true;
                                          pomin_wszystko = true;
                                      }
                                  }
                                  if (pomin_wszystko)
                                      _pomin = true;
                                  // AUTOPOPRAWKA sets are left out of this loop entirely. For
                                  // every other set, running GUI helper processes are killed and
                                  // the loop pauses one second, even when the set itself is
                                  // skipped.
                                  if (!z.AUTOPOPRAWKA)
                                  {
                                      Process[] p = Process.GetProcessesByName("WaproInstalacjaSelfGUI");
                                      if (p != null)
                                      {
                                          p.ToList().ForEach((Process en) =>
                                          {
                                              en.Kill();
                                          });
                                          System.Threading.Thread.Sleep(1000);
                                      }
                                      if (!_pomin)
                                      {
                                          // This is the same minimum-version check as in the
                                          // self-update path. blady_wersja_sql is set before the
                                          // throw so the final message names the required version.
                                          if (z.WERSJA_MINIMALNA != 0 && z.WERSJA_MINIMALNA > serwerinfo.numerwersji)
                                          {
                                              blady_wersja_sql = true;
                                              wersja_sql_min = serwerinfo.zwroc_nazwe(z.WERSJA_MINIMALNA);
                                              throw new Exception("Aktualizacja programu " + pr.PRG_KOD.NAZWA_WYWSWIETLANA + ": " + z.OPIS + " nie mogła zostać zaistalowana. Wymagana jest minimalna wersja serwera " + serwerinfo.zwroc_nazwe(z.WERSJA_MINIMALNA));
                                          }
                                          PipeClient.PipeClientstart(false, PipeWymiana.akcje.instalacja_zestaw, 0, "", z.OPIS);
                                          // With tylko_baza false, instaluj copies files and runs
                                          // scripts. Any failure goes to the catch below and stops
                                          // the program's remaining sets.
                                          instaluj(z, pr, false, wymus_sql);

                                          // Sets that carry files get a per-machine installation
                                          // row if none exists yet. TYLKOSQL sets are recorded per
                                          // database inside przetwarzaj_pliki.
                                          if (!z.TYLKOSQL)
                                          {
                                              if (!z.RALSAVEL_UPDATE_INSTALACJEs.ToList().Exists((RALSAVEL_UPDATE_INSTALACJE en) => en.INSTALACJA.ToUpper() == Environment.MachineName.ToUpper()))
                                                  dodajdozainstalowanych(z, "");
                                          }
                                          // The set number is appended to the folder's state file
                                          // after each installed set. If a later set fails, the
                                          // file still lists the sets installed before it.
                                          Instalacja.zapiszstanprogramu(pr.KATALOG, z);
                                      }
                                  }
                              });
                                    // The install action is cleared even when sets were skipped.
                                    // The deferral is reset only when no set pending on the server
                                    // is left uninstalled.
                                    pr.INSTALUJ = RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.nieinstaluj;
                                    if (zestawy.Find(z => z.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji && !z.zainstalowany) == null)
                                    {
                                        pr.PRG_KOD.ODROCZENIE = DateTime.MinValue;
                                    }
                                    pr.Save();
                                }
                                catch (Exception ex)
                                {
                                    // A failing program is logged and recorded as an error row for
                                    // this machine; it does not stop the other programs.
                                    blady = true;
                                    AlmeVik.LogZdarzen.dodaj_log("Instalowanie aktualizacji programu " + pr.PRG_KOD.NAZWA_WYWSWIETLANA + " - błąd " + ex.Message, true);
                                    // The error row is created in the program's session, so the
                                    // commit that follows stores it.
                                    new RALSAVEL_UPDATE_BLEDY_INSTALACJI(pr.Session) { INSTALACJA = Environment.MachineName.ToUpper(), BLAD = ex.Message }.Save();
                                }
                                // The commit runs after success and failure alike, saving either
                                // the program changes or the error row.
                                pr.Session.CommitTransaction();
                                SynchronizacjaProgramow.uaktualnij_programy(true);
                            });
                        }
                    }
                    else
                    {
                        {
                            XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE> kolekcjaprogramow = new XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>(Polaczenie.uwork);
                            kolekcjaprogramow.Criteria = CriteriaOperator.Parse("upper(INSTALACJA) = ? and AKTYWNY = 1 and INSTALUJ > 0", Environment.MachineName.ToUpper());
                            kolekcjaprogramow.Reload();
                            kolekcjaprogramow.Load();
                            // Emergency base run. Program code 12 is excluded, and each program
                            // reports a progress total of 1. Sets are re-applied with tylko_baza
                            // true when they are within the date limit, have zainstalowanySQL set,
                            // are pending on the server and downloaded, and carry at least one
                            // .SQL, .WF2 or .WFS file. No program files are copied in this mode.
                            kolekcjaprogramow.ToList().FindAll((RALSAVEL_PROGRAMY_ZAINSTALOWANE pr) => pr.PRG_KOD.PRG_KOD != 12).ForEach((RALSAVEL_PROGRAMY_ZAINSTALOWANE pr) =>
                            {
                                pr.Reload();
                                Instalacja.sprawdzstanprogramu(pr.KATALOG);
                                PipeClient.PipeClientstart(false, PipeWymiana.akcje.instalacja_program, 0, pr.PRG_KOD.NAZWA_WYWSWIETLANA, "", 1);
                                AlmeVik.LogZdarzen.dodaj_log("Instalowanie awaryjne aktualizacji bazy programu " + pr.PRG_KOD.NAZWA_WYWSWIETLANA, false);

                                try
                                {
                                    pr.zwroc_zestawy(true).FindAll((RALSAVEL_ZESTAWY z) =>
                                  {
                                      if (
                                      z.DATA_DODANIA.Date <= dataograniczenia.Date &&
                                          z.zainstalowanySQL &&
                                       z.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji &&
                                       z.STATUS == RALSAVEL_ZESTAWY.statusy.pobrany && z.pliki_v.ToList().Find(p => p.ROZSZERZENIE.ToUpper() == ".SQL" || p.ROZSZERZENIE.ToUpper() == ".WF2" || p.ROZSZERZENIE.ToUpper() == ".WFS") != null)
                                          return true;
                                      else
                                          return false;
                                  }).ForEach((RALSAVEL_ZESTAWY z) =>
                                  {
                                      // A set below the server's version requirement stops this
                                      // program before any script of it runs.
                                      if (z.WERSJA_MINIMALNA != 0 && z.WERSJA_MINIMALNA > serwerinfo.numerwersji)
                                      {
                                          blady_wersja_sql = true;
                                          wersja_sql_min = serwerinfo.zwroc_nazwe(z.WERSJA_MINIMALNA);
                                          throw new Exception("Aktualizacja programu " + pr.PRG_KOD.NAZWA_WYWSWIETLANA + ": " + z.OPIS + " nie mogła zostać zaistalowana. Wymagana jest minimalna wersja serwera " + serwerinfo.zwroc_nazwe(z.WERSJA_MINIMALNA));
                                      }
                                      z.Reload();
                                      PipeClient.PipeClientstart(false, PipeWymiana.akcje.instalacja_zestaw, 0, "", z.OPIS);
                                      instaluj(z, pr, true, wymus_sql);
                                  });
                                    // Unlike the normal path, this path does not reset the
                                    // deferral.
                                    pr.INSTALUJ = RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.nieinstaluj;
                                }
                                catch (Exception ex)
                                {
                                    blady = true;
                                    AlmeVik.LogZdarzen.dodaj_log("Instalowanie aktualizacji programu " + pr.PRG_KOD.NAZWA_WYWSWIETLANA + " - błąd " + ex.Message, true);
                                    new RALSAVEL_UPDATE_BLEDY_INSTALACJI(pr.Session) { INSTALACJA = Environment.MachineName.ToUpper(), BLAD = ex.Message }.Save();
                                }
                                pr.Session.CommitTransaction();
                            });
                        }
                    }
                    // Picks the final pipe message. Success is sent when no program failed.
                    // Otherwise the version error with the required version name is sent if a
                    // minimum-version check failed, and a generic error if not.
                    if (!blady)
                    {
                        PipeClient.PipeClientstart(false, PipeWymiana.akcje.powodzenie, 0, "", "");
                    }
                    else if (!blady_wersja_sql)
                    {
                        PipeClient.PipeClientstart(false, PipeWymiana.akcje.blad, 0, "", "");
                    }
                    else
                    {
                        PipeClient.PipeClientstart(false, PipeWymiana.akcje.blad_wersja_sql, 0, "", "", 0, wersja_sql_min);
                    }
                    // Services stopped while closing programs are started again on the success
                    // path here and on the outer failure path below.
                    uruchomPonownieZatrzymane();
                }
                catch (Exception ex)
                {
                    // Errors outside the per-program handlers, such as synchronisation or
                    // error-table failures, end up here.
                    AlmeVik.LogZdarzen.dodaj_log("Instalowanie aktualizacji - błąd " + ex.Message, true);
                    uruchomPonownieZatrzymane();
                    // Sending the error message has its own handler, so a pipe failure is only
                    // logged and the lock is still released.
                    try
                    {
                        PipeClient.PipeClientstart(false, PipeWymiana.akcje.blad, 0, "", "");
                    }
                    catch (Exception ex2)
                    {
                        AlmeVik.LogZdarzen.dodaj_log("Instalowanie aktualizacji - błąd " + ex2.Message, true);
                    }
                }
                finally
                {
                    Monitor.Exit(SynchronizacjaProgramow.m_oPadlock);
                }
            }
        }


        #region Pliki z serwera
        /// <summary>
        /// Records that a set was installed, as an insert-or-update on RALSAVEL_UPDATE_INSTALACJE
        /// over its own SqlConnection. An empty _baza writes a per-machine row keyed by set ID and
        /// upper-case machine name. A database name writes a per-database row keyed by set ID and
        /// BAZA. An existing row only gets a new date. The set's collection is then reloaded, so
        /// callers that check it see the new row.
        /// </summary>
        public static void dodajdozainstalowanych(RALSAVEL_ZESTAWY _zestaw, string _baza)
        {
            try
            {
                // The scope uses ReadUncommitted with a ten-minute timeout. The statement only
                // takes effect once Complete is called after ExecuteNonQuery.
                TransactionOptions tran = new TransactionOptions();
                tran.Timeout = TimeSpan.FromMinutes(10);
                tran.IsolationLevel = System.Transactions.IsolationLevel.ReadUncommitted;
                using (var ts = new TransactionScope(TransactionScopeOption.Required, tran))
                {
                    using (SqlConnection conn = new SqlConnection(Polaczenie.zwroc_connection()))
                    {
                        // Opening the connection inside the scope enlists it in the ambient
                        // transaction.
                        conn.Open();
                        string zapytanie = "";
                        if (string.IsNullOrEmpty(_baza))
                        {
                            zapytanie = @"
                                if not exists(select 1 from RALSAVEL_UPDATE_INSTALACJE where ID_ZEST = @ID_ZEST and INSTALACJA = @INSTALACJA)
	                            begin
	                                insert into RALSAVEL_UPDATE_INSTALACJE 
		                            (
			                            ID_ZEST,
			                            BAZA,
			                            INSTALACJA,
			                            DATA_INSTALACJI
		                            )
		                            values
		                            (
			                            @ID_ZEST,
			                            @BAZA,
			                            @INSTALACJA,
			                            @DATA_INSTALACJI
		                            )
	                            end
                                else
                                begin
                                    update RALSAVEL_UPDATE_INSTALACJE set DATA_INSTALACJI = @DATA_INSTALACJI where ID_ZEST = @ID_ZEST and INSTALACJA = @INSTALACJA
                                end
                            ";
                        }
                        else
                        {
                            zapytanie = @"
                                if not exists(select 1 from RALSAVEL_UPDATE_INSTALACJE where ID_ZEST = @ID_ZEST and BAZA = @BAZA)
	                            begin
	                                insert into RALSAVEL_UPDATE_INSTALACJE 
		                            (
			                            ID_ZEST,
			                            BAZA,
			                            INSTALACJA,
			                            DATA_INSTALACJI
		                            )
		                            values
		                            (
			                            @ID_ZEST,
			                            @BAZA,
			                            @INSTALACJA,
			                            @DATA_INSTALACJI
		                            )
	                            end
                                else
                                begin
                                    update RALSAVEL_UPDATE_INSTALACJE set DATA_INSTALACJI = @DATA_INSTALACJI where ID_ZEST = @ID_ZEST and BAZA = @BAZA
                                end
                            ";
                        }
                        // Values go in as parameters rather than as SQL text. DATA_INSTALACJI is
                        // local time, and BAZA holds the empty string for per-machine rows.
                        SqlCommand komenda = new SqlCommand(zapytanie, conn)
                        {
                            CommandType = CommandType.Text,
                            Parameters = { new SqlParameter("@ID_ZEST", _zestaw.ID),
                        new SqlParameter("@BAZA", _baza),
                        new SqlParameter("@INSTALACJA", Environment.MachineName.ToUpper()),
                        new SqlParameter("@DATA_INSTALACJI", System.DateTime.Now)
                        }
                        };
                        komenda.ExecuteNonQuery();
                        ts.Complete();
                        // Mono's SqlClient refuses a close after Complete ("already complete"); the scope still commits.
                        try { conn.Close(); } catch (InvalidOperationException) { }
                    }
                }
                // Reloading makes the new or updated row visible through the set's collection,
                // which uruchom and usun_skopiowane read.
                _zestaw.RALSAVEL_UPDATE_INSTALACJEs.Reload();
                _zestaw.RALSAVEL_UPDATE_INSTALACJEs.Load();

            }
            catch (Exception ex)
            {
                // Any failure, including one in the reload, is rethrown with only the original
                // message and no inner exception.
                throw new Exception("Wystąpił błąd podczas zapisu informacji o instalacji zestawu " + ex.Message);
            }

        }
        /// <summary>
        /// Chooses the unpacking method from the set's version text: the first three characters,
        /// with dots removed, are read as a number. Example: WERSJA 8.50.0 gives 8.5, then 85,
        /// which selects the compressed archive path. 8.40.0 gives 84, which selects the loose-file
        /// path. The log line is written only for full installs.
        /// </summary>
        private static void instaluj(RALSAVEL_ZESTAWY zestaw, RALSAVEL_PROGRAMY_ZAINSTALOWANE program, bool tylko_baza, bool wymus_sql)
        {
            if (!tylko_baza)
                AlmeVik.LogZdarzen.dodaj_log(program.PRG_KOD.NAZWA_WYWSWIETLANA + " wersja " + program.WERSJA + " - instalowanie aktualizacji " + zestaw.LP + " - " + zestaw.OPIS, false);
            if (Convert.ToInt32(zestaw.WERSJA.Substring(0, 3).Replace(".", "")) >= 85)
            {
                instaluj_kompresja(zestaw, program, tylko_baza, false, wymus_sql);
            }
            else
            {
                instaluj_bezkompresji(zestaw, program, tylko_baza, wymus_sql);
            }
        }
        /// <summary>
        /// Puts the set's loose files into a temp folder named after ZESTAW_NR and installs them.
        /// The network share is tried first and the database table second.
        /// </summary>
        private static void instaluj_bezkompresji(RALSAVEL_ZESTAWY zestaw, RALSAVEL_PROGRAMY_ZAINSTALOWANE program, bool tylko_baza, bool wymus_sql)
        {
            string sciezka_wypakuj = Path.Combine(Path.GetTempPath(), zestaw.ZESTAW_NR.ToString());
            Directory.CreateDirectory(sciezka_wypakuj);
            // STATUS is set to do_pobrania in memory first, so it ends as pobrany only when one of
            // the sources delivered the files. The final checks throw on uszkodzony or
            // do_pobrania.
            zestaw.STATUS = RALSAVEL_ZESTAWY.statusy.do_pobrania;

            if (Konfiguracja.sprawdz_dostep_do_sciezki_sieciowej())
            {
                string sciezka_pobierz = Path.Combine(Konfiguracja.zwroc_katalog_zapisu(), zestaw.ZESTAW_NR.ToString());
                if (Directory.Exists(sciezka_pobierz))
                {
                    zestaw.pliki_v.ToList().ForEach((RALSAVEL_VIEW_PLIKI p) =>
                    {
                        string file_out = Path.Combine(sciezka_wypakuj, p.SERWER_NAZWA_PLIKU);
                        string file_in = Path.Combine(sciezka_pobierz, p.SERWER_NAZWA_PLIKU);
                        // Files missing from the share are skipped here, yet the copy is marked
                        // pobrany. The sprawdz calls then run before STATUS is read again.
                        if (File.Exists(file_in))
                        {
                            File.Copy(file_in, file_out, true);
                        }
                    });
                    zestaw.STATUS = RALSAVEL_ZESTAWY.statusy.pobrany;
                    if (Directory.Exists(sciezka_wypakuj))
                    {
                        zestaw.pliki_v.ToList().ForEach((RALSAVEL_VIEW_PLIKI p) =>
                        {
                            p.sprawdz(sciezka_wypakuj, zestaw, false, false);
                        });
                    }
                }
            }
            if (!Directory.Exists(sciezka_wypakuj)) throw new Exception("Nie znaleziono foderu " + sciezka_wypakuj);
            // The database copy is used when the share did not leave the set pobrany or the share
            // cannot be reached.
            if (!Directory.Exists(sciezka_wypakuj) || zestaw.STATUS != RALSAVEL_ZESTAWY.statusy.pobrany || !Konfiguracja.sprawdz_dostep_do_sciezki_sieciowej())
            {
                zestaw.RALSAVEL_UPDATE_PLIKIs.Reload();
                zestaw.RALSAVEL_UPDATE_PLIKIs.Load();
                if (zestaw.RALSAVEL_UPDATE_PLIKIs.Count == 0)
                {
                    zestaw.STATUS = RALSAVEL_ZESTAWY.statusy.uszkodzony;
                    zestaw.Session.CommitTransaction();
                    throw new Exception("Nie znaleziono plików w tabeli dla zestawu ");
                }
                // No rows, or any row whose plik_w_bazie is false, marks the set uszkodzony,
                // commits that status and throws.
                if (zestaw.RALSAVEL_UPDATE_PLIKIs.ToList().Find(p => p.plik_w_bazie == false) != null)
                {
                    zestaw.STATUS = RALSAVEL_ZESTAWY.statusy.uszkodzony;
                    zestaw.Session.CommitTransaction();
                    throw new Exception("Pliki w zestawie są uszkodzone ");
                }
                zestaw.RALSAVEL_UPDATE_PLIKIs.ToList().ForEach((RALSAVEL_UPDATE_PLIKI p) =>
                {
                    File.WriteAllBytes(Path.Combine(sciezka_wypakuj, p.SERWER_NAZWA_PLIKU), p.PLIK);
                });
                zestaw.STATUS = RALSAVEL_ZESTAWY.statusy.pobrany;
                zestaw.pliki_v.ToList().ForEach((RALSAVEL_VIEW_PLIKI p) =>
                {
                    p.sprawdz(sciezka_wypakuj, zestaw, false, false);
                });
            }
            // The commit saves whatever STATUS was reached before the checks below throw.
            zestaw.Session.CommitTransaction();
            if (zestaw.STATUS == RALSAVEL_ZESTAWY.statusy.uszkodzony)
            {
                throw new Exception("Zestaw uszkodzony");
            }
            if (zestaw.STATUS == RALSAVEL_ZESTAWY.statusy.do_pobrania)
            {
                throw new Exception("Zestaw nie jest pobrany");
            }
            przetwarzaj_pliki(zestaw, sciezka_wypakuj, program, tylko_baza, false, wymus_sql);
            // The temp folder is deleted only when the share cannot be reached; with a reachable
            // share it stays in place.
            if (!Konfiguracja.sprawdz_dostep_do_sciezki_sieciowej())
            {
                Directory.Delete(sciezka_wypakuj, true);
            }
        }

        /// <summary>
        /// Unpacks the set's single archive into the temp folder and returns that folder. The
        /// archive is named pack plus ZESTAW_NR with the .wapro extension. With autoaktualizacja
        /// true, the files are only verified, not installed.
        /// </summary>
        private static string instaluj_kompresja(RALSAVEL_ZESTAWY zestaw, RALSAVEL_PROGRAMY_ZAINSTALOWANE program, bool tylko_baza, bool autoaktualizacja, bool wymus_sql)
        {
            string sciezka_wypakuj = Path.Combine(Path.GetTempPath(), zestaw.ZESTAW_NR.ToString());
            string file = Path.Combine(sciezka_wypakuj, "pack" + zestaw.ZESTAW_NR.ToString() + ".wapro");
            Directory.CreateDirectory(sciezka_wypakuj);
            // flag means the database copy is still needed. It is cleared only when the share held
            // the archive, it unpacked, and the file checks left STATUS at pobrany.
            bool flag = true;
            if (Konfiguracja.sprawdz_dostep_do_sciezki_sieciowej())
            {
                string sciezka_pobierz = Path.Combine(Path.Combine(Konfiguracja.zwroc_katalog_zapisu(), zestaw.ZESTAW_NR.ToString()), "pack" + zestaw.ZESTAW_NR.ToString() + ".wapro");
                if (File.Exists(sciezka_pobierz))
                {
                    // An old local archive is removed before copying the share's archive over it.
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }
                    File.Copy(sciezka_pobierz, file, true);
                    try
                    {
                        wypakuj_spakowane(file, sciezka_wypakuj);
                    }
                    catch
                    {
                        // An archive that fails to unpack is deleted from the share, and the set
                        // is marked uszkodzony and committed before the error is rethrown.
                        File.Delete(sciezka_pobierz);
                        zestaw.STATUS = RALSAVEL_ZESTAWY.statusy.uszkodzony;
                        zestaw.Session.CommitTransaction();
                        throw;
                    }
                    if (Directory.Exists(sciezka_wypakuj))
                    {
                        zestaw.pliki_v.ToList().ForEach((RALSAVEL_VIEW_PLIKI p) =>
                        {
                            p.sprawdz(sciezka_wypakuj, zestaw, true, false);
                        });
                        if (zestaw.STATUS == RALSAVEL_ZESTAWY.statusy.pobrany)
                        {
                            flag = false;
                        }
                    }
                }
            }
            if (flag)
            {
                // Database fallback: the first RALSAVEL_ZESTAWY_PLIKI row holds the whole archive.
                // No rows marks the set uszkodzony.
                zestaw.RALSAVEL_ZESTAWY_PLIKIs.Reload();
                zestaw.RALSAVEL_ZESTAWY_PLIKIs.Load();
                if (zestaw.RALSAVEL_ZESTAWY_PLIKIs.Count == 0)
                {
                    zestaw.STATUS = RALSAVEL_ZESTAWY.statusy.uszkodzony;
                    zestaw.Session.CommitTransaction();
                    throw new Exception("Nie znaleziono pliku zestawu");
                }
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
                File.WriteAllBytes(file, zestaw.RALSAVEL_ZESTAWY_PLIKIs.First().PLIK);
                try
                {
                    wypakuj_spakowane(file, sciezka_wypakuj);
                }
                catch
                {
                    zestaw.STATUS = RALSAVEL_ZESTAWY.statusy.uszkodzony;
                    zestaw.Session.CommitTransaction();
                    throw;
                }
            }
            // Every file is checked once more whichever source was used, and the STATUS left by
            // these checks decides whether the method throws.
            zestaw.pliki_v.ToList().ForEach(delegate (RALSAVEL_VIEW_PLIKI p)
            {
                p.sprawdz(sciezka_wypakuj, zestaw, true, false);
            });
            zestaw.Session.CommitTransaction();
            if (zestaw.STATUS == RALSAVEL_ZESTAWY.statusy.uszkodzony)
            {
                throw new Exception("Zestaw uszkodzony (" + zestaw.OPIS + ")");
            }
            if (zestaw.STATUS == RALSAVEL_ZESTAWY.statusy.do_pobrania)
            {
                throw new Exception("Zestaw nie jest pobrany (" + zestaw.OPIS + ")");
            }
            // Only a normal install processes the files and removes the temp folder. The
            // self-update caller keeps the folder, because it passes paths inside it to the
            // helper.
            if (!autoaktualizacja)
            {
                przetwarzaj_pliki(zestaw, sciezka_wypakuj, program, tylko_baza, true, wymus_sql);
                if (!Konfiguracja.sprawdz_dostep_do_sciezki_sieciowej())
                {
                    Directory.Delete(sciezka_wypakuj, true);
                }
            }
            return sciezka_wypakuj;
        }


        /// <summary>
        /// Extracts every file entry of a password-protected zip into outFolder, overwriting
        /// existing files; directory entries are skipped. Every error is rethrown with the archive
        /// path and a note that the set will be marked damaged; the callers do the marking.
        /// </summary>
        private static void wypakuj_spakowane(string archivePath, string outFolder)
        {
            try
            {
                using (ZipFile zf = new ZipFile(archivePath))
                {
                    zf.Password = "ZIP_PASSWORD_PLACEHOLDER";
                    foreach (ZipEntry ze in zf)
                    {
                        if (ze.IsFile)
                        {
                            string file = ze.Name;
                            byte[] buffer = new byte[4096];
                            string fullPath = Path.GetFullPath(Path.Combine(outFolder, file));
                            // Each entry's full path must start with the full outFolder path plus
                            // a separator. Example: outFolder C:\T\5 and entry ..\x.dll resolve to
                            // C:\T\x.dll, which fails this test and stops extraction.
                            if (!fullPath.StartsWith(Path.GetFullPath(outFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar))
                            {
                                throw new Exception("Plik " + file + " wskazuje poza folder zestawu");
                            }
                            if (File.Exists(fullPath))
                            {
                                File.Delete(fullPath);
                            }

                            using (Stream instream = zf.GetInputStream(ze))
                            using (FileStream outstream = File.Create(fullPath))
                            {
                                // Copies the entry through the 4096-byte buffer.
                                StreamUtils.Copy(instream, outstream, buffer);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Błąd rozpakowywania zestawu plików! " + Environment.NewLine + "Ścieżka do pliku aktualizacji: " + archivePath + Environment.NewLine + Environment.NewLine + "Zestaw zostanie oznaczony jako uszkodzony a następnie ponownie pobrany." + Environment.NewLine + Environment.NewLine + "Szczegóły błędu: " + ex.Message);
            }
        }

        /// <summary>
        /// Clears the read-only flag so the following backup and overwrite can replace the file.
        /// Failures are logged and rethrown; the caller turns them into a close-the-program
        /// message.
        /// </summary>
        private static void zmien_atrybuty_pliku(string file)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(file);
                fileInfo.IsReadOnly = false;
            }
            catch (Exception ex)
            {
                AlmeVik.LogZdarzen.dodaj_log("Zmiana atrybutów - błąd " + ex.Message, true);
                throw;
            }
        }
        /// <summary>
        /// Installs an unpacked set in two phases. Files are copied first, unless tylko_baza is
        /// set. Then every script that is not flagged INSTALUJ_BAZA runs against the databases of
        /// this program code and version. On full installs, the finally block appends ls to the
        /// program folder's history log. It then deletes the backups.
        /// </summary>
        private static void przetwarzaj_pliki(RALSAVEL_ZESTAWY zestaw, string sciezka, RALSAVEL_PROGRAMY_ZAINSTALOWANE program, bool tylko_baza, bool kompresja, bool wymus_sql)
        {
            bool blad_zapis = false;
            instalowana_aktualizacja ls = new instalowana_aktualizacja();
            ls.wersja = zestaw.WERSJA;
            ls.lp = zestaw.LP;
            ls.numer = zestaw.ZESTAW_NR.ToString();
            ls.opis = zestaw.LPOPIS;
            ls.data_instalacji = System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToLongTimeString();
            ls.lista_baz = new List<string>();
            ls.lista_bledow = new List<string>();
            ls.lista_plikow = new List<string>();
            // Holds the targets overwritten so far in this set, each with a _cpy backup, so that
            // odkrec can restore them when a later step fails.
            List<string> lista_zmienionych = new List<string>();

            bool jestjpk = false;
            string jpk = " oraz WAPRO JPK";
            try
            {
                //Nie instalujemy pliku gdy tylko_baza
                if (!tylko_baza)
                {
                    // Phase one takes every file except database scripts that lack INSTALUJ_BAZA;
                    // a script flagged INSTALUJ_BAZA is copied like any other file. Example: a
                    // .dll, and a .sql with INSTALUJ_BAZA, are copied. A .wfs without the flag
                    // waits for phase two.
                    zestaw.pliki_v.ToList().FindAll((RALSAVEL_VIEW_PLIKI p) => !((p.ROZSZERZENIE.ToUpper() == ".WF2" || p.ROZSZERZENIE.ToUpper() == ".WFS" || p.ROZSZERZENIE.ToUpper() == ".SQL") && !p.INSTALUJ_BAZA)).ForEach((RALSAVEL_VIEW_PLIKI p) =>
                    {
                        string katalogdocelowy;
                        // Shared files go under WAPROProduct.CommonPath and all others under the
                        // program folder. A KATALOG_DOCELOWY subfolder is created if it is
                        // missing.
                        if (!p.STRUKT_WPSOLNA)
                            katalogdocelowy = program.KATALOG;
                        else
                            katalogdocelowy = WAPROProduct.CommonPath;
                        if (p.KATALOG_DOCELOWY.Length > 0)
                        {
                            katalogdocelowy = Path.Combine(katalogdocelowy, p.KATALOG_DOCELOWY);
                            Directory.CreateDirectory(katalogdocelowy);
                            // A shared subfolder whose name holds the extra product marker sets
                            // jestjpk. The close-the-program messages then name that product too.
                            if (p.STRUKT_WPSOLNA && p.KATALOG_DOCELOWY.ToUpper().Contains("WAPRO JPK"))
                                jestjpk = true;
                        }
                        try
                        {
                            // Unless NIE_ZAMYKAJ is set, the program is closed before each file;
                            // the return value is not checked.
                            if (!zestaw.NIE_ZAMYKAJ)
                            {
                                zamknijprogram(program);
                            }
                            string file = Path.Combine(katalogdocelowy, p.NAZWA_DOCELOWA + p.ROZSZERZENIE);
                            string file2 = Path.Combine(sciezka, p.SERWER_NAZWA_PLIKU);
                            if (!File.Exists(file2))
                            {
                                throw new Exception("brak pliku do instalacji");
                            }
                            if (File.Exists(file))
                            {
                                if (program.PRG_KOD.NAZWA_EXE.ToUpper() == (p.NAZWA_DOCELOWA + p.ROZSZERZENIE).ToUpper())
                                {
                                    if (Convert.ToInt32(program.WERSJA.Replace(".", "")) < Convert.ToInt32(p.NUMER_WERSJI.Substring(0, 7).Replace(".", "")))
                                    {
                                        program.WERSJA = p.NUMER_WERSJI.Substring(0, 7);
                                        program.NIE_POKAZUJ_INFO_WERSJA = false;
                                    }
                                }
                                if (zestaw.SPR_WERSJE_PLIKOW)
                                {
                                    FileVersionInfo plikInfo = FileVersionInfo.GetVersionInfo(file);
                                    if (!string.IsNullOrEmpty(plikInfo.FileVersion))
                                    {
                                        string plWer = plikInfo.FileVersion.Replace(".", "");
                                        string wWer = p.NUMER_WERSJI.Replace(".", "");
                                        int plWerInt, wWerInt;
                                        if (int.TryParse(plWer, out plWerInt) && int.TryParse(wWer, out wWerInt))
                                        {
                                            if (plWerInt > wWerInt)
                                            {
                                                AlmeVik.LogZdarzen.dodaj_log("Zainstalowany plik " + p.NAZWA_DOCELOWA + p.ROZSZERZENIE + " v. " + plikInfo.FileVersion + " ma wyższą wersję niż instalowany. Plik nie został podmieniony.", false);
                                                PipeClient.PipeClientstart(false, PipeWymiana.akcje.progress, 0, "", "");
                                                ls.lista_bledow.Add("Zainstalowany plik " + p.NAZWA_DOCELOWA + p.ROZSZERZENIE + " v. " + plikInfo.FileVersion + " ma wyższą wersję niż instalowany. Plik nie został podmieniony.");
                                                return;
                                            }
                                        }
                                    }
                                }
                                // The _cpy backup is made before the overwrite. odkrec copies it
                                // back on failure and usun_skopiowane deletes it afterwards.
                                try
                                {
                                    zmien_atrybuty_pliku(file);
                                    File.Copy(file, file + "_cpy", true);
                                }
                                catch (Exception ex)
                                {
                                    throw new Exception("zamknij program " + zestaw.PRG_KOD.NAZWA_WYWSWIETLANA + (jestjpk ? jpk : "") + " i spróbuj ponownie." + Environment.NewLine + "Szczegóły błędu: " + ex.Message);
                                }
                            }
                            try
                            {
                                // The target is logged before the copy, so the history shows it
                                // even when the copy fails. It joins lista_zmienionych only after
                                // a successful copy.
                                ls.lista_plikow.Add(file);
                                File.Copy(file2, file, true);
                                lista_zmienionych.Add(file);
                            }
                            catch (Exception ex)
                            {
                                throw new Exception("zamknij program " + zestaw.PRG_KOD.NAZWA_WYWSWIETLANA + (jestjpk ? jpk : "") + " i spróbuj ponownie." + Environment.NewLine + "Szczegóły błędu: " + ex.Message);
                            }
                            // The installed copy is checked at its target. An uszkodzony or
                            // do_pobrania STATUS afterwards aborts the set through the rollback
                            // below.
                            p.sprawdz(file, zestaw, kompresja, true);
                            if (zestaw.STATUS == RALSAVEL_ZESTAWY.statusy.uszkodzony)
                            {
                                throw new Exception("Zestaw uszkodzony (" + zestaw.OPIS + ")");
                            }
                            if (zestaw.STATUS == RALSAVEL_ZESTAWY.statusy.do_pobrania)
                            {
                                throw new Exception("Zestaw nie jest pobrany (" + zestaw.OPIS + ")");
                            }
                            PipeClient.PipeClientstart(false, PipeWymiana.akcje.progress, 0, "", "");
                        }
                        catch (Exception ex)
                        {
                            // Any failure on this file restores every file replaced so far in the
                            // set. The exception then leaves ForEach, so no later file is copied.
                            ls.lista_bledow.Add(p.NAZWA_DOCELOWA + p.ROZSZERZENIE + " - błąd: " + ex.Message);
                            odkrec(lista_zmienionych);
                            throw new Exception("Wystąpił błąd podczas instalowania pliku " + p.NAZWA_DOCELOWA + p.ROZSZERZENIE + ": " + ex.Message);
                        }
                    });
                    try
                    {
                        // Verification runs only when the set has phase-one files, and a failure
                        // there also rolls back the replaced files.
                        if (zestaw.pliki_v.ToList().Find(p => !((p.ROZSZERZENIE.ToUpper() == ".WF2" || p.ROZSZERZENIE.ToUpper() == ".WFS" || p.ROZSZERZENIE.ToUpper() == ".SQL") && !p.INSTALUJ_BAZA)) != null)
                        {
                            weryfikuj_zainstalowane(lista_zmienionych, zestaw);
                        }
                    }
                    catch
                    {
                        odkrec(lista_zmienionych);
                        throw;
                    }
                }
                // Phase two covers database scripts not flagged INSTALUJ_BAZA. The history records
                // the target name followed by the checksum, not a path.
                zestaw.pliki_v.ToList().FindAll((RALSAVEL_VIEW_PLIKI p) => (p.ROZSZERZENIE.ToUpper() == ".WF2" || p.ROZSZERZENIE.ToUpper() == ".WFS" || p.ROZSZERZENIE.ToUpper() == ".SQL") && !p.INSTALUJ_BAZA).ForEach((RALSAVEL_VIEW_PLIKI p) =>
                {
                    try
                    {
                        string sciezka_pliku_nowego = Path.Combine(sciezka, p.SERWER_NAZWA_PLIKU);
                        ls.lista_plikow.Add(p.NAZWA_DOCELOWA + p.SUMA_KONTROLNA);
                        #region Pierwsza baza
                        // The first database is the one named like Polaczenie.bazaRALSAVEL among
                        // the databases remapped to this program code and version. It is handled
                        // before the others, and any failure there stops the whole set.
                        BazyWapro baz = ListaBazWapro.bazy.Find((BazyWapro en) => en.prg_kod_przemapowanie == program.PRG_KOD.PRG_KOD && en.wersja == program.WERSJA && en.baza.ToUpper() == Polaczenie.bazaRALSAVEL.ToUpper());
                        bool wgrane = false;
                        if (baz != null)
                        {
                            // When sprawdz_baze returns false, the database is not touched and a
                            // note says the update will be applied on first start.
                            if (SynchronizacjaProgramow.sprawdz_baze(baz.baza, program, p.PLIK_NR, zestaw.LP))
                            {
                                ls.lista_baz.Add(baz.baza);
                                bool pominieta = false;
                                // A script is skipped here only in a normal run, when the set is
                                // recorded as installed locally or on the network and
                                // sprawdz_poprawke reports the patch as present. Forced and
                                // base-only runs apply it again.
                                if (!wymus_sql && !tylko_baza)
                                {
                                    if (zestaw.zainstalowany_w_sieci || zestaw.zainstalowany)
                                    {
                                        if (baz.sprawdz_poprawke(p.PLIK_NR.ToString()))
                                        {
                                            ls.lista_bledow.Add("Na bazie " + baz.baza + " jest już zainstalowany skrypt " + p.NAZWA_DOCELOWA + p.SUMA_KONTROLNA + " - instalacja pominięta");
                                            pominieta = true;
                                        }
                                    }
                                }
                                if (!pominieta)
                                {
                                    try
                                    {
                                        PipeClient.PipeClientstart(false, PipeWymiana.akcje.instalacja_zestaw, 0, "", "Instalowanie skryptu na bazę : " + baz.baza + System.Environment.NewLine + zestaw.OPIS);
                                        AlmeVik.LogZdarzen.dodaj_log("Instalowanie skryptu na bazę : " + baz.baza, false);
                                        // SQL files run through ObslugaSkryptu and are then
                                        // registered on the database. WF2 and WFS files need the
                                        // program closed and no logged-in users, and are loaded by
                                        // wgraj_wfs.
                                        if (p.ROZSZERZENIE.ToUpper() == ".SQL")
                                        {
                                            ObslugaSkryptu.obsluga(sciezka_pliku_nowego, baz.baza);
                                            baz.zarejestruj_aktywnosc_wfs(p.PLIK_NR.ToString(), p.ROZMIAR, zestaw.OPIS);
                                        }
                                        else
                                        {
                                            if (!zestaw.NIE_ZAMYKAJ)
                                            {
                                                zamknijprogram(program);
                                            }
                                            if (!baz.sprawdz_zalogowanych())
                                            {
                                                throw new Exception("Baza danych jest w użyciu");
                                            }
                                            // Every occurrence of .wapro in the path is replaced
                                            // by the real extension. Example: ...\5\f1.wapro
                                            // becomes ...\5\f1.wfs, and the copy is made under
                                            // that name.
                                            string sciezka_pliku_do_wgrania = sciezka_pliku_nowego.Replace(".wapro", p.ROZSZERZENIE);
                                            File.Copy(sciezka_pliku_nowego, sciezka_pliku_do_wgrania, true);
                                            wgraj_wfs(program.PRG_KOD.PRG_KOD, program.WERSJA, baz, sciezka_pliku_do_wgrania, p.PLIK_NR, zestaw.OPIS);
                                        }
                                        // Each database that received the script gets its own
                                        // per-database installation row.
                                        dodajdozainstalowanych(zestaw, baz.baza);
                                        wgrane = true;
                                    }
                                    catch (Exception ex)
                                    {
                                        ls.lista_bledow.Add("Instalowanie skryptu " + p.PLIK_NR.ToString() + " (" + zestaw.OPIS + ") na bazę : " + baz.baza + " - błąd - " + ex.Message);
                                        throw new Exception("Instalowanie aktualizacji " + p.PLIK_NR.ToString() + " (" + zestaw.OPIS + ") na bazę pierwszą : " + baz.baza + " - błąd - " + ex.Message);
                                    }
                                }
                            }
                            else
                            {
                                ls.lista_bledow.Add("Na bazie " + baz.baza + " nie ma zainstalowanych poprzednich skryptów - aktualizacja zostanie zainstalowana przy pierwszym uruchomieniu");
                            }
                        }
                        #endregion
                        #region pozostałe bazy
                        // These are the remaining databases of the same program code and version.
                        // Their skip test ignores tylko_baza, so a base-only run still skips
                        // scripts already present unless the run is forced.
                        ListaBazWapro.bazy.FindAll((BazyWapro en) => en.prg_kod_przemapowanie == program.PRG_KOD.PRG_KOD && en.wersja == program.WERSJA && en.baza.ToUpper() != Polaczenie.bazaRALSAVEL.ToUpper()).ForEach((BazyWapro baza) =>
                        {
                            if (SynchronizacjaProgramow.sprawdz_baze(baza.baza, program, p.PLIK_NR, zestaw.LP))
                            {
                                if (!wymus_sql)
                                {
                                    if (zestaw.zainstalowany_w_sieci || zestaw.zainstalowany)
                                    {
                                        if (baza.sprawdz_poprawke(p.PLIK_NR.ToString()))
                                        {
                                            ls.lista_bledow.Add("Na bazie " + baza.baza + " jest już zainstalowany skrypt " + p.NAZWA_DOCELOWA + p.SUMA_KONTROLNA + " - instalacja pominięta");
                                            return;
                                        }
                                    }
                                }
                                try
                                {
                                    ls.lista_baz.Add(baza.baza);
                                    PipeClient.PipeClientstart(false, PipeWymiana.akcje.instalacja_zestaw, 0, "", "Instalowanie skryptu na bazę : " + baza.baza + System.Environment.NewLine + zestaw.OPIS);
                                    AlmeVik.LogZdarzen.dodaj_log("Instalowanie skryptu na bazę : " + baza.baza, false);
                                    if (p.ROZSZERZENIE.ToUpper() == ".SQL")
                                    {
                                        ObslugaSkryptu.obsluga(sciezka_pliku_nowego, baza.baza);
                                        baza.zarejestruj_aktywnosc_wfs(p.PLIK_NR.ToString(), p.ROZMIAR, zestaw.OPIS);
                                    }
                                    else
                                    {
                                        if (!zestaw.NIE_ZAMYKAJ)
                                        {
                                            zamknijprogram(program);
                                        }
                                        if (!baza.sprawdz_zalogowanych())
                                        {
                                            throw new Exception("Baza danych jest w użyciu");
                                        }
                                        string sciezka_pliku_do_wgrania = sciezka_pliku_nowego.Replace(".wapro", p.ROZSZERZENIE);
                                        File.Copy(sciezka_pliku_nowego, sciezka_pliku_do_wgrania, true);
                                        wgraj_wfs(program.PRG_KOD.PRG_KOD, program.WERSJA, baza, sciezka_pliku_do_wgrania, p.PLIK_NR, zestaw.OPIS);
                                    }
                                    dodajdozainstalowanych(zestaw, baza.baza);
                                    wgrane = true;
                                }
                                catch (Exception ex)
                                {
                                    // wgrane is shared with the first database. A failure aborts
                                    // the set only while no database has received this script.
                                    // After one success, later failures are logged and the loop
                                    // goes on. Example: if the first database loads and the second
                                    // fails, the failure is only logged. If the first database is
                                    // absent and the second fails, the set fails.
                                    if (!wgrane)
                                    {
                                        throw new Exception("Instalowanie skryptu " + p.PLIK_NR.ToString() + " (" + zestaw.OPIS + ") na bazę : " + baza.baza + " - błąd - " + ex.Message);
                                    }
                                    else
                                    {
                                        ls.lista_bledow.Add("Instalowanie skryptu " + p.PLIK_NR.ToString() + " (" + zestaw.OPIS + ") na bazę : " + baza.baza + " - błąd - " + ex.Message);
                                        AlmeVik.LogZdarzen.dodaj_log("Wgrywanie skryptu " + p.PLIK_NR.ToString() + " (" + zestaw.OPIS + ") na bazę " + baza.baza + " - błąd: " + ex.Message, true);
                                    }
                                }
                            }
                            else
                            {
                                ls.lista_bledow.Add("Na bazie " + baza.baza + " nie ma zainstalowanych poprzednich skryptów - aktualizacja zostanie zainstalowana przy pierwszym uruchomieniu");
                            }
                        });
                        // The progress advances one step per script, after all its databases.
                        PipeClient.PipeClientstart(false, PipeWymiana.akcje.progress, 0, "", "");
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        // A script failure also restores the files replaced in phase one before
                        // the error goes up.
                        ls.lista_bledow.Add(p.NAZWA_DOCELOWA + p.ROZSZERZENIE + " - błąd: " + ex.Message);
                        odkrec(lista_zmienionych);
                        throw ex;
                    }
                });

            }
            catch
            {
                // blad_zapis records the failure for usun_skopiowane before the exception passes
                // through the finally block.
                blad_zapis = true;
                throw;
            }
            finally
            {
                try
                {
                    // History is written only for full installs that produced at least one file or
                    // message. A corrupt log is replaced by a list holding only this entry.
                    if (!tylko_baza)
                    {
                        if (ls.lista_plikow.Count > 0 || ls.lista_bledow.Count > 0)
                        {
                            string nazwa_log = System.IO.Path.Combine(program.KATALOG, "WAPROUpdateLOG.xml");
                            List<instalowana_aktualizacja> lista_instalowane = new List<instalowana_aktualizacja>();
                            XmlSerializer serializer_l;
                            if (File.Exists(nazwa_log))
                            {
                                XmlSerializer deserializer_l = new XmlSerializer(typeof(List<instalowana_aktualizacja>));
                                using (StreamReader reader = new StreamReader(nazwa_log))
                                {
                                    try
                                    {
                                        lista_instalowane = (List<instalowana_aktualizacja>)deserializer_l.Deserialize(reader);
                                    }
                                    catch
                                    {
                                        lista_instalowane = new List<instalowana_aktualizacja>();
                                    }
                                }
                            }
                            lista_instalowane.Add(ls);
                            serializer_l = new XmlSerializer(typeof(List<instalowana_aktualizacja>));
                            using (StreamWriter sw = new StreamWriter(nazwa_log))
                            {
                                serializer_l.Serialize(sw, lista_instalowane);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Wystąpił błąd podczas zapisu logu instalacji!" + Environment.NewLine + ex.Message);
                }
                // Backups are removed after success and after failure. For failures handled above,
                // odkrec has already moved them back, so none are left to delete.
                usun_skopiowane(lista_zmienionych, zestaw, tylko_baza, blad_zapis);
            }
        }
        /// <summary>
        /// Loads a WF2 or WFS file into one database through the native routine and confirms it. It
        /// fails when the status buffer comes back non-empty, or when sprawdz_poprawke does not
        /// report the file's GUID afterwards. On success it sets zaktualizowano.
        /// </summary>
        private static void wgraj_wfs(int prg_kod, string wersja, BazyWapro baza, string sciezka_instalacji, Guid numer_pliku, string opis)
        {
            // The program version is passed as its digits: 8.90.0 becomes 8900.
            Int32 wer = Convert.ToInt32(wersja.Replace(".", ""));
            // Only the first two characters of db_wersja are read as a number; for example,
            // 15.0.2000 gives 15.
            int serv = Convert.ToInt32(baza.db_wersja.Substring(0, 2));
            StringBuilder Srv = new StringBuilder(2048);
            StringBuilder DBa = new StringBuilder(2048);
            StringBuilder FN = new StringBuilder(256);
            StringBuilder Gu = new StringBuilder(256);
            StringBuilder Ds = new StringBuilder(1024);
            StringBuilder St = new StringBuilder(2048);
            Srv.Append(Polaczenie.serwerWU);
            DBa.Append(baza.baza);
            FN.Append(sciezka_instalacji);
            Gu.Append(numer_pliku.ToString());
            Ds.Append(opis);
            UpDateDBaseServiceApp(Srv, DBa, 1, prg_kod, wer, serv, FN, Gu, Ds, St);
            // Any text written into the status buffer is treated as the error message.
            if (!string.IsNullOrEmpty(St.ToString())) { throw new Exception("Błąd podczas wgrywania skryptu SQL. Serwer: " + Srv + " baza danych: " + DBa + "! waproadmin.dll [" + St.ToString() + "]"); }
            // A call that reports no error but leaves the patch unregistered fails too.
            if (!baza.sprawdz_poprawke(numer_pliku.ToString())) { throw new Exception("Błąd podczas wgrywania skryptu SQL. Serwer: " + Srv + " baza danych: " + DBa + "! waproadmin.dll [" + St.ToString() + "]"); }
            baza.zaktualizowano = true;
        }
        /// <summary>
        /// Rolls back replaced files. Each path that has a _cpy backup gets the backup copied over
        /// it, and the backup is then deleted. Paths without a backup were new files and stay as
        /// installed.
        /// </summary>
        private static void odkrec(List<string> sciezki)
        {
            sciezki.ForEach((string en) =>
            {
                if (File.Exists(en + "_cpy"))
                {
                    File.Copy(en + "_cpy", en, true);
                    File.Delete(en + "_cpy");
                }
            });
        }
        /// <summary>
        /// Checks every phase-one file of the set after copying, unless WYLACZ_SPR_INSTAL turns the
        /// check off. Each file is looked up in the list of replaced paths by a case-insensitive
        /// suffix match.
        /// </summary>
        private static void weryfikuj_zainstalowane(List<string> sciezki, RALSAVEL_ZESTAWY zestaw)
        {
            if (Konfiguracja.rekord.WYLACZ_SPR_INSTAL)
            {
                return;
            }
            PipeClient.PipeClientstart(false, PipeWymiana.akcje.weryfikacja, 0, "", "");
            // Waits 1.5 seconds after notifying the client before the checks begin.
            System.Threading.Thread.Sleep(1500);
            zestaw.pliki_v.ToList().FindAll((RALSAVEL_VIEW_PLIKI p) => !((p.ROZSZERZENIE.ToUpper() == ".WF2" || p.ROZSZERZENIE.ToUpper() == ".WFS" || p.ROZSZERZENIE.ToUpper() == ".SQL") && !p.INSTALUJ_BAZA)).ForEach((RALSAVEL_VIEW_PLIKI p) =>
            {
                string text = sciezki.Find((string en) =>
                {
                    // val is a separator, then the upper-case KATALOG_DOCELOWY and a separator if
                    // one is set, then the name and extension. Example: Raporty, abc and .dll give
                    // \RAPORTY\ABC.DLL. This matches C:\P\Raporty\abc.dll, because the text from
                    // its first occurrence to the end equals val.
                    string val = Path.DirectorySeparatorChar + ((!string.IsNullOrEmpty(p.KATALOG_DOCELOWY)) ? (p.KATALOG_DOCELOWY.ToUpper() + Path.DirectorySeparatorChar) : "") + p.NAZWA_DOCELOWA.ToUpper() + p.ROZSZERZENIE.ToUpper();
                    int num = en.ToUpper().IndexOf(val);
                    return num > -1 && val.ToUpper() == en.Substring(num).ToUpper();
                });
                // A file missing from the list fails the set unless SPR_WERSJE_PLIKOW is set; in
                // that mode, files kept for their higher version are expected to be absent.
                if (string.IsNullOrEmpty(text))
                {
                    if (!zestaw.SPR_WERSJE_PLIKOW)
                        throw new Exception("Nie zainstalowano pliku " + ((!string.IsNullOrEmpty(p.KATALOG_DOCELOWY)) ? (p.KATALOG_DOCELOWY + "\\") : "") + p.NAZWA_DOCELOWA + p.ROZSZERZENIE);
                }
                else
                {
                    // A found file is checked at its installed path by the one-argument sprawdz.
                    p.sprawdz(text);
                }
            });
        }

        /// <summary>
        /// Kasowanie kopii zapasowych podmienionych plików
        /// </summary>
        /// <param name="sciezki">Lista podmienionych plików</param>
        /// <param name="zestaw">Zestaw z którego zostały wgrane pliki</param>
        /// <param name="tylko_baza">Czy instalowana była tylko baza</param>
        /// <param name="_blady">Czy wystąpił błąd</param>
        private static void usun_skopiowane(List<string> sciezki, RALSAVEL_ZESTAWY zestaw, bool tylko_baza, bool _blady)
        {
            try
            {
                sciezki.ForEach((string en) =>
                {
                    if (File.Exists(en + "_cpy"))
                    {
                        File.Delete(en + "_cpy");
                    }
                });
            }
            catch (Exception er)
            {
                // If a backup cannot be deleted, this machine's installation rows for the set are
                // removed and committed. The originals are then restored and the set fails.
                if (zestaw.RALSAVEL_UPDATE_INSTALACJEs.ToList().Find((RALSAVEL_UPDATE_INSTALACJE en) => en.INSTALACJA.ToUpper() == Environment.MachineName.ToUpper()) != null)
                {
                    zestaw.Session.Delete((from en in zestaw.RALSAVEL_UPDATE_INSTALACJEs.ToList()
                                           where en.INSTALACJA.ToUpper() == Environment.MachineName.ToUpper()
                                           select en).ToList());
                    zestaw.Session.CommitTransaction();
                }
                odkrec(sciezki);
                throw new Exception("Weryfikacja poprawności plików zakończyła się błędem. Zostały przywrócone oryginalne pliki. Spróbuj zainstalować ponownie." + Environment.NewLine + er.Message);
            }
        }
        /// <summary>
        /// Closes every installed instance of the product whose numeric Id matches the program
        /// code, but only instances with an install location.
        /// </summary>
        private static bool zamknijprogram(RALSAVEL_PROGRAMY_ZAINSTALOWANE program)
        {
            try
            {
                // If closing any instance fails, the exception makes the result false. With no
                // matching product the result is true.
                WAPROProduct.Installed.ToList().FindAll((WAPROProductInstalled i) => (int)i.Id == program.PRG_KOD.PRG_KOD && i.IsInstalled).ForEach((WAPROProductInstalled inst) =>
                {
                    inst.Instances.ToList().FindAll((InstanceOfInstalledProduct inf) => (!string.IsNullOrEmpty(inf.InstallLocation))).ForEach((InstanceOfInstalledProduct instancja) =>
                    {
                        if (!zamknijprogram_in(inst, instancja, program.PROCES))
                        {
                            throw new Exception("Program nie został zamknięty");
                        }
                    });
                });
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Kills all local processes named like the program's PROCES, ignoring case. It then stops
        /// related services and adds each stopped one to listazatrzymanych for the restart at the
        /// end. Any exception is logged and gives false.
        /// </summary>
        private static bool zamknijprogram_in(WAPROProductInstalled program, InstanceOfInstalledProduct instancja, string proces)
        {
            try
            {
                // For this product code nothing is closed and the result is true.
                if (program.Id == ProductCodeId.USWAPRO) return true;
                Process.GetProcesses(".").ToList().FindAll((Process en) => en.ProcessName.ToUpper() == proces.ToUpper()).ForEach((Process en) =>
                    {
                        en.Kill();
                    });
                // For two product codes, a running service is stopped when its name holds the
                // product marker and its image path contains the product's path. Each stop waits
                // up to 30 seconds for Stopped, then a further 2 seconds.
                if (program.Id == ProductCodeId.VARIUSSERVICE) //9
                {
                    List<ServiceController> Services9 = ServiceController.GetServices().ToList().FindAll((ServiceController en) => en.ServiceName.ToUpper().Contains("WAPRO"));
                    string servpath = WAPROProduct.GetPath(ProductCodeId.VARIUSSERVICE).FirstOrDefault();
                    if (!string.IsNullOrEmpty(servpath))
                    {
                        Services9.FindAll((ServiceController s) => (GetPathOfService(s.ServiceName).Contains(servpath))).ForEach((ServiceController s) =>
                        {
                            if (s.Status == ServiceControllerStatus.Running)
                            {
                                // The stored entry is the product path that was used for matching,
                                // so uruchomPonownieZatrzymane finds the service again by its
                                // image path.
                                listazatrzymanych.Add(WAPROProduct.GetPath(ProductCodeId.VARIUSSERVICE).FirstOrDefault());
                                s.Stop();
                                s.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 30));
                                System.Threading.Thread.Sleep(2000);
                            }
                        });
                    }
                }
                if (program.Id == ProductCodeId.MOBILE) //7
                {
                    List<ServiceController> Services7 = ServiceController.GetServices().ToList().FindAll((ServiceController en) => en.ServiceName.ToUpper().Contains("MOBILE"));
                    string servpath = WAPROProduct.GetPath(ProductCodeId.MOBILE).FirstOrDefault();
                    if (!string.IsNullOrEmpty(servpath))
                    {
                        Services7.FindAll((ServiceController s) => (GetPathOfService(s.ServiceName).Contains(servpath))).ForEach((ServiceController s) =>
                        {
                            if (s.Status == ServiceControllerStatus.Running)
                            {
                                listazatrzymanych.Add(WAPROProduct.GetPath(ProductCodeId.MOBILE).FirstOrDefault());
                                s.Stop();
                                s.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 30));
                                System.Threading.Thread.Sleep(2000);
                            }
                        });
                    }
                }
                // Whatever the program, the automatic-tasks service, found by its name inside the
                // image path, is also stopped if running. It is recorded under that same name.
                List<ServiceController> Services = ServiceController.GetServices().ToList().FindAll((ServiceController en) => en.ServiceName.ToUpper().Contains("WAPRO"));
                string nazwa = "WAPRO Czynnosci automatyczne";
                Services.FindAll((ServiceController s) => (GetPathOfService(s.ServiceName).Contains(nazwa))).ForEach((ServiceController s) =>
                {
                    if (s.Status == ServiceControllerStatus.Running)
                    {
                        listazatrzymanych.Add("WAPRO Czynnosci automatyczne");
                        s.Stop();
                        s.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 30));
                        System.Threading.Thread.Sleep(2000);
                    }
                });
                // A short pause follows, after which the caller goes on to replace files.
                System.Threading.Thread.Sleep(500);
                return true;
            }
            catch (Exception ex)
            {
                AlmeVik.LogZdarzen.dodaj_log(ex.Message, true);
                return false;
            }
        }
        /// <summary>
        /// Starts again every stopped service that has the product marker in its name and an image
        /// path containing an entry of listazatrzymanych. It waits up to 5 seconds for each and
        /// ignores a timeout. Errors are logged and give false.
        /// </summary>
        private static bool uruchomPonownieZatrzymane()
        {
            try
            {
                List<ServiceController> listauslug = ServiceController.GetServices().ToList().FindAll((ServiceController en) => en.ServiceName.ToUpper().Contains("WAPRO"));
                // The null checks cover a call made before uruchom has created the list. An empty
                // list starts nothing.
                if (listazatrzymanych == null || listauslug == null) return true;
                listazatrzymanych.ForEach((en) => {
                    listauslug.FindAll((ServiceController s) => (GetPathOfService(s.ServiceName).Contains(en))).ForEach((ServiceController s) =>
                    {
                        if (s.Status == ServiceControllerStatus.Stopped)
                    {
                            s.Start();
                            try { s.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 5)); }
                            catch (System.ServiceProcess.TimeoutException) { }
                        }
                    });
                });
            }
            catch (Exception ex)
            {
                AlmeVik.LogZdarzen.dodaj_log("Wystąpił błąd podczas uruchamiania procesów. " + ex.Message, true);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Looks the service up through WMI Win32_Service by name and returns its PathName, the
        /// executable path with any arguments. Returns null when no service matches or when the
        /// query fails.
        /// </summary>
        private static string GetPathOfService(string serviceName)
        {
            try
            {
                // Backslashes and single quotes are escaped for the WQL string literal; for
                // example, a'b becomes a\'b.
                string nazwaUslugi = serviceName.Replace("\\", "\\\\").Replace("'", "\\'");
                using (var managementObjectSearcher = new System.Management.ManagementObjectSearcher(
                    new System.Management.WqlObjectQuery(string.Format("SELECT * FROM Win32_Service WHERE Name = '{0}'", nazwaUslugi))))
                using (var wyniki = managementObjectSearcher.Get())
                {
                    foreach (var managementObject in wyniki)
                    {
                        // Only the first result is read, since a service name identifies at most
                        // one service.
                        return managementObject.GetPropertyValue("PathName").ToString();
                    }
                }

                return null;
            }
            catch { return null; }
        }
        /// <summary>
        /// Appends the set number to autoupdate_info.xml in the given folder and rewrites the file.
        /// Duplicates are not filtered, so a set installed twice is listed twice. Errors are
        /// rethrown with a message.
        /// </summary>
        public static void zapiszstanprogramu(string katalog, RALSAVEL_ZESTAWY zestaw)
        {
            try
            {
                // A file that cannot be opened makes sprawdzstanprogramu return null, so the list
                // starts from a new Update_info.
                Update_info up = sprawdzstanprogramu(katalog) ?? new Update_info();
                up.lista_poprawek.Add(zestaw.ZESTAW_NR);
                XmlSerializer serializer = new XmlSerializer(typeof(Update_info));
                using (StreamWriter sw = new StreamWriter(Path.Combine(katalog, "autoupdate_info.xml")))
                {
                    serializer.Serialize(sw, up);
                    sw.Close();
                }
            }
            catch (Exception er)
            {
                throw new Exception("Wystąpił błąd podczas zapisu informacji o zainstalowych poprawkach!" + Environment.NewLine + er.Message);
            }
        }
        /// <summary>
        /// Overwrites the state file with an empty Update_info. Any error, such as a missing
        /// folder, is ignored.
        /// </summary>
        public static void wyczyscstanprogramu(string katalog)
        {
            try
            {
                Update_info up = new Update_info();
                XmlSerializer serializer = new XmlSerializer(typeof(Update_info));
                using (StreamWriter sw = new StreamWriter(Path.Combine(katalog, "autoupdate_info.xml")))
                {
                    serializer.Serialize(sw, up);
                    sw.Close();
                }
            }
            catch { }
        }
        /// <summary>
        /// Reads the state file. Content that does not deserialise gives an empty Update_info. A
        /// file that cannot be opened, for example because it does not exist, gives null.
        /// </summary>
        public static Update_info sprawdzstanprogramu(string katalog)
        {
            Update_info up = new Update_info();
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(Update_info));
                using (StreamReader reader = new StreamReader(Path.Combine(katalog, "autoupdate_info.xml")))
                {
                    try
                    {
                        up = (Update_info)deserializer.Deserialize(reader);
                    }
                    catch
                    {
                        up = new Update_info();
                    }
                }
                return up;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Deletes copies of a file from VirtualStore folders. It looks under the current user's
        /// local application data and under AppData\Local\VirtualStore of each folder in C:\Users.
        /// Errors are rethrown with a message.
        /// </summary>
        private static void usunWirtualStore(string _sciezka)
        {
            try
            {
                // The path is cut to start at the first occurrence of PROGRAM, ignoring case:
                // C:\Program Files\X\a.dll becomes Program Files\X\a.dll, a path relative to the
                // VirtualStore root.
                var index = _sciezka.ToUpper().IndexOf("PROGRAM");
                if (index > -1) _sciezka = _sciezka.Substring(index);
                var cd = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VirtualStore");
                cd = Path.Combine(cd, _sciezka);
                if (File.Exists(cd)) File.Delete(cd);
                // GetDirectories returns full paths, so Path.Combine with C:\Users leaves d
                // unchanged.
                Directory.GetDirectories("C:\\Users\\").ToList().ForEach((string d) =>
                {
                    var td = Path.Combine(@"C:\Users", d);
                    td = Path.Combine(td, "AppData\\Local\\VirtualStore");
                    td = Path.Combine(td, _sciezka);
                    if (File.Exists(td)) File.Delete(td);
                });

            }
            catch (Exception er)
            {
                throw new Exception("Wystąpił błąd podczas kasowania katalogu VirtualStore. " + er.Message);
            }
        }

        #endregion

        #region typy
        /// <summary>
        /// Normalna - automatycznie
        /// Bazowa - instalowany jest tylko plik bazy
        /// Bazowa awaryjna - ponowne wgranie skryptów bazy z zestawów już zainstalowanych
        /// Normalna wymuszona - ponowna instalacja zestawów, także już zainstalowanych skryptów bazy
        /// </summary>
        public enum typy_instalacji
        {
            normalna,
            /// <summary>
            /// In uruchom, a set that carries program files (not TYLKOSQL) stops installation of
            /// itself and every later set of the program.
            /// </summary>
            bazowa,
            /// <summary>
            /// Handled by the else branch of uruchom, which skips program code 12 and passes
            /// tylko_baza true.
            /// </summary>
            bazowa_awaryjna,
            /// <summary>
            /// uruchom turns this into normalna with wymus_sql set, after clearing this machine's
            /// installation records.
            /// </summary>
            normalna_wymuszona
        }
        #endregion
    }
}

/*
 * Runs one update installation pass for the programs registered as active on this computer,
 * holding the _padlock monitor for the whole pass. It connects and applies access checks, and may
 * re-enter itself in a forced mode for _prgAktAll or for program code 12. It then rewrites each
 * program's INSTALUJ mark by the rules of the installation mode, asks before closing running
 * programs, and commits the marks. When the ValdaNia service is running and something is still
 * marked, it resets the shared PipeWymiana status, swaps the form's timers and starts the pipe
 * client with an action chosen by mode. On failure it stores a per-computer error for forced runs,
 * or clears the pending state otherwise.
 */
using DevExpress.LookAndFeel;
using DevExpress.XtraBars.Alerter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlmeVik;
using DevExpress.XtraGrid.Columns;
using ZalreVan;
using System.Diagnostics;
using System.Threading;
using DevExpress.Utils.Extensions;
using DevExpress.XtraSplashScreen;

namespace LorriLia
{
    partial class OknoGlowne
    {
        /// <summary>
        /// Entry point for one installation run: kod is the program code the run is for, and
        /// rodzaj_instalacji picks the marking rules. Calls nest at most two levels deep. For
        /// example, an automatyczna call with _prgAktAll = 5 re-enters as Zainstaluj(5,
        /// reczna_wymuszona). If program 12 then has updates, that call re-enters again as
        /// Zainstaluj(12, wymuszona).
        /// </summary>
        private void Zainstaluj(Int32 kod, AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji rodzaj_instalacji)
        {
            try
            {
                // A connection failure is handled here, before the lock is taken, so the finally
                // below never exits a monitor this call does not hold.
                Polaczenie.polacz(false);
            }
            catch (Exception)
            {
                Odswiez();
                return;
            }

            try
            {
                // Enter sits inside the try, so every return and throw below passes through the
                // finally, and each nested call exits once for its own Enter.
                Monitor.Enter(_padlock);

                // Both access checks throw instead of returning, so their message reaches the
                // catch block. There it is stored as an error row or followed by a reset,
                // depending on the mode.
                if (_trybPodglad)
                    throw new Exception("Instalacja aktualizacji może być przeprowadzona tylko przez administratora wskazanego w konfiguracji ValdaNia");

                if (_trybTerminalowy && !_administratorTerminala)
                    throw new Exception("Instalacja aktualiacji na serwerze " + Environment.MachineName +
                                        " może być przeprowadzona tylko przez administratora wskazanego w konfiguracji ValdaNia");

                // Monitor is re-entrant, so this recursive call on the same thread takes _padlock
                // again without blocking. The outer finally releases only the outer hold. A
                // pending _prgAktAll value sends any mode other than reczna_wymuszona into a reczna_wymuszona
                // run, unless program code 12 is being installed.
                if (rodzaj_instalacji != AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.reczna_wymuszona && _prgAktAll != 0 && kod != 12)
                {
                    Zainstaluj(_prgAktAll, AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.reczna_wymuszona);
                    return;
                }

                // Per-run state. The list collects the executables of programs the user agreed to
                // close. The notice time stays at MinValue until a declined question or a failure
                // stamps it.
                _doUruchomienia = new List<string>();
                _dataKomunikatuInstal = DateTime.MinValue;


                SynchronizacjaProgramow.uaktualnij_programy(true);
                var prgzains = new DevExpress.Xpo.XPCollection<AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE>(Polaczenie.uwork);
                // Only rows whose INSTALACJA equals this computer's name in upper case and that
                // are active are loaded. Reload followed by Load makes the collection fetch fresh
                // rows.
                prgzains.CriteriaString = "upper(INSTALACJA) = '" + Environment.MachineName.ToUpper() + "' and AKTYWNY = 1";
                prgzains.Reload();
                prgzains.Load();

                // The list holds the same persistent objects as the collection, so the later Save
                // calls and commits write the INSTALUJ values set through it.
                var prgzainsList = prgzains.ToList();
                var prgzains_self = prgzainsList.Find(en => en.PRG_KOD.PRG_KOD == 12 && en.czy_sa_aktualizacje(true));

                // When program code 12 has updates of its own and is not the code asked for, it
                // goes first. Every other program is marked nieinstaluj and committed before the forced
                // recursive call, so the service sees only that one program.
                if (prgzains_self != null && prgzains_self.PRG_KOD.PRG_KOD != kod)
                {
                    prgzainsList.ForEach(en => en.INSTALUJ = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.nieinstaluj);
                    prgzains_self.INSTALUJ = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.instaluj;
                    prgzains_self.Session.CommitTransaction();
                    // In this nested call kod is 12, so neither redirect fires and the login is
                    // skipped. No marking branch below matches wymuszona, so the committed marks
                    // are used as they stand. The call ends by launching the self-installer and
                    // the pipe run.
                    Zainstaluj(prgzains_self.PRG_KOD.PRG_KOD, AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.wymuszona);
                    return;
                }

                // Only modes other than automatyczna ask for an administrator login, and only when
                // the configuration requires one and code 12 is not being installed. A cancelled
                // login returns without changing any marks.
                if (rodzaj_instalacji != AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.automatyczna &&
                    Konfiguracja.rekord.UPRAWNIENIA_INSTALL == AlmeVik.RALSAVEL_UPDATE.RALSAVEL_KONFIGURACJA.uprawnienia.Administrator && kod != 12)
                {
                    // The dialog is modal, and ZwrocStatusLogowania reports whether the login
                    // succeeded. The early return still releases the lock in the finally block.
                    var login = new LogowanieAdministrator();
                    login.ShowDialog();
                    if (!login.ZwrocStatusLogowania())
                        return;
                }

                // Each mode first clears every mark, so only programs chosen by the rules below
                // end up marked instaluj.
                if (rodzaj_instalacji == AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.automatyczna_bazowa)
                {
                    prgzainsList
                        .ForEach(en => en.INSTALUJ = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.nieinstaluj);

                    // Example: a set holding a.sql and B.SQL qualifies, because extensions are
                    // compared in upper case. A set holding a.sql and x.dll does not. A set with
                    // no files also qualifies, since the inner Find then returns null.
                    prgzainsList
                        .FindAll(en => en.czy_sa_aktualizacje(true) && en.AKTYWNY).ForEach(en =>
                        {
                            // In automatyczna_bazowa mode a program is marked only if some ready, uninstalled
                            // set contains nothing but .SQL files. A set with any other extension
                            // does not qualify.
                            if (en.zwroc_zestawy(true).Find(z => z.czy_gotowy && !z.zainstalowany && z.pliki_v.ToList().Find(p => p.ROZSZERZENIE.ToUpper() != ".SQL") == null) != null)
                                en.INSTALUJ = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.instaluj;

                            // Save runs for every candidate, marked or not, so the cleared
                            // nieinstaluj mark is stored too.
                            en.Save();
                        });
                }
                else if (rodzaj_instalacji == AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.instalacja)
                {
                    prgzainsList
                        .ForEach(en => en.INSTALUJ = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.nieinstaluj);

                    // Code 12 is left out here and in zaleznosc, so in these modes it keeps the
                    // nieinstaluj mark set just above.
                    prgzainsList
                        .FindAll(en => en.czy_sa_aktualizacje(true) && en.AKTYWNY && en.PRG_KOD.PRG_KOD != 12).ForEach(en =>
                        {
                            // Three cases: this computer is the designated one, another computer
                            // is designated, or none is. Only the middle case delays installation.
                            if (Konfiguracja.rekord.KOM_WSKAZANY && !string.IsNullOrEmpty(Konfiguracja.rekord.WSKAZANY_NAZWA) &&
                                Environment.MachineName.ToUpper() == Konfiguracja.rekord.WSKAZANY_NAZWA.ToUpper())
                            {
                                if (en.zwroc_zestawy(true).Find(z => z.czy_gotowy && !z.zainstalowany) != null)
                                    en.INSTALUJ = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.instaluj;
                            }
                            else if (Konfiguracja.rekord.KOM_WSKAZANY)
                            {
                                // Example: a set downloaded on day 1 at 10:00 qualifies from day 4
                                // at 10:00. It qualifies sooner once it is installed elsewhere on
                                // the network.
                                if (en.zwroc_zestawy(true).Find(z =>
                                    z.czy_gotowy && !z.zainstalowany && (z.DATA_POBRANIA.AddDays(3) <= DateTime.Now ||
                                    z.zainstalowany_w_sieci)) != null)
                                    en.INSTALUJ = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.instaluj;
                            }
                            else
                            {
                                // With no designated computer, any ready, uninstalled set marks
                                // the program at once.
                                if (en.zwroc_zestawy(true).Find(z => z.czy_gotowy && !z.zainstalowany) != null)
                                    en.INSTALUJ = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.instaluj;
                            }

                            // If the program is running somewhere on the network, the same 3-day
                            // or installed-on-network rule overrides the instaluj set above, even on
                            // the designated computer.
                            if (en.PRG_KOD.czy_uruchomiony_w_sieci())
                            {
                                if (en.zwroc_zestawy(true).Find(z =>
                                        z.czy_gotowy && !z.zainstalowany && (z.DATA_POBRANIA.AddDays(3) <= DateTime.Now ||
                                                                             z.zainstalowany_w_sieci)) == null)
                                    en.INSTALUJ = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.nieinstaluj;
                            }

                            // A future ODROCZENIE postpones the program, whatever the rules above
                            // decided.
                            if (en.PRG_KOD.ODROCZENIE > DateTime.Now)
                            {
                                en.INSTALUJ = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.nieinstaluj;
                            }

                            en.Save();
                        });
                }
                else if (rodzaj_instalacji == AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.zaleznosc)
                {
                    prgzainsList
                        .ForEach(en => en.INSTALUJ = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.nieinstaluj);

                    prgzainsList
                        .FindAll(en => en.czy_sa_aktualizacje(true) && en.AKTYWNY && en.PRG_KOD.PRG_KOD != 12).ForEach(en =>
                        {
                            // zaleznosc ignores designation, network use and postponement, so any
                            // ready, uninstalled set is enough.
                            if (en.zwroc_zestawy(true).Find(z => z.czy_gotowy && !z.zainstalowany) != null)
                                en.INSTALUJ = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.instaluj;

                            en.Save();
                        });
                }

                // The automatic modes never ask about closing programs. The process list is read
                // once, from the local machine, and reused for every program.
                if (rodzaj_instalacji != AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.automatyczna_bazowa &&
                    rodzaj_instalacji != AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.automatyczna)
                {
                    var listaproc = Process.GetProcesses(".").ToList();

                    // Only programs that kept the instaluj mark through the rules above are
                    // checked.
                    prgzainsList
                        .FindAll(en => en.czy_sa_aktualizacje(true) && en.AKTYWNY && en.INSTALUJ == AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.instaluj).ForEach(en =>
                        {
                            // Only one kind of set triggers the request to close a running
                            // program: ready, uninstalled, do_instalacji on the server, pobrany
                            // status, holding at least one non-.SQL file, and without NIE_ZAMYKAJ.
                            // Program code 12 never triggers the request.
                            if (en.zwroc_zestawy(true)
                                    .Find(z => z.czy_gotowy && !z.zainstalowany && z.STATUS_SERW == AlmeVik.RALSAVEL_UPDATE.RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji
                                                            && z.STATUS == AlmeVik.RALSAVEL_UPDATE.RALSAVEL_ZESTAWY.statusy.pobrany
                                                            && z.pliki_v.ToList().Find(p => p.ROZSZERZENIE.ToUpper() != ".SQL") != null
                                                            && !z.NIE_ZAMYKAJ) != null
                                && listaproc.FindIndex(p => (p.ProcessName.ToUpper() == en.PROCES.ToUpper()
                                                             || ((en.PRG_KOD.PRG_KOD == 11 && p.ProcessName.ToUpper() == "FAKTURKA")
                                                                 || (en.PRG_KOD.PRG_KOD == 13 && (p.ProcessName.ToUpper() == "ZARZADZANIEUSLUGAMIWIN"
                                                                                                 || p.ProcessName.ToUpper() == "GANG"
                                                                                                 || p.ProcessName.ToUpper() == "BEST"
                                                                                                 || p.ProcessName.ToUpper() == "MAG"
                                                                                                 || p.ProcessName.ToUpper() == "KAPER"
                                                                                                 || p.ProcessName.ToUpper() == "FAKIR"
                                                                                                 || p.ProcessName.ToUpper() == "FAKTURKA"))))
                                                            && en.PRG_KOD.PRG_KOD != 12) != -1)
                            {
                                // Process names are compared case-insensitively. PROCES counts for
                                // any program, FAKTURKA also counts for code 11, and a fixed list
                                // of names counts for code 13. The user's answer is read from
                                // odpowiedz.
                                var pyt = new OknoPowiadomienieInstal(rodzaj_instalacji, en.PRG_KOD);

                                if (!pyt.odpowiedz)
                                {
                                    // Declining stamps the notice time and unmarks this program,
                                    // and the change is committed at once.
                                    _dataKomunikatuInstal = DateTime.Now;
                                    en.INSTALUJ = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.nieinstaluj;
                                    en.Save();
                                    en.Session.CommitTransaction();
                                    return;
                                }
                                else
                                {
                                    // Accepting records the program's executable path, KATALOG
                                    // joined with NAZWA_EXE.
                                    _doUruchomienia.Add(Path.Combine(en.KATALOG, en.PRG_KOD.NAZWA_EXE));
                                }
                            }
                        });
                }

                // One commit stores every Save made above by the marking rules.
                prgzains.Session.CommitTransaction();

                // The marks are already committed when this check fails. The message goes through
                // InvokeIfRequired, so it is shown on the form's UI thread.
                if (!SprawdzUsluge())
                {
                    this.InvokeIfRequired(() =>
                    {
                        Informacja.Pokaz(
                            "Proces instalacji aktualizacji wymaga działającej usługi ValdaNia. Można ją uruchomić z poziomu usług systemu Windows.");
                    });
                    return;
                }

                // automatyczna and reczna_wymuszona go ahead for any active program not marked nieinstaluj, even
                // with no pending updates. The other modes also need czy_sa_aktualizacje(true).
                if (prgzainsList.Find(en => (en.czy_sa_aktualizacje(true)
                                             || rodzaj_instalacji == AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.automatyczna
                                             || rodzaj_instalacji == AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.reczna_wymuszona) && en.AKTYWNY && en.INSTALUJ != AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.nieinstaluj) != null)
                {
                    if (kod == 12)
                    {
                        // Three quoted arguments: the server, the database name and the literal
                        // False. Dispose only releases this Process object, and the started
                        // self-installer keeps running while the pipe run below still starts.
                        var parameters = "\"" + Polaczenie.serwerWU + " \" \"" + Polaczenie.bazaRALSAVEL + "\" \"False\" ";

                        var core = new Process();
                        core.StartInfo.FileName = Path.Combine(Application.StartupPath, "RalsavelInstalacjaSelfGUI.exe");
                        core.StartInfo.Arguments = parameters;
                        core.Start();
                        core.Dispose();
                    }

                    // The shared status fields are reset before the install timer starts, with 100
                    // as the file count and 0 as the progress state.
                    PipeWymiana.stat_inst_prg = "";
                    PipeWymiana.stat_ilosc_plikow = 100;
                    PipeWymiana.stat_inst_zest = "";
                    PipeWymiana.stat_stan_progr = 0;

                    // The progress bar runs from 0 to 100 in steps of 1, and _stanProgresa
                    // restarts at 0.
                    labelAktPrg.Text = "Rozpoczynanie aktualizacji...";
                    progressBarInstal.Properties.Step = 1;
                    progressBarInstal.Properties.Minimum = 0;
                    progressBarInstal.Properties.Maximum = 100;
                    progressBarInstal.EditValue = 0;
                    labelZestaw.Text = "";
                    _stanProgresa = 0;

                    // The regular timers stop for the duration of the run, and timerInstalacja
                    // starts with tab 4 shown.
                    timerGlowny.Stop();
                    timerPrzelacz.Stop();
                    timerPowiadomienia.Stop();
                    timerInstalacja.Start();
                    xtraTabGlowny.SelectedTabPageIndex = 4;

                    // The completion and error flags are cleared before the pipe client starts.
                    PipeWymiana.stat_koniec_instal = false;
                    PipeWymiana.stat_blady = false;

                    // The pipe action depends on the mode: automatyczna and automatyczna_bazowa
                    // each have their own action, and every other mode sends instalowanie.
                    if (rodzaj_instalacji == AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.automatyczna)
                        PipeClient.PipeClientstart(true, PipeWymiana.akcje.instalowanie_wymuszone);
                    else if (rodzaj_instalacji == AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.automatyczna_bazowa)
                        PipeClient.PipeClientstart(true, PipeWymiana.akcje.instalowanie_bazowe);
                    else if (rodzaj_instalacji == AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.reczna_wymuszona)
                        PipeClient.PipeClientstart(true, PipeWymiana.akcje.instalowanie);
                    else
                        PipeClient.PipeClientstart(true, PipeWymiana.akcje.instalowanie);
                }
                else
                {
                    // Nothing is left to install, so the regular timers restart on the UI thread.
                    this.InvokeIfRequired(timerGlowny.Start);
                    this.InvokeIfRequired(timerPowiadomienia.Start);
                }
            }
            catch (Exception err)
            {
                // Any exception from the access checks, the queries, the marking or the pipe start
                // ends here. The notice time is stamped and the main grid is rebound to a reloaded
                // collection.
                _dataKomunikatuInstal = DateTime.Now;
                xpCollectionGlowne.Reload();
                xpCollectionGlowne.Load();
                gridGlowny.DataSource = xpCollectionGlowne;

                // For reczna_wymuszona and wymuszona runs, this computer's earlier error rows are
                // deleted first, so only the latest error message is stored and shown on tab 6.
                if (rodzaj_instalacji == AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.reczna_wymuszona ||
                    rodzaj_instalacji == AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.wymuszona)
                {
                    // Error rows are selected by the upper-case machine name, the same key the new
                    // row is written with.
                    var dobledow = new DevExpress.Xpo.XPCollection<AlmeVik.RALSAVEL_UPDATE.RALSAVEL_UPDATE_BLEDY_INSTALACJI>(Polaczenie.uwork);
                    dobledow.CriteriaString = "upper(INSTALACJA) = '" + Environment.MachineName.ToUpper() + "'";
                    dobledow.Reload();
                    dobledow.Load();
                    Polaczenie.uwork.Delete(dobledow);
                    Polaczenie.uwork.CommitTransaction();

                    // One new row carrying the exception message is saved and committed.
                    var bleddoz = new AlmeVik.RALSAVEL_UPDATE.RALSAVEL_UPDATE_BLEDY_INSTALACJI(Polaczenie.uwork);
                    bleddoz.INSTALACJA = Environment.MachineName.ToUpper();
                    bleddoz.BLAD = err.Message;
                    bleddoz.Save();
                    bleddoz.Session.CommitTransaction();

                    // The error grid's collection is pointed at the same session and filter, then
                    // reloaded before tab 6 is shown.
                    xpCollectionBlady.Session = Polaczenie.uwork;
                    xpCollectionBlady.CriteriaString = "upper(INSTALACJA) = '" + Environment.MachineName.ToUpper() + "'";
                    xpCollectionBlady.Reload();
                    xpCollectionBlady.Load();
                    xtraTabGlowny.SelectedTabPageIndex = 6;
                }
                else
                {
                    // Other modes clear _prgAktAll so the next call does not redirect into
                    // reczna_wymuszona again. They also reset _ostWeryfikacja to MinValue, which makes
                    // the next check treat the last verification as never done.
                    _prgAktAll = 0;
                    // The view returns to tab 0 and is refreshed.
                    xtraTabGlowny.SelectedTabPageIndex = 0;
                    Odswiez();
                    _ostWeryfikacja = DateTime.MinValue;
                }
            }

            finally
            {
                // Runs on every path after the lock was taken, including early returns, a
                // cancelled login and exceptions.
                Monitor.Exit(_padlock);
            }
        }

        /// <summary>
        /// The refresh button only reloads the view through Odswiez and starts no installation.
        /// </summary>
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            Odswiez();
        }
    }
}

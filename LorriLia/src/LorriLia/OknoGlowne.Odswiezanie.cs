/*
 * Refreshes the main window's view of the programs installed on this machine and of their pending
 * updates. It reads the configuration, sets preview mode and the terminal-server and
 * terminal-administrator flags from the user and machine names, synchronizes and reloads the
 * active program list, and rebinds the grid. For each program it may ask the pipe service to
 * verify its files, records whether updates exist and their packages, and keeps the highest-weight
 * notification. It then updates three update panels, the header and the tray icon on the UI
 * thread. For programs flagged for forced installation it may start the installation through the
 * pipe and end the process. Each stage has its own try/catch that logs and lets later stages run.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Data;
using AlmeVik;
using AlmeVik.RALSAVEL_UPDATE;
using ZalreVan;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using static LorriLia.OknoGlowne;
using System.Net.Security;
using System.Net.Sockets;

namespace LorriLia
{
    public partial class OknoGlowne : XtraForm
    {
        /// <summary>
        /// Every member has an explicit number, so reordering the members does not change which
        /// number a name stands for; Brak (0) is the enum's default value.
        /// </summary>
        private enum Akcje
        {
            Brak = 0,
            InstalacjaBazowaWymuszona = 1,
            InstalacjaWU = 2,
            InstalacjaWymuszona = 3,
            InstalacjaAutomatyczna = 4,
            InstalacjaBazowa = 5,
            BladWeryfikacji = 6,
            InstalacjaKrytyczna = 7
        }

        //metoda odswiezająca wszystkie dane programu
        private void odswiez_dane()
        {
            // Outer guard: anything the per-stage catch blocks do not handle ends the refresh here
            // and is logged only while Polaczenie.polaczono is true.
            try
            {
                // These locals are shared by the stage blocks and the lambdas below; each stage
                // reads what the earlier stages filled in.
                XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE> lista_progrz = null;
                RALSAVEL_PROGRAMY_ZAINSTALOWANE wuspr = null;
                // Set on the first open or after a new login, so that file verification is skipped
                // for this pass only.
                bool nieweryfikujprg = false;
                // Once a verification fails, this stays false, so no later program in the same
                // loop is verified.
                bool program_poprawny = true;
                // Starts true and is cleared when any program has an inactive version, or has
                // updates and a postponement date that has already passed.
                bool odroczenie = true;
                // Holds the czy_sa_aktualizacje result per program. Later lookups use TryGetValue,
                // so a program missing from the map counts as having no updates.
                Dictionary<RALSAVEL_PROGRAMY_ZAINSTALOWANE, bool> _aktDict = new Dictionary<RALSAVEL_PROGRAMY_ZAINSTALOWANE, bool>();
                // Filled only for programs that have updates; the panel searches below return
                // false for programs not in this map.
                Dictionary<RALSAVEL_PROGRAMY_ZAINSTALOWANE, List<RALSAVEL_ZESTAWY>> _zestDict = new Dictionary<RALSAVEL_PROGRAMY_ZAINSTALOWANE, List<RALSAVEL_ZESTAWY>>();
                // Ends up holding the dictionary entry with the highest WAGA among ready,
                // uninstalled packages, or null when there is none.
                RALSAVEL_SLOWNIK_POWIADOMIEN slownik = null;
                // Sum of the package counts of programs with updates; the last loop subtracts one
                // per force-install program and starts the installation only when it reaches
                // exactly 0.
                int licznik2 = 0;
                // Program whose packages include one installed on the network; it is reused at the
                // end to reset a forced-install flag.
                RALSAVEL_PROGRAMY_ZAINSTALOWANE prza = null;
                // Program with a downloaded SQL-only package awaiting installation.
                RALSAVEL_PROGRAMY_ZAINSTALOWANE prza_baza = null;
                // Program code 12 when it has updates.
                RALSAVEL_PROGRAMY_ZAINSTALOWANE wu = null;

                try
                {
                    // The grid is bound before the collection is reloaded below, so it shows the
                    // fresh rows.
                    gridGlowny.DataSource = xpCollectionGlowne;

                    //pobranie konfiguracji
                    Konfiguracja.pobierz(true);

                    //sprawdzenie czy użytkownik uruchamiający aktualizacje jest uprawniony do kożystania z niego
                    if (!string.IsNullOrEmpty(Konfiguracja.rekord.UZYTKOWNIK_URUCHOM))
                    {
                        // Both names are upper-cased, so for example "admin" and "ADMIN" match and
                        // leave preview mode off. Preview mode is switched on only when a user is
                        // configured and differs from the current one; an empty setting lets every
                        // user run normally.
                        if (Konfiguracja.rekord.UZYTKOWNIK_URUCHOM.ToUpper() != System.Environment.UserName.ToUpper())
                        {
                            _trybPodglad = true;
                        }
                        else
                        {
                            _trybPodglad = false;
                        }
                    }
                    else
                    {
                        _trybPodglad = false;
                    }

                    //sprawdzenie czy nazwa serwera to wirtualny terminal
                    XPCollection<RALSAVEL_SERWERY_TERMINALOWE> lista_seter = new XPCollection<RALSAVEL_SERWERY_TERMINALOWE>(Polaczenie.uwork);
                    // upper() on the column and the upper-cased machine name make the match
                    // case-insensitive.
                    lista_seter.Criteria = CriteriaOperator.Parse("upper(NAZWA_SERWERA) = ?", Environment.MachineName.ToUpper());
                    // Reload drops the cached contents and Load fetches them now, so Count below
                    // reflects the database.
                    lista_seter.Reload();
                    lista_seter.Load();

                    if (lista_seter.Count > 0)
                    {
                        _trybTerminalowy = true;
                        // Only the first matching server is used. Its administrators are reloaded
                        // first so that the check sees the current list.
                        lista_seter[0].RALSAVEL_SERWERY_TERMINALOWE_ADMINISTRATORZYs.Reload();
                        // Find returns null when no administrator name matches the current user,
                        // case-insensitively.
                        if(lista_seter[0].RALSAVEL_SERWERY_TERMINALOWE_ADMINISTRATORZYs.Select(o => o).ToList().Find(en => en.NAZWA_ADMINISTRATORA.ToUpper() == Environment.UserName.ToUpper()) != null)
                        {
                            _administratorTerminala = true;
                        }
                        else
                        {
                            _administratorTerminala = false;
                        }
                    }
                    else
                    {
                        _trybTerminalowy = false;
                        _administratorTerminala = false;
                    }

                    //sprawdzenie czy program ma byc uruchamiany przy starcie systemu
                    Uruchom_WinStart.SetStartup();

                    //synchronizacja wersji i linkow do dostawcow
                    SynchronizacjaProgramow.synchronizuj();

                    //lista programow
                    lista_progrz = new XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>(Polaczenie.uwork);
                    // Only active programs whose INSTALACJA matches this machine's name, compared
                    // case-insensitively.
                    lista_progrz.Criteria = CriteriaOperator.Parse("upper(INSTALACJA) = ? and AKTYWNY = 1", Environment.MachineName.ToUpper());
                    lista_progrz.Reload();
                    lista_progrz.Load();
                    // Select(o => o).ToList() takes a snapshot, so the loop walks a fixed list.
                    lista_progrz.Select(o => o).ToList().ForEach(en =>
                    {
                        // Find returns the matching code itself, or 0 when there is no match, so >
                        // 0 means the code was found. For example, code 5 in the list yields 5 and
                        // sets the flag. The flag is only ever set to true here.
                        if(ListaBazWapro.standardoweLicencje != null && ListaBazWapro.standardoweLicencje.Find(f => f == en.PRG_KOD.PRG_KOD) > 0)
                        {
                            en.sa_licencje_standard = true;
                        }
                    });

                    //uaktualnienie programow
                    SynchronizacjaProgramow.uaktualnij_programy(true);

                    // The flags are reset at once, so verification is skipped only on this first
                    // refresh after opening or logging in.
                    if (Polaczenie.nowe_logowanie || _pierwszeOtwarcie)
                    {
                        nieweryfikujprg = true;
                        _pierwszeOtwarcie = false;
                        Polaczenie.nowe_logowanie = false;
                    }

                    //pod pelne niezsynchronizowane dane daje zapytanie do uaktualnienia danych
                    xpCollectionGlowne.Session = Polaczenie.uwork;
                    // Same criteria as the program list above, so the grid and the loops see the
                    // same set of programs.
                    xpCollectionGlowne.Criteria = CriteriaOperator.Parse("upper(INSTALACJA) = ? and AKTYWNY = 1", Environment.MachineName.ToUpper());
                    xpCollectionGlowne.Reload();
                    xpCollectionGlowne.Load();

                    //sprawdzenie czy minął okres odroczenia instalacji
                    if (Konfiguracja.rekord.ILOSC_DNI_ODROCZENIE > 0)
                    {
                        // The window ends on the limit date plus ILOSC_DNI_ODROCZENIE days. With 3
                        // days it expires on the third day after the limit date, and then the
                        // days, the date and the commit reset it to no postponement.
                        if (Konfiguracja.rekord.DATA_GRANICZNA_ODROCZENIE.Date.AddDays(Konfiguracja.rekord.ILOSC_DNI_ODROCZENIE) <= DateTime.Today)
                        {
                            Konfiguracja.rekord.ILOSC_DNI_ODROCZENIE = 0;
                            Konfiguracja.rekord.DATA_GRANICZNA_ODROCZENIE = DateTime.MinValue;
                            // Save marks the record, and CommitTransaction on its session writes
                            // it to the database.
                            Konfiguracja.rekord.Save();
                            Konfiguracja.rekord.Session.CommitTransaction();
                        }
                    }

                    //wyswietlenie tabeli
                    xtraTabGlowny.SelectedTabPageIndex = 0;

                    // The tray icon is shown only after the basic data has loaded without an
                    // exception.
                    notifyIcon1.Visible = true;
                }
                catch (Exception ex)
                {
                    // Only logged; the update checks below still run with whatever was loaded.
                    LogZdarzen.dodaj_log("Odświeżanie danych podstawowych: " + ex.Message, true);
                }

                //sprawdzenie czy tabele programy i zestawy są aktualne i pobranie od dostawcy 
                try
                {
                    // Evaluated once and used for every program in the loop.
                    bool czySprPopr = CzySprPopr();

                    //pobranie od dostawcy i uaktualnienie statusow, pozniej ponownie je pobierze
                    lista_progrz.Select(o => o).ToList().ForEach(en =>
                    {
                        // Verification needs an hour since _ostWeryfikacja, no earlier failure in
                        // this loop, a program code other than 12, no skip for first open or
                        // login, and CzySprPopr.
                        if (_ostWeryfikacja.AddHours(1) <= DateTime.Now && program_poprawny && en.PRG_KOD.PRG_KOD != 12 && !nieweryfikujprg && czySprPopr)
                        {
                            // PipeClientstart zwraca false, gdy usługa zgłosi błąd weryfikacji programu
                            // (albo nie odpowie).
                            program_poprawny = PipeClient.PipeClientstart(true, PipeWymiana.akcje.weryfikacja_programu, en.PRG_KOD.PRG_KOD);
                            if (!program_poprawny)
                            {
                                // The failing program's code and name are kept in fields. Stopping
                                // the update and cancelling the installation run on the UI thread
                                // before the message is shown.
                                _prgBlad = en.PRG_KOD.PRG_KOD;
                                _prgBladNazwa = en.PRG_KOD.NAZWA_WYWSWIETLANA;
                                this.InvokeIfRequired(() => StopAktualizacji());
                                this.InvokeIfRequired<string>(komunikat => { btAnulujInstalacje1_Click(null, null); Informacja.Pokaz(komunikat, Informacja.Typy.OK); }, "Znaleziono nieprawidłowe pliki programu " + _prgBladNazwa + ". Może to skutkować nieprawidłowym działaniem aplikacji. Aby rozwiązać problem należy zainstalować ponownie wszystkie aktualizacje.");
                            }
                        }

                        // An inactive version marks a new version and clears odroczenie for this
                        // refresh.
                        if (!en.WERSJA_AKTYWNOSC)
                        {
                            _czyNowaWersja = true;
                            odroczenie = false;
                        }
                        
                        // Stored per program so that the UI-thread searches below do not repeat
                        // the query.
                        var aktualizacje = en.czy_sa_aktualizacje(true);
                        _aktDict[en] = aktualizacje;
                        
                        if (aktualizacje)
                        {
                            _aktualizacje = true;
                            var zestawy = en.zwroc_zestawy(true);
                            _zestDict[en] = zestawy;
                            // A strict < keeps the first entry when weights tie; for example, with
                            // weights 2, 5, 5 the first 5 is kept.
                            zestawy.FindAll(z => z.ID_SLOWNIK_POWIADOMIEN != null && !z.zainstalowany && z.czy_gotowy).ForEach(z =>
                            {
                                if(slownik == null)
                                {
                                    slownik = z.ID_SLOWNIK_POWIADOMIEN;
                                }
                                else
                                {
                                    if(slownik.WAGA < z.ID_SLOWNIK_POWIADOMIEN.WAGA)
                                    {
                                        slownik = z.ID_SLOWNIK_POWIADOMIEN;
                                    }
                                }
                            });
                            bool nieodroczone = true;
                            // Updates count as postponed only while the postponement window is
                            // open and no ready, uninstalled, published package was added on or
                            // before the limit date. A single such older package of any program
                            // makes them not postponed again.
                            if (Konfiguracja.rekord.ILOSC_DNI_ODROCZENIE > 0)
                            {
                                // Repeats the expiry rule from the first stage: an expired window,
                                // or no days at all, leaves nieodroczone true.
                                if (Konfiguracja.rekord.DATA_GRANICZNA_ODROCZENIE.Date.AddDays(Konfiguracja.rekord.ILOSC_DNI_ODROCZENIE) > DateTime.Today)
                                {
                                    //sprawdzanie czy jest mozliwosc odroczenia
                                    if (zestawy.Find(z => z.DATA_DODANIA.Date <= Konfiguracja.rekord.DATA_GRANICZNA_ODROCZENIE.Date && z.czy_gotowy && !z.zainstalowany && z.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji) == null)
                                    {
                                        nieodroczone = false;
                                    }
                                }
                            }
                            // Only ever set to true in this method, so any single program whose
                            // updates are not postponed is enough.
                            if (nieodroczone)
                                _aktualizacjeNieodroczone = true;
                            // Counts every package of the program (PRG_KOD.RALSAVEL_ZESTAWYs), not
                            // only the ready ones returned above.
                            licznik2 = licznik2 + en.PRG_KOD.RALSAVEL_ZESTAWYs.Count; //licznik zestawow <- do uruchamiania instalacji od razu gdy jest niezainstalowana aktualizacja

                            // A program-level postponement date that has already passed cancels
                            // postponement for this refresh.
                            if (en.PRG_KOD.ODROCZENIE <= DateTime.Now) //jezeli data odroczenia jest mniejsza niz data przekazana instalacja nie wystapi odroczenie.
                            {
                                odroczenie = false;
                            }
                        }
                    });
                }
                catch (Exception ex) { LogZdarzen.dodaj_log("Odświeżanie danych (4): " + ex.Message, true); }

                // Runs on the UI thread; the lookup matches the one used for the program 12 panel
                // below.
                this.InvokeIfRequired(() =>
                {
                    try
                    {
                        wuspr = lista_progrz.ToList().Find(en => en.PRG_KOD.PRG_KOD == 12 && _aktDict.TryGetValue(en, out bool w) && w); //znajdz update

                    }catch(Exception ex) { LogZdarzen.dodaj_log("Odświeżanie danych (7): " + ex.Message, true); }
                });

                // A notification is shown only when at least one ready, uninstalled package
                // carried a dictionary entry.
                if (slownik != null)
                {
                    this.InvokeIfRequired(() => PokazPowiadomienie(slownik.OPIS, "", slownik.WAGA, false));
                }

                // Every panel search has its own try, so a failure in one search still lets the
                // other panels and the header update.
                this.InvokeIfRequired(() =>
                {
                    try
                    {
                        // Finds the first program other than code 12 with any package marked
                        // zainstalowany_w_sieci; only programs with updates are in _zestDict.
                        prza = lista_progrz.ToList().Find(en =>
                        {
                            List<RALSAVEL_ZESTAWY> zestawy;
                            if (!_zestDict.TryGetValue(en, out zestawy))
                            {
                                return false;
                            }
                            return zestawy.Find(z => z.zainstalowany_w_sieci) != null && en.PRG_KOD.PRG_KOD != 12;
                        });
                    }
                    catch (Exception ex) { LogZdarzen.dodaj_log("Odświeżanie danych (5): " + ex.Message, true); }

                    // The found program is kept in Tag; when nothing is found, Tag is cleared and
                    // both the container and the layout item are hidden.
                    if (prza != null)
                    {
                        hideContainer_uaktualnij.Visible = true;
                        layoutControlItemProgramInst.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                        linkLabelPrgAktInstGalleryD.Gallery.ItemDescriptionVisible = false;
                        // The group caption depends on whether the program has
                        // akceptacja_aktualizacji set.
                        if (prza.akceptacja_aktualizacji)
                        {
                            linkLabelPrgAktInstGalleryD.Gallery.Groups[0].Caption = "Aktualizuj naciśnij";
                        }
                        else
                        {
                            linkLabelPrgAktInstGalleryD.Gallery.Groups[0].Caption = "Zainstaluj aktualizację naciśnij";
                        }
                        linkLabelPrgAktInstGalleryD.Caption = prza.PRG_KOD.NAZWA_WYWSWIETLANA;
                        linkLabelPrgAktInstGalleryD.ImageOptions.LargeImage = Properties.Resources.sync_up;
                        linkLabelPrgAktInstGalleryD.ImageOptions.Image = Properties.Resources.sync_up;
                        linkLabelPrgAktInstGalleryD.Hint = "Naciśnij aby rozpocząć aktualizację";
                        linkLabelPrgAktInstGalleryD.Tag = prza;
                    }
                    else
                    {
                        linkLabelPrgAktInstGalleryD.Tag = null;
                        hideContainer_uaktualnij.Visible = false;
                        layoutControlItemProgramInst.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                    }

                    try
                    {
                        // Only the first downloaded, uninstalled SQL-only package awaiting
                        // installation is checked, and only when no older non-SQL package is still
                        // awaiting installation.
                        prza_baza = lista_progrz.ToList().Find(en =>
                        {
                            List<RALSAVEL_ZESTAWY> zestawy;
                            if (!_zestDict.TryGetValue(en, out zestawy))
                            {
                                return false;
                            }
                            RALSAVEL_ZESTAWY zest = zestawy.Find(z => !z.zainstalowany && z.TYLKOSQL && z.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji && z.STATUS == RALSAVEL_ZESTAWY.statusy.pobrany);
                            RALSAVEL_ZESTAWY starszy = null;
                            if (zest != null)
                            {
                                // Older means a lower LP. For example, with an SQL-only package at
                                // LP 7 and a pending non-SQL package at LP 4, the program is
                                // skipped; if the pending non-SQL package were at LP 9, it would
                                // be chosen.
                                starszy = zestawy.Find(z => !z.zainstalowany && !z.TYLKOSQL && z.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji && z.LP < zest.LP);
                            }
                            return zest != null && starszy == null;
                        });
                    }
                    catch (Exception ex) { LogZdarzen.dodaj_log("Odświeżanie danych (6): " + ex.Message, true); }

                    // Same show/hide and Tag pattern as the panel above, with the sync_option
                    // image instead.
                    if (prza_baza != null)
                    {
                        hideContainer_baza.Visible = true;
                        layoutControlItemBaza.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                        linkLabelPrgBazaGalleryD.Gallery.ItemDescriptionVisible = false;
                        if (prza_baza.akceptacja_aktualizacji)
                        {
                            linkLabelPrgBazaGalleryD.Gallery.Groups[0].Caption = "Zainstaluj określony typ aktualizacji naciśnij";
                        }
                        else
                        {
                            linkLabelPrgBazaGalleryD.Gallery.Groups[0].Caption = "Zainstaluj dodatkową aktualizację naciśnij";
                        }
                        linkLabelPrgBazaGalleryD.Caption = prza_baza.PRG_KOD.NAZWA_WYWSWIETLANA;
                        linkLabelPrgBazaGalleryD.ImageOptions.LargeImage = Properties.Resources.sync_option;
                        linkLabelPrgBazaGalleryD.ImageOptions.Image = Properties.Resources.sync_option;
                        linkLabelPrgBazaGalleryD.Hint = "Naciśnij aby rozpocząć aktualizację";
                        linkLabelPrgBazaGalleryD.Tag = prza_baza;
                    }
                    else
                    {
                        linkLabelPrgBazaGalleryD.Tag = null;
                        hideContainer_baza.Visible = false;
                        layoutControlItemBaza.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                    }

                    try
                    {
                        // Program code 12 appears in this panel only when its stored update check
                        // was true.
                        wu = lista_progrz.ToList().Find(en => en.PRG_KOD.PRG_KOD == 12 && _aktDict.TryGetValue(en, out bool w) && w);
                    }
                    catch (Exception ex) { LogZdarzen.dodaj_log("Odświeżanie danych (7): " + ex.Message, true); }

                    if (wu != null)
                    {
                        hideContainer_wu.Visible = true;
                        layoutControlItemWU.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                        linkLabelPrgWUGalleryD.Gallery.ItemDescriptionVisible = false;
                        if (wu.akceptacja_aktualizacji)
                        {
                            linkLabelPrgWUGalleryD.Gallery.Groups[0].Caption = "Aktualizuj naciśnij";
                        }
                        else
                        {
                            linkLabelPrgWUGalleryD.Gallery.Groups[0].Caption = "Zainstaluj aktualizację naciśnij";
                        }
                        linkLabelPrgWUGalleryD.Caption = wu.PRG_KOD.NAZWA_WYWSWIETLANA;
                        linkLabelPrgWUGalleryD.ImageOptions.LargeImage = Properties.Resources.sync_up;
                        linkLabelPrgWUGalleryD.ImageOptions.Image = Properties.Resources.sync_up;
                        linkLabelPrgWUGalleryD.Hint = "Naciśnij aby rozpocząć aktualizację";
                        linkLabelPrgWUGalleryD.Tag = wu;
                    }
                    else
                    {
                        linkLabelPrgWUGalleryD.Tag = null;
                        hideContainer_wu.Visible = false;
                        layoutControlItemWU.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                    }

                    // Header priority: updates that are not postponed, then any updates, then the
                    // all-current text with PobierzDatePobrania appended.
                    if (_aktualizacjeNieodroczone)
                    {
                        labelNaglowek.Text = "Aktualizacje oczekują w centrum rozliczeń programu";
                        notifyIcon1.Icon = Properties.Resources.ralsavel_up_allert;
                    }
                    else if (_aktualizacje)
                    {
                        labelNaglowek.Text = "Aktualizacje oczekują na pobranie z serwera RALSAVEL";
                        notifyIcon1.Icon = Properties.Resources.ralsavel_up_allert;
                    }
                    else
                    {
                        //Dodanie informacji Wszyskie programy isntalacja zostala przeprowadzona 
                        labelNaglowek.Text = "Wszystkie programy są aktualne" + PobierzDatePobrania();
                        notifyIcon1.Icon = Properties.Resources.ralsavel_up_check;
                    }
                });
                //odswiezenie po wykonaniu aktualizacji

                lista_progrz.Select(o => o).ToList().ForEach(en =>
                {
                    //automaczne uruchomienie instalacji
                    if (en.INSTALUJ == RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.wymuszona_instalacja)
                    {
                        licznik2--;
                        // The automatic start is also held back while labelInfoRozliczenia is
                        // visible.
                        if (licznik2 == 0 && !labelInfoRozliczenia.Visible) // odpowiedzialne za automatyczne uruchomienie instalacji
                        {
                            // Major version 6 or higher is required to start automatically; older
                            // systems only get the forced flag reset below.
                            if (Environment.OSVersion.Version.Major >= 6) //sprawdzenie czy to vista lub wyżej
                            {
                                // The start needs both TestUprawnien and SprBazyDostep to pass,
                                // and WYWOLANIE_INSTALACJI set to Wlasciwe or Brak.
                                if (TestUprawnien() && SprBazyDostep() && (Konfiguracja.rekord.WYWOLANIE_INSTALACJI == RALSAVEL_KONFIGURACJA.uruch_pars.Wlasciwe || Konfiguracja.rekord.WYWOLANIE_INSTALACJI == RALSAVEL_KONFIGURACJA.uruch_pars.Brak))
                                {
                                    Process biezacyproces = Process.GetCurrentProcess();
                                    // Other processes owned by the same user are counted;
                                    // id_procesu_otwartego keeps the last one found.
                                    string userbz = Funkcje.GetProcessOwner(biezacyproces.Id); //pobranie uzytkownika biezacego procesu
                                    int licz = 0;
                                    int id_procesu_otwartego = 0;
                                    Process.GetProcesses().Select(p => p).ToList().ForEach(en2 => //sprawdzanie czy instalacja juz nie jest uruchomiona na takim samym loncie i czy jest uruchomiona na koncie uzytkownika nie sluzbowego tylko normalnego
                                    {
                                        if (Funkcje.GetProcessOwner(en2.Id).ToUpper() == userbz.ToUpper() && en2.Id != biezacyproces.Id)
                                        {
                                            licz++;
                                            id_procesu_otwartego = en2.Id;
                                        }
                                    });

                                    // Under Brak, another process of the same user is brought to
                                    // the foreground and this one exits; under Wlasciwe, or with
                                    // no such process, the installation is requested instead.
                                    if (licz > 0 && Konfiguracja.rekord.WYWOLANIE_INSTALACJI == RALSAVEL_KONFIGURACJA.uruch_pars.Brak)
                                    {
                                        if (id_procesu_otwartego > 0)
                                        {
                                            Process proces_otwarty = Process.GetProcessById(id_procesu_otwartego);
                                            Funkcje.SetForegroundWindow(proces_otwarty.MainWindowHandle);
                                        }

                                        this.InvokeIfRequired(() => Environment.Exit(0));
                                    }
                                    else
                                    {
                                        Console.WriteLine("UWAGA! " + licz);
                                        // Asks the pipe service to install program 12, then spins
                                        // without pausing until a process named
                                        // VALDANIA_INSTALACJA exists before exiting.
                                        PipeClient.PipeClientstart(true, PipeWymiana.akcje.instalowanie, 12);
                                        while (!Funkcje.applicationProcessExists("VALDANIA_INSTALACJA"))
                                        {

                                        }

                                        this.InvokeIfRequired(() => Environment.Exit(0));
                                    }
                                }
                                else if (Konfiguracja.rekord.WYWOLANIE_INSTALACJI == RALSAVEL_KONFIGURACJA.uruch_pars.Nie || Konfiguracja.rekord.WYWOLANIE_INSTALACJI == RALSAVEL_KONFIGURACJA.uruch_pars.Brak)
                                {
                                    // When automatic start is refused or not configured, the
                                    // wymuszona_instalacja flag is reset to nieinstaluj and committed, so the
                                    // next refresh does not try to start the same installation
                                    // again.
                                    prza = lista_progrz.ToList().Find(pz => pz.INSTALUJ == RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.wymuszona_instalacja);

                                    if (prza != null)
                                    {
                                        try
                                        {
                                            prza.INSTALUJ = RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.nieinstaluj;
                                            prza.Save();
                                            prza.Session.CommitTransaction();
                                        }
                                        catch (Exception ex) { LogZdarzen.dodaj_log("Odświeżanie danych (8): " + ex.Message, true); }
                                    }
                                }
                                else if (Konfiguracja.rekord.PARAMETRY_URUCHOMIENIA == Translator.format_xml(false))
                                {
                                    //wykonanie z parametrem -start
                                    PipeClient.PipeClientstart(true, PipeWymiana.akcje.instalowanie, 12);
                                    // Same request, wait and exit as in the automatic start above.
                                    while (!Funkcje.applicationProcessExists("VALDANIA_INSTALACJA"))
                                    {

                                    }

                                    this.InvokeIfRequired(() => Environment.Exit(0));
                                }
                            }
                            else
                            {
                                // On systems below version 6 the forced flag is reset and
                                // committed in the same way, without starting anything.
                                prza = lista_progrz.ToList().Find(pz => pz.INSTALUJ == RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.wymuszona_instalacja);

                                if (prza != null)
                                {
                                    try
                                    {
                                        prza.INSTALUJ = RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.nieinstaluj;
                                        prza.Save();
                                        prza.Session.CommitTransaction();
                                    }
                                    catch (Exception ex) { LogZdarzen.dodaj_log("Odświeżanie danych (8): " + ex.Message, true); }
                                }
                            }
                        }
                    }
                });
                // The final verification request is sent only when no exception reached the outer
                // catch.
                PipeClient.PipeClientstart(true, PipeWymiana.akcje.weryfikacja);
            }
            catch (Exception ex)
            {
                // The logging check runs on the UI thread, and the error is logged only while the
                // connection flag is set.
                this.InvokeIfRequired(() =>
                {
                    if (Polaczenie.polaczono)
                    {
                        LogZdarzen.dodaj_log("Błąd podczas odświeżania danych " + ex.Message, true);
                    }
                });
            }
        }

    }

}

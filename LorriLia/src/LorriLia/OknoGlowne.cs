/*
 * Gives the form's startup and the actions on the installed-programs grid. On load it checks the
 * server name handed to the process and calls StartujWU. It builds the bulk-action popup menus.
 * Outside _trybWU mode it checks and optionally starts the service, starts the pipe server, and
 * either refreshes or fetches updates at once; in _trybWU mode it only shows the tray icon and
 * starts the notification timer. The grid handlers act on gridView1's focused
 * RALSAVEL_PROGRAMY_ZAINSTALOWANE row: they change its fields, commit its session and call Odswiez
 * to redraw. The _trybPodglad, _trybTerminalowy and _administratorTerminala flags keep installs
 * and options to the configured administrator.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using PELSANIA.RALSAVEL;
using PELSANIA.RALSAVEL.RD.Base.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.Xpo;
using DevExpress.XtraTab;
using System.Net;
using System.IO;
using DevExpress.XtraBars.Alerter;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System.Drawing;
using DevExpress.XtraEditors.Repository;
using LorriLia.Properties;
using System.Diagnostics.Eventing.Reader;
using AlmeVik.RALSAVEL_UPDATE;
using AlmeVik;
using ZalreVan;
using System.Threading;

namespace LorriLia
{
    /// <summary>
    /// główny program programu
    /// </summary>
    public partial class OknoGlowne : XtraForm
    {
        /// <summary>
        /// Runs once when the form loads. The server-name check comes first because, if it fails,
        /// Kill ends the process at once and none of the later setup runs.
        /// </summary>
        private void OknoGlowne_Load(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_serwer))
            {
                Informacja.Pokaz("Przekazana nazwa serwera z programu żródłowego jest pusta.", Informacja.Typy.OK);
                Process.GetCurrentProcess().Kill();
                return;
            }
            // Called for every mode, before the menus are built and before the _trybWU branch
            // below.
            StartujWU();

            // Makes the bar manager finish initialising before the popup menus below are attached
            // to it and the button items are created in it.
            this.barManager1.ForceInitialize();
            // The three menus share the same two button items. _menuButtonAll gets both,
            // _menuButtonAllAkt only the update-all item and _menuButtonAllWer only the
            // install-all item, so each handler is wired once.
            _menuButtonAll = new PopupMenu { Manager = this.barManager1 };
            _menuButtonAllAkt = new PopupMenu { Manager = this.barManager1 };
            _menuButtonAllWer = new PopupMenu { Manager = this.barManager1 };

            // The last constructor argument is the item's image index in the bar manager's image
            // list.
            BarButtonItem _updateAll = new BarButtonItem(barManager1, "Zainstaluj aktualizacje do bieżących wersji wszystkich programów", 2);
            _updateAll.ItemClick += item_instaluj_aktualizacjeall_ItemClick;
            BarButtonItem _instalAll = new BarButtonItem(barManager1, "Zainstaluj nowe wersje wszystkich programów", 0);
            _instalAll.ItemClick += item_NowaWersjaall_ItemClick;
            _menuButtonAll.AddItems(new BarItem[] { _updateAll, _instalAll });
            _menuButtonAllAkt.AddItems(new BarItem[] { _updateAll });
            _menuButtonAllWer.AddItems(new BarItem[] { _instalAll });
            // Service and pipe setup is skipped entirely in _trybWU mode.
            if (_trybWU == false)
            {
                try
                {
                    // bUsluga stays true unless the user declines to start the service. b records
                    // that this method made the form visible, so that it can hide the form again
                    // afterwards.
                    bool bUsluga = true;
                    bool b = false;
                    // The service is checked only outside preview mode and, on a terminal server,
                    // only for its administrator.
                    if (_trybPodglad == false && (_trybTerminalowy == false || _administratorTerminala))
                    {
                        if (Usluga.sprawdz_usluge() == false)
                        {
                            // A hidden form is shown and made topmost while the question is asked;
                            // the block after the question restores both states.
                            if (this.Visible == false)
                            {
                                b = true;
                                this.Visible = true;
                                this.TopMost = true;
                            }
                            // The answer is read from odpowiedz straight after construction, with
                            // no ShowDialog call here.
                            UruchomUslugePytanie d = new UruchomUslugePytanie();
                            if (d.odpowiedz)
                            {
                                // Runs the service starter from the update folder under
                                // CommonPath. WaitForExit blocks this UI thread until the starter
                                // finishes.
                                Process procUsluga = new Process();
                                procUsluga.StartInfo.FileName = Path.Combine(Path.Combine(WAPROProduct.CommonPath, "WAPRO Update"), "UruchomUsluge.exe");
                                procUsluga.Start();
                                procUsluga.WaitForExit();
                            }
                            else
                            {
                                // Declining skips SprawdzUsluge below.
                                bUsluga = false;
                            }
                            if (b)
                            {
                                this.Visible = false;
                                this.TopMost = false;
                            }
                        }
                        // Reached when the service was already running or after the starter
                        // process has returned.
                        if (bUsluga)
                            SprawdzUsluge();
                    }
                }
                catch (Exception ex)
                {
                    this.InvokeIfRequired(() =>
                    {
                        Informacja.Pokaz("Wystąpił błąd podczas uruchamiania usługi! Usługę można uruchomić z poziomu usług systemu Windows " + ex.Message, Informacja.Typy.OK);
                    });
                    // Logging is attempted only when Polaczenie reports a live connection; the
                    // dialog above is shown either way.
                    if (Polaczenie.polaczono)
                    {
                        LogZdarzen.dodaj_log("Wystąpił błąd podczas uruchamiania usługi!\r\nUsługę można uruchomić z poziomu usług systemu Windows\r\n" + ex.Message, true);
                    }
                }

                try
                {
                    // A failure here is reported but does not stop the rest of the load.
                    PipeServer.uruchomPipeServer(false);
                }
                catch (Exception ex)
                {
                    if (Polaczenie.polaczono)
                    {
                        LogZdarzen.dodaj_log("Wystąpił błąd podczas inicjajcji serwera komunikacji!" + ex.Message, true);
                    }
                    Informacja.Pokaz("Wystąpił błąd podczas uruchamiania aplikacji: " + ex.Message, Informacja.Typy.OK);
                }
            }
            if (_trybWU == false)
            {
                notifyIcon1.Text = "WAPRO Update";
                notifyIcon1.ContextMenuStrip = contextMenuStrip1;
                // Without the start-up download flag, the form only refreshes and shows itself if
                // configured to. With the flag, the form is shown first and the download path
                // follows.
                if (_pobieranieAktNaStarcie == false)
                {
                    Odswiez();
                    if (_pokazOknoNaStarcie)
                    {
                        PokazProgram();
                    }
                }
                else
                {
                    PokazProgram();
                    // With no internet the method returns after a refresh, so the tray icon is not
                    // made visible on this path.
                    if (Polaczenie.CheckForInternetConnection() == false)
                    {
                        Odswiez();
                        Informacja.Pokaz("Brak połączenia z Internetem", Informacja.Typy.OK);
                        return;
                    }
                    try
                    {
                        // Connects, shows the tray icon, switches to tab index 1 and fetches
                        // updates. Any exception from these steps falls back to a plain refresh
                        // with no message.
                        Polaczenie.polacz(false);
                        notifyIcon1.Visible = true;
                        notifyIcon1.Icon = Resources.ralsavel_update1;
                        xtraTabGlowny.SelectedTabPageIndex = 1;
                        PobierzAktualizacje();
                    }
                    catch
                    {
                        Odswiez();
                    }
                }
            }
            else
            {
                // In _trybWU mode only the tray icon and the notification timer are set up.
                notifyIcon1.Visible = true;
                notifyIcon1.Text = "WAPRO powiadomienia";
                timerPowiadomienia.Start();
            }
        }

        /// <summary>
        /// Shared by both the hide-notice and show-notice menu items. It flips
        /// NIE_POKAZUJ_INFO_WERSJA on the focused row after a Yes, commits that row's session and
        /// refreshes. A No leaves the record unchanged.
        /// </summary>
        private void item_nie_pokazuj_wersji_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE rekord = (AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE)
                        gridView1.GetRow(gridView1.FocusedRowHandle);
                // GetRow returns null when no row is focused, for example on an empty grid. The
                // exception turns that into a message box through the catch below.
                if (rekord == null) throw new Exception("Nie znaleziono rekordu");

                if (rekord.NIE_POKAZUJ_INFO_WERSJA == false)
                {
                    DialogResult dr = Informacja.Pokaz("Czy na pewno chcesz wyłączyć powiadomienia o nowej wersji programu " + rekord.PRG_KOD.NAZWA_WYWSWIETLANA + "?", Informacja.Typy.TN);
                    if (dr == DialogResult.Yes)
                    {
                        rekord.NIE_POKAZUJ_INFO_WERSJA = true;
                        rekord.Session.CommitTransaction();
                        Odswiez();
                    }
                }
                else
                {
                    DialogResult dr = Informacja.Pokaz("Czy na pewno chcesz włączyć powiadomienia o nowej wersji programu " + rekord.PRG_KOD.NAZWA_WYWSWIETLANA + "?", Informacja.Typy.TN);
                    if (dr == DialogResult.Yes)
                    {
                        rekord.NIE_POKAZUJ_INFO_WERSJA = false;
                        rekord.Session.CommitTransaction();
                        Odswiez();
                    }
                }
            }
            catch (Exception ex)
            {
                Informacja.Pokaz(ex.Message, Informacja.Typy.OK);
            }
        }
                
        /// <summary>
        /// Although the menu text speaks of all programs, NowaWersja works only on the focused grid
        /// row.
        /// </summary>
        private void item_NowaWersjaall_ItemClick(object sender, ItemClickEventArgs e)
        {
            NowaWersja();
        }

        /// <summary>
        /// Loads every active record for this machine and marks each one that reports updates for
        /// installation. It then commits and calls Zainstaluj with 0, where the single-row path
        /// passes the row's program code.
        /// </summary>
        private void item_instaluj_aktualizacjeall_ItemClick(object sender, ItemClickEventArgs e)
        {
            XPCollection<AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE> x = new XPCollection<AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE>(Polaczenie.uwork);
            // The machine name is upper-cased and compared against upper(INSTALACJA), so the match
            // ignores case.
            x.CriteriaString = "upper(INSTALACJA) = '" + Environment.MachineName.ToUpper() + "' and AKTYWNY = 1";
            // Reload drops any already-loaded objects and Load fetches now, so the filter below
            // sees current rows.
            x.Reload();
            x.Load();
            x.ToList().FindAll(en => en.czy_sa_aktualizacje(false) &&
                      en.AKTYWNY)
                .ForEach(en => { en.INSTALUJ = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.instaluj; });
            x.Session.CommitTransaction();
            Zainstaluj(0, AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.reczna);
        }

        private void NowaWersja()
        {

            // When INSTALACJA_WERSJI is set in the configuration record, every new-version install
            // is refused.
            if (Konfiguracja.rekord.INSTALACJA_WERSJI)
            {
                Informacja.Pokaz("Instalowanie nowych wersji programów zostało zablokowane.", Informacja.Typy.OK);
                return;
            }
            // The internet check happens before the focused row is read.
            if (Polaczenie.CheckForInternetConnection() == false)
            {
                this.InvokeIfRequired(() =>
                {
                    Informacja.Pokaz("Do pobrania wersji programu potrzebne jest połączenie z serwerem WAPRO.", Informacja.Typy.OK);
                });
                return;
            }
            AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE rekord;
            try
            {
                rekord = (AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE)gridView1.GetRow(gridView1.FocusedRowHandle);
                if (rekord == null) throw new Exception("Nie znaleziono rekordu");

                if (string.IsNullOrEmpty(rekord.PRG_KOD.ADRES_INSTAL) == false)
                {
                    // The major version is the first three characters with dots removed; for
                    // example "10.2.5" gives "10." and then 10. A version shorter than three
                    // characters throws, and the catch below shows the error.
                    int wer_prz_1 = Convert.ToInt32(rekord.WERSJA.Substring(0, 3).Replace(".", ""));
                    int wer_akt_1 = Convert.ToInt32(rekord.PRG_KOD.WERSJA_AKT.Substring(0, 3).Replace(".", ""));
                    // The warning dialog appears only when the installed and current major
                    // versions differ, the program code is not 9, 10 or 12, and
                    // sa_licencje_standard holds. Otherwise the download starts without asking.
                    if (wer_prz_1 != wer_akt_1 &&
                        rekord.PRG_KOD.PRG_KOD != 9 &&
                        rekord.PRG_KOD.PRG_KOD != 10 &&
                        rekord.PRG_KOD.PRG_KOD != 12 &&
                        ListaBazWapro.sa_licencje_standard
                        )
                    {
                        Ostrzezenie ostrzezenie = new Ostrzezenie(rekord.PRG_KOD.NAZWA_WYWSWIETLANA, rekord.WERSJA);
                        ostrzezenie.ShowDialog();
                        // The download goes ahead only if the dialog's czytak flag was set.
                        if (ostrzezenie.czytak)
                        {
                            notifyIcon1.Icon = Resources.ralsavel_update1;
                            xtraTabGlowny.SelectedTabPageIndex = 2;
                            // The download runs on a thread-pool task so the form stays
                            // responsive; the task captures the focused row's program.
                            Task.Factory.StartNew(() =>
                            {
                                PobieranieWersji(rekord.PRG_KOD);
                            });
                        }
                    }
                    else
                    {
                        notifyIcon1.Icon = Resources.ralsavel_update1;
                        xtraTabGlowny.SelectedTabPageIndex = 2;
                        Task.Factory.StartNew(() =>
                        {
                            PobieranieWersji(rekord.PRG_KOD);
                        });
                    }

                }
                else
                    throw new Exception("Brak linku do pobrania programu. Uruchom opcję odświeżania informacji na oknie głównym programu.");
            }
            catch (Exception ex)
            {
                Informacja.Pokaz(ex.Message, Informacja.Typy.OK);
            }
        }

        /// <summary>
        /// Runs on the background task started by NowaWersja. Preview mode and non-administrator
        /// terminal sessions stop here with a message and a refresh.
        /// </summary>
        private void PobieranieWersji(AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY prg)
        {
            if (_trybPodglad)
            {
                Informacja.Pokaz("Instalacja nowej wersji programu może być przeprowadzona tylko przez administratora wskazanego w konfiguracji WAPRO Update", Informacja.Typy.OK);
                Odswiez();
                return;
            }
            
            if(_trybTerminalowy && !_administratorTerminala)
            {
                Informacja.Pokaz("Instalacja nowej wersji programu na serwerze terminalowym "+Environment.MachineName+" może być przeprowadzona tylko przez administratora wskazanego w konfiguracji WAPRO Update", Informacja.Typy.OK);
                Odswiez();
                return;
            }
            
            WebClient webClient = new WebClient();
            try
            {
                string fileUrl = prg.ADRES_INSTAL;

                if (string.IsNullOrEmpty(fileUrl))
                    throw new Exception("Brak linku do pobierania programu");
                // The file name comes from the URL's local path, so a query string is dropped; for
                // example, a path ending in /pliki/setup.exe followed by a query gives setup.exe.
                var uri = new Uri(fileUrl);
                var filename = Path.GetFileName(uri.LocalPath);
                var path = Path.Combine(Konfiguracja.zwroc_katalog_zapisu(), filename);
                // DownloadFile blocks this worker thread and overwrites any file with the same
                // name in the save folder.
                webClient.DownloadFile(fileUrl, path);
                // Opens the downloaded file with its associated program and does not wait for it
                // to finish.
                Process.Start(path);
                
            }
            catch (Exception ex)
            {
                this.InvokeIfRequired(() =>
                {
                    Informacja.Pokaz("Wystąpił błąd podczas pobierania pliku! Sprawdź połaczenie internetowe oraz zaporę systemu Windows lub programu antywirusowego.\r\n" + ex.Message, Informacja.Typy.OK);
                });
            }
            finally
            {
                // Runs whether the download succeeded or failed, so the client is always disposed
                // and the grid refreshed.
                webClient.Dispose();
                Odswiez();
            }
        }

        private void item_NowaWersja_ItemClick(object sender, ItemClickEventArgs e)
        {
            NowaWersja();
        }

        /// <summary>
        /// Shows the details dialog for the focused row from a worker task that first takes
        /// _padlock. While waiting for the lock, the wait cursor is shown. On the UI thread both
        /// timers are stopped for as long as the modal dialog is open.
        /// </summary>
        private void Szczegoly()
        {
            Task.Run(() =>
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    Monitor.Enter(_padlock);
                    // The row lookup and the modal dialog run on the UI thread; the worker keeps
                    // holding _padlock until the dialog closes.
                    this.InvokeIfRequired(() =>
                    {
                        timerGlowny.Stop();
                        timerPowiadomienia.Stop();
                        Cursor.Current = Cursors.Arrow;
                        AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE rekord = (AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE)gridView1.GetRow(gridView1.FocusedRowHandle);
                        if (rekord == null) throw new Exception("Nie znaleziono rekordu");
                        Okno_szczegoly _ok = new Okno_szczegoly(rekord);
                        _ok.ShowDialog();
                    });
                }
                catch (Exception ex)
                {
                    this.InvokeIfRequired(() =>
                    {
                        Informacja.Pokaz(ex.Message, Informacja.Typy.OK);
                    });
                }
                finally
                {
                    // Both timers are restarted however the dialog ended. Monitor.Exit follows so
                    // the lock is released only after the restart has been requested.
                    this.InvokeIfRequired(() =>
                   {
                       timerGlowny.Start();
                       timerPowiadomienia.Start();
                   });
                    Monitor.Exit(_padlock);
                }
            });            
        }

        private void item_szczegoly_ItemClick(object sender, ItemClickEventArgs e)
        {
            Szczegoly();
        }

        /// <summary>
        /// Installs updates for the focused program only. xpCollectionGlowne is reloaded before the
        /// focused row is read, so the row reflects current data.
        /// </summary>
        private void Instalacja()
        {
            try
            {
                xpCollectionGlowne.CriteriaString = "upper(INSTALACJA) = '" + Environment.MachineName.ToUpper() + "' and AKTYWNY = 1";
                xpCollectionGlowne.Reload();
                xpCollectionGlowne.Load();
                AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE rekord = (AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE)gridView1.GetRow(gridView1.FocusedRowHandle);
                if (rekord == null) throw new Exception("Nie znaleziono rekordu");
                // A separate collection on Polaczenie.uwork resets INSTALUJ to nieinstaluj on
                // every record with updates, so that only the focused record is marked afterwards.
                XPCollection<AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE> x = new XPCollection<AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE>(Polaczenie.uwork);
                x.CriteriaString = "upper(INSTALACJA) = '" + Environment.MachineName.ToUpper() + "' and AKTYWNY = 1";
                x.Reload();
                x.Load();
                x.ToList().FindAll(en => en.czy_sa_aktualizacje(true) &&
                          en.AKTYWNY)
                    .ForEach(en => { en.INSTALUJ = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.nieinstaluj; });
                // Deferral applies only when ILOSC_DNI_ODROCZENIE is positive and the cutoff date
                // plus that many days is still after today. For example, a cutoff on day D with 10
                // days defers until D+10; on D+4 installation is blocked unless a forcing set
                // exists.
                if (Konfiguracja.rekord.ILOSC_DNI_ODROCZENIE > 0)
                {
                    if (Konfiguracja.rekord.DATA_GRANICZNA_ODROCZENIE.Date.AddDays(Konfiguracja.rekord.ILOSC_DNI_ODROCZENIE) > DateTime.Today)
                    {
                        bool bWymuszenie = false;
                        // A set forces installation when it was added on or before the cutoff
                        // date, is ready, is not yet installed and has server status
                        // do_instalacji.
                        if (rekord.zwroc_zestawy(false).Find(z => z.DATA_DODANIA.Date <= Konfiguracja.rekord.DATA_GRANICZNA_ODROCZENIE.Date &&
                                                                         z.czy_gotowy &&
                                                                         z.zainstalowany == false &&
                                                                         z.STATUS_SERW == AlmeVik.RALSAVEL_UPDATE.RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji) != null) bWymuszenie = true;
                        if (bWymuszenie == false)
                            throw new Exception("Instalacja aktualizacji została odroczona do dnia " + Konfiguracja.rekord.DATA_GRANICZNA_ODROCZENIE.Date.AddDays(Konfiguracja.rekord.ILOSC_DNI_ODROCZENIE).ToShortDateString());

                        // All three branches do the same steps: mark the focused row, commit and
                        // call Zainstaluj with its program code and the manual kind.
                        rekord.INSTALUJ = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.instaluj;
                        rekord.Session.CommitTransaction();
                        Zainstaluj(rekord.PRG_KOD.PRG_KOD, AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.reczna);
                    }
                    else
                    {
                        rekord.INSTALUJ = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.instaluj;
                        rekord.Session.CommitTransaction();
                        Zainstaluj(rekord.PRG_KOD.PRG_KOD, AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.reczna);
                    }
                }
                else
                {
                    rekord.INSTALUJ = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.instaluj;
                    rekord.Session.CommitTransaction();
                    Zainstaluj(rekord.PRG_KOD.PRG_KOD, AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.reczna);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the deferral exception, rolls back pending changes on
                // Polaczenie.uwork, such as the nieinstaluj resets above.
                Polaczenie.uwork.RollbackTransaction();
                Informacja.Pokaz(ex.Message, Informacja.Typy.OK);
            }
        }

        private void item_instaluj_aktualizacje_ItemClick(object sender, ItemClickEventArgs e)
        {
            Instalacja();
        }

        /// <summary>
        /// Builds a new context menu on each click, after the administrator checks and a connection
        /// attempt; a failed connection only refreshes. With updates available, WERSJA_AKTYWNOSC
        /// false and program code not 13, the menu offers update, details, new version and the
        /// notice toggle. With updates only, it offers update and details, plus "show notices" when
        /// notices are hidden. With no updates, it offers new version with "hide", or only "show"
        /// when notices are hidden.
        /// </summary>
        private void bOpcje_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            try
            {
                if (_trybPodglad)
                {
                    Informacja.Pokaz("Opcje są dostępne tylko dla administratora wskazanego w konfiguracji WAPRO Update", Informacja.Typy.OK);
                    Odswiez();
                    return;
                }
                if (_trybTerminalowy && !_administratorTerminala)
                {
                    Informacja.Pokaz("Opcje są dostępne tylko dla administratora serwera terminalowego " + Environment.MachineName + " wskazanego w konfiguracji WAPRO Update", Informacja.Typy.OK);
                    Odswiez();
                    return;
                }

                try
                {
                    Polaczenie.polacz(false);
                }
                catch
                {
                    Odswiez();
                    return;
                }
                AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE rekord = (AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE)
                        gridView1.GetRow(gridView1.FocusedRowHandle);
                if (rekord == null) throw new Exception("Nie znaleziono rekordu");

                // The items are created on every click in the bar manager, with image indexes 6 to
                // 10.
                _menuListaall = new PopupMenu { Manager = this.barManager1 };
                BarButtonItem updateprg = new BarButtonItem(barManager1, "Zainstaluj aktualizacje do bieżącej wersji", 6);
                updateprg.ItemClick += item_instaluj_aktualizacje_ItemClick;
                BarButtonItem _szczegoly = new BarButtonItem(barManager1, "Zobacz szczegółowe informacje o aktualizacjach", 7);
                _szczegoly.ItemClick += item_szczegoly_ItemClick;
                BarButtonItem instalprg = new BarButtonItem(barManager1, "Zainstaluj nową wersję programu", 8);
                instalprg.ItemClick += item_NowaWersja_ItemClick;
                BarButtonItem nieinformuj = new BarButtonItem(barManager1, "Nie pokazuj informacji o nowej wersji programu", 9);
                nieinformuj.ItemClick += item_nie_pokazuj_wersji_ItemClick;
                BarButtonItem informuj = new BarButtonItem(barManager1, "Pokazuj informacje o nowej wersji programu", 10);
                informuj.ItemClick += item_nie_pokazuj_wersji_ItemClick;
                bool bAktualizacja = rekord.czy_sa_aktualizacje(false);
                if (bAktualizacja && rekord.WERSJA_AKTYWNOSC == false && rekord.PRG_KOD.PRG_KOD != 13)
                {
                    if (rekord.NIE_POKAZUJ_INFO_WERSJA == false)
                    {
                        _menuListaall.AddItems(new BarItem[] { updateprg, _szczegoly, instalprg, nieinformuj });
                    }
                    else
                    {
                        _menuListaall.AddItems(new BarItem[] { updateprg, _szczegoly, instalprg, informuj });
                    }
                    _menuListaall.ShowPopup(Cursor.Position);
                }
                else if (bAktualizacja)
                {
                    if (rekord.NIE_POKAZUJ_INFO_WERSJA == false)
                    {
                        _menuListaall.AddItems(new BarItem[] { updateprg, _szczegoly });
                    }
                    else
                    {
                        _menuListaall.AddItems(new BarItem[] { updateprg, _szczegoly, informuj });
                    }
                    _menuListaall.ShowPopup(Cursor.Position);
                }
                else
                {
                    if (rekord.NIE_POKAZUJ_INFO_WERSJA == false)
                    {
                        _menuListaall.AddItems(new BarItem[] { instalprg, nieinformuj });
                    }
                    else
                    {
                        _menuListaall.AddItems(new BarItem[] { informuj });
                    }
                    _menuListaall.ShowPopup(Cursor.Position);
                }
            }
            catch (Exception ex)
            {
                Informacja.Pokaz(ex.Message, Informacja.Typy.OK);
            }
        }

        /// <summary>
        /// After a Yes, clears the focused row's KOMUNIKAT to an empty string, commits and
        /// refreshes. A No does nothing.
        /// </summary>
        private void bKomunikat_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (Informacja.Pokaz("Czy na pewno chcesz usunąć komunikat?", Informacja.Typy.TN) == DialogResult.Yes)
            {
                try
                {
                    AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE rekord = (AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE)
                        gridView1.GetRow(gridView1.FocusedRowHandle);
                    if (rekord == null) throw new Exception("Nie znaleziono rekordu");
                    rekord.KOMUNIKAT = "";
                    rekord.Session.CommitTransaction();
                    Odswiez();
                }
                catch (Exception ex)
                {
                    Informacja.Pokaz(ex.Message, Informacja.Typy.OK);
                }
            }
        }
    }
}

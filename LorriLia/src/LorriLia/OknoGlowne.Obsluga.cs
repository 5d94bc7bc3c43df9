using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Forms;
using AlmeVik;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using ZalreVan;

namespace LorriLia
{
    public partial class OknoGlowne : XtraForm
    {
        #region Stany
        /// <summary>
        /// Serwer i baza przekazane przez program źródłowy oraz baza, na którą należy przełączyć połączenie.
        /// </summary>
        private readonly string _serwer;
        private readonly string _baza;
        private readonly string _bazaZmien;

        /// <summary>
        /// Blokada instalacji i okna szczegółów (jedna operacja naraz).
        /// </summary>
        private readonly object _padlock = new object();

        /// <summary>
        /// Blokada odświeżania danych (odświeżania wykonują się po kolei).
        /// </summary>
        private readonly object _blokadaOdswiezania = new object();

        /// <summary>
        /// Tryby uruchomienia: tryb powiadomień, pobieranie aktualizacji przy starcie, pokazanie okna przy starcie.
        /// </summary>
        private bool _trybWU = false;
        private bool _pobieranieAktNaStarcie = false;
        private bool _pokazOknoNaStarcie = true;

        /// <summary>
        /// Uprawnienia użytkownika ustalane przy odświeżaniu danych.
        /// </summary>
        private bool _trybPodglad;
        private bool _trybTerminalowy;
        private bool _administratorTerminala;

        /// <summary>
        /// Stan listy programów z ostatniego odświeżenia.
        /// </summary>
        private bool _pierwszeOtwarcie = true;
        private bool _czyNowaWersja;
        private bool _aktualizacje;
        private bool _aktualizacjeNieodroczone;
        private DateTime _ostWeryfikacja = DateTime.MinValue;
        private int _prgBlad;
        private string _prgBladNazwa;

        /// <summary>
        /// Stan instalacji: program instalowany razem ze wszystkimi, programy do ponownego uruchomienia,
        /// czas komunikatu o instalacji i postęp.
        /// </summary>
        private int _prgAktAll;
        private List<string> _doUruchomienia = new List<string>();
        private DateTime _dataKomunikatuInstal = DateTime.MinValue;
        private int _stanProgresa;

        /// <summary>
        /// Ostatnio pokazane powiadomienie.
        /// </summary>
        private string _ostPowiadomienie;

        private PopupMenu _menuButtonAll;
        private PopupMenu _menuButtonAllAkt;
        private PopupMenu _menuButtonAllWer;
        private PopupMenu _menuListaall;
        #endregion

        /// <summary>
        /// Okno główne.
        /// </summary>
        /// <param name="serwer">Serwer z bazą RALSAVEL Update.</param>
        /// <param name="baza">Baza przekazana przez program źródłowy.</param>
        /// <param name="baza_zmien">Baza, na którą należy przełączyć połączenie (opcjonalna).</param>
        public OknoGlowne(string serwer, string baza, string baza_zmien)
        {
            InitializeComponent();
            _serwer = serwer;
            _baza = baza;
            _bazaZmien = baza_zmien;
        }

        /// <summary>
        /// Połączenie z bazą RALSAVEL Update na przekazanym serwerze (zapamiętanym w start_info.xml) i pobranie
        /// konfiguracji; bez połączenia program kończy działanie.
        /// </summary>
        private void StartujWU()
        {
            if (!Polaczenie.inicjuj_polaczenie(_serwer, string.IsNullOrEmpty(_bazaZmien) ? _baza : _bazaZmien, true))
            {
                Informacja.Pokaz("Nie można połączyć się z bazą danych RALSAVEL Update na serwerze " + _serwer + ".", Informacja.Typy.OK);
                Process.GetCurrentProcess().Kill();
                return;
            }
            Konfiguracja.pobierz(true);
        }

        /// <summary>
        /// Odświeża dane okna (odswiez_dane) w tle; timer główny stoi na czas odświeżania.
        /// </summary>
        private void Odswiez()
        {
            Task.Run(() =>
            {
                lock (_blokadaOdswiezania)
                {
                    this.InvokeIfRequired(() => { timerGlowny.Stop(); Cursor = Cursors.WaitCursor; });
                    try
                    {
                        _aktualizacje = false;
                        _aktualizacjeNieodroczone = false;
                        _czyNowaWersja = false;
                        odswiez_dane();
                        // weryfikacja plików programów najwyżej raz na godzinę
                        if (_ostWeryfikacja.AddHours(1) <= DateTime.Now)
                            _ostWeryfikacja = DateTime.Now;
                    }
                    finally
                    {
                        this.InvokeIfRequired(() => { Cursor = Cursors.Default; timerGlowny.Start(); btWszystkie.Visible = MenuWszystkich() != null; });
                    }
                }
            });
        }

        /// <summary>
        /// Sprawdza połączenie z usługą, przekazując jej serwer i bazę aplikacji; false, gdy usługa nie odpowiada.
        /// </summary>
        private bool SprawdzUsluge()
        {
            return PipeClient.PipeClientstart(true, PipeWymiana.akcje.inicjacja_klienta);
        }

        /// <summary>
        /// Pokazuje okno programu na pierwszym planie.
        /// </summary>
        private void PokazProgram()
        {
            this.InvokeIfRequired(() =>
            {
                ShowInTaskbar = true;
                if (WindowState == FormWindowState.Minimized)
                    WindowState = FormWindowState.Normal;
                Visible = true;
                Activate();
            });
        }

        /// <summary>
        /// Pobiera aktualizacje z serwera producenta (jak przebieg usługi) i odświeża listę.
        /// </summary>
        private void PobierzAktualizacje()
        {
            Task.Run(() =>
            {
                try
                {
                    lock (_blokadaOdswiezania)
                    {
                        PobieranieDanych.pobierz_aktualizacje_ws();
                        PobieranieDanych.pobierz_aktualizacje_ftp();
                        SynchronizacjaProgramow.uaktualnij_programy(true);
                    }
                }
                catch (Exception ex)
                {
                    LogZdarzen.dodaj_log("Pobieranie aktualizacji: " + ex.Message, true);
                }
                finally
                {
                    Odswiez();
                }
            });
        }

        /// <summary>
        /// Pokazuje powiadomienie o aktualizacjach; to samo powiadomienie nie jest powtarzane, chyba że wymuszone.
        /// </summary>
        /// <param name="opis">Treść powiadomienia.</param>
        /// <param name="naglowek">Nagłówek; pusty - tytuł okna.</param>
        /// <param name="waga">Waga powiadomienia ze słownika powiadomień.</param>
        /// <param name="wymus">Pokazanie także powtórzonego powiadomienia.</param>
        private void PokazPowiadomienie(string opis, string naglowek, int waga, bool wymus)
        {
            if (!wymus && opis == _ostPowiadomienie)
                return;
            _ostPowiadomienie = opis;
            alertControl1.Show(this, string.IsNullOrEmpty(naglowek) ? Text : naglowek, opis,
                waga > 0 ? Properties.Resources.ostrzezenie2 : Properties.Resources.informacja16);
        }

        /// <summary>
        /// Data ostatniego sprawdzenia aktualizacji na serwerze producenta, do nagłówka listy.
        /// </summary>
        private string PobierzDatePobrania()
        {
            DateTime data = Konfiguracja.rekord.DATA_INSTALACJI_PREV;
            return data > new DateTime(2018, 1, 1) ? " (sprawdzono " + data.ToString("dd.MM.yyyy HH:mm") + ")" : "";
        }

        /// <summary>
        /// Czy sprawdzać poprawność plików programów (wyłącza je WylaczSprawdzaniePoprawnosci w polaczenieKonfig.xml).
        /// </summary>
        private bool CzySprPopr()
        {
            return !Polaczenie.wylacz_sprawdzanie_poprawnosci;
        }

        /// <summary>
        /// Czy bieżący użytkownik może uruchamiać instalację: nie jest w trybie podglądu, a na serwerze
        /// terminalowym jest jego administratorem.
        /// </summary>
        private bool TestUprawnien()
        {
            return !_trybPodglad && (!_trybTerminalowy || _administratorTerminala);
        }

        /// <summary>
        /// Sprawdzenie dostępu do bazy RALSAVEL Update.
        /// </summary>
        private bool SprBazyDostep()
        {
            return Polaczenie.polacz(false);
        }

        /// <summary>
        /// Zatrzymuje trwającą aktualizację: koniec śledzenia postępu i instalacji wszystkich programów.
        /// </summary>
        private void StopAktualizacji()
        {
            timerInstalacja.Stop();
            _prgAktAll = 0;
        }

        /// <summary>
        /// Przerywa oczekiwanie na koniec instalacji: powrót do listy programów i wznowienie timerów.
        /// </summary>
        private void btAnulujInstalacje1_Click(object sender, EventArgs e)
        {
            timerInstalacja.Stop();
            xtraTabGlowny.SelectedTabPageIndex = 0;
            timerGlowny.Start();
            timerPowiadomienia.Start();
        }

        private void timerGlowny_Tick(object sender, EventArgs e)
        {
            Odswiez();
        }

        /// <summary>
        /// Postęp instalacji zgłaszany przez usługę (PipeWymiana.stat_*); po jej końcu wynik: lista programów
        /// albo zakładka błędów.
        /// </summary>
        private void timerInstalacja_Tick(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(PipeWymiana.stat_inst_prg))
                labelAktPrg.Text = PipeWymiana.stat_inst_prg;
            labelZestaw.Text = PipeWymiana.stat_inst_zest;
            progressBarInstal.Properties.Maximum = Math.Max(1, PipeWymiana.stat_ilosc_plikow);
            if (_stanProgresa != PipeWymiana.stat_stan_progr)
            {
                _stanProgresa = PipeWymiana.stat_stan_progr;
                progressBarInstal.EditValue = _stanProgresa;
            }
            if (!PipeWymiana.stat_koniec_instal)
                return;

            timerInstalacja.Stop();
            // usługa zapisała instalację w bazie: obiekty wczytane wcześniej przez aplikację są nieaktualne
            Polaczenie.uwork?.DropIdentityMap();
            if (PipeWymiana.stat_czy_wersja_sql_min)
                new OstrzezenieWersjaSQL().ShowDialog();
            // programy zamknięte na czas instalacji są uruchamiane ponownie
            _doUruchomienia.ForEach(plik =>
            {
                try { Process.Start(plik); }
                catch (Exception ex) { LogZdarzen.dodaj_log("Uruchamianie programu " + plik + ": " + ex.Message, true); }
            });
            _doUruchomienia.Clear();
            timerGlowny.Start();
            timerPowiadomienia.Start();
            if (PipeWymiana.stat_blady)
            {
                xpCollectionBlady.Session = Polaczenie.uwork;
                xpCollectionBlady.CriteriaString = "upper(INSTALACJA) = '" + Environment.MachineName.ToUpper() + "'";
                xpCollectionBlady.Reload();
                xtraTabGlowny.SelectedTabPageIndex = 6;
            }
            else
            {
                Odswiez();
            }
        }

        /// <summary>
        /// Menu instalacji wszystkich programów stosowne do ostatniego odświeżenia: aktualizacje i nowe wersje, same
        /// aktualizacje, same nowe wersje; null, gdy nie ma ani jednych, ani drugich.
        /// </summary>
        private PopupMenu MenuWszystkich()
        {
            return _aktualizacje && _czyNowaWersja ? _menuButtonAll : _aktualizacje ? _menuButtonAllAkt : _czyNowaWersja ? _menuButtonAllWer : null;
        }

        private void btWszystkie_Click(object sender, EventArgs e)
        {
            MenuWszystkich()?.ShowPopup(btWszystkie.PointToScreen(new System.Drawing.Point(0, btWszystkie.Height)));
        }

        /// <summary>
        /// Skróty instalacji w nagłówku (przygotowane w odswiez_dane, program w Tag): aktualizacja zainstalowana już w
        /// sieci, aktualizacja samej bazy, aktualizacja programu 12.
        /// </summary>
        private void linkLabelPrgAktInstGalleryD_ItemClick(object sender, ItemClickEventArgs e)
        {
            Zainstaluj(((AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE)e.Item.Tag).PRG_KOD.PRG_KOD, AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.instalacja);
        }

        private void linkLabelPrgBazaGalleryD_ItemClick(object sender, ItemClickEventArgs e)
        {
            Zainstaluj(((AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE)e.Item.Tag).PRG_KOD.PRG_KOD, AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.automatyczna_bazowa);
        }

        private void linkLabelPrgWUGalleryD_ItemClick(object sender, ItemClickEventArgs e)
        {
            Zainstaluj(((AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE)e.Item.Tag).PRG_KOD.PRG_KOD, AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.zaleznosc);
        }

        private void btPomoc_Click(object sender, EventArgs e)
        {
            Pomoc.Show(this, Pomoc.Kontekst.glowne);
        }

        /// <summary>
        /// Przypomnienie o aktualizacjach czekających na instalację, gdy okno jest schowane w zasobniku, a konfiguracja
        /// nie wyłącza powiadomień (to samo powiadomienie nie jest powtarzane).
        /// </summary>
        private void timerPowiadomienia_Tick(object sender, EventArgs e)
        {
            if (!Visible && _aktualizacjeNieodroczone && !Konfiguracja.rekord.WYLACZ_AUTO_POWIADOMIENIA)
                PokazPowiadomienie(labelNaglowek.Text, "", 0, false);
        }

        private void alertControl1_AlertClick(object sender, DevExpress.XtraBars.Alerter.AlertClickEventArgs e)
        {
            PokazProgram();
        }

        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            PokazProgram();
        }

        private void menuPokaz_Click(object sender, EventArgs e)
        {
            PokazProgram();
        }

        /// <summary>
        /// Pobranie aktualizacji z serwera producenta na żądanie, jak przy starcie programu.
        /// </summary>
        private void menuPobierz_Click(object sender, EventArgs e)
        {
            PokazProgram();
            if (Polaczenie.CheckForInternetConnection() == false)
            {
                Informacja.Pokaz("Brak połączenia z Internetem", Informacja.Typy.OK);
                return;
            }
            notifyIcon1.Icon = Properties.Resources.ralsavel_update1;
            xtraTabGlowny.SelectedTabPageIndex = 1;
            PobierzAktualizacje();
        }

        private void menuZamknij_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Zminimalizowane okno chowa się do zasobnika (PokazProgram przywraca je).
        /// </summary>
        private void OknoGlowne_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
                Visible = false;
        }

        /// <summary>
        /// Zamknięcie okna przez użytkownika kończy program: pytanie (w trybie powiadomień o powiadomieniach systemów),
        /// bez zgody okno zostaje.
        /// </summary>
        private void OknoGlowne_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
                e.Cancel = !(_trybWU ? new OknoZamknij2().odpowiedz : new OknoZamknij().odpowiedz);
        }

        private void OknoGlowne_FormClosed(object sender, FormClosedEventArgs e)
        {
            notifyIcon1.Visible = false;
            if (!_trybWU)
                PipeServer.stop();
        }
    }
}

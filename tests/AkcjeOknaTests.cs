/*
 * Integration tests that drive the main window OknoGlowne as a user would, against the test SQL
 * server SerwerTestowy, with the service's pipe server running in an AppDomain of its own. The
 * constructor seeds program 3 (a database row, an installed row for this machine and a registry
 * uninstall key pointing at a temporary folder), then starts the pipe server and a WinForms timer.
 * The timer answers each dialog once: message boxes get Yes, or their first button, and their
 * texts are recorded; any other form goes to the handler registered for its type in okna. Private
 * fields of the window and dialogs are reached by name through reflection, so the tests break if
 * those names change. Dispose closes the window, stops and unloads the service domain, and deletes
 * the registry keys, files and RD processes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using AlmeVik;
using AlmeVik.RALSAVEL_UPDATE;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using DevExpress.Xpo;
using ICSharpCode.SharpZipLib.Zip;
using LorriLia;
using Microsoft.Win32;
using PELSANIA.RALSAVEL;
using Xunit;
using ZalreVan;

namespace Tests
{
    /// <summary>
    /// The main window's jobs driven as a user would, the service's pipe server in a domain of its own (as in
    /// InstalacjaTests), the program RD (exempt from licences). A timer answers dialogs: message boxes with Yes (texts
    /// kept in komunikaty), other windows by the handler in okna.
    /// </summary>
    [Collection("Polaczenie")]
    public class AkcjeOknaTests : IDisposable
    {
        /// <summary>
        /// Uninstall key under HKLM whose DisplayName equals the row's NAZWA_W_REJESTRZE; deleting
        /// it late in a test leaves the list with no row.
        /// </summary>
        const string Klucz = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\WU_AKCJE_RD";
        readonly SerwerTestowy srv = new SerwerTestowy();
        /// <summary>
        /// A fresh temporary folder per test instance, used both as the registry InstallLocation
        /// and as the installed row's KATALOG; Dispose deletes it recursively.
        /// </summary>
        readonly string katalog = Path.Combine(Path.GetTempPath(), "wu_akcje_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Built from the current setup so the pipe server loads the same assemblies; being a
        /// separate domain lets Dispose stop it and unload it.
        /// </summary>
        readonly AppDomain usluga = AppDomain.CreateDomain("usluga", null, AppDomain.CurrentDomain.SetupInformation);
        /// <summary>
        /// A WinForms timer, so it ticks only while the UI thread pumps messages, as Czekaj does
        /// through Application.DoEvents.
        /// </summary>
        readonly Timer uzytkownik = new Timer { Interval = 100 };
        /// <summary>
        /// Message box texts in the order they were answered; tests check Last() or count the
        /// matching entries.
        /// </summary>
        readonly List<string> komunikaty = new List<string>();
        /// <summary>
        /// A test registers a handler before the action that opens that form type; an entry can be
        /// replaced later to change the answer, as Dispose does for OknoZamknij.
        /// </summary>
        readonly Dictionary<Type, Action<Form>> okna = new Dictionary<Type, Action<Form>>();
        /// <summary>
        /// The timer sees an open form on many ticks; HashSet.Add returns false on a repeat, so
        /// each form is answered only once.
        /// </summary>
        readonly HashSet<Form> obsluzone = new HashSet<Form>();
        readonly RALSAVEL_PROGRAMY program;
        OknoGlowne okno;

        public AkcjeOknaTests()
        {
            Directory.CreateDirectory(katalog);
            // The old content lets install tests check that modul.dll ends up holding the set's
            // "nowa wersja".
            File.WriteAllText(Path.Combine(katalog, "modul.dll"), "stara wersja");
            // The connection is static and shared by the window, the XPO rows below and the
            // helpers; every later step depends on it.
            Assert.True(Polaczenie.inicjuj_polaczenie(srv.Adres, "RALSAVEL_UPDATE", false));
            // WAPRODBREG in master is where the database shortcut test registers a program
            // database under PRGKOD 3.
            srv.Sql("master", "IF NOT EXISTS (select * from sysobjects where name = 'WAPRODBREG') BEGIN CREATE TABLE WAPRODBREG (PRGKOD int NULL, DBNAZWA nvarchar(128) NULL) END");
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Klucz))
            {
                k.SetValue("DisplayName", "WU Akcje RD");
                k.SetValue("InstallLocation", katalog);
                k.SetValue("DisplayVersion", "8.80.0");
            }
            // Code 3 is RD in ProductCodeId; NAZWA_W_REJESTRZE matches the registry DisplayName
            // written just above.
            program = new RALSAVEL_PROGRAMY(Polaczenie.uwork) { PRG_KOD = 3, NAZWA_WYWSWIETLANA = "RALSAVEL RD", NAZWA_W_REJESTRZE = "WU Akcje RD", NAZWA_EXE = "RD.EXE", WERSJA_AKT = "8.80.0" };
            // INSTALACJA is the upper-case machine name. PROCES "RD" is the process name the first
            // test starts. KOMUNIKAT supplies the message that
            // SzczegolyPowiadomieniaOWersjiKomunikatIOdmowy deletes.
            new RALSAVEL_PROGRAMY_ZAINSTALOWANE(Polaczenie.uwork) { PRG_KOD = program, WERSJA = "8.80.0", INSTALACJA = Environment.MachineName.ToUpper(), KATALOG = katalog, AKTYWNY = true, PROCES = "RD", KOMUNIKAT = "Komunikat testowy" };
            // Committed before the service domain and the window start reading these rows.
            Polaczenie.uwork.CommitTransaction();
            // DoCallBack needs a delegate it can run in the other domain, so it is given a static
            // method that captures nothing.
            usluga.DoCallBack(UruchomUsluge);
            // Answered after the tick: Mono holds back a busy timer's ticks, and an answer may open another dialog.
            uzytkownik.Tick += (s, e) =>
            {
                // ToList takes a snapshot, because answering a form can close it or open another
                // while OpenForms is being walked.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !obsluzone.Contains(f)).ToList())
                {
                    // Message boxes are recognised by their type name and read through their
                    // private fields.
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        obsluzone.Add(f);
                        komunikaty.Add(Pole<string>(f, "msgbox_text"));
                        Button[] b = Pole<Button[]>(f, "buttons");
                        // With buttons {Yes, No} this clicks Yes; with only {OK} there is no Yes,
                        // so b[0] (OK) is clicked. BeginInvoke defers the click until after the
                        // tick, as the comment above explains.
                        f.BeginInvoke((Action)(b.FirstOrDefault(x => x?.DialogResult == DialogResult.Yes) ?? b[0]).PerformClick);
                    }
                    else if (okna.TryGetValue(f.GetType(), out Action<Form> akcja) && obsluzone.Add(f))
                        f.BeginInvoke((Action)(() => akcja(f)));
                }
            };
            uzytkownik.Start();
        }

        /// <summary>
        /// Runs inside the usluga domain, so the pipe server's static state lives there and not in
        /// the test domain.
        /// </summary>
        static void UruchomUsluge() => PipeServer.uruchomPipeServer(true);

        /// <summary>
        /// Walks from the runtime type up its base types until a field of that name turns up; a
        /// wrong name ends in a NullReferenceException once the walk passes object.
        /// </summary>
        static T Pole<T>(object o, string nazwa)
        {
            for (Type t = o.GetType(); ; t = t.BaseType)
                if (t.GetField(nazwa, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance) is FieldInfo f) return (T)f.GetValue(o);
        }

        T Pole<T>(string nazwa) => Pole<T>(okno, nazwa);
        /// <summary>
        /// Builds a handler for okna that clicks the dialog's SimpleButton with the given field
        /// name.
        /// </summary>
        static Action<Form> Przycisk(string nazwa) => f => Pole<SimpleButton>(f, nazwa).PerformClick();
        /// <summary>
        /// The small program copied into the update server's data folder and served as the new
        /// version's installer.
        /// </summary>
        static readonly string Zastepca = Path.Combine(WAPROProduct.CommonPath, "WAPRO Update", "UruchomUsluge.exe");
        /// <summary>
        /// The tests expect 0 for the list, 1 for downloading, 4 for installation progress and 6
        /// for installation errors.
        /// </summary>
        int Zakladka => Pole<XtraTabControl>("xtraTabGlowny").SelectedTabPageIndex;
        int Wierszy => Pole<GridView>("gridView1").RowCount;

        /// <summary>
        /// Polls every 50 ms until the condition holds or time runs out, returning false on
        /// timeout. With 5 seconds that is about 100 polls.
        /// </summary>
        static bool Czekaj(Func<bool> warunek, int sekundy = 60)
        {
            for (DateTime koniec = DateTime.Now.AddSeconds(sekundy); DateTime.Now < koniec; System.Threading.Thread.Sleep(50))
            {
                // Messages are pumped before each check, so timers, BeginInvoke calls and
                // refreshes can move on and the condition can see their effect.
                Application.DoEvents();
                if (warunek()) return true;
            }
            return false;
        }

        /// <summary>No refresh under way (Odswiez stops the main timer and shows the wait cursor while refreshing).</summary>
        bool Odswiezone() => Pole<Timer>("timerGlowny").Enabled && okno.Cursor == Cursors.Default;

        /// <summary>The main window as the README's command opens it, once its first refresh is over.</summary>
        void Otworz()
        {
            // Opened on the test server's address and the RALSAVEL_UPDATE database, with an empty
            // third argument.
            okno = new OknoGlowne(srv.Adres, "RALSAVEL_UPDATE", "");
            okno.Show();
            // One row, program 3, and a finished refresh; the wait fails after the default 60
            // seconds.
            Assert.True(Czekaj(() => Wierszy == 1 && Odswiezone()));
        }

        void Odswiez()
        {
            // simpleButton1 starts a refresh like the user's button does; the method then waits
            // for it to end.
            Pole<SimpleButton>("simpleButton1").PerformClick();
            CzekajNaOdswiezenie();
        }

        /// <summary>Waits, as a user waits for the list, for the refresh that the last click started.</summary>
        void CzekajNaOdswiezenie()
        {
            // The wait cursor can come and go between polls, so this short wait's result is
            // ignored; only the finished refresh below is asserted.
            Czekaj(() => okno.Cursor == Cursors.WaitCursor, 5);
            Assert.True(Czekaj(Odswiezone));
        }

        /// <summary>A click on an entry of the popup menu as shown (the stand-in's ContextMenuStrip).</summary>
        void Klik(string menu, string pozycja)
        {
            // The PopupMenu keeps the ContextMenuStrip it showed in its field strip; null means
            // the menu was never shown.
            ContextMenuStrip pokazane = Pole<ContextMenuStrip>(Pole<PopupMenu>(menu), "strip");
            Assert.NotNull(pokazane);
            // Single fails the test when no entry, or more than one, has that text.
            pokazane.Items.Cast<ToolStripItem>().Single(i => i.Text == pozycja).PerformClick();
        }

        void Opcje(string pozycja = null)
        {
            // bOpcje is the button editor of the list row's options cell; its first button shows
            // the _menuListaall menu.
            RepositoryItemButtonEdit b = Pole<RepositoryItemButtonEdit>("bOpcje");
            b.PerformClick(b.Buttons[0]);
            // Without an entry only the button is clicked, which is how the preview-mode refusal
            // is reached.
            if (pozycja != null) Klik("_menuListaall", pozycja);
        }

        void Wszystkie(string menu, string pozycja)
        {
            // btWszystkie shows the header menu that the caller names: _menuButtonAllAkt when
            // there are only updates, _menuButtonAll when a new version is offered too.
            Pole<SimpleButton>("btWszystkie").PerformClick();
            Klik(menu, pozycja);
        }

        static void Konfig(Action<RALSAVEL_KONFIGURACJA> zmiana)
        {
            // Edits the shared configuration record, then saves it and commits its session, so the
            // next refresh and the service read the change from the database.
            zmiana(Konfiguracja.rekord);
            Konfiguracja.rekord.Save();
            Konfiguracja.rekord.Session.CommitTransaction();
        }

        /// <summary>
        /// A new UnitOfWork on the same connection string, so checks read current database values
        /// instead of objects cached by Polaczenie.uwork.
        /// </summary>
        static UnitOfWork Nowa() => new UnitOfWork { ConnectionString = Polaczenie.uwork.ConnectionString };
        /// <summary>
        /// Filters on code 3 because the program 12 tests add a second installed row.
        /// </summary>
        RALSAVEL_PROGRAMY_ZAINSTALOWANE Wiersz() => new XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>(Nowa()).Single(p => p.PRG_KOD.PRG_KOD == 3);
        static bool Zainstalowany(RALSAVEL_ZESTAWY z) => new XPCollection<RALSAVEL_ZESTAWY>(Nowa()).Single(x => x.ID == z.ID).zainstalowany;

        /// <summary>A downloaded set of the program's version whose pack holds one file (as in InstalacjaTests); SQL-only for a script.</summary>
        RALSAVEL_ZESTAWY Zestaw(int lp = 1, string plik = "modul.dll", string tresc = "nowa wersja", RALSAVEL_PROGRAMY prg = null)
        {
            UnitOfWork uw = Polaczenie.uwork;
            // A set already downloaded and awaiting installation for 8.80.0. AUTOPOPRAWKA is set
            // only when another program is passed (program 12), and TYLKOSQL only for a .sql file.
            RALSAVEL_ZESTAWY z = new RALSAVEL_ZESTAWY(uw) { ZESTAW_NR = Guid.NewGuid(), PRG_KOD = prg ?? program, AUTOPOPRAWKA = prg != null, WERSJA = "8.80.0", LP = lp, OPIS = "Poprawka " + lp, TYLKOSQL = plik.EndsWith(".sql"), DATA_DODANIA = DateTime.Today, STATUS = RALSAVEL_ZESTAWY.statusy.pobrany, STATUS_SERW = RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji };
            // The set is committed first so the file rows below can refer to it.
            uw.CommitTransaction();
            byte[] dane = Encoding.UTF8.GetBytes(tresc);
            MemoryStream paczka = new MemoryStream();
            using (ZipFile zip = ZipFile.Create(paczka))
            {
                // Keeps the MemoryStream open after the ZipFile is disposed, so ToArray can still
                // read the archive.
                zip.IsStreamOwner = false;
                // The same password as Server.HasloPaczki, the one used for pack archives.
                zip.Password = "ZIP_PASSWORD_PLACEHOLDER";
                zip.BeginUpdate();
                zip.Add(new Dane(dane), plik);
                zip.CommitUpdate();
            }
            // ROZMIAR and SUMA_KONTROLNA describe the uncompressed content, with the MD5 as
            // lower-case hex without dashes, the same form as the update server's. For "nowa
            // wersja" ROZMIAR is 11 bytes.
            new RALSAVEL_UPDATE_PLIKI(uw) { ID_ZEST = z, PLIK_NR = Guid.NewGuid(), NAZWA_DOCELOWA = Path.GetFileNameWithoutExtension(plik), ROZSZERZENIE = Path.GetExtension(plik), KATALOG_DOCELOWY = "", SERWER_NAZWA_PLIKU = plik, ROZMIAR = dane.Length, SUMA_KONTROLNA = BitConverter.ToString(MD5.Create().ComputeHash(dane)).Replace("-", "").ToLower(), STATUS = RALSAVEL_UPDATE_PLIKI.statusy.pobrany };
            // The password-protected archive is stored in the database as the set's pack.
            new RALSAVEL_ZESTAWY_PLIKI(uw) { ID_ZEST = z, PLIK = paczka.ToArray() };
            uw.CommitTransaction();
            return z;
        }

        [Fact]
        public void InstalacjaPoZalogowaniuAdministratoraIZamknieciuProgramu()
        {
            // A set for program 3 that the service must install over modul.dll.
            RALSAVEL_ZESTAWY z = Zestaw();
            // The program runs: a process named as the row's PROCES.
            File.Copy("/bin/sleep", Path.Combine(katalog, "RD"));
            // Runs for 120 seconds, so it is still running when the installation starts and the
            // service has to close it; WaitForExit below checks that it did.
            Process uruchomiony = Process.Start(new ProcessStartInfo(Path.Combine(katalog, "RD"), "120") { UseShellExecute = false });
            Otworz();
            // Requiring an administrator makes installing ask for a login through
            // LogowanieAdministrator.
            Konfig(k => k.UPRAWNIENIA_INSTALL = RALSAVEL_KONFIGURACJA.uprawnienia.Administrator);
            // Captured by the handlers below and changed between steps, so the same dialogs give
            // different answers later.
            string haslo = "zle", odpowiedz = "przerwij";
            okna[typeof(LogowanieAdministrator)] = f =>
            {
                Pole<TextEdit>(f, "textLogin").Text = "<login>";
                Pole<TextEdit>(f, "textHaslo").Text = haslo;
                Pole<SimpleButton>(f, "zaloguj").PerformClick();
                // After a wrong password the form is still open and is cancelled; after a good
                // login it is already disposed and this is skipped.
                if (!f.IsDisposed) Pole<SimpleButton>(f, "anuluj").PerformClick();
            };
            okna[typeof(OknoPowiadomienieInstal)] = f => Przycisk(odpowiedz)(f);

            // Updates, no new versions: the header's button shows the menu of updates. A wrong login stops there.
            Wszystkie("_menuButtonAllAkt", "Zainstaluj aktualizacje do bieżących wersji wszystkich programów");
            Assert.StartsWith("Nie udało się zalogować", komunikaty.Last());
            Assert.False(obsluzone.Any(f => f is OknoPowiadomienieInstal));
            // Logged in, "Nie zamykaj programu": nothing goes to the service, the program is unmarked.
            haslo = "<haslo>";
            Wszystkie("_menuButtonAllAkt", "Zainstaluj aktualizacje do bieżących wersji wszystkich programów");
            // Declining to close the program leaves the row marked nieinstaluj, and the list tab
            // stays selected.
            Assert.Equal(RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.nieinstaluj, Wiersz().INSTALUJ);
            Assert.Equal(0, Zakladka);

            // The row's menu, "Zamknij program i instaluj": the service closes the program and installs, the progress tab follows.
            odpowiedz = "instaluj";
            Opcje("Zainstaluj aktualizacje do bieżącej wersji");
            // The choice switches to the progress tab at once.
            Assert.Equal(4, Zakladka);
            Assert.True(Czekaj(() => Zainstalowany(z) && !Pole<Timer>("timerInstalacja").Enabled));
            ProgressBarControl pasek = Pole<ProgressBarControl>("progressBarInstal");
            // A finished installation leaves the bar at its maximum.
            Assert.Equal(pasek.Properties.Maximum, pasek.EditValue);
            Assert.Equal("nowa wersja", File.ReadAllText(Path.Combine(katalog, "modul.dll")));
            Assert.True(uruchomiony.WaitForExit(10000));
            // After the installation a refresh must report every program as current.
            Assert.True(Czekaj(() => Odswiezone() && Pole<LabelControl>("labelNaglowek").Text.StartsWith("Wszystkie programy są aktualne")));
        }

        [Fact]
        public void SkrotBazyWNaglowkuInstalujeSkryptPrzezUsluge()
        {
            const string baza = "WAPRO_AKCJE_RD";
            // Registers a database for program 3 so the window shows the database shortcut.
            srv.Sql("master", "INSERT INTO WAPRODBREG (PRGKOD, DBNAZWA) VALUES (3, '" + baza + "')");
            srv.Sql("master", "CREATE DATABASE " + baza);
            srv.Sql(baza, "CREATE TABLE WAPRODBSTATE (PRGKOD int, PRGWER varchar(20))");
            // The database reports version 8.80.0, the same WERSJA as the script set.
            srv.Sql(baza, "INSERT INTO WAPRODBSTATE (PRGKOD, PRGWER) VALUES (3, '8.80.0')");
            // Receives a row describing the script that was run; the last assertion reads its
            // Opis.
            srv.Sql(baza, "CREATE TABLE aktywnosc_wfs (Nazwa_scr varchar(100), Rozmiar int, Opis nvarchar(500), Data datetime)");
            // GO lines split the script into two batches, the second inserting 7.
            Zestaw(1, "skrypt.sql", "CREATE TABLE POPRAWKA (NR int)\r\nGO\r\nINSERT INTO POPRAWKA (NR) VALUES (7)\r\nGO\r\n");
            Otworz();
            // Only the database shortcut is shown, with the program's name; a click installs through the service.
            Assert.Equal(new[] { false, true, false }, new[] { "hideContainer_uaktualnij", "hideContainer_baza", "hideContainer_wu" }.Select(n => Pole<Panel>(n).Visible));
            RibbonGalleryBarItem skrot = Pole<RibbonGalleryBarItem>("linkLabelPrgBazaGalleryD");
            Assert.Equal("RALSAVEL RD", skrot.Caption);
            skrot.PerformClick();
            Assert.Equal(4, Zakladka);
            Assert.True(Czekaj(() => !Pole<Timer>("timerInstalacja").Enabled));
            // The table and its value exist only if both batches ran.
            Assert.Equal(7L, Convert.ToInt64(srv.Sql(baza, "select NR from POPRAWKA")));
            Assert.Equal("Poprawka 1", srv.Sql(baza, "select Opis from aktywnosc_wfs"));
        }

        [Fact]
        public void SkrotInstalacjiZSieciInstalujeZestaw()
        {
            RALSAVEL_ZESTAWY z = Zestaw();
            // An install record on another computer makes the set count as installed elsewhere on
            // the network, which selects the first shortcut.
            new RALSAVEL_UPDATE_INSTALACJE(Polaczenie.uwork) { ID_ZEST = z, INSTALACJA = "INNY-KOMPUTER", DATA_INSTALACJI = DateTime.Now };
            Polaczenie.uwork.CommitTransaction();
            Otworz();
            // Installed elsewhere on the network: the first shortcut; a click installs the set here.
            Assert.Equal(new[] { true, false, false }, new[] { "hideContainer_uaktualnij", "hideContainer_baza", "hideContainer_wu" }.Select(n => Pole<Panel>(n).Visible));
            RibbonGalleryBarItem skrot = Pole<RibbonGalleryBarItem>("linkLabelPrgAktInstGalleryD");
            Assert.Equal("RALSAVEL RD", skrot.Caption);
            skrot.PerformClick();
            Assert.Equal(4, Zakladka);
            Assert.True(Czekaj(() => Zainstalowany(z) && !Pole<Timer>("timerInstalacja").Enabled));
            Assert.Equal("nowa wersja", File.ReadAllText(Path.Combine(katalog, "modul.dll")));
        }

        const string Klucz12 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\WU_AKCJE_WU";
        /// <summary>
        /// Program 12's install folder, nested in the test folder so Dispose removes it too.
        /// </summary>
        string Katalog12 => Path.Combine(katalog, "wu");
        /// <summary>
        /// The self-installation window sits in the app's startup folder; Dispose deletes it.
        /// </summary>
        static string Gui => Path.Combine(Application.StartupPath, "RalsavelInstalacjaSelfGUI.exe");

        /// <summary>
        /// The window open with program 12 installed here and licensed meanwhile (as in OknoGlowneTests), with a fetched
        /// AUTOPOPRAWKA set; the self-installation window in the app's folder (under the test runner, the runner's).
        /// </summary>
        void OtworzZProgramem12()
        {
            Directory.CreateDirectory(Katalog12);
            File.WriteAllText(Path.Combine(Katalog12, "wu.dll"), "stara wersja");
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Klucz12))
            {
                k.SetValue("DisplayName", "WU Akcje WU");
                k.SetValue("InstallLocation", Katalog12);
                // Installed at the app's own version, Polaczenie.wersja, like the program row's
                // WERSJA_AKT.
                k.SetValue("DisplayVersion", Polaczenie.wersja);
            }
            RALSAVEL_PROGRAMY wu = new RALSAVEL_PROGRAMY(Polaczenie.uwork) { PRG_KOD = 12, NAZWA_WYWSWIETLANA = "RALSAVEL Update", NAZWA_W_REJESTRZE = "WU Akcje WU", NAZWA_EXE = "RALSAVELUpdate.exe", WERSJA_AKT = Polaczenie.wersja };
            Polaczenie.uwork.CommitTransaction();
            // Copies the built self-installation window from the stubs project, relative to the
            // test output folder.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../stubs/RalsavelInstalacjaSelfGUI/bin/Debug/RalsavelInstalacjaSelfGUI.exe"), Gui, true);
            Otworz();
            // Program 12's row is activated only after the window has opened.
            srv.Sql("RALSAVEL_UPDATE", "update RALSAVEL_PROGRAMY_ZAINSTALOWANE set AKTYWNY = 1 where PRG_KOD = 12");
            // Program 12's own set, passed as prg, so it is created with AUTOPOPRAWKA.
            Zestaw(1, "wu.dll", "nowa wersja", wu);
            // A refresh makes the list and header show the new set.
            Odswiez();
        }

        [Fact]
        public void SamoaktualizacjaProgramu12ZWierszaBezLicencji()
        {
            OtworzZProgramem12();
            GridView widok = Pole<GridView>("gridView1");
            // Focuses program 12's row by scanning the grid, since row order is not fixed.
            widok.FocusedRowHandle = Enumerable.Range(0, Wierszy).Single(i => ((RALSAVEL_PROGRAMY_ZAINSTALOWANE)widok.GetRow(i)).PRG_KOD.PRG_KOD == 12);
            // The self-installation window is started, then the request goes to the service.
            Opcje("Zainstaluj aktualizacje do bieżącej wersji");
            Assert.Equal(4, Zakladka);
            // The wait ends when the progress timer stops, whatever the result.
            Assert.True(Czekaj(() => !Pole<Timer>("timerInstalacja").Enabled));
            // The service's installation reads the licences again: without one program 12 is deactivated and nothing is installed.
            Assert.False(Convert.ToBoolean(srv.Sql("RALSAVEL_UPDATE", "select AKTYWNY from RALSAVEL_PROGRAMY_ZAINSTALOWANE where PRG_KOD = 12")));
            // The file keeps its old content because nothing was installed.
            Assert.Equal("stara wersja", File.ReadAllText(Path.Combine(Katalog12, "wu.dll")));
        }

        [Fact]
        public void SkrotAktualizatoraInstalujeZestawyInnychProgramow()
        {
            RALSAVEL_ZESTAWY z = Zestaw();
            // Dated yesterday, so the deferral set up below treats it apart from program 12's set
            // of today.
            z.DATA_DODANIA = DateTime.Today.AddDays(-1);
            Polaczenie.uwork.CommitTransaction();
            OtworzZProgramem12();
            // Postponed from yesterday: the first program's set of yesterday is not postponed, though program 12's of today is.
            Konfig(k => { k.ILOSC_DNI_ODROCZENIE = 7; k.DATA_GRANICZNA_ODROCZENIE = DateTime.Today.AddDays(-1); });
            Odswiez();
            // The header reports waiting updates rather than an installable state.
            Assert.Equal("Aktualizacje oczekują w centrum rozliczeń programu", Pole<LabelControl>("labelNaglowek").Text);
            // Program 12 with updates: its own shortcut; a click starts the self-installation window and installs the
            // other programs' sets through the service.
            Assert.True(Pole<Panel>("hideContainer_wu").Visible);
            // The shortcut is labelled with program 12's display name.
            RibbonGalleryBarItem skrot = Pole<RibbonGalleryBarItem>("linkLabelPrgWUGalleryD");
            Assert.Equal("RALSAVEL Update", skrot.Caption);
            skrot.PerformClick();
            Assert.Equal(4, Zakladka);
            Assert.True(Czekaj(() => Zainstalowany(z) && !Pole<Timer>("timerInstalacja").Enabled));
            Assert.Equal("nowa wersja", File.ReadAllText(Path.Combine(katalog, "modul.dll")));
        }

        [Fact]
        public void PostepWynikIBledyInstalacjiZgloszonePrzezPotok()
        {
            Otworz();
            Timer postep = Pole<Timer>("timerInstalacja");
            ProgressBarControl pasek = Pole<ProgressBarControl>("progressBarInstal");
            // Cleared so the progress timer treats the installation as still running.
            PipeWymiana.stat_koniec_instal = false;
            // The progress tab is selected directly, with no install request behind it.
            Pole<XtraTabControl>("xtraTabGlowny").SelectedTabPageIndex = 4;
            postep.Start();
            // What the service sends to the app's pipe while installing.
            Assert.True(PipeClient.PipeClientstart(false, PipeWymiana.akcje.instalacja_program, nazwa_prg: "RALSAVEL RD", ilosc_plikow: 4));
            PipeClient.PipeClientstart(false, PipeWymiana.akcje.instalacja_zestaw, zest: "Poprawka 1");
            // Each progress message moves the bar by one: 3 messages give 3 out of 4.
            for (int i = 0; i < 3; i++) PipeClient.PipeClientstart(false, PipeWymiana.akcje.progress);
            Assert.True(Czekaj(() => Convert.ToInt32(pasek.EditValue) == 3, 5));
            Assert.Equal(new object[] { "RALSAVEL RD", "Poprawka 1", 4 }, new object[] { Pole<LabelControl>("labelAktPrg").Text, Pole<LabelControl>("labelZestaw").Text, pasek.Properties.Maximum });

            // Cancelling returns to the list tab and stops the progress timer.
            Pole<SimpleButton>("btAnulujInstalacje1").PerformClick();
            Assert.Equal(0, Zakladka);
            Assert.False(postep.Enabled);

            // Ended by a too old SQL Server: the warning, then the error tab with the service's error.
            new RALSAVEL_UPDATE_BLEDY_INSTALACJI(Polaczenie.uwork) { INSTALACJA = Environment.MachineName.ToUpper(), BLAD = "Za stary serwer SQL" }.Save();
            // The service's error row for this machine must exist before the pipe reports the
            // failure.
            Polaczenie.uwork.CommitTransaction();
            string ostrzezenie = null;
            // Records the warning text and confirms it, after which the error tab is shown.
            okna[typeof(OstrzezenieWersjaSQL)] = f => { ostrzezenie = Pole<Label>(f, "label9").Text; Pole<SimpleButton>(f, "tak").PerformClick(); };
            postep.Start();
            Assert.True(PipeClient.PipeClientstart(false, PipeWymiana.akcje.blad_wersja_sql, wersjasqlmin: "15.0"));
            // The error tab, with the service's error in its grid.
            Assert.True(Czekaj(() => Zakladka == 6, 10));
            Assert.Equal("Do zainstalowania aktualizacji wymagana jest minimalna wersja serwera: 15.0", ostrzezenie);
            Assert.Equal("Za stary serwer SQL", Pole<GridView>("gridViewBledy").GetRowCellValue(0, "BLAD"));
        }

        [Fact]
        public void SzczegolyPowiadomieniaOWersjiKomunikatIOdmowy()
        {
            Zestaw();
            Zestaw(2, "inny.dll");
            // A newer current version makes the row offer the options about new-version notices.
            srv.Sql("RALSAVEL_UPDATE", "update RALSAVEL_PROGRAMY set WERSJA_AKT = '8.90.0'");
            Otworz();
            int zestawow = -1;
            okna[typeof(Okno_szczegoly)] = f => { zestawow = Pole<GridView>(f, "gridViewZestawy").RowCount; Pole<SimpleButton>(f, "zamknij").PerformClick(); };
            Opcje("Zobacz szczegółowe informacje o aktualizacjach");
            // The details window lists both sets.
            Assert.True(Czekaj(() => zestawow == 2, 10));

            // Each option, the message's removal and the refused options start a refresh; the next click waits for it.
            Opcje("Nie pokazuj informacji o nowej wersji programu");
            Assert.True(Wiersz().NIE_POKAZUJ_INFO_WERSJA);
            CzekajNaOdswiezenie();
            Odswiez();
            Opcje("Pokazuj informacje o nowej wersji programu");
            Assert.False(Wiersz().NIE_POKAZUJ_INFO_WERSJA);
            CzekajNaOdswiezenie();
            // Each of the two option changes asked for confirmation, naming the program.
            Assert.Equal(2, komunikaty.Count(k => k.EndsWith("powiadomienia o nowej wersji programu RALSAVEL RD?")));

            RepositoryItemButtonEdit usun = Pole<RepositoryItemButtonEdit>("bKomunikat");
            usun.PerformClick(usun.Buttons[0]);
            Assert.Equal("Czy na pewno chcesz usunąć komunikat?", komunikaty.Last());
            // The confirmed removal empties the row's message.
            Assert.Equal("", Wiersz().KOMUNIKAT);
            CzekajNaOdswiezenie();

            // Preview mode (the configuration names another user) refuses the options.
            Konfig(k => k.UZYTKOWNIK_URUCHOM = "INNY_UZYTKOWNIK");
            Odswiez();
            // Clicking only the options button is enough to get the refusal.
            Opcje();
            Assert.Equal("Opcje są dostępne tylko dla administratora wskazanego w konfiguracji WAPRO Update", komunikaty.Last());
            CzekajNaOdswiezenie();

            // The program gone from this computer: no row to act on.
            Registry.LocalMachine.DeleteSubKeyTree(Klucz, false);
            Odswiez();
            // With the uninstall key gone the list has no row, so the message removal below
            // reports that no record was found.
            Assert.Equal(0, Wierszy);
            usun.PerformClick(usun.Buttons[0]);
            Assert.Equal("Nie znaleziono rekordu", komunikaty.Last());
        }

        [Fact]
        public void PobieranieAktualizacjiINowejWersjiProgramu()
        {
            // A data folder for the update server, and a set number that is also the folder of the
            // set's files.
            string dane = Path.Combine(srv.Folder, "ws"), nr = Guid.NewGuid().ToString();
            Directory.CreateDirectory(Path.Combine(dane, "pliki", nr));
            // Configuration and program lists are empty. The server list points downloads at this
            // server's pliki path ({PORT} is replaced by the port). One set for program 3, version
            // 8.80.0, has a file with no size or checksum, so the server fills them in from
            // czytaj.txt.
            foreach (string[] p in new[] { new[] { "konfiguracja.xml", "<Konfiguracja />" }, new[] { "programy.xml", "<Programy />" }, new[] { Path.Combine("pliki", nr, "czytaj.txt"), "poprawka" },
                new[] { "serwery.xml", "<Serwery><Serwer SERWER='activation.example:{PORT}' SCIEZKA='pliki' /></Serwery>" },
                new[] { "zestawy.xml", "<Zestawy><Zestaw ZESTAW_NR='" + nr + "' PRG_KOD='3' WERSJA='8.80.0' LP='1' OPIS='Poprawka' STATUS_SERW='do_instalacji' DATA_DODANIA='2024-05-06T10:00:00'><Plik PLIK_NR='"
                    + Guid.NewGuid() + "' NAZWA_DOCELOWA='czytaj' ROZSZERZENIE='.txt' KATALOG_DOCELOWY='' SERWER_NAZWA_PLIKU='czytaj.txt' /></Zestaw></Zestawy>" } })
                File.WriteAllText(Path.Combine(dane, p[0]), p[1]);
            // The new version's installer: a small program that reports being started (the UruchomUsluge stand-in).
            File.Copy(Zastepca, Path.Combine(dane, "pliki", "instalator.exe"));
            // A newer version whose installer URL uses port 18731, the port the server below
            // listens on.
            srv.Sql("RALSAVEL_UPDATE", "update RALSAVEL_PROGRAMY set WERSJA_AKT = '8.90.0', ADRES_INSTAL = 'http://activation.example:18731/pliki/instalator.exe'");
            UpdateServerStub.Server ws = new UpdateServerStub.Server(dane, 18731);
            ws.Start();
            string zapis = null;
            try
            {
                Otworz();
                zapis = Konfiguracja.zwroc_katalog_zapisu();
                // Removes a log left by an earlier run, so the file check below proves a fresh
                // start.
                File.Delete(Path.Combine(zapis, "UruchomUsluge.log"));
                // The tray menu fetches the updates.
                Pole<ToolStripMenuItem>("menuPobierz").PerformClick();
                // Fetching switches to the download tab first.
                Assert.Equal(1, Zakladka);
                // The served set is stored as downloaded.
                Assert.True(Czekaj(() => Convert.ToInt32(srv.Sql("RALSAVEL_UPDATE", "select count(*) from RALSAVEL_ZESTAWY where STATUS = " + (int)RALSAVEL_ZESTAWY.statusy.pobrany)) == 1));
                // After the download the window returns to the list, and the header button is
                // shown.
                Assert.True(Czekaj(() => Zakladka == 0 && Odswiezone() && Pole<SimpleButton>("btWszystkie").Visible));

                // While installing new versions is blocked, the option is refused with a message.
                Konfiguracja.rekord.INSTALACJA_WERSJI = true;
                Opcje("Zainstaluj nową wersję programu");
                Assert.Equal("Instalowanie nowych wersji programów zostało zablokowane.", komunikaty.Last());
                Konfiguracja.rekord.INSTALACJA_WERSJI = false;

                // Updates and a new version: the full menu; the installer is downloaded into the save folder and started.
                Wszystkie("_menuButtonAll", "Zainstaluj nowe wersje wszystkich programów");
                // The installer writes this log only when it runs, so the log proves it was
                // started from the save folder.
                Assert.True(Czekaj(() => File.Exists(Path.Combine(zapis, "UruchomUsluge.log"))));
                Assert.True(File.Exists(Path.Combine(zapis, "instalator.exe")));
            }
            finally
            {
                ws.Stop();
                // Removes the downloaded installer and its log even when the test fails; zapis
                // stays null if the window never opened.
                if (zapis != null) Array.ForEach(new[] { "instalator.exe", "UruchomUsluge.log" }, p => File.Delete(Path.Combine(zapis, p)));
            }
        }

        [Fact]
        public void OdroczenieWymuszonejInstalacjiJestOdmowaZamknieciaProgramu()
        {
            // The deferral date, three days ahead.
            DateTime dzien = DateTime.Today.AddDays(3);
            okna[typeof(OknoPowiadomienieInstal)] = Przycisk("przerwij");
            // Sets the date picker and clicks the button labelled Odrocz.
            okna[typeof(OknoOdraczanie)] = f => { Pole<DateTimePicker>(f, "data").Value = dzien; f.Controls.OfType<SimpleButton>().Single(b => b.Text == "Odrocz").PerformClick(); };
            var wymuszona = RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.wymuszona;
            // Deferring a forced installation answers false, as a refusal to close the program,
            // and stores the date in ODROCZENIE.
            Assert.False(new OknoPowiadomienieInstal(wymuszona, program).odpowiedz);
            Assert.Equal(dzien, Convert.ToDateTime(srv.Sql("RALSAVEL_UPDATE", "select ODROCZENIE from RALSAVEL_PROGRAMY")));
            // Deferred once: no second deferral is offered.
            Assert.Equal("Nie zamykaj programu", Pole<SimpleButton>(new OknoPowiadomienieInstal(wymuszona, program), "przerwij").Text);
        }

        [Fact]
        public void ZasobnikPowiadomieniaIPomoc()
        {
            Zestaw();
            Otworz();
            string naglowek = Pole<LabelControl>("labelNaglowek").Text;
            // A waiting set gives this header; the tray alert is found by a label with the same
            // text.
            Assert.Equal("Aktualizacje oczekują w centrum rozliczeń programu", naglowek);
            Func<Form> alert = () => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != okno && f.Controls.OfType<Label>().Any(l => l.Text == naglowek));
            // Minimized, the window hides in the tray (no window manager under Xvfb: hidden directly).
            okno.Hide();
            Konfiguracja.rekord.WYLACZ_AUTO_POWIADOMIENIA = true;
            // Runs the notification timer's handler directly through reflection instead of waiting
            // for the timer.
            Action tik = () => typeof(OknoGlowne).GetMethod("timerPowiadomienia_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(okno, new object[] { null, EventArgs.Empty });
            tik();
            // With automatic notifications off, no alert is shown.
            Assert.Null(alert());
            Konfiguracja.rekord.WYLACZ_AUTO_POWIADOMIENIA = false;
            tik();
            // Clicking the alert brings the main window back.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(alert(), new object[] { EventArgs.Empty });
            Assert.True(okno.Visible);

            okno.Hide();
            // The tray entry shows the window again too.
            Pole<ToolStripMenuItem>("menuPokaz").PerformClick();
            Assert.True(okno.Visible);

            // Help opens the main window's topic (Mono has no help viewer and says so).
            Pole<SimpleButton>("btPomoc").PerformClick();
            // The message names the main window's help topic.
            Assert.True(Czekaj(() => komunikaty.Last().Contains("RALSAVELUpdate.chm::/U-001-001-002.htm"), 5));
        }

        [Fact]
        public void UslugaStartZSystememIZamkniecie()
        {
            string run = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
            Otworz();
            // Mono's ServiceController cannot tell the service's state: the code's own error message, no question.
            Assert.StartsWith("Wystąpił błąd podczas uruchamiania usługi!", komunikaty[0]);
            okna[typeof(UruchomUslugePytanie)] = Przycisk("instaluj");
            // The service start question returns true when its instaluj button is clicked.
            Assert.True(new UruchomUslugePytanie().odpowiedz);

            // Start with the system follows the configuration at each refresh.
            Konfig(k => k.URUCHOM_START = false);
            Odswiez();
            // With start with the system off, the refresh removes the Run value.
            Assert.Null(Registry.CurrentUser.OpenSubKey(run)?.GetValue("RALSAVELUpdate"));
            Konfig(k => k.URUCHOM_START = true);
            Odswiez();
            // With it on, the value points at RALSAVELUpdate.exe in the RALSAVEL Update folder.
            Assert.EndsWith(Path.Combine("RALSAVEL Update", "RALSAVELUpdate.exe"), (string)Registry.CurrentUser.OpenSubKey(run).GetValue("RALSAVELUpdate"));

            // Closing asks first: "Nie" keeps the window, "Tak" ends the app and its pipe server.
            okna[typeof(OknoZamknij)] = Przycisk("przerwij");
            Pole<ToolStripMenuItem>("menuZamknij").PerformClick();
            // "Nie" (przerwij) leaves the window open.
            Assert.False(okno.IsDisposed);
            okna[typeof(OknoZamknij)] = Przycisk("instaluj");
            Pole<ToolStripMenuItem>("menuZamknij").PerformClick();
            Assert.True(okno.IsDisposed);
            // Once the app has closed, its pipe no longer answers.
            Assert.False(PipeClient.PipeClientstart(false, PipeWymiana.akcje.weryfikacja));
        }

        public void Dispose()
        {
            if (okno != null && !okno.IsDisposed)
            {
                // Answers the close question with "Tak", so Close really ends the window.
                okna[typeof(OknoZamknij)] = Przycisk("instaluj");
                okno.Close();
            }
            uzytkownik.Stop();
            // The pipe server is stopped inside its own domain before the domain is unloaded.
            usluga.DoCallBack(PipeServer.stop);
            AppDomain.Unload(usluga);
            Registry.LocalMachine.DeleteSubKeyTree(Klucz, false);
            Registry.LocalMachine.DeleteSubKeyTree(Klucz12, false);
            File.Delete(Gui);
            // Removes start_info.xml left beside the test runner's executable.
            File.Delete(Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "start_info.xml"));
            // Kills RD processes that a failed test left running, before their folder is deleted.
            Array.ForEach(Process.GetProcessesByName("RD"), p => p.Kill());
            Directory.Delete(katalog, true);
            srv.Dispose();
        }

        /// <summary>
        /// Lets ZipFile.Add read an in-memory byte array; each GetSource call returns a new stream
        /// over the same bytes.
        /// </summary>
        class Dane : IStaticDataSource
        {
            readonly byte[] dane;
            public Dane(byte[] _dane) { dane = _dane; }
            public Stream GetSource() => new MemoryStream(dane);
        }
    }
}

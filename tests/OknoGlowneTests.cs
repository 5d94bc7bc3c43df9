/*
 * Drives the main window and the login window through their private controls, with Polaczenie
 * connected to a fresh test SQL server for each test. The constructor logs in, leaves the master
 * registration table empty, and starts a timer that answers dialogs. Tests reach controls with
 * Pole and pump messages with Czekaj until a condition holds. Dispose stops the timer, deletes the
 * saved start file and stops the server.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlmeVik;
using AlmeVik.RALSAVEL_UPDATE;
using DevExpress.XtraEditors;
using LorriLia;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The app's main window and login window on a stand-in database, driven as a user would.
    /// </summary>
    [Collection("Polaczenie")]
    public class OknoGlowneTests : IDisposable
    {
        /// <summary>
        /// Uninstall key under HKLM; each DisplayName written here matches a NAZWA_W_REJESTRZE
        /// value inserted into the programs table.
        /// </summary>
        const string Odinstaluj = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        /// <summary>
        /// xUnit builds the class once per test, so each test gets its own server and data folder.
        /// </summary>
        readonly SerwerTestowy srv = new SerwerTestowy();
        /// <summary>
        /// A Windows Forms timer ticks only while messages are pumped, for example inside Czekaj's
        /// DoEvents or inside a form's own message loop.
        /// </summary>
        readonly Timer zamykanie = new Timer { Interval = 200 };
        /// <summary>
        /// Counts the standard message boxes the timer closed. The login test expects exactly 1
        /// after the wrong password.
        /// </summary>
        int komunikaty;

        public OknoGlowneTests()
        {
            Assert.True(Polaczenie.inicjuj_polaczenie(srv.Adres, "", false));
            srv.Sql("master", "CREATE TABLE WAPRODBREG (PRGKOD int NULL, DBNAZWA nvarchar(128) NULL)");
            // Message boxes (e.g. the service check, which Mono cannot do) and the question on closing are answered as a user would.
            zamykanie.Tick += (s, e) =>
            {
                // ToList copies OpenForms first, because closing a form removes it from the
                // collection being enumerated.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    if (f is ZalreVan.OknoZamknij)
                        Pole<SimpleButton>(f, "instaluj").PerformClick();
                    else if (f.GetType().Assembly == typeof(Form).Assembly)
                    {
                        komunikaty++;
                        f.Close();
                    }
            };
            zamykanie.Start();
        }

        /// <summary>
        /// GetField returns null for an unknown name, so a misspelt field ends in a
        /// NullReferenceException rather than a default value.
        /// </summary>
        static T Pole<T>(object o, string nazwa)
        {
            return (T)o.GetType().GetField(nazwa, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        static bool Czekaj(Func<bool> warunek)
        {
            // Polls every 50 ms for up to 60 seconds. DoEvents runs before each check, so queued
            // timer ticks and loading work can finish first.
            for (DateTime koniec = DateTime.Now.AddSeconds(60); DateTime.Now < koniec; System.Threading.Thread.Sleep(50))
            {
                Application.DoEvents();
                if (warunek()) return true;
            }
            return false;
        }

        static string[] Lista(OknoGlowne okno)
        {
            // Formats each row of the window's XPO collection as display name, "@", installation.
            // Sorting makes the comparison independent of load order, e.g. "RALSAVEL dSimple@PC1"
            // sorts before "RALSAVEL Magazyn@PC1".
            return Pole<IList>(okno, "xpCollectionGlowne").Cast<RALSAVEL_PROGRAMY_ZAINSTALOWANE>().Select(p => p.PRG_KOD.NAZWA_WYWSWIETLANA + "@" + p.INSTALACJA).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void OknoGlowneListujeAktywneProgramyTegoKomputeraIOdswieza()
        {
            string tu = Environment.MachineName.ToUpper();
            srv.Sql("RALSAVEL_UPDATE", "insert into RALSAVEL_PROGRAMY (PRG_KOD, NAZWA_WYWSWIETLANA, NAZWA_W_REJESTRZE) values (1, 'RALSAVEL dSimple', 'WU Okno dSimple')");
            srv.Sql("RALSAVEL_UPDATE", "insert into RALSAVEL_PROGRAMY (PRG_KOD, NAZWA_WYWSWIETLANA, NAZWA_W_REJESTRZE) values (2, 'RALSAVEL Magazyn', 'WU Okno Magazyn')");
            // Program 1 has no installation row at all, and program 2 is active only elsewhere.
            // The rows for this computer therefore come from the window reading the registry keys
            // written below.
            srv.Sql("RALSAVEL_UPDATE", "insert into RALSAVEL_PROGRAMY_ZAINSTALOWANE (PRG_KOD, INSTALACJA, WERSJA, AKTYWNY) values (2, 'INNY-KOMPUTER', '8.41.0', 1)");
            foreach (var p in new[] { new[] { "WU_OKNO_1", "WU Okno dSimple", "8.40.0" }, new[] { "WU_OKNO_2", "WU Okno Magazyn", "8.41.0" } })
                using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Odinstaluj + p[0]))
                {
                    k.SetValue("DisplayName", p[1]);
                    k.SetValue("DisplayVersion", p[2]);
                    k.SetValue("InstallLocation", Path.GetTempPath());
                }

            OknoGlowne okno = new OknoGlowne(srv.Adres, "", "");
            try
            {
                okno.Show();
                // The list is not filled by the time Show returns, so the test waits for the first
                // row.
                Assert.True(Czekaj(() => Lista(okno).Length > 0));
                Assert.Equal(new[] { "RALSAVEL dSimple@" + tu }, Lista(okno));

                // Licensed meanwhile on this computer: the refresh button shows it.
                srv.Sql("RALSAVEL_UPDATE", "update RALSAVEL_PROGRAMY_ZAINSTALOWANE set AKTYWNY = 1 where PRG_KOD = 2 and INSTALACJA = '" + tu + "'");
                // The update above changes a row only if the window's first pass already created
                // an inactive row for program 2 on this computer. The refresh then has to reread
                // it.
                Pole<SimpleButton>(okno, "simpleButton1").PerformClick();
                Assert.True(Czekaj(() => Lista(okno).Length == 2));
                Assert.Equal(new[] { "RALSAVEL dSimple@" + tu, "RALSAVEL Magazyn@" + tu }, Lista(okno));
            }
            finally
            {
                // Finally closes the window and removes the keys even after a failed assertion.
                // Passing false skips missing keys instead of throwing.
                okno.Close();
                Registry.LocalMachine.DeleteSubKeyTree(Odinstaluj + "WU_OKNO_1", false);
                Registry.LocalMachine.DeleteSubKeyTree(Odinstaluj + "WU_OKNO_2", false);
            }
        }

        [Fact]
        public void LogowanieOdrzucaZleHasloIPodajeSerwer()
        {
            Timer uzytkownik = new Timer { Interval = 300 };
            int krok = 0;
            bool odrzucone = false;
            uzytkownik.Tick += (s, e) =>
            {
                Form logowanie = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is Logowanie);
                if (logowanie == null) return;
                // Step 0 sends a wrong password, step 1 checks the refusal, and step 2 sends the
                // password the server accepts for this login.
                if (krok == 0 || krok == 2)
                {
                    Pole<TextEdit>(logowanie, "textSerwer").Text = srv.Adres;
                    Pole<TextEdit>(logowanie, "textLogin").Text = "<login>";
                    Pole<TextEdit>(logowanie, "textHaslo").Text = krok == 0 ? "zle" : "<haslo>";
                    Pole<SimpleButton>(logowanie, "zaloguj").PerformClick();
                }
                else if (krok == 1)
                {
                    // The wrong password was refused with a message and the window is still open.
                    odrzucone = komunikaty == 1 && !((Logowanie)logowanie).polaczano;
                }
                krok++;
            };
            uzytkownik.Start();
            // Only returns once krok has reached 3. All three steps therefore run while the
            // constructor is still pumping messages.
            Logowanie okno = new Logowanie();
            uzytkownik.Stop();

            Assert.True(odrzucone);
            Assert.Equal(3, krok);
            Assert.True(okno.polaczano);
            // The login window keeps the server address the user typed.
            Assert.Equal(srv.Adres, okno.serwer);
        }

        public void Dispose()
        {
            zamykanie.Stop();
            // Removes start_info.xml beside the running executable, so no later test starts from
            // parameters saved here.
            File.Delete(Path.Combine(Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName), "start_info.xml"));
            srv.Dispose();
        }
    }
}

/*
 * Runs the service's scheduled pass against a fresh SQL server and an update server on port 18731.
 * The constructor writes the update server's XML data with one set holding one file for program 1.
 * It then creates an empty registration table in master and writes start_info.xml with the server
 * address. Finally it logs in, inserts two programs and registers both under the uninstall key.
 * Tests then read back what the pass committed, check the NIGDY schedule and start and stop the
 * pipe server. Dispose removes the keys and the file.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using AlmeVik;
using AlmeVik.RALSAVEL_UPDATE;
using DevExpress.Xpo;
using Microsoft.Win32;
using WaproUpdateService;
using Xunit;
using ZalreVan;

namespace Tests
{
    /// <summary>
    /// The service's scheduled pass against the SQL and update server stand-ins, with programs registered in the registry.
    /// </summary>
    [Collection("Polaczenie")]
    public class SynchronizacjaTests : IDisposable
    {
        const string Odinstaluj = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        /// <summary>
        /// Names both the set's folder on the update server and its folder under the local download
        /// directory.
        /// </summary>
        const string Zestaw = "5d0c1e2a-0b1c-4d2e-8f3a-4b5c6d7e8f90";
        readonly SerwerTestowy srv = new SerwerTestowy();
        readonly UpdateServerStub.Server ws;
        /// <summary>
        /// Never created; it only serves as InstallLocation and is expected back as the
        /// installation's KATALOG.
        /// </summary>
        readonly string katalogProgramu = Path.Combine(Path.GetTempPath(), "wu_prg_" + Guid.NewGuid().ToString("N"));
        readonly string startInfo = Path.Combine(Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName), "start_info.xml");

        public SynchronizacjaTests()
        {
            string dane = Path.Combine(srv.Folder, "ws");
            Directory.CreateDirectory(Path.Combine(dane, "pliki", Zestaw));
            // The pass copies ILOSC_POWIAD_LIC into the configuration table, which the first test
            // reads back as 9.
            File.WriteAllText(Path.Combine(dane, "konfiguracja.xml"), "<Konfiguracja ILOSC_POWIAD_LIC=\"9\" />");
            File.WriteAllText(Path.Combine(dane, "serwery.xml"), "<Serwery><Serwer SERWER=\"activation.example:{PORT}\" SCIEZKA=\"pliki\" /></Serwery>");
            File.WriteAllText(Path.Combine(dane, "programy.xml"), "<Programy />");
            // Version 8.40.0 matches the DisplayVersion registered below for program 1.
            File.WriteAllText(Path.Combine(dane, "zestawy.xml"), "<Zestawy><Zestaw ZESTAW_NR=\"" + Zestaw + "\" PRG_KOD=\"1\" WERSJA=\"8.40.0\" LP=\"1\" OPIS=\"Poprawka\" STATUS_SERW=\"do_instalacji\" DATA_DODANIA=\"2024-05-06T10:00:00\">"
                + "<Plik PLIK_NR=\"" + Guid.NewGuid() + "\" NAZWA_DOCELOWA=\"czytaj\" ROZSZERZENIE=\".txt\" KATALOG_DOCELOWY=\"\" SERWER_NAZWA_PLIKU=\"czytaj.txt\" /></Zestaw></Zestawy>");
            File.WriteAllText(Path.Combine(dane, "pliki", Zestaw, "czytaj.txt"), "poprawka");
            ws = new UpdateServerStub.Server(dane, 18731);
            ws.Start();

            // The maker's programs register their databases in master; this server has none.
            srv.Sql("master", "CREATE TABLE WAPRODBREG (PRGKOD int NULL, DBNAZWA nvarchar(128) NULL)");
            // The service's pass takes no arguments, so this file gives it the server, with an
            // empty database name.
            File.WriteAllText(startInfo, "<?xml version=\"1.0\"?><ParametryStartowe><serwer>" + srv.Adres + "</serwer><baza></baza></ParametryStartowe>");
            Assert.True(Polaczenie.inicjuj_polaczenie(srv.Adres, "", false));
            srv.Sql("RALSAVEL_UPDATE", "insert into RALSAVEL_PROGRAMY (PRG_KOD, NAZWA_WYWSWIETLANA, NAZWA_W_REJESTRZE) values (1, 'RALSAVEL dSimple', 'WU Test dSimple')");
            srv.Sql("RALSAVEL_UPDATE", "insert into RALSAVEL_PROGRAMY (PRG_KOD, NAZWA_WYWSWIETLANA, NAZWA_W_REJESTRZE) values (2, 'RALSAVEL Magazyn', 'WU Test Magazyn')");
            Zarejestruj("WU_TEST_1", "WU Test dSimple", "8.40.0");
            Zarejestruj("WU_TEST_2", "WU Test Magazyn", "8.41.0");
        }

        void Zarejestruj(string klucz, string nazwa, string wersja)
        {
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Odinstaluj + klucz))
            {
                k.SetValue("DisplayName", nazwa);
                k.SetValue("DisplayVersion", wersja);
                k.SetValue("InstallLocation", katalogProgramu);
            }
        }

        RALSAVEL_PROGRAMY_ZAINSTALOWANE Zainstalowany(byte kod)
        {
            // A new UnitOfWork sees what the pass committed rather than any cached objects. Single
            // throws unless exactly one row has the code.
            UnitOfWork uw = new UnitOfWork { ConnectionString = Polaczenie.uwork.ConnectionString };
            return new XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>(uw).Single(p => p.PRG_KOD.PRG_KOD == kod);
        }

        [Fact]
        public void PrzebiegUslugiZapisujeStanowiskoProgramyIZestawy()
        {
            SynchronizacjaProgramow.obsluga_uslugi();

            // The pass records this computer as a workstation, using the upper-case machine name.
            Assert.Equal(Environment.MachineName.ToUpper(), srv.Sql("RALSAVEL_UPDATE", "select STANOWISKO from RALSAVEL_STANOWISKA"));
            RALSAVEL_PROGRAMY_ZAINSTALOWANE zwolniony = Zainstalowany(1), licencjonowany = Zainstalowany(2);
            // Program 1 takes its version and folder from the registry key and is active.
            Assert.Equal(new object[] { "8.40.0", katalogProgramu, true }, new object[] { zwolniony.WERSJA, zwolniony.KATALOG, zwolniony.AKTYWNY });
            // Program 2 is registered at 8.41.0 but stays inactive.
            Assert.Equal(new object[] { "8.41.0", false }, new object[] { licencjonowany.WERSJA, licencjonowany.AKTYWNY });

            Assert.Equal(9, Convert.ToInt32(srv.Sql("RALSAVEL_UPDATE", "select ILOSC_POWIAD_LIC from RALSAVEL_KONFIGURACJA")));
            Assert.Equal((int)RALSAVEL_ZESTAWY.statusy.pobrany, Convert.ToInt32(srv.Sql("RALSAVEL_UPDATE", "select STATUS from RALSAVEL_ZESTAWY where PRG_KOD = 1")));
            // The downloaded file is stored under the download directory, in the set's folder,
            // with its server file name.
            Assert.Equal("poprawka", File.ReadAllText(Path.Combine(Konfiguracja.zwroc_katalog_zapisu(), Zestaw, "czytaj.txt")));

            // Without its uninstall key, program 1 is marked inactive by the next pass.
            Registry.LocalMachine.DeleteSubKeyTree(Odinstaluj + "WU_TEST_1");
            SynchronizacjaProgramow.obsluga_uslugi();
            Assert.False(Zainstalowany(1).AKTYWNY);
        }

        [Fact]
        public void HarmonogramNigdyNiePobieraZestawow()
        {
            // The schedule is committed before the pass, which still registers programs but
            // downloads no sets.
            Konfiguracja.pobierz(false);
            Konfiguracja.rekord.CZESTOTLIWOSC_TYP = "NIGDY";
            Konfiguracja.rekord.Save();
            Konfiguracja.rekord.Session.CommitTransaction();

            SynchronizacjaProgramow.obsluga_uslugi();

            Assert.True(Zainstalowany(1).AKTYWNY);
            Assert.Equal(0L, Convert.ToInt64(srv.Sql("RALSAVEL_UPDATE", "select count(*) from RALSAVEL_ZESTAWY")));
        }

        [Fact]
        public void UslugaUruchamiaIZatrzymujeSerwerPotoku()
        {
            WaproService usluga = new WaproService();
            // OnStart and OnStop are protected, so they are called through reflection, with an
            // empty argument array.
            typeof(WaproService).GetMethod("OnStart", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(usluga, new object[] { new string[0] });
            // A client that goes away before its request leaves the server serving the next one.
            using (NamedPipeClientStream klient = new NamedPipeClientStream(".", "wapropipeusluga", PipeDirection.InOut))
            {
                // The server greets each client with CONN_OK before any request.
                klient.Connect(5000);
                Assert.Equal("CONN_OK", new StreamString(klient).ReadString());
            }
            // The first client left without a request, yet a full exchange must still succeed.
            Assert.True(PipeClient.PipeClientstart(true, PipeWymiana.akcje.inicjajcja));
            // With the server stopped nobody listens, so Connect times out after 1 s and throws.
            typeof(WaproService).GetMethod("OnStop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(usluga, null);
            using (NamedPipeClientStream klient = new NamedPipeClientStream(".", "wapropipeusluga", PipeDirection.InOut))
                Assert.ThrowsAny<Exception>(() => klient.Connect(1000));
        }

        public void Dispose()
        {
            foreach (string klucz in new[] { "WU_TEST_1", "WU_TEST_2" })
                Registry.LocalMachine.DeleteSubKeyTree(Odinstaluj + klucz, false);
            File.Delete(startInfo);
            ws.Stop();
            srv.Dispose();
        }
    }
}

/*
 * Checks the connection class and the XPO objects against one SQL server shared by every test in
 * the class through IClassFixture. Databases, rows and the marker table that one test creates
 * therefore stay for the tests run after it. The constructor logs in before each test, so a
 * repeated login on an existing database must also succeed. The tests cover database creation,
 * structure upgrades by version, password checks, reading programs with their sets and
 * installations, and spotting sessions from other workstations.
 */
using System;
using System.IO;
using System.Linq;
using AlmeVik;
using AlmeVik.RALSAVEL_UPDATE;
using DevExpress.Xpo;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Polaczenie is static, so classes sharing this collection are not run in parallel by xUnit.
    /// </summary>
    [Collection("Polaczenie")]
    public class PolaczenieTests : IClassFixture<SerwerTestowy>
    {
        readonly SerwerTestowy srv;

        public PolaczenieTests(SerwerTestowy _srv)
        {
            srv = _srv;
            Assert.True(Polaczenie.inicjuj_polaczenie(srv.Adres, "", false));
        }

        [Fact]
        public void PierwszeLogowanieZakladaBazeIStrukture()
        {
            Assert.Equal(1L, Convert.ToInt64(srv.Sql("master", "select count(*) from sys.databases where name = 'RALSAVEL_UPDATE'")));
            // The first login records structure version 8.800.003 under program code 120.
            Assert.Equal("8.800.003", srv.Sql("RALSAVEL_UPDATE", "select wersja from RALSAVEL_WERSJA_STRUKTUR where prg_kod = 120"));
            Assert.True(Polaczenie.polaczono);
            Assert.Empty(new XPCollection<RALSAVEL_STANOWISKA>(Polaczenie.uwork));
            Assert.Equal(6, serwerinfo.numerwersji);
            Assert.Equal("SQL Server 2019", serwerinfo.wersja);
        }

        [Fact]
        public void StrukturaJestAktualizowanaTylkoDlaStarszejWersji()
        {
            // The schema archive in Skripty beside the executable is swapped for a marker archive,
            // and the finally block restores it from the copy.
            string zip = Path.Combine(Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName), "Skrypty", "wubase88000.ralsavel");
            string kopia = zip + ".kopia";
            File.Copy(zip, kopia, true);
            try
            {
                // A marker script in place of the schema shows whether a login runs it.
                File.Delete(zip);
                using (ZipFile z = ZipFile.Create(zip))
                {
                    // Must match the password the login opens the archive with. Otherwise the
                    // marker script could not run in the second half.
                    z.Password = "<haslo_archiwum>";
                    z.BeginUpdate();
                    // The script is split into batches on GO lines, so the terminating GO is kept.
                    z.Add(new StaticData("CREATE TABLE ZNACZNIK (ID int NOT NULL)\r\nGO\r\n"), "wu.sql");
                    z.CommitUpdate();
                }
                // Each reconnect is preceded by a call with an empty server, so the next call runs
                // the login's structure check again.
                Polaczenie.inicjuj_polaczenie("", "", false);
                Assert.True(Polaczenie.inicjuj_polaczenie(srv.Adres, "", false));
                // The stored version equals the current one, so the marker script did not run.
                Assert.Equal(0L, Convert.ToInt64(srv.Sql("RALSAVEL_UPDATE", "select count(*) from sysobjects where name = 'ZNACZNIK'")));

                // Lowering the stored version to 8.800.002 makes the next login run the script,
                // creating ZNACZNIK.
                srv.Sql("RALSAVEL_UPDATE", "update RALSAVEL_WERSJA_STRUKTUR set wersja = '8.800.002' where prg_kod = 120");
                Polaczenie.inicjuj_polaczenie("", "", false);
                Assert.True(Polaczenie.inicjuj_polaczenie(srv.Adres, "", false));
                Assert.Equal(1L, Convert.ToInt64(srv.Sql("RALSAVEL_UPDATE", "select count(*) from sysobjects where name = 'ZNACZNIK'")));
            }
            finally
            {
                // Restores the version, but the ZNACZNIK table remains in the shared database.
                srv.Sql("RALSAVEL_UPDATE", "update RALSAVEL_WERSJA_STRUKTUR set wersja = '8.800.003' where prg_kod = 120");
                File.Copy(kopia, zip, true);
                File.Delete(kopia);
            }
        }

        [Fact]
        public void ZalogujTestSprawdzaHaslo()
        {
            Assert.False(Polaczenie.zaloguj_test("<login>", "zle"));
            Assert.True(Polaczenie.zaloguj_test("<login>", "<haslo>"));
        }

        [Fact]
        public void ProgramZZestawamiCzytanyPrzezXpo()
        {
            UnitOfWork uw = Polaczenie.uwork;
            RALSAVEL_PROGRAMY prg = new RALSAVEL_PROGRAMY(uw) { PRG_KOD = 7, NAZWA_WYWSWIETLANA = "RALSAVEL Test", WERSJA_AKT = "1.10.0" };
            RALSAVEL_PROGRAMY_ZAINSTALOWANE inst = new RALSAVEL_PROGRAMY_ZAINSTALOWANE(uw) { PRG_KOD = prg, WERSJA = "1.10.0", INSTALACJA = Environment.MachineName.ToUpper(), AKTYWNY = true };
            RALSAVEL_ZESTAWY gotowy = new RALSAVEL_ZESTAWY(uw) { PRG_KOD = prg, WERSJA = "1.10.0", LP = 2, STATUS = RALSAVEL_ZESTAWY.statusy.pobrany, STATUS_SERW = RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji };
            new RALSAVEL_ZESTAWY(uw) { PRG_KOD = prg, WERSJA = "1.10.0", LP = 1, STATUS = RALSAVEL_ZESTAWY.statusy.do_pobrania, STATUS_SERW = RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji };
            new RALSAVEL_ZESTAWY(uw) { PRG_KOD = prg, WERSJA = "1.10.0", LP = 3, STATUS = RALSAVEL_ZESTAWY.statusy.pobrany, STATUS_SERW = RALSAVEL_ZESTAWY.statusy_serwera.wycofany };
            new RALSAVEL_ZESTAWY(uw) { PRG_KOD = prg, WERSJA = "1.9.0", LP = 1, STATUS = RALSAVEL_ZESTAWY.statusy.pobrany, STATUS_SERW = RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji };
            uw.CommitTransaction();
            new RALSAVEL_UPDATE_PLIKI(uw) { ID_ZEST = gotowy, NAZWA_DOCELOWA = "a.exe", ROZSZERZENIE = ".EXE" };
            uw.CommitTransaction();

            UnitOfWork nowa = new UnitOfWork { ConnectionString = uw.ConnectionString };
            // A new UnitOfWork reads from the database instead of returning the objects still
            // cached in uw.
            RALSAVEL_PROGRAMY_ZAINSTALOWANE odczyt = new XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>(nowa) { CriteriaString = "upper(INSTALACJA) = '" + Environment.MachineName.ToUpper() + "' and AKTYWNY = 1" }.Single(p => p.PRG_KOD.PRG_KOD == 7);
            // For version 1.10.0, LP 3 is excluded as withdrawn and the 1.9.0 set is excluded by
            // version. That leaves LP 1 and 2 in LP order, even though LP 1 is not yet downloaded.
            Assert.Equal(new[] { 1, 2 }, odczyt.zwroc_zestawy(true).Select(z => z.LP));
            Assert.True(odczyt.czy_sa_aktualizacje(true));

            new RALSAVEL_UPDATE_INSTALACJE(nowa) { ID_ZEST = odczyt.zwroc_zestawy(false).Single(z => z.LP == 2), INSTALACJA = Environment.MachineName.ToUpper(), DATA_INSTALACJI = DateTime.Now };
            nowa.CommitTransaction();
            // Once LP 2 is installed here, the only set left is LP 1, which is still waiting to be
            // downloaded, and no update is reported.
            Assert.False(odczyt.czy_sa_aktualizacje(true));

            // A script-only set installed on another computer is not one installed in the network.
            RALSAVEL_ZESTAWY skrypty = new RALSAVEL_ZESTAWY(nowa) { PRG_KOD = odczyt.PRG_KOD, WERSJA = "1.10.0", LP = 4, STATUS = RALSAVEL_ZESTAWY.statusy.pobrany, STATUS_SERW = RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji };
            nowa.CommitTransaction();
            new RALSAVEL_UPDATE_PLIKI(nowa) { ID_ZEST = skrypty, NAZWA_DOCELOWA = "skrypt", ROZSZERZENIE = ".SQL" };
            new RALSAVEL_UPDATE_INSTALACJE(nowa) { ID_ZEST = skrypty, INSTALACJA = "INNY-KOMPUTER", DATA_INSTALACJI = DateTime.Now };
            nowa.CommitTransaction();
            Assert.False(skrypty.zainstalowany_w_sieci);

            // 1.10.0 is newer than 1.9.15.
            odczyt.WERSJA = "1.9.15";
            // Version parts compare as numbers: 10 beats 9 in the second part, whereas comparing
            // the strings would put "1.10.0" first.
            Assert.EndsWith("wersja 1.10.0", odczyt.AKTUALIZACJE_OPIS);
        }

        [Fact]
        public void UruchomionyWSieciWidziTylkoInneStanowiska()
        {
            RALSAVEL_PROGRAMY prg = new RALSAVEL_PROGRAMY(Polaczenie.uwork) { PRG_KOD = 9, NAZWA_WYWSWIETLANA = "RALSAVEL Sieciowy" };
            Polaczenie.uwork.CommitTransaction();
            // The App name equals the program's display name. Pooling=false closes the session on
            // the server as soon as each connection is disposed.
            string app = ";App=RALSAVEL Sieciowy;Pooling=false";
            using (var wlasna = new System.Data.SqlClient.SqlConnection("Data Source=" + srv.Adres + ";Initial Catalog=master;USER ID=sa;Password=sa;Workstation ID=" + Environment.MachineName + app))
            {
                wlasna.Open();
                new System.Data.SqlClient.SqlCommand("select 1", wlasna).ExecuteScalar();
                // Only a session from this workstation exists, and that one does not count.
                Assert.False(prg.czy_uruchomiony_w_sieci());
                using (var obca = new System.Data.SqlClient.SqlConnection("Data Source=" + srv.Adres + ";Initial Catalog=master;USER ID=sa;Password=sa;Workstation ID=INNY-KOMPUTER" + app))
                {
                    obca.Open();
                    new System.Data.SqlClient.SqlCommand("select 1", obca).ExecuteScalar();
                    // The session opened as INNY-KOMPUTER makes the program count as running in
                    // the network.
                    Assert.True(prg.czy_uruchomiony_w_sieci());
                }
            }
        }

        /// <summary>
        /// Feeds text to SharpZipLib as a zip entry; each GetSource call returns a new stream over
        /// the same UTF-8 bytes.
        /// </summary>
        class StaticData : IStaticDataSource
        {
            readonly byte[] dane;
            public StaticData(string tekst) { dane = System.Text.Encoding.UTF8.GetBytes(tekst); }
            public Stream GetSource() { return new MemoryStream(dane); }
        }
    }
}

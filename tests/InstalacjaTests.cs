/*
 * Exercises the installation of update sets from end to end. Each test builds sets with Zestaw,
 * which stores per-file rows and a zipped pack in the update database. Most tests then call
 * Instaluj, which sends the app's request through PipeClient and polls the PipeWymiana flags until
 * the end is reported. The constructor registers the RD database under program code 3 on the test
 * SQL server, writes an uninstall registry key, creates a temporary install folder holding
 * modul.dll as "stara wersja", and starts both pipe servers. Dispose stops the servers and removes
 * what the constructor made. Results are read from the folder, the RD database and update-database
 * rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using AlmeVik;
using AlmeVik.RALSAVEL_UPDATE;
using DevExpress.Xpo;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using Xunit;
using ZalreVan;

namespace Tests
{
    /// <summary>
    /// Installing update sets as the app asks the service over the pipe. The service's pipe server runs in an
    /// application domain of its own (its own statics, as in its own process); the app's pipe server and client
    /// run here, and PipeWymiana.stat_* hold what the app side received. The program is RD, which the code exempts
    /// from licences, so it stays active through the installation's synchronisation.
    /// </summary>
    [Collection("Polaczenie")]
    public class InstalacjaTests : IDisposable
    {
        /// <summary>
        /// The key carries the same name as NAZWA_W_REJESTRZE and the same version as the program
        /// rows, with InstallLocation set to the temporary folder.
        /// </summary>
        const string Klucz = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\WU_INST_RD";
        const string Baza = "WAPRO_RD";
        /// <summary>
        /// Two batches separated by GO lines. Tests see that the script ran when POPRAWKA holds 7,
        /// and that it did not run when the table is absent.
        /// </summary>
        const string Skrypt = "CREATE TABLE POPRAWKA (NR int)\r\nGO\r\nINSERT INTO POPRAWKA (NR) VALUES (7)\r\nGO\r\n";
        readonly SerwerTestowy srv = new SerwerTestowy();
        /// <summary>
        /// A dashless GUID makes the folder unique to this test instance, so it does not clash with
        /// folders left by other runs.
        /// </summary>
        readonly string katalog = Path.Combine(Path.GetTempPath(), "wu_inst_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The file sits next to the test host's executable; Dispose deletes it so the next test
        /// starts without it.
        /// </summary>
        readonly string startInfo = Path.Combine(Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName), "start_info.xml");
        readonly AppDomain usluga;
        readonly RALSAVEL_PROGRAMY program;
        readonly List<string> rozpakowane = new List<string>(); // where the installation unpacks each set

        public InstalacjaTests()
        {
            Directory.CreateDirectory(katalog);
            File.WriteAllText(Path.Combine(katalog, "modul.dll"), "stara wersja");
            // The pipe request carries the database name, and the service ignores a request without one.
            Assert.True(Polaczenie.inicjuj_polaczenie(srv.Adres, "RALSAVEL_UPDATE", false));
            // WAPRODBREG in master ties program code 3 to the RD database name.
            srv.Sql("master", "CREATE TABLE WAPRODBREG (PRGKOD int, DBNAZWA varchar(128))");
            srv.Sql("master", "INSERT INTO WAPRODBREG (PRGKOD, DBNAZWA) VALUES (3, '" + Baza + "')");
            srv.Sql("master", "CREATE DATABASE " + Baza);
            // WAPRODBSTATE gives the database version 8.80.0, the same version as the registry key
            // and the program rows.
            srv.Sql(Baza, "CREATE TABLE WAPRODBSTATE (PRGKOD int, PRGWER varchar(20))");
            srv.Sql(Baza, "INSERT INTO WAPRODBSTATE (PRGKOD, PRGWER) VALUES (3, '8.80.0')");
            srv.Sql(Baza, "CREATE TABLE aktywnosc_wfs (Nazwa_scr varchar(100), Rozmiar int, Opis nvarchar(500), Data datetime)");
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Klucz))
            {
                k.SetValue("DisplayName", "WU Inst RD");
                k.SetValue("InstallLocation", katalog);
                k.SetValue("DisplayVersion", "8.80.0");
            }
            // Both rows go in one commit, so they are in the database before either pipe server
            // starts.
            UnitOfWork uw = Polaczenie.uwork;
            program = new RALSAVEL_PROGRAMY(uw) { PRG_KOD = 3, NAZWA_WYWSWIETLANA = "RALSAVEL RD", NAZWA_W_REJESTRZE = "WU Inst RD", NAZWA_EXE = "RD.EXE" };
            new RALSAVEL_PROGRAMY_ZAINSTALOWANE(uw) { PRG_KOD = program, WERSJA = "8.80.0", INSTALACJA = Environment.MachineName.ToUpper(), KATALOG = katalog, AKTYWNY = true, INSTALUJ = RALSAVEL_PROGRAMY_ZAINSTALOWANE.akcja_instalacji.instaluj };
            uw.CommitTransaction();

            // The new domain reuses this domain's setup information, so it loads the same
            // assemblies but keeps its own PipeServer and PipeWymiana statics. This keeps the
            // service's state apart from the app side, which starts on the next lines.
            usluga = AppDomain.CreateDomain("usluga", null, AppDomain.CurrentDomain.SetupInformation);
            usluga.DoCallBack(UruchomUsluge);
            PipeServer.uruchomPipeServer(false);
        }

        /// <summary>
        /// The method is static, so the delegate passed to DoCallBack has no test-class instance
        /// that would have to cross into the other domain.
        /// </summary>
        static void UruchomUsluge() => PipeServer.uruchomPipeServer(true);

        /// <summary>
        /// A downloaded, published set of the program's version whose pack pack&lt;nr&gt;.wapro (in the database) holds
        /// the given files; each file's row carries its size and MD5.
        /// </summary>
        RALSAVEL_ZESTAWY Zestaw(int lp, bool tylkoSql, int wersjaSql, params object[] nazwyTresci)
        {
            // nazwyTresci alternates a file name with its content, given as a string or a byte[],
            // so it needs an even count. For example, ("modul.dll", "nowa wersja", "skrypt.sql",
            // Skrypt) yields two file rows, and the first test expects two files.
            UnitOfWork uw = Polaczenie.uwork;
            // The set matches the program's version 8.80.0 and is already downloaded and queued
            // for installation; LP orders the sets of one program.
            RALSAVEL_ZESTAWY z = new RALSAVEL_ZESTAWY(uw) { ZESTAW_NR = Guid.NewGuid(), PRG_KOD = program, WERSJA = "8.80.0", LP = lp, OPIS = "Poprawka " + lp, TYLKOSQL = tylkoSql, WERSJA_MINIMALNA = wersjaSql, DATA_DODANIA = DateTime.Today, STATUS = RALSAVEL_ZESTAWY.statusy.pobrany, STATUS_SERW = RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji };
            uw.CommitTransaction();
            // The set's GUID under the temp folder is recorded before the pack exists, so Dispose
            // can remove it even if the test fails.
            rozpakowane.Add(Path.Combine(Path.GetTempPath(), z.ZESTAW_NR.ToString()));
            using (MemoryStream paczka = new MemoryStream())
            {
                using (ZipFile zip = ZipFile.Create(paczka))
                {
                    // Without this, disposing the ZipFile would close paczka before ToArray reads
                    // it.
                    zip.IsStreamOwner = false;
                    zip.Password = "ZIP_PASSWORD_PLACEHOLDER";
                    zip.BeginUpdate();
                    for (int i = 0; i < nazwyTresci.Length; i += 2)
                    {
                        string nazwa = (string)nazwyTresci[i];
                        // Strings are encoded as UTF-8, so a row's size and checksum describe
                        // exactly the bytes in the pack; any other type throws
                        // InvalidCastException.
                        byte[] dane = nazwyTresci[i + 1] as byte[] ?? Encoding.UTF8.GetBytes((string)nazwyTresci[i + 1]);
                        zip.Add(new Dane(dane), nazwa);
                        // For "modul.dll" the row gets name "modul" and extension ".dll". The
                        // checksum is lower-case hex MD5 without dashes, and ROZMIAR is the byte
                        // count, e.g. 11 for "nowa wersja".
                        new RALSAVEL_UPDATE_PLIKI(uw) { ID_ZEST = z, PLIK_NR = Guid.NewGuid(), NAZWA_DOCELOWA = Path.GetFileNameWithoutExtension(nazwa), ROZSZERZENIE = Path.GetExtension(nazwa), KATALOG_DOCELOWY = "", SERWER_NAZWA_PLIKU = nazwa, ROZMIAR = dane.Length, SUMA_KONTROLNA = BitConverter.ToString(MD5.Create().ComputeHash(dane)).Replace("-", "").ToLower(), STATUS = RALSAVEL_UPDATE_PLIKI.statusy.pobrany };
                    }
                    zip.CommitUpdate();
                }
                // The archive is copied only after the ZipFile is disposed, so the stored array
                // holds the finished archive.
                new RALSAVEL_ZESTAWY_PLIKI(uw) { ID_ZEST = z, PLIK = paczka.ToArray() };
            }
            // This second commit saves the file rows and the pack; the first commit gave the set
            // its ID.
            uw.CommitTransaction();
            return z;
        }

        /// <summary>
        /// Sends the app's request to the service and waits until the app side hears how the installation ended.
        /// </summary>
        void Instaluj(PipeWymiana.akcje akcja)
        {
            // The flag is static and may still be true from an earlier test, so it must be cleared
            // before sending.
            PipeWymiana.stat_koniec_instal = false;
            Assert.True(PipeClient.PipeClientstart(true, akcja));
            // Polls up to 600 times at 100 ms, about a minute, and stops early once the end is
            // reported.
            for (int i = 0; i < 600 && !PipeWymiana.stat_koniec_instal; i++)
                Thread.Sleep(100);
            Assert.True(PipeWymiana.stat_koniec_instal);
        }

        /// <summary>
        /// Entries are sorted by path and rendered as "name:content", so two snapshots compare with
        /// Assert.Equal.
        /// </summary>
        string[] Folder() => Directory.GetFiles(katalog).OrderBy(f => f).Select(f => Path.GetFileName(f) + ":" + File.ReadAllText(f)).ToArray();

        [Fact]
        public void InstalowanieKopiujePlikIWgrywaSkrypt()
        {
            RALSAVEL_ZESTAWY z = Zestaw(1, false, 0, "modul.dll", "nowa wersja", "skrypt.sql", Skrypt);
            Instaluj(PipeWymiana.akcje.instalowanie);

            // Checks the program's display name, two files, state 2 and no error.
            Assert.Equal(new object[] { "RALSAVEL RD", 2, 2, false }, new object[] { PipeWymiana.stat_inst_prg, PipeWymiana.stat_ilosc_plikow, PipeWymiana.stat_stan_progr, PipeWymiana.stat_blady });
            Assert.Contains("Poprawka 1", PipeWymiana.stat_inst_zest);
            Assert.Equal("nowa wersja", File.ReadAllText(Path.Combine(katalog, "modul.dll")));
            Assert.Equal(7L, Convert.ToInt64(srv.Sql(Baza, "select NR from POPRAWKA")));
            Assert.True(File.Exists(Path.Combine(katalog, "WAPROUpdateLOG.xml")));
            // A fresh UnitOfWork on the same connection string reads the flag from the database
            // rather than the cached object.
            Assert.True(new XPCollection<RALSAVEL_ZESTAWY>(new UnitOfWork { ConnectionString = Polaczenie.uwork.ConnectionString }).Single(x => x.ID == z.ID).zainstalowany);
        }

        [Fact]
        public void NowszyPlikProgramuPodnosiWersjeProgramu()
        {
            // The program's own exe, named in lower case, in a newer version than the program's.
            string exe = Path.Combine(katalog, "rd.exe");
            new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(new System.CodeDom.Compiler.CompilerParameters { OutputAssembly = exe, GenerateExecutable = true }, "[assembly: System.Reflection.AssemblyFileVersion(\"8.81.0.0\")] class A { static void Main() { } }");
            byte[] nowy = File.ReadAllBytes(exe);
            File.WriteAllText(exe, "stara wersja");
            Zestaw(1, false, 0, "rd.exe", nowy);
            // The set has a single file row, so this update marks only the exe with the new
            // version.
            srv.Sql("RALSAVEL_UPDATE", "update RALSAVEL_UPDATE_PLIKI set NUMER_WERSJI = '8.81.0.0'");
            Instaluj(PipeWymiana.akcje.instalowanie);

            Assert.False(PipeWymiana.stat_blady);
            Assert.StartsWith("8.81.0", Convert.ToString(srv.Sql("RALSAVEL_UPDATE", "select WERSJA from RALSAVEL_PROGRAMY_ZAINSTALOWANE")));
        }

        [Fact]
        public void PlikNiezgodnyZOpisemKonczySieBledem()
        {
            Zestaw(1, false, 0, "modul.dll", "nowa wersja");
            // ROZMIAR 1 contradicts the 11 bytes actually packed.
            srv.Sql("RALSAVEL_UPDATE", "update RALSAVEL_UPDATE_PLIKI set ROZMIAR = 1");
            // The folder is snapshotted first so the test can show that the failed installation
            // left it unchanged.
            string[] przed = Folder();
            Instaluj(PipeWymiana.akcje.instalowanie);

            Assert.True(PipeWymiana.stat_blady);
            Assert.Contains("uszkodzony", Convert.ToString(srv.Sql("RALSAVEL_UPDATE", "select BLAD from RALSAVEL_UPDATE_BLEDY_INSTALACJI")));
            Assert.Equal(przed, Folder());
        }

        [Fact]
        public void InstalowanieBazoweWgrywaTylkoSkrypt()
        {
            // The SQL-only set 1 must be applied, while set 2's file must stay uninstalled under
            // the base action.
            Zestaw(1, true, 0, "skrypt.sql", Skrypt);
            Zestaw(2, false, 0, "modul.dll", "nowa wersja");
            Instaluj(PipeWymiana.akcje.instalowanie_bazowe);

            Assert.False(PipeWymiana.stat_blady);
            Assert.Equal(7L, Convert.ToInt64(srv.Sql(Baza, "select NR from POPRAWKA")));
            Assert.Equal("stara wersja", File.ReadAllText(Path.Combine(katalog, "modul.dll")));
        }

        [Fact]
        public void ZestawDlaNowszegoSerweraSqlKonczySieBledemWersji()
        {
            // Sets the set's minimum SQL server version to 7; the test expects the version flag
            // and no POPRAWKA table.
            Zestaw(1, true, 7, "skrypt.sql", Skrypt);
            Instaluj(PipeWymiana.akcje.instalowanie_bazowe);

            Assert.True(PipeWymiana.stat_czy_wersja_sql_min);
            Assert.Equal(0L, Convert.ToInt64(srv.Sql(Baza, "select count(*) from sysobjects where name = 'POPRAWKA'")));
        }

        [Fact]
        public void WeryfikacjaWykrywaZmienionyPlik()
        {
            // The packed content equals the folder's current modul.dll, and the row below records
            // the set as installed on this machine.
            RALSAVEL_ZESTAWY z = Zestaw(1, false, 0, "modul.dll", "stara wersja");
            new RALSAVEL_UPDATE_INSTALACJE(Polaczenie.uwork) { ID_ZEST = z, INSTALACJA = Environment.MachineName.ToUpper(), DATA_INSTALACJI = DateTime.Now };
            Polaczenie.uwork.CommitTransaction();

            // Verifies program code 3: the first call matches the recorded checksum, and after the
            // file changes the second call reports a mismatch.
            Assert.True(PipeClient.PipeClientstart(true, PipeWymiana.akcje.weryfikacja_programu, 3));
            File.WriteAllText(Path.Combine(katalog, "modul.dll"), "zmieniona wersja");
            Assert.False(PipeClient.PipeClientstart(true, PipeWymiana.akcje.weryfikacja_programu, 3));
        }

        public void Dispose()
        {
            // The service's server is stopped inside its own domain before the domain is unloaded;
            // the app's server here is stopped afterwards.
            usluga.DoCallBack(PipeServer.stop);
            AppDomain.Unload(usluga);
            PipeServer.stop();
            Registry.LocalMachine.DeleteSubKeyTree(Klucz, false);
            File.Delete(startInfo);
            Directory.Delete(katalog, true);
            // Only the unpack folders that exist are deleted, since a failed installation may
            // never create them.
            rozpakowane.FindAll(Directory.Exists).ForEach(d => Directory.Delete(d, true));
            srv.Dispose();
        }

        /// <summary>
        /// Feeds packed bytes to SharpZipLib; each GetSource call returns a new stream over the
        /// same array.
        /// </summary>
        class Dane : IStaticDataSource
        {
            readonly byte[] dane;
            public Dane(byte[] _dane) { dane = _dane; }
            public Stream GetSource() => new MemoryStream(dane);
        }
    }
}

using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using System.Xml.Serialization;
using DevExpress.Xpo.DB;
using DevExpress.Xpo;
using System.Threading;
using AlmeVik;
using System.Diagnostics;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System.Net;
using System.Windows.Forms;
using PELSANIA.RALSAVEL.RD.Base;

namespace AlmeVik
{
    /// <summary>
    /// Zestawiony obiekt do przechowywania parametrów połączeń.
    /// </summary>
    public class ParametryStartowe
    {
        /// <summary>
        /// Adres serwera.
        /// </summary>
        public string serwer { get; set; }

        /// <summary>
        /// Nazwa bazy danych.
        /// </summary>
        public string baza { get; set; }
    }

    /// <summary>
    /// Konfiguracja połączenia z bażą danych.
    /// </summary>
    public class PolaczenieKonfig
    {
        /// <summary>
        /// Informacja czy logowanie do bazy danych odbywa się przez windows
        /// </summary>
        public bool logowanieWindows { get; set; }

        /// <summary>
        /// Informacja czy wyłączyć sprawdzanie poprawności programu
        /// </summary>
        public bool WylaczSprawdzaniePoprawnosci { get; set; }
    }

    /// <summary>
    /// Klasa do obsługi połaczenia z bażą danych.
    /// </summary>
    public static class Polaczenie
    {
        #region Stałe
        /// <summary>
        /// Informacja czy był z komunikat z błędem połączenia.
        /// </summary>
        private static bool byl_komunikat_polacz = false;
        /// <summary>
        /// Wersja liczbowa bazy.
        /// </summary>
        private static int wersja_bazy = 8800003;
        /// <summary>
        /// Wersja pozlacznego pliku bazy danych.
        /// </summary>
        private static string wersja_bazy_plik = "8.80.0.0";
        /// <summary>
        /// Login do bazy danych.
        /// </summary>
        private static string login;
        /// <summary>
        /// Hasło do bazy danych.
        /// </summary>
        private static string haslo;
        #endregion

        #region Stany
        /// <summary>
        /// Informacja o tym czy połączenie zostało nawiązane.
        /// </summary>
        public static bool polaczono { get; private set; }
        #endregion

        #region Informacje o systemie
        /// <summary>
        /// Konstruktor statyczny do ustawiania wstępnych wartosci.
        /// </summary>
        static Polaczenie()
        {
            // The provider is registered before anything else in this class runs. Every XPO
            // connection string here names XpoProvider=MyMSSqlServer and relies on this
            // registration being done first.
            MyMSSqlConnectionProvider.Register();
            // The first connection attempt counts as a new login by default.
            nowe_logowanie = true;
        }

        /// <summary>
        /// Odczytuje wartość tekstową z rejestru HKLM.
        /// </summary>
        /// <param name="key">Klucz.</param>
        /// <param name="value">Wartosc w kluczu.</param>
        /// <returns></returns>
        private static string HKLM_GetString(string key, string value)
        {
            try
            {
                using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key))
                {
                    // A missing key gives null from OpenSubKey and a missing value gives null from
                    // GetValue. Both end as an empty string instead of an exception.
                    return rk?.GetValue(value)?.ToString() ?? String.Empty;
                }
            }
            catch
            {
                // Registry access errors are swallowed, so callers only ever see text or an empty
                // string.
                return String.Empty;
            }
        }

        /// <summary>
        /// Zwraca informacje o wersji systemu Windows.
        /// </summary>
        /// <returns></returns>
        public static string GetWindowsVersion()
        {
            string os_bit;
            try
            {
                os_bit = Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit";
            }
            catch (Exception)
            {
                // If the bitness check throws, this fallback text keeps the report usable.
                os_bit = "32/64-bit (Undetermined)";
            }

            string os_product = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName");
            string os_sp = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CSDVersion");
            string os_build = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentBuild");
            string os_release = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ReleaseId");
            string os_culture = System.Globalization.CultureInfo.CurrentCulture.Name;
            // The report also carries the configured server address and the SQL Server name. The
            // SQL Server name is empty until serwerinfo.ustawinfo has recognised a version.
            // Without a product name the whole report is empty, even when the other values were
            // read.
            if (!String.IsNullOrEmpty(os_product))
                return os_product
                            + (!String.IsNullOrEmpty(os_sp) ? Environment.NewLine + os_sp : String.Empty)
                            + " " + os_bit + Environment.NewLine
                            + (!String.IsNullOrEmpty(os_release) ? "(Release " + os_release + ")" : "(Build " + os_build + ")")
                            + " " + os_culture + Environment.NewLine + serwerinfo.wersja
                            + Environment.NewLine + serwerWU;

            // Callers must allow for an empty result when the registry could not be read.
            return String.Empty;
        }

        /// <summary>
        /// Zwraca informacje o wersji systemu Windows wersja do logów.
        /// </summary>
        /// <returns></returns>
        public static string GetWindowsVersionLog()
        {
            string os_bit;
            try
            {
                os_bit = Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit";
            }
            catch (Exception)
            {
                os_bit = "32/64-bit (Undetermined)";
            }

            // This uses the same registry values as GetWindowsVersion, but keeps everything on one
            // line with "; " separators so it fits a single log entry.
            string os_product = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName");
            string os_sp = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CSDVersion");
            string os_build = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentBuild");
            string os_release = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ReleaseId");
            string os_culture = System.Globalization.CultureInfo.CurrentCulture.Name;

            // An empty product name again gives an empty result.
            if (!String.IsNullOrEmpty(os_product))
                return os_product
                            + (!String.IsNullOrEmpty(os_sp) ? "; " + os_sp : String.Empty)
                            + " " + os_bit + "; "
                            + (!String.IsNullOrEmpty(os_release) ? "(Release " + os_release + ")" : "(Build " + os_build + ")")
                            + " " + os_culture;

            return String.Empty;
        }
        #endregion 

        #region Właściwości
        /// <summary>
        /// Parametr iformujący o tym, czy ma się zostać nowe logowanie.
        /// </summary>
        public static bool nowe_logowanie { get; set; }

        /// <summary>
        /// Informacja czy program pracuje w środowisku testowym producenta.
        /// </summary>
        public static bool srodowiskoTestowe { get; set; }

        /// <summary>
        /// Adres serwera do którego są tworzone połaczenia.
        /// </summary>
        public static string serwerWU { get; private set; }

        /// <summary>
        /// Baza danych do którego są tworzone połączenia.
        /// </summary>
        public static string bazaRALSAVEL { get; private set; }

        /// <summary>
        /// Informacja o tym czy logowanie do bazy danych odbywa się przez windows.
        /// </summary>
        public static bool logowanie_windows { get; private set; }

        /// <summary>
        /// Informacja czy wyłączone jest sprawdzanie poprawności programów (polaczenieKonfig.xml).
        /// </summary>
        public static bool wylacz_sprawdzanie_poprawnosci { get; private set; }

        /// <summary>
        /// Informacja o tym czy logowanie do bazy danych udało się. Ustawiana zawsze przez aplikację logującą w ramach danego modułu.
        /// </summary>
        public static bool czy_polaczano { get; private set; }

        /// <summary>
        /// Obiekt do utrzymywania połączenia w XPO.
        /// </summary>
        public static UnitOfWork uwork { get; private set; }

        /// <summary>
        /// Obiekt do utrzymywania połączenia w XPO do dziennika zdarzeń.
        /// </summary>
        public static UnitOfWork uwork_log { get; private set; }

        /// <summary>
        /// Obiekt do utrzymywania połączenia w XPO do otrzymywania informacji o powiadomieniach.
        /// </summary>
        public static UnitOfWork uwork_powiadomienia { get; private set; }
        #endregion

        #region Informacje o systemie
        /// <summary>
        /// Właściwość do ustawiania i zwracania wersji aplikacji.
        /// </summary>
        public static string wersja { get { return "8.80.0"; } }

        /// <summary>
        /// Pobiera informację o prawidłowym dostępie do Internetu.
        /// </summary>
        /// <returns>Zwraca informację logiczną "true" jeśli wszystko działa poprawnie w przecinym wypadku "false".</returns>
        public static Boolean CheckForInternetConnection()
        {
            // Only a success is cached. Within 2 seconds of the last check a true result is
            // returned without a lookup. Failures are retried on every call.
            if (internetOK && ost_spr.AddSeconds(2) > DateTime.Now)
            {
                return true;
            }
            // The check time is stamped before the lookup, so the 2-second window starts at the
            // attempt.
            ost_spr = DateTime.Now;
            try
            {
                // Only name resolution is tested. Success means the host name resolved, not that
                // any service on it answered.
                Dns.GetHostEntry("aktualizacje.example");
                internetOK = true;
                return true;
            }
            catch (Exception ex)
            {
                // The error is logged only on a change from reachable to unreachable, so repeated
                // failures do not flood the event log. Because internetOK starts false, a failure
                // on the very first check is not logged.
                if (internetOK)
                    HandleException.SaveToEventLog("Nie można nawiązać połaczenia z aktualizacje.example. " + ex.Message, EventLogEntryType.Error);
                internetOK = false;
                return false;
            }
        }

        /// <summary>
        /// Czas ostatniego sprawdzenia połączenia z Internetem.
        /// </summary>
        private static DateTime ost_spr;

        /// <summary>
        /// Informacja o stanie połączenia z Internetem.
        /// </summary>
        private static Boolean internetOK = false;
        #endregion

        #region Nawiązywanie połączenia
        /// <summary>
        /// Inicjacja połączenia.
        /// </summary>
        /// <param name="_serwer">Adres serwera z bazą RALSAVEL UPDATE.</param>
        /// <param name="_baza">Baza danych RALSAVEL UPDATE.</param>
        /// <param name="ws">Parametr informujący o tym czy zostać w startup.</param>
        public static bool inicjuj_polaczenie(string _serwer, string _baza, bool ws)
        {
            bool nowelogowanie = false;
            // A new login here means the database may be created and its structure upgraded. That
            // happens when no server is set yet, or when the server differs from the current one,
            // ignoring letter case.
            if (String.IsNullOrEmpty(serwerWU))
            {
                nowelogowanie = true;
            }
            else if (serwerWU.ToUpper() != _serwer.ToUpper())
            {
                nowelogowanie = true;
            }
            try
            {
                // When ws is set, the chosen server and database are saved for later starts, and
                // the Windows-login setting is reloaded.
                if (ws)
                {
                    // The settings files sit in the executable's folder, not the working
                    // directory.
                    string appDirectory = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
                    try
                    {
                        ParametryStartowe ps = new ParametryStartowe();
                        ps.serwer = _serwer;
                        ps.baza = _baza;
                        var serializer = new XmlSerializer(typeof(ParametryStartowe));
                        using (var writer = new StreamWriter(Path.Combine(appDirectory, "start_info.xml")))
                        {
                            serializer.Serialize(writer, ps);
                        }
                    }
                    catch (Exception ex)
                    {
                        HandleException.SaveToEventLog("Błąd podczas zapisywania połączenia z bazą danych do pliku " + ex.Message, EventLogEntryType.Error);
                        // If the settings cannot be saved, no connection is attempted at all.
                        return false;
                    }
                    try
                    {
                        // A missing or unreadable login-mode file is not fatal. The current
                        // logowanie_windows value is then kept.
                        if (File.Exists(Path.Combine(appDirectory, "polaczenieKonfig.xml")))
                        {
                            PolaczenieKonfig pk = new PolaczenieKonfig();
                            var serializer = new XmlSerializer(typeof(PolaczenieKonfig));
                            using (var reader = new StreamReader(Path.Combine(appDirectory, "polaczenieKonfig.xml")))
                            {
                                pk = (PolaczenieKonfig)serializer.Deserialize(reader);
                            }
                            logowanie_windows = pk.logowanieWindows;
                            wylacz_sprawdzanie_poprawnosci = pk.WylaczSprawdzaniePoprawnosci;
                        }
                    }
                    catch (Exception ex)
                    {
                        HandleException.SaveToEventLog("Błąd podczas odczytywania konfiguracji połączenia z bazą danych z pliku " + ex.Message, EventLogEntryType.Error);
                    }
                }
                // Fixed credentials are passed in. They are used only when logowanie_windows is
                // false.
                return inicjuj_polaczenie(_serwer, _baza, "<login>", "<haslo>", nowelogowanie);
            }
            catch (Exception ex)
            {
                HandleException.SaveToEventLog("Błąd podczas inicjacji połączenia z bazą danych " + ex.Message, EventLogEntryType.Error);
                return false;
            }
        }

        /// <summary>
        /// Inicjacja połączenia.
        /// </summary>
        /// <returns>Zwraca informację logiczną "true" jeśli udało się utworzyć połączenie, w przecinym wypadku "false".</returns>
        public static bool inicjuj_polaczenie()
        {
            string _serwer = "";
            string _baza = "";
            try
            {
                string appDirectory = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
                // If start_info.xml is missing, the server stays empty and the call below returns
                // false without trying to connect.
                if (File.Exists(Path.Combine(appDirectory, "start_info.xml")))
                {
                    ParametryStartowe ps = new ParametryStartowe();
                    var serializer = new XmlSerializer(typeof(ParametryStartowe));
                    using (StreamReader reader = new StreamReader(Path.Combine(appDirectory, "start_info.xml")))
                    {
                        ps = (ParametryStartowe)serializer.Deserialize(reader);
                    }
                    _serwer = ps.serwer;
                    _baza = ps.baza;
                }
                if (File.Exists(Path.Combine(appDirectory, "polaczenieKonfig.xml")))
                {
                    PolaczenieKonfig pk = new PolaczenieKonfig();
                    var serializer = new XmlSerializer(typeof(PolaczenieKonfig));
                    using (StreamReader reader = new StreamReader(Path.Combine(appDirectory, "polaczenieKonfig.xml")))
                    {
                        pk = (PolaczenieKonfig)serializer.Deserialize(reader);
                    }
                    logowanie_windows = pk.logowanieWindows;
                }
            }
            catch (Exception ex)
            {
                // A read error is logged, but the connection is still attempted with whatever
                // values were read before the failure.
                HandleException.SaveToEventLog("Błąd podczas odczytywania połączenia z bazą danych z pliku " + ex.Message, EventLogEntryType.Error);
            }
            // This uses the same new-login rule as the overload above: no current server, or a
            // different one ignoring case.
            bool nowelogowanie = false;
            if (String.IsNullOrEmpty(serwerWU))
            {
                nowelogowanie = true;
            }
            else if (serwerWU.ToUpper() != _serwer.ToUpper())
            {
                nowelogowanie = true;
            }
            return inicjuj_polaczenie(_serwer, _baza, "<login>", "<haslo>", nowelogowanie);
        }

        /// <summary>
        /// Logowanie do bazy danych.
        /// </summary>
        /// <param name="_serwer">Adres serwera z bazą.</param>
        /// <param name="_baza">Baza danych.</param>
        /// <param name="_logowanie_windows">Informacja czy logowanie do bazy danych odbywa się przez windows.</param>
        /// <param name="_login">Login do bazy danych.</param>
        /// <param name="_haslo">Hasło do bazy danych.</param>
        /// <returns>Zwraca informację logiczną "true" jeśli udało się utworzyć połączenie, w przecinym wypadku "false".</returns>
        public static bool zaloguj(string _serwer, string _baza, bool _logowanie_windows, string _login, string _haslo)
        {
            // The login mode is stored for the whole class, so later connection strings follow it
            // too.
            logowanie_windows = _logowanie_windows;
            // An explicit login never creates or upgrades the database structure.
            return inicjuj_polaczenie(_serwer, _baza, _login, _haslo, false);
        }

        /// <summary>
        /// Metoda do zakładania bazy danych na serwerze.
        /// </summary>
        private static void zaloz_baze()
        {
            // This runs only for a new login. The master database is needed because the target
            // database may not exist yet.
            SqlConnection _connection = null;
            try
            {
                //połączenie z bazy master
                // polacz_master returns null on failure. The State access below then throws, and
                // that error is rethrown with the message further down.
                _connection = polacz_master();

                if (_connection.State.ToString() != "Open")
                {
                    _connection.Open();
                }

                // The existence check makes this safe to repeat. An existing database is left
                // untouched.
                SqlCommand _command = new SqlCommand("if not exists (select 1 from sys.databases where name = 'RALSAVEL_UPDATE')\r\n                                begin \r\n                                    CREATE DATABASE RALSAVEL_UPDATE;\r\n                                end\r\n                                ", _connection) { CommandType = CommandType.Text };
                _command.Parameters.Clear();
                _command.ExecuteNonQuery();
                _connection.Close();
                // Pools are cleared so no pooled session keeps a stale view from before the
                // database was created.
                SqlConnection.ClearAllPools();

                //połączenie z bazy master
                if (_connection.State.ToString() != "Open")
                {
                    // The same connection object is reopened for the second step after it was
                    // closed.
                    _connection.Open();
                }

                // The recovery model is changed only when it is not already SIMPLE, so repeated
                // runs do nothing here.
                _command = new SqlCommand("if exists (select 1 from sys.databases where name = 'RALSAVEL_UPDATE' and recovery_model_desc <> 'SIMPLE')\r\n                                begin \r\n                                    ALTER DATABASE RALSAVEL_UPDATE SET RECOVERY SIMPLE;\r\n                                end\r\n                                ", _connection) { CommandType = CommandType.Text };
                _command.Parameters.Clear();
                _command.ExecuteNonQuery();
                _connection.Close();
                SqlConnection.ClearAllPools();
            }
            catch (Exception ex)
            {
                _connection?.Close();
                // Any failure reaches the caller as a plain Exception. Its message starts with
                // this text and ends with the original message.
                throw new Exception("Błąd podczas zakładania bazy danych " + ex.Message);
            }
        }

        /// <summary>
        /// Metoda oglna do inicjacji połączenia w programie.
        /// </summary>
        /// <param name="_serwer">Adres serwera z bazą.</param>
        /// <param name="_baza">Baza danych.</param>
        /// <param name="_login">Login do bazy danych.</param>
        /// <param name="_haslo">Hasło do bazy danych.</param>
        /// <param name="_zakladanie_struktur">Ustawienie informujące o tym czy ma się odbyć aktualizacja struktury bazy danych.</param>
        /// <returns></returns>
        private static bool inicjuj_polaczenie(string _serwer, string _baza, string _login, string _haslo, bool _zakladanie_struktur)
        {
            try
            {
                // The stored credentials, server and database are replaced before any check. A
                // failed call therefore still changes what later calls use.
                login = _login;
                haslo = _haslo;
                serwerWU = _serwer;
                bazaRALSAVEL = _baza;
                // An empty server ends the attempt here, with no log entry and no database work.
                if (String.IsNullOrEmpty(serwerWU))
                {
                    return false;
                }
                // The order matters. First the database is created, then a plain connection proves
                // the login works, and only then is the structure upgraded and the sessions
                // opened.
                if (_zakladanie_struktur)
                    zaloz_baze();//upewnienie się że jest baza danych

                SqlConnection conn = new SqlConnection(zwroc_connection());

                if (conn.State.ToString() != "Open")
                {
                    conn.Open();
                }
                conn.Close();
                // Only this connection's pool is cleared, so the test connection is not reused.
                SqlConnection.ClearPool(conn);

                // aktualizacja_bazy logs its own errors and never throws, so a failed upgrade does
                // not stop the connection below.
                if (_zakladanie_struktur)
                    aktualizacja_bazy();//wykonanie aktualizacji

                // With true, polacz also rebuilds the shared UnitOfWork objects.
                czy_polaczano = polacz(true);//tworzenie sesyjnego połączenia

                // Server information reflects only the latest attempt. It is cleared when the
                // session could not be opened.
                if (czy_polaczano)//ustawienie informacji o bazie danych i serwerze
                    serwerinfo.ustawinfo();
                else
                    serwerinfo.wyczysc();

                // After a finished attempt, the next connection error is logged again.
                byl_komunikat_polacz = false;//wyczyszczenie informacji o komunikacie dla połączenia

                return czy_polaczano;
            }
            catch (Exception ex)
            {
                // Repeated connection errors are logged only once, until an attempt succeeds.
                if (!byl_komunikat_polacz)
                    HandleException.SaveToEventLog("Błąd połączenia z bazą danych RALSAVEL Update na serwerze " + _serwer + ". Błąd: " + ex.Message, EventLogEntryType.Error);
                byl_komunikat_polacz = true;
                return false;
            }
        }

        /// <summary>
        /// Metoda aktualizacji bazy danych.
        /// </summary>
        private static void aktualizacja_bazy()
        {
            try
            {
                SqlConnection conn = new SqlConnection(zwroc_connection());

                if (conn.State.ToString() != "Open")
                {
                    conn.Open();
                }

                bool aktualizacja = true;

                //sprawdzenie czy istnieje baza danych i czy jest aktualna
                SqlDataReader _dr1 = new SqlCommand("select 1\r\n\t                                from  sysobjects\r\n\t                                where  id = object_id('RALSAVEL_WERSJA_STRUKTUR')\r\n\t                                and   type = 'U'", conn) { CommandType = CommandType.Text }.ExecuteReader();
                if (_dr1.Read())
                {
                    _dr1.Close();
                    // Only the row with prg_kod = 120 sets the structure version checked here.
                    SqlDataReader _dr = new SqlCommand("select wersja from RALSAVEL_WERSJA_STRUKTUR where prg_kod = 120", conn) { CommandType = CommandType.Text }.ExecuteReader();
                    if (_dr.Read())
                    {
                        int _wersja = 0;
                        // Dots are removed before the number is parsed. For example "8.800.003"
                        // becomes 8800003, which equals wersja_bazy, so no upgrade runs. A missing
                        // row or a value that is not a number leaves the upgrade switched on.
                        if (Int32.TryParse(_dr[0].ToString().Replace(".", ""), out _wersja))
                        {
                            if (_wersja >= wersja_bazy)
                                aktualizacja = false;
                        }
                    }
                    _dr.Close();
                }
                else
                    _dr1.Close();
                conn.Close();

                //wykonanie skryptu struktury bazy aktualizacji programu RALSAVEL Update
                if (aktualizacja)
                {
                    wypakuj_spakowane(Path.Combine(Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "Skrypty"), "wubase" + wersja_bazy_plik.Replace(".", "") + ".ralsavel"), Path.Combine(Path.GetTempPath(), "wu_temp.sql"));
                    ObslugaSkryptu.obsluga(Path.Combine(Path.GetTempPath(), "wu_temp.sql"), "RALSAVEL_UPDATE");
                    // The temp file is deleted only after the script has run. If the script
                    // throws, the temp file is left in place.
                    File.Delete(Path.Combine(Path.GetTempPath(), "wu_temp.sql"));
                }
            }
            catch (Exception ex)
            {
                // Upgrade errors are only logged and never thrown.
                HandleException.SaveToEventLog("Bład aktualizacji bazy programu RALSAVEL Update. Błąd: " + ex.Message, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Rozpakowuje skrypt z archiwum do wskazanego pliku.
        /// </summary>
        /// <param name="archivePath">Ścieżka do archiwum.</param>
        /// <param name="outFile">Ścieżka pliku wynikowego.</param>
        private static void wypakuj_spakowane(string archivePath, string outFile)
        {
            try
            {
                using (ZipFile zip = new ZipFile(archivePath))
                {
                    zip.Password = "<haslo_archiwum>";

                    // Every file entry is written to the same output path, so with several entries
                    // only the last one remains. Folder entries are skipped.
                    foreach (ZipEntry zipEntry in zip)
                    {
                        if (!zipEntry.IsFile)
                        {
                            continue;
                        }

                        byte[] buffer = new byte[4096];

                        // File.Create overwrites any file left behind by an earlier run.
                        using (Stream zipStream = zip.GetInputStream(zipEntry))
                        using (FileStream streamWriter = File.Create(outFile))
                        {
                            StreamUtils.Copy(zipStream, streamWriter, buffer);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Błąd rozpakowywania skryptu aktualizacji programu RALSAVEL Update! " + ex.Message);
            }
        }

        /// <summary>
        /// Metoda otwierająca połączenie z bazą danych.
        /// </summary>
        /// <param name="_zmienUwork">Parametr informujący czy ma być tworzony obiekt do połączenia session.</param>
        /// <returns>Zwraca informację logiczną "true" jeśli udało się utworzyć połączenie, w przecinym wypadku "false".</returns>
        public static bool polacz(bool _zmienUwork)
        {
            try
            {
                // The flag stays false until every step below has succeeded.
                polaczono = false;

                SqlConnection conn = new SqlConnection(zwroc_connection());
                conn.Open();
                Int32 i = 0;
                // Open is synchronous, so the state is normally Open already. This loop adds at
                // most about 5.5 s of waiting (11 × 500 ms) before it moves on.
                while (conn.State.ToString() != "Open")
                {
                    Thread.Sleep(500);
                    i++;
                    if (i > 10)
                        break;
                }

                //test spójności bazy danych
                string _zapytanie = "select 1 from RALSAVEL_PROGRAMY_ZAINSTALOWANE with (nolock)";
                try
                {
                    new SqlCommand(_zapytanie, conn) { CommandType = CommandType.Text }.ExecuteReader().Close();
                }
                catch (Exception ex)
                {
                    conn.Close();
                    throw new Exception("Błąd podczas zapytania " + _zapytanie + "; " + Environment.NewLine + ex.Message);
                }
                conn.Close();
                SqlConnection.ClearPool(conn);
                // All pools are cleared, so the XPO sessions created below start from fresh
                // connections.
                SqlConnection.ClearAllPools();

                if (_zmienUwork)
                {
                    // The old session is disconnected and dropped before a new one replaces it. A
                    // failure here is logged but does not stop the rebuild.
                    if (uwork != null)
                    {
                        // zamknij połączenie
                        try
                        {
                            uwork.DropIdentityMap();
                            uwork.Disconnect();
                            SqlConnection.ClearAllPools();
                            uwork = null;
                            GC.Collect();
                        }
                        catch (Exception ex)
                        {
                            HandleException.SaveToEventLog("Błąd zamknięcia połączenia z bazą danych RALSAVEL Update na serwerze " + serwerWU + ". Błąd: " + ex.Message, EventLogEntryType.Error);
                        }
                    }

                    // Three separate UnitOfWork objects with the same settings let the main data,
                    // the event log and the notifications work without sharing one session.
                    UnitOfWork uwork_tmp = new UnitOfWork();
                    // XPO never changes the schema. The structure comes only from the upgrade
                    // script.
                    uwork_tmp.AutoCreateOption = AutoCreateOption.None;
                    if (!logowanie_windows)
                    {
                        uwork_tmp.ConnectionString = "XpoProvider=MyMSSqlServer; Data Source=" + serwerWU + ";Integrated security=false;Initial Catalog=RALSAVEL_UPDATE;App=RALSAVELUpdateApp;Timeout=20;USER ID=" + login + ";Password=" + haslo;
                    }
                    else
                    {
                        uwork_tmp.ConnectionString = "XpoProvider=MyMSSqlServer; Data Source=" + serwerWU + ";Integrated security=true;Initial Catalog=RALSAVEL_UPDATE;App=RALSAVELUpdateApp;Timeout=20";
                    }
                    // The shared property is set only after the new object is fully configured.
                    uwork = uwork_tmp;

                    UnitOfWork uwork_log_tmp = new UnitOfWork();
                    uwork_log_tmp.AutoCreateOption = AutoCreateOption.None;
                    if (!logowanie_windows)
                    {
                        uwork_log_tmp.ConnectionString = "XpoProvider=MyMSSqlServer; Data Source=" + serwerWU + ";Integrated security=false;Initial Catalog=RALSAVEL_UPDATE;App=RALSAVELUpdateApp;Timeout=20;USER ID=" + login + ";Password=" + haslo;
                    }
                    else
                    {
                        uwork_log_tmp.ConnectionString = "XpoProvider=MyMSSqlServer; Data Source=" + serwerWU + ";Integrated security=true;Initial Catalog=RALSAVEL_UPDATE;App=RALSAVELUpdateApp;Timeout=20";
                    }
                    uwork_log = uwork_log_tmp;

                    UnitOfWork uwork_powiadomienia_tmp = new UnitOfWork();
                    uwork_powiadomienia_tmp.AutoCreateOption = AutoCreateOption.None;
                    if (!logowanie_windows)
                    {
                        uwork_powiadomienia_tmp.ConnectionString = "XpoProvider=MyMSSqlServer; Data Source=" + serwerWU + ";Integrated security=false;Initial Catalog=RALSAVEL_UPDATE;App=RALSAVELUpdateApp;Timeout=20;USER ID=" + login + ";Password=" + haslo;
                    }
                    else
                    {
                        uwork_powiadomienia_tmp.ConnectionString = "XpoProvider=MyMSSqlServer; Data Source=" + serwerWU + ";Integrated security=true;Initial Catalog=RALSAVEL_UPDATE;App=RALSAVELUpdateApp;Timeout=20";
                    }
                    uwork_powiadomienia = uwork_powiadomienia_tmp;
                }

                // This is reached with or without _zmienUwork, so a plain connectivity check also
                // sets polaczono.
                polaczono = true;

                byl_komunikat_polacz = false;
                return true;
            }
            catch (Exception ex)
            {
                if (!byl_komunikat_polacz)
                    HandleException.SaveToEventLog("Błąd połączenia z bazą danych RALSAVEL Update na serwerze " + serwerWU + ". Błąd: " + ex.Message, EventLogEntryType.Error);
                byl_komunikat_polacz = true;

                // On failure only uwork is cleared. uwork_log and uwork_powiadomienia keep their
                // earlier objects.
                uwork = null;
                try
                {
                    SqlConnection.ClearAllPools();
                    GC.Collect();
                }
                catch
                { }
                return false;
            }
        }
        #endregion

        #region Połączenia sql
        /// <summary>
        /// Metoda nawiązująca połączenie.
        /// </summary>
        /// <returns>Zwraca nowe połączenie.</returns>
        public static SqlConnection polacz_master()
        {
            try
            {
                // This uses the 600-second overload, so commands on master such as CREATE DATABASE
                // get a long connect timeout. Returns null on failure, and callers must check for
                // that.
                SqlConnection conn = new SqlConnection(zwroc_connection("master"));
                conn.Open();
                return conn;
            }
            catch (Exception ex)
            {
                HandleException.SaveToEventLog("Błąd podczas połączenia z bazą master " + serwerWU + "." + ex.Message.ToString(), EventLogEntryType.Error);
                return null;
            }
        }

        /// <summary>
        /// Metoda sprawdza czy istnieje baza danych o podanej nazwie.
        /// </summary>
        /// <param name="_baza">Nazwa bazy danych.</param>
        /// <returns></returns>
        public static bool czy_jest_baza(string _baza)
        {
            SqlConnection conn = null;
            try
            {
                bool czy_jest = false;
                conn = polacz_master();
                if (conn.State.ToString() != "Open")
                {
                    conn.Open();
                }

                SqlCommand command = new SqlCommand("select 1 from sys.databases where name = @baza", conn) { CommandType = CommandType.Text };
                command.Parameters.Clear();
                // The name is passed as a parameter, so quotes in it cannot change the query. A
                // null name becomes DBNull and matches nothing.
                command.Parameters.AddWithValue("@baza", (object)_baza ?? DBNull.Value);
                SqlDataReader dr = command.ExecuteReader();
                if (dr.Read())
                {
                    if (dr[0].ToString() == "1")
                    {
                        czy_jest = true;
                    }
                }
                dr.Close();
                conn.Close();

                return czy_jest;
            }
            catch
            {
                conn?.Close();
                // The original error text is dropped. The caller sees only the database name.
                throw new Exception("Błąd podczas werifikacji bazy " + _baza);
            }
        }

        /// <summary>
        /// Udostępnia obiekt UnitOfWork bazy danych.
        /// </summary>
        /// <param name="_baza">Baza danych.</param>
        /// <returns>Obiekt UnitOfWork bazy danych.</returns>
        public static UnitOfWork zwrocUnitOfWorkBaza(string _baza)
        {
            UnitOfWork uwork_tmp = new UnitOfWork();
            uwork_tmp.AutoCreateOption = AutoCreateOption.None;
            if (!logowanie_windows)
            {
                // Timeout=0 makes the connection wait without limit. Unlike the other XPO strings,
                // the catalog here is the one passed in.
                uwork_tmp.ConnectionString = "XpoProvider=MyMSSqlServer; Data Source=" + serwerWU + ";Integrated security=false;Initial Catalog=" + _baza + ";App=RALSAVELUpdateApp;Timeout=0;USER ID=" + login + ";Password=" + haslo;
            }
            else
            {
                uwork_tmp.ConnectionString = "XpoProvider=MyMSSqlServer; Data Source=" + serwerWU + ";Integrated security=true;Initial Catalog=" + _baza + ";App=RALSAVELUpdateApp;Timeout=0";
            }
            return uwork_tmp;
        }

        /// <summary>
        /// Udostępnia połączenie do bazy danych.
        /// </summary>
        /// <returns>Połączenie do systemu Sql.</returns>
        public static SqlConnection polacz_baza()
        {
            try
            {
                // Unlike zwroc_connection, this string uses bazaRALSAVEL as the catalog and fixed
                // credentials instead of the stored login.
                string _connection_string = "Data Source=" + serwerWU + ";Integrated security=false;Initial Catalog=" + bazaRALSAVEL + ";App=RALSAVELUpdateApp;Timeout=10;USER ID=<login>;Password=<haslo>";
                if (logowanie_windows)
                    _connection_string = "Data Source=" + serwerWU + ";Integrated security=true;Initial Catalog=" + bazaRALSAVEL + ";App=RALSAVELUpdateApp;Timeout=10";
                SqlConnection conn = new SqlConnection(_connection_string);
                conn.Open();
                return conn;
            }
            catch (Exception ex)
            {
                HandleException.SaveToEventLog("Błąd podczas połączenia z bazą " + serwerWU + " " + bazaRALSAVEL + "." + ex.Message.ToString(), EventLogEntryType.Error);
                return null;
            }
        }

        /// <summary>
        /// Metoda do tworzenia connection string do połączenia.
        /// </summary>
        /// <returns>Zwraca connection string do bazy danych.</returns>
        public static string zwroc_connection()
        {
            // This is always the RALSAVEL_UPDATE catalog with a 10-second timeout. The stored
            // login is used only when Windows login is off.
            if (!logowanie_windows)
                return "Data Source=" + serwerWU + ";Integrated security=false;Initial Catalog=RALSAVEL_UPDATE;App=RALSAVELUpdateApp;Timeout=10;USER ID=" + login + ";Password=" + haslo;
            else
                return "Data Source=" + serwerWU + ";Integrated security=true;Initial Catalog=RALSAVEL_UPDATE;App=RALSAVELUpdateApp;Timeout=10";
        }

        /// <summary>
        /// Metoda do tworzenia connection string do połączenia baz danych.
        /// </summary>
        /// <param name="_baza">Baza danych.</param>
        /// <returns>Zwraca connection string do bazy danych.</returns>
        public static string zwroc_connection(string _baza)
        {
            // Targets any named catalog with a 600-second timeout, longer than the other strings.
            string _connection_string = "Data Source=" + serwerWU + ";Integrated security=false;Initial Catalog=" + _baza + ";App=RALSAVELUpdateApp;Timeout=600;USER ID=<login>;Password=<haslo>";
            if (logowanie_windows)
                _connection_string = "Data Source=" + serwerWU + ";Integrated security=true;Initial Catalog=" + _baza + ";App=RALSAVELUpdateApp;Timeout=600";
            return _connection_string;
        }

        /// <summary>
        /// Metoda do tworzenia połącznia bazy danych.
        /// </summary>
        /// <param name="_baza">Baza danych.</param>
        /// <returns>Zwraca nowe połącznie do bazy danych.</returns>
        public static SqlConnection polacz_baza(string _baza)
        {
            try
            {
                SqlConnection conn = new SqlConnection(zwroc_connection(_baza));
                conn.Open();
                return conn;
            }
            catch
            {
                // Errors are swallowed without a log entry. Callers get null.
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Metoda do testowania połączenia z bazą danych przy wykorzystaniu winowskiego logowania - używane w konfiguracji połączenia.
        /// </summary>
        /// <returns>Zwraca informację logiczną "true" jeśli udało się utworzyć połączenie, w przecinym wypadku "false".</returns>
        public static bool zaloguj_test()
        {
            SqlConnection con = null;
            try
            {
                // Windows login is always tested here, whatever logowanie_windows says, against
                // the server already stored in serwerWU.
                con = new SqlConnection("Data Source=" + serwerWU + ";Integrated security=true;Initial Catalog=RALSAVEL_UPDATE;App=RALSAVELUpdateApp;Timeout=10");
                con.Open();
                con.Close();
                return true;
            }
            catch (Exception ex)
            {
                HandleException.SaveToEventLog("Wystąpił błąd podczas logowania do bazy!\r\n" + ex.Message, EventLogEntryType.Error);
                return false;
            }
        }

        /// <summary>
        /// Metoda do testowania połączenia z bazą danych przy wykorzystaniu loginu i hasła - używane w konfiguracji połączenia.
        /// </summary>
        /// <param name="login">Login do bazy danych.</param>
        /// <param name="haslo">Hasło do bazy danych.</param>
        /// <returns>Zwraca informację logiczną "true" jeśli udało się utworzyć połączenie, w przecinym wypadku "false".</returns>
        public static bool zaloguj_test(string login, string haslo)
        {
            SqlConnection con = null;
            try
            {
                // The parameters hide the stored login and password, so only the values passed in
                // are tested.
                con = new SqlConnection("Data Source=" + serwerWU + ";Integrated security=false;Initial Catalog=RALSAVEL_UPDATE;App=RALSAVELUpdateApp;Timeout=10;USER ID=" + login + ";Password=" + haslo);
                con.Open();
                con.Close();
                return true;
            }
            catch (Exception ex)
            {
                HandleException.SaveToEventLog("Wystąpił błąd podczas logowania do bazy!\r\n" + ex.Message, EventLogEntryType.Error);
                return false;
            }
        }
    }

    /// <summary>
    /// Klasa do pobierania informacji o serwerze z wersją sql.
    /// </summary>
    public static class serwerinfo
    {
        /// <summary>
        /// Numer wersji serwera.
        /// </summary>
        public static int numerwersji { get; private set; }

        /// <summary>
        /// Wersja serwera.
        /// </summary>
        public static string wersja { get; private set; } //2012 2014

        /// <summary>
        /// Numer wersji technologicznej serwera.
        /// </summary>
        public static string wersja_tech { get; private set; } //11.2, 12.1

        /// <summary>
        /// Edycja serwera.
        /// </summary>
        public static string edycja { get; private set; } //Developer

        /// <summary>
        /// Czy wersja jest niewspierana.
        /// </summary>
        public static bool brakwsparcia { get; private set; }

        /// <summary>
        /// Metoda do czyszczenia informacji o serwerze.
        /// </summary>
        public static void wyczysc()
        {
            // wersja_tech and edycja are not reset and keep the last values read.
            wersja = "";
            brakwsparcia = false;
            numerwersji = 0;
        }

        /// <summary>
        /// Metoda zwracająca nazwę wersji sql z numeru.
        /// </summary>
        /// <param name="numer">Numer wersji</param>
        /// <returns></returns>
        public static string zwroc_nazwe(int numer)
        {
            // The numbers match the numerwersji values set in ustawinfo. A change to either place
            // must be made in both.
            switch (numer)
            {
                case 1: return "SQL Server 2008 R2";
                case 2: return "SQL Server 2012";
                case 3: return "SQL Server 2014";
                case 4: return "SQL Server 2016";
                case 5: return "SQL Server 2017";
                case 6: return "SQL Server 2019";
                default: return "";
            }
        }

        /// <summary>
        /// Metoda ustawiająca właściwości obiektu na podstawie połączenia.
        /// </summary>
        public static void ustawinfo()
        {
            // Values are reset first, so a failed query leaves cleared information, not stale
            // information.
            wersja = "";
            brakwsparcia = false;
            numerwersji = 0;
            string _zap = "select SERVERPROPERTY ('productversion'), SERVERPROPERTY ('Edition')";
            try
            {
                SqlConnection conn = new SqlConnection(Polaczenie.zwroc_connection());
                conn.Open();
                SqlCommand _command = new SqlCommand(_zap, conn) { CommandType = CommandType.Text };
                SqlDataReader dr = _command.ExecuteReader();
                if (dr.Read())
                {
                    string _wersja = dr[0].ToString();
                    wersja_tech = dr[0].ToString();
                    edycja = dr[1].ToString();
                    // Prefix order matters. The single-character checks for 8 and 9 come first,
                    // and the "10.0" and "10.5" checks come before the two-character ones. An
                    // unlisted version leaves wersja empty and numerwersji at 0.
                    if (_wersja.Substring(0, 1) == "8")
                    {
                        // Before 10.5, numerwersji stays 0, so zwroc_nazwe gives an empty name for
                        // these versions.
                        brakwsparcia = true;
                        wersja = "SQL Server 2000";
                    }
                    else if (_wersja.Substring(0, 1) == "9")
                    {
                        brakwsparcia = true;
                        wersja = "SQL Server 2005";
                    }
                    else if (_wersja.Substring(0, 4) == "10.0")
                    {
                        brakwsparcia = true;
                        wersja = "SQL Server 2008";
                    }
                    else if (_wersja.Substring(0, 4) == "10.5")
                    {
                        brakwsparcia = true;
                        wersja = "SQL Server 2008 R2";
                        numerwersji = 1;
                    }
                    else if (_wersja.Substring(0, 2) == "11")
                    {
                        brakwsparcia = false;
                        wersja = "SQL Server 2012";
                        numerwersji = 2;
                    }
                    else if (_wersja.Substring(0, 2) == "12")
                    {
                        brakwsparcia = false;
                        wersja = "SQL Server 2014";
                        numerwersji = 3;
                    }
                    else if (_wersja.Substring(0, 2) == "13")
                    {
                        brakwsparcia = false;
                        wersja = "SQL Server 2016";
                        numerwersji = 4;
                    }
                    else if (_wersja.Substring(0, 2) == "14")
                    {
                        brakwsparcia = false;
                        wersja = "SQL Server 2017";
                        numerwersji = 5;
                    }
                    else if (_wersja.Substring(0, 2) == "15")
                    {
                        brakwsparcia = false;
                        wersja = "SQL Server 2019";
                        numerwersji = 6;
                    }
                }
                dr.Close();
                conn.Close();
                SqlConnection.ClearPool(conn);
                // Errors, including a version string too short for Substring, are swallowed. The
                // values keep whatever was set before the failure.
                SqlConnection.ClearAllPools();
            }
            catch
            { }
        }
    }
}

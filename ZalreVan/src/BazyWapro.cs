using System;
using System.Data;
using System.Data.SqlClient;
using AlmeVik;
using PELSANIA.RALSAVEL;

namespace ZalreVan
{
    /// <summary>
    /// Baza danych programu producenta zarejestrowana w tabeli WAPRODBREG bazy master.
    /// </summary>
    public class BazyWapro
    {
        /// <summary>
        /// Nazwa aplikacji w połączeniach programu aktualizującego (App w ciągach połączeń Polaczenie).
        /// </summary>
        private const string aplikacja = "RALSAVELUpdateApp";

        /// <summary>
        /// Tworzy bazę z wiersza WAPRODBREG; wersje odczytuje sprawdz_polaczenie.
        /// </summary>
        /// <param name="prgkod">PRGKOD z WAPRODBREG.</param>
        /// <param name="dbnazwa">DBNAZWA z WAPRODBREG.</param>
        public BazyWapro(int prgkod, string dbnazwa)
        {
            prg_kod = prgkod;
            baza = dbnazwa;
            wersja = "";
            db_wersja = "";
        }

        /// <summary>
        /// Nazwa bazy danych.
        /// </summary>
        public string baza { get; private set; }

        /// <summary>
        /// Kod programu, pod którym baza jest zarejestrowana.
        /// </summary>
        public int prg_kod { get; private set; }

        /// <summary>
        /// Kod programu (PRG_KOD w RALSAVEL_PROGRAMY), do którego należy baza: bazy WF_Server mają kod WFMAG,
        /// a bazy WFMAG kod WFMAG_OPT (odwrotnie niż w SynchronizacjaProgramow.sprawdz_baze_srodek_zestaw).
        /// </summary>
        public int prg_kod_przemapowanie
        {
            get
            {
                if (prg_kod == (int)ProductCodeId.WFMAG)
                    return (int)ProductCodeId.WF_Server;
                if (prg_kod == (int)ProductCodeId.WFMAG_OPT)
                    return (int)ProductCodeId.WFMAG;
                return prg_kod;
            }
        }

        /// <summary>
        /// Wersja bazy: PRGWER z WAPRODBSTATE dla prg_kod; pusta przed udanym sprawdz_polaczenie.
        /// </summary>
        public string wersja { get; private set; }

        /// <summary>
        /// Wersja serwera SQL bazy (SERVERPROPERTY('productversion'), np. 15.0.2000.5).
        /// </summary>
        public string db_wersja { get; private set; }

        /// <summary>
        /// Czy na bazę wgrano skrypt.
        /// </summary>
        public bool zaktualizowano { get; set; }

        /// <summary>
        /// Łączy się z bazą i odczytuje jej wersję.
        /// </summary>
        /// <returns>true, gdy połączenie się udało, a WAPRODBSTATE ma wiersz dla prg_kod.</returns>
        public bool sprawdz_polaczenie()
        {
            SqlConnection conn = null;
            try
            {
                conn = Polaczenie.polacz_baza(baza);
                if (conn == null)
                    return false;
                SqlCommand command = new SqlCommand("select PRGWER, SERVERPROPERTY('productversion') from WAPRODBSTATE with (nolock) where PRGKOD = @PRGKOD", conn) { CommandType = CommandType.Text };
                command.Parameters.Add(new SqlParameter("@PRGKOD", SqlDbType.Int) { Value = prg_kod });
                using (SqlDataReader dr = command.ExecuteReader())
                {
                    if (!dr.Read())
                        return false;
                    wersja = dr[0].ToString().Trim();
                    db_wersja = dr[1].ToString();
                }
                return !String.IsNullOrEmpty(wersja);
            }
            catch
            {
                return false;
            }
            finally
            {
                zamknij(conn);
            }
        }

        /// <summary>
        /// Sprawdza, czy nikt poza programem aktualizującym nie jest zalogowany do bazy.
        /// </summary>
        /// <returns>true, gdy baza jest wolna; false, gdy jest w użyciu lub sprawdzenie się nie udało.</returns>
        public bool sprawdz_zalogowanych()
        {
            return sprawdz_zalogowanych(null);
        }

        /// <summary>
        /// Sprawdza, czy do bazy nie jest zalogowany podany program (sysprocesses.program_name, bez względu na
        /// wielkość liter); pusta nazwa oznacza dowolny program poza programem aktualizującym.
        /// </summary>
        /// <param name="program">Nazwa programu.</param>
        /// <returns>true, gdy baza jest wolna; false, gdy jest w użyciu lub sprawdzenie się nie udało.</returns>
        public bool sprawdz_zalogowanych(string program)
        {
            SqlConnection conn = null;
            try
            {
                conn = Polaczenie.polacz_master();
                if (conn == null)
                    return false;
                string zapytanie = "select 1 from sysprocesses with (nolock) where hostname <> '' and program_name <> @app and dbid = (select database_id from sys.databases where name = @baza)";
                if (!String.IsNullOrEmpty(program))
                    zapytanie += " and upper(program_name) = upper(@program)";
                SqlCommand command = new SqlCommand(zapytanie, conn) { CommandType = CommandType.Text };
                command.Parameters.Add(new SqlParameter("@app", SqlDbType.VarChar) { Value = aplikacja });
                command.Parameters.Add(new SqlParameter("@baza", SqlDbType.VarChar) { Value = baza });
                if (!String.IsNullOrEmpty(program))
                    command.Parameters.Add(new SqlParameter("@program", SqlDbType.VarChar) { Value = program });
                using (SqlDataReader dr = command.ExecuteReader())
                    return !dr.Read();
            }
            catch (Exception e)
            {
                LogZdarzen.dodaj_log("Sprawdzanie zalogowanych do bazy " + baza + " " + e.Message, true);
                return false;
            }
            finally
            {
                zamknij(conn);
            }
        }

        /// <summary>
        /// Sprawdza, czy skrypt jest zapisany w tabeli aktywnosc_wfs bazy.
        /// </summary>
        /// <param name="guid">Numer pliku skryptu (Guid jako tekst).</param>
        /// <returns>true, gdy skrypt jest wgrany; false, gdy go brak lub sprawdzenie się nie udało.</returns>
        public bool sprawdz_poprawke(string guid)
        {
            SqlConnection conn = null;
            try
            {
                conn = Polaczenie.polacz_baza(baza);
                if (conn == null)
                    return false;
                SqlCommand command = new SqlCommand("select 1 from aktywnosc_wfs with (nolock) where Nazwa_scr = @WFS", conn) { CommandType = CommandType.Text };
                command.Parameters.Add(new SqlParameter("@WFS", SqlDbType.VarChar) { Value = guid });
                using (SqlDataReader dr = command.ExecuteReader())
                    return dr.Read();
            }
            catch (Exception e)
            {
                LogZdarzen.dodaj_log("Sprawdzanie poprawki na bazie " + baza + " " + e.Message, true);
                return false;
            }
            finally
            {
                zamknij(conn);
            }
        }

        /// <summary>
        /// Zapisuje wgrany skrypt w tabeli aktywnosc_wfs bazy (Nazwa_scr, Rozmiar, Opis, Data) i ustawia zaktualizowano.
        /// Błąd jest przekazywany dalej.
        /// </summary>
        /// <param name="guid">Numer pliku skryptu (Guid jako tekst).</param>
        /// <param name="size">Rozmiar pliku.</param>
        /// <param name="opis">Opis zestawu.</param>
        public void zarejestruj_aktywnosc_wfs(string guid, int size, string opis)
        {
            SqlConnection conn = null;
            try
            {
                conn = Polaczenie.polacz_baza(baza);
                if (conn == null)
                    throw new Exception("Brak połączenia z bazą " + baza);
                SqlCommand command = new SqlCommand("insert into aktywnosc_wfs (Nazwa_scr, Rozmiar, Opis, Data) values (@WFS, @ROZMIAR, @OPIS, GETDATE())", conn) { CommandType = CommandType.Text };
                command.Parameters.Add(new SqlParameter("@WFS", SqlDbType.VarChar) { Value = guid });
                command.Parameters.Add(new SqlParameter("@ROZMIAR", SqlDbType.Int) { Value = size });
                command.Parameters.Add(new SqlParameter("@OPIS", SqlDbType.NVarChar) { Value = (object)opis ?? DBNull.Value });
                command.ExecuteNonQuery();
                zaktualizowano = true;
            }
            finally
            {
                zamknij(conn);
            }
        }

        /// <summary>
        /// Zamyka połączenie i czyści jego pulę.
        /// </summary>
        private static void zamknij(SqlConnection conn)
        {
            if (conn == null)
                return;
            if (conn.State.ToString() == "Open")
                conn.Close();
            SqlConnection.ClearPool(conn);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;

namespace AlmeVik
{
    /// <summary>
    /// Wykonywanie skryptów T-SQL na bazach danych serwera z Polaczenie.
    /// </summary>
    public static class ObslugaSkryptu
    {
        /// <summary>
        /// Wykonuje skrypt z pliku na wskazanej bazie, paczka po paczce (linie GO); błąd przerywa skrypt.
        /// </summary>
        /// <param name="_plik">Ścieżka pliku skryptu.</param>
        /// <param name="_baza">Nazwa bazy danych.</param>
        public static void obsluga(string _plik, string _baza)
        {
            using (SqlConnection conn = new SqlConnection(Polaczenie.zwroc_connection(_baza)))
            {
                conn.Open();
                foreach (string paczka in podziel(File.ReadAllText(_plik)))
                {
                    using (SqlCommand com = new SqlCommand(paczka, conn) { CommandType = CommandType.Text, CommandTimeout = 0 })
                    {
                        com.ExecuteNonQuery();
                    }
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Dzieli skrypt na paczki rozdzielone liniami zawierającymi samo GO.
        /// </summary>
        private static List<string> podziel(string _skrypt)
        {
            List<string> paczki = new List<string>();
            foreach (string paczka in Regex.Split(_skrypt, @"^\s*GO\s*;?\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                if (!string.IsNullOrWhiteSpace(paczka))
                    paczki.Add(paczka);
            }
            return paczki;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Stand-in SQL Server started for one test class on a free loopback port, with its own data folder.
    /// </summary>
    public class SerwerTestowy : IDisposable
    {
        public readonly SqlServerStub.Server Serwer;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "wu_test_" + Guid.NewGuid().ToString("N"));

        public SerwerTestowy()
        {
            Serwer = new SqlServerStub.Server(Folder, 0, new Dictionary<string, string> { { "<login>", "<haslo>" }, { "sa", "sa" } });
            Serwer.Start();
        }

        /// <summary>Server as the programs write it.</summary>
        public string Adres => "127.0.0.1," + Serwer.Port;

        /// <summary>Runs a statement on a database and returns the first column of the first row.</summary>
        public object Sql(string baza, string tekst, string stanowisko = null)
        {
            string cs = "Data Source=" + Adres + ";Initial Catalog=" + baza + ";USER ID=sa;Password=sa;Pooling=false";
            if (stanowisko != null)
                cs += ";Workstation ID=" + stanowisko + ";App=RALSAVELUpdateApp";
            using (var conn = new SqlConnection(cs))
            {
                conn.Open();
                return new SqlCommand(tekst, conn).ExecuteScalar();
            }
        }

        public void Dispose()
        {
            Serwer.Stop();
            try { Directory.Delete(Folder, true); } catch { }
        }
    }
}

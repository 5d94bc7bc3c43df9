/*
 * Maps one program record for DevExpress XPO, keyed by a byte code, with its names, executable and
 * ini names, current version, install address and a deferral date. Three associated collections
 * hang off each record: installed copies, sets and login history, and the child classes point back
 * through their own PRG_KOD reference. czy_uruchomiony_w_sieci is the only method that does real
 * work. It opens a master connection, asks SQL Server whether another host ran a process under
 * this program's display name in the last two hours, and then closes and clears that connection's
 * pool.
 */
namespace AlmeVik.RALSAVEL_UPDATE
{
    using System;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;
    using System.Data;
    using System.Data.SqlClient;

    public class RALSAVEL_PROGRAMY : XPLiteObject
    {
        /// <summary>
        /// Backing fields; the setters go through SetPropertyValue so XPO records each change and
        /// the session knows which columns to write on save.
        /// </summary>
        byte fPRG_KOD;
        string fNAZWA_WYWSWIETLANA;
        string fNAZWA_W_REJESTRZE;
        string fNAZWA_W_REJ_ALTERNATYWNA;
        string fNAZWA_PROCESU;
        string fNAZWA_EXE;
        string fNAZWA_INI;
        string fWERSJA_AKT;
        string fADRES_INSTAL;
        DateTime fODROCZENIE;
        public RALSAVEL_PROGRAMY(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        [Key]
        public byte PRG_KOD
        {
            get { return fPRG_KOD; }
            set { SetPropertyValue<byte>("PRG_KOD", ref fPRG_KOD, value); }
        }
        /// <summary>
        /// Size sets the column length XPO uses when it creates or maps the schema.
        /// </summary>
        [Size(50)]
        public string NAZWA_WYWSWIETLANA
        {
            get { return fNAZWA_WYWSWIETLANA; }
            set { SetPropertyValue<string>("NAZWA_WYWSWIETLANA", ref fNAZWA_WYWSWIETLANA, value); }
        }

        /// <summary>
        /// Display name with every "RALSAVEL" occurrence removed and trimmed; throws if
        /// NAZWA_WYWSWIETLANA is null.
        /// </summary>
        public string NAZWA_GRID
        {
            get { return NAZWA_WYWSWIETLANA.Replace("RALSAVEL", "").Trim(); }
        }
        [Size(50)]
        public string NAZWA_W_REJESTRZE
        {
            get { return fNAZWA_W_REJESTRZE; }
            set { SetPropertyValue<string>("NAZWA_W_REJESTRZE", ref fNAZWA_W_REJESTRZE, value); }
        }
        [Size(50)]
        public string NAZWA_W_REJ_ALTERNATYWNA
        {
            get { return fNAZWA_W_REJ_ALTERNATYWNA; }
            set { SetPropertyValue<string>("NAZWA_W_REJ_ALTERNATYWNA", ref fNAZWA_W_REJ_ALTERNATYWNA, value); }
        }
        [Size(50)]
        public string NAZWA_PROCESU
        {
            get { return fNAZWA_PROCESU; }
            set { SetPropertyValue<string>("NAZWA_PROCESU", ref fNAZWA_PROCESU, value); }
        }
        [Size(50)]
        public string NAZWA_EXE
        {
            get { return fNAZWA_EXE; }
            set { SetPropertyValue<string>("NAZWA_EXE", ref fNAZWA_EXE, value); }
        }
        [Size(50)]
        public string NAZWA_INI
        {
            get { return fNAZWA_INI; }
            set { SetPropertyValue<string>("NAZWA_INI", ref fNAZWA_INI, value); }
        }
        [Size(50)]
        public string WERSJA_AKT
        {
            get { return fWERSJA_AKT; }
            set { SetPropertyValue<string>("WERSJA_AKT", ref fWERSJA_AKT, value); }
        }
        /// <summary>
        /// The install address gets 255 characters where the other text columns get 50.
        /// </summary>
        [Size(255)]
        public string ADRES_INSTAL
        {
            get { return fADRES_INSTAL; }
            set { SetPropertyValue<string>("ADRES_INSTAL", ref fADRES_INSTAL, value); }
        }
        /// <summary>
        /// Non-nullable DateTime, so a new object holds DateTime.MinValue until it is set.
        /// </summary>
        public DateTime ODROCZENIE
        {
            get { return fODROCZENIE; }
            set { SetPropertyValue<DateTime>("ODROCZENIE", ref fODROCZENIE, value); }
        }
        /// <summary>
        /// The association name must equal the one on the child's PRG_KOD reference, as in
        /// RALSAVEL_PROGRAMY_ZAINSTALOWANE; XPO pairs the two sides by this string.
        /// </summary>
        [Association("RALSAVEL_PROGRAMY_ZAINSTALOWANEReferencesRALSAVEL_PROGRAMY")]
        public XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE> RALSAVEL_PROGRAMY_ZAINSTALOWANEs { get { return GetCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>("RALSAVEL_PROGRAMY_ZAINSTALOWANEs"); } }
        [Association("RALSAVEL_ZESTAWYReferencesRALSAVEL_PROGRAMY")]
        public XPCollection<RALSAVEL_ZESTAWY> RALSAVEL_ZESTAWYs { get { return GetCollection<RALSAVEL_ZESTAWY>("RALSAVEL_ZESTAWYs"); } }
        [Association("RALSAVEL_UPDATE_HISTORIA_LOGOWAN_USRReferencesRALSAVEL_PROGRAMY")]
        public XPCollection<RALSAVEL_UPDATE_HISTORIA_LOGOWAN_USR> RALSAVEL_UPDATE_HISTORIA_LOGOWAN_USRs { get { return GetCollection<RALSAVEL_UPDATE_HISTORIA_LOGOWAN_USR>("RALSAVEL_UPDATE_HISTORIA_LOGOWAN_USRs"); } }

        /// <summary>
        /// Returns true when at least one matching session row exists and false when none does; any
        /// failure comes back as an exception, never as false.
        /// </summary>
        public bool czy_uruchomiony_w_sieci()
        {
            try
            {
                SqlConnection conn = Polaczenie.polacz_master();

                // A null connection is thrown here and then caught by the outer catch below, which
                // prepends the same text again.
                if (conn == null)
                    throw new Exception("Błąd podczas sprawdzania aktywnych połaczeń do bazy danych");

                // Opens only when the connection is not already open, comparing the state names as
                // strings.
                if (conn.State.ToString() != ConnectionState.Open.ToString())
                {
                    conn.Open();
                }

                // A row counts only if its hostname is non-empty, differs from this machine's
                // HOST_NAME(), has a program_name equal to the parameter ignoring case, and has a
                // last_batch within two hours; for example, a last batch at 09:00 is ignored at
                // 11:30. NOLOCK reads sysprocesses without taking shared locks.
                SqlCommand com = new SqlCommand("select 1 from sysprocesses with (nolock) where hostname <>'' and hostname <> HOST_NAME() and upper(program_name) = upper(@program_name) and last_batch > DATEADD(hh,-2,GETDATE())", conn);
                com.CommandType = CommandType.Text;
                SqlParameter pr_nazwa = new SqlParameter("@program_name", SqlDbType.VarChar);
                // The raw display-name field is sent, not NAZWA_GRID, so the program's connection
                // name must match the full stored display name.
                pr_nazwa.Value = fNAZWA_WYWSWIETLANA;
                com.Parameters.Add(pr_nazwa);

                SqlDataReader reader = null;
                try
                {
                    reader = com.ExecuteReader();
                    // Only the first row matters, so one hit is enough to answer true.
                    if (reader.Read())
                    {
                        return true;
                    }
                }
                finally
                {
                    // This runs on both the true return and the no-row path, and ClearPool drops
                    // the pooled connections for this connection string, so no pooled connection
                    // stays open after the check.
                    if (reader != null) reader.Close();
                    conn.Close();
                    SqlConnection.ClearPool(conn);
                }
            }
            catch (Exception ex)
            {
                // Only the message of the original exception survives; it is not attached as
                // InnerException.
                throw new Exception("Błąd podczas sprawdzania aktywnych połaczeń do bazy danych." + ex.Message);
            }

            // Reached only when the reader returned no row.
            return false;

        }
    }
}

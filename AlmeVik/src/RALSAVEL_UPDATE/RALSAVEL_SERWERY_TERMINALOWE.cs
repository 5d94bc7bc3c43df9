/*
 * Maps two XPO persistent classes onto tables named after them: a terminal server and the
 * administrators listed for it, joined one-to-many by an association whose name appears
 * identically on both ends. The server reaches its administrators through GetCollection, which
 * loads them on first use, and XPO keeps that collection and each administrator's ID_SERWERA in
 * step, so adding on one side updates the other.
 */
namespace AlmeVik.RALSAVEL_UPDATE
{
    using DevExpress.Xpo;

    /// <summary>
    /// Serwer terminalowy (nazwa stanowiska); instalować na nim mogą tylko jego administratorzy.
    /// </summary>
    public class RALSAVEL_SERWERY_TERMINALOWE : XPLiteObject
    {
        int fID;
        string fNAZWA_SERWERA;
        public RALSAVEL_SERWERY_TERMINALOWE(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }
        [Size(255)]
        public string NAZWA_SERWERA
        {
            get { return fNAZWA_SERWERA; }
            set { SetPropertyValue<string>("NAZWA_SERWERA", ref fNAZWA_SERWERA, value); }
        }
        /// <summary>
        /// The association name must match the one on ID_SERWERA character for character, or XPO
        /// cannot pair the two ends.
        /// </summary>
        [Association("RALSAVEL_SERWERY_TERMINALOWE_ADMINISTRATORZYReferencesRALSAVEL_SERWERY_TERMINALOWE")]
        public XPCollection<RALSAVEL_SERWERY_TERMINALOWE_ADMINISTRATORZY> RALSAVEL_SERWERY_TERMINALOWE_ADMINISTRATORZYs { get { return GetCollection<RALSAVEL_SERWERY_TERMINALOWE_ADMINISTRATORZY>("RALSAVEL_SERWERY_TERMINALOWE_ADMINISTRATORZYs"); } }
    }

    /// <summary>
    /// Administrator serwera terminalowego (nazwa użytkownika Windows).
    /// </summary>
    public class RALSAVEL_SERWERY_TERMINALOWE_ADMINISTRATORZY : XPLiteObject
    {
        int fID;
        RALSAVEL_SERWERY_TERMINALOWE fID_SERWERA;
        string fNAZWA_ADMINISTRATORA;
        public RALSAVEL_SERWERY_TERMINALOWE_ADMINISTRATORZY(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }
        /// <summary>
        /// Holds the server object, which the table stores as that server's ID; a null here leaves
        /// the administrator attached to no server.
        /// </summary>
        [Association("RALSAVEL_SERWERY_TERMINALOWE_ADMINISTRATORZYReferencesRALSAVEL_SERWERY_TERMINALOWE")]
        public RALSAVEL_SERWERY_TERMINALOWE ID_SERWERA
        {
            get { return fID_SERWERA; }
            set { SetPropertyValue<RALSAVEL_SERWERY_TERMINALOWE>("ID_SERWERA", ref fID_SERWERA, value); }
        }
        [Size(255)]
        public string NAZWA_ADMINISTRATORA
        {
            get { return fNAZWA_ADMINISTRATORA; }
            set { SetPropertyValue<string>("NAZWA_ADMINISTRATORA", ref fNAZWA_ADMINISTRATORA, value); }
        }
    }
}

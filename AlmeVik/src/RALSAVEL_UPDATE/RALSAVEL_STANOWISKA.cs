namespace AlmeVik.RALSAVEL_UPDATE
{
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;

    /// <summary>
    /// One computer of the network with its Windows version; the synchronisation adds the row
    /// for this computer and keeps WERSJA_SYSTEMU current.
    /// </summary>
    public class RALSAVEL_STANOWISKA : XPLiteObject
    {
        int fID;
        string fSTANOWISKO;
        string fWERSJA_SYSTEMU;
        public RALSAVEL_STANOWISKA(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }
        /// <summary>
        /// Computer name, written in upper case.
        /// </summary>
        [Size(255)]
        public string STANOWISKO
        {
            get { return fSTANOWISKO; }
            set { SetPropertyValue<string>("STANOWISKO", ref fSTANOWISKO, value); }
        }
        [Size(255)]
        public string WERSJA_SYSTEMU
        {
            get { return fWERSJA_SYSTEMU; }
            set { SetPropertyValue<string>("WERSJA_SYSTEMU", ref fWERSJA_SYSTEMU, value); }
        }
    }

}

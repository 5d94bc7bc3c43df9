namespace AlmeVik.RALSAVEL_UPDATE
{
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;

    /// <summary>
    /// Error of the last installation on the computer in INSTALACJA. The rows of a computer are
    /// deleted when a new installation starts there.
    /// </summary>
    public class RALSAVEL_UPDATE_BLEDY_INSTALACJI : XPLiteObject
    {
        int fID;
        string fINSTALACJA;
        string fBLAD;
        public RALSAVEL_UPDATE_BLEDY_INSTALACJI(Session session) : base(session) { }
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
        public string INSTALACJA
        {
            get { return fINSTALACJA; }
            set { SetPropertyValue<string>("INSTALACJA", ref fINSTALACJA, value); }
        }
        /// <summary>
        /// The exception's message, of any length.
        /// </summary>
        [Size(-1)]
        public string BLAD
        {
            get { return fBLAD; }
            set { SetPropertyValue<string>("BLAD", ref fBLAD, value); }
        }
    }

}

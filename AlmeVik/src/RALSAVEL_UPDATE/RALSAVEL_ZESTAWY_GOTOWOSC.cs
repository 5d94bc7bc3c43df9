namespace AlmeVik.RALSAVEL_UPDATE
{
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;

    /// <summary>
    /// Marks a package as ready to install on the computer in INSTALACJA. The synchronisation adds
    /// and removes these rows; the association keeps its older name.
    /// </summary>
    public class RALSAVEL_ZESTAWY_GOTOWOSC : XPLiteObject
    {
        int fID;
        RALSAVEL_ZESTAWY fID_ZEST;
        string fINSTALACJA;
        public RALSAVEL_ZESTAWY_GOTOWOSC(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }
        [Association("RALSAVEL_UPDATE_DOINSTALACJIReferencesRALSAVEL_ZESTAWY")]
        public RALSAVEL_ZESTAWY ID_ZEST
        {
            get { return fID_ZEST; }
            set { SetPropertyValue<RALSAVEL_ZESTAWY>("ID_ZEST", ref fID_ZEST, value); }
        }
        /// <summary>
        /// Computer name as stored in RALSAVEL_PROGRAMY_ZAINSTALOWANE.INSTALACJA; callers compare it
        /// exactly.
        /// </summary>
        [Size(255)]
        public string INSTALACJA
        {
            get { return fINSTALACJA; }
            set { SetPropertyValue<string>("INSTALACJA", ref fINSTALACJA, value); }
        }
    }

}

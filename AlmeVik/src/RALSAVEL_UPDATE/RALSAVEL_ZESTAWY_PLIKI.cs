namespace AlmeVik.RALSAVEL_UPDATE
{
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;

    /// <summary>
    /// The packed archive of a whole package (versions 8.5 and later), kept in the database for
    /// computers that cannot read it from the download folder.
    /// </summary>
    public class RALSAVEL_ZESTAWY_PLIKI : XPLiteObject
    {
        int fID;
        RALSAVEL_ZESTAWY fID_ZEST;
        byte[] fPLIK;
        public RALSAVEL_ZESTAWY_PLIKI(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }
        [Association("RALSAVEL_ZESTAWY_PLIKIReferencesRALSAVEL_ZESTAWY")]
        public RALSAVEL_ZESTAWY ID_ZEST
        {
            get { return fID_ZEST; }
            set { SetPropertyValue<RALSAVEL_ZESTAWY>("ID_ZEST", ref fID_ZEST, value); }
        }
        /// <summary>
        /// The archive's bytes, written to disk as they are and then unpacked.
        /// </summary>
        public byte[] PLIK
        {
            get { return fPLIK; }
            set { SetPropertyValue<byte[]>("PLIK", ref fPLIK, value); }
        }
    }

}

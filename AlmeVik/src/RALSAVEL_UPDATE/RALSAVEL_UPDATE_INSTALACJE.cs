namespace AlmeVik.RALSAVEL_UPDATE
{
    using System;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;

    /// <summary>
    /// Record that a package was installed: on the computer in INSTALACJA, and for a database
    /// script also on the database in BAZA (empty for files). Instalacja.dodajdozainstalowanych
    /// writes these rows with plain SQL, so the column names must stay as they are.
    /// </summary>
    public class RALSAVEL_UPDATE_INSTALACJE : XPLiteObject
    {
        int fID;
        RALSAVEL_ZESTAWY fID_ZEST;
        string fBAZA;
        string fINSTALACJA;
        DateTime fDATA_INSTALACJI;
        public RALSAVEL_UPDATE_INSTALACJE(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }
        [Association("RALSAVEL_UPDATE_INSTALACJEReferencesRALSAVEL_ZESTAWY")]
        public RALSAVEL_ZESTAWY ID_ZEST
        {
            get { return fID_ZEST; }
            set { SetPropertyValue<RALSAVEL_ZESTAWY>("ID_ZEST", ref fID_ZEST, value); }
        }
        [Size(255)]
        public string BAZA
        {
            get { return fBAZA; }
            set { SetPropertyValue<string>("BAZA", ref fBAZA, value); }
        }
        /// <summary>
        /// Computer name, written in upper case; callers compare it ignoring case.
        /// </summary>
        [Size(255)]
        public string INSTALACJA
        {
            get { return fINSTALACJA; }
            set { SetPropertyValue<string>("INSTALACJA", ref fINSTALACJA, value); }
        }
        public DateTime DATA_INSTALACJI
        {
            get { return fDATA_INSTALACJI; }
            set { SetPropertyValue<DateTime>("DATA_INSTALACJI", ref fDATA_INSTALACJI, value); }
        }
    }

}

/*
 * Maps one notification entry, holding a weight and a text, that sets can point to.
 * AKTUALIZACJE_OPIS shows the text of the entry with the highest weight.
 */
namespace AlmeVik.RALSAVEL_UPDATE
{
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;

    public class RALSAVEL_SLOWNIK_POWIADOMIEN : XPLiteObject
    {
        int fID;
        int fWAGA;
        string fOPIS;
        public RALSAVEL_SLOWNIK_POWIADOMIEN(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        [Key()]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }
        /// <summary>
        /// Higher wins; on equal weight, the first set encountered keeps its entry.
        /// </summary>
        public int WAGA
        {
            get { return fWAGA; }
            set { SetPropertyValue<int>("WAGA", ref fWAGA, value); }
        }
        /// <summary>
        /// Size(-1) maps the column to unlimited length, so long texts are not cut at a fixed size.
        /// </summary>
        [Size(-1)]
        public string OPIS
        {
            get { return fOPIS; }
            set { SetPropertyValue<string>("OPIS", ref fOPIS, value); }
        }
        [Association("RALSAVEL_ZESTAWYReferencesSLOWNIK_POWIADOMIEN")]
        public XPCollection<RALSAVEL_ZESTAWY> RALSAVEL_ZESTAWYs { get { return GetCollection<RALSAVEL_ZESTAWY>("RALSAVEL_ZESTAWYs"); } }
    }

}

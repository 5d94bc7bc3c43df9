/*
 * Links a notification row to a user through a numeric id. There is one row per pairing, and it
 * has no logic of its own.
 */
namespace AlmeVik.RALSAVEL_UPDATE
{
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;

    public class RALSAVEL_UPDATE_POWIADOMIENIA_U : XPLiteObject
    {
        int fID;
        RALSAVEL_UPDATE_POWIADOMIENIA fIDREF;
        int fID_UZYTKOWNIA;
        public RALSAVEL_UPDATE_POWIADOMIENIA_U(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }
        /// <summary>
        /// XPO pairs this reference by association name with the matching collection on
        /// RALSAVEL_UPDATE_POWIADOMIENIA.
        /// </summary>
        [Association("RALSAVEL_UPDATE_POWIADOMIENIA_UReferencesRALSAVEL_UPDATE_POWIADOMIENIA")]
        public RALSAVEL_UPDATE_POWIADOMIENIA IDREF
        {
            get { return fIDREF; }
            set { SetPropertyValue<RALSAVEL_UPDATE_POWIADOMIENIA>("IDREF", ref fIDREF, value); }
        }
        /// <summary>
        /// A plain int with no association, so XPO checks no matching user.
        /// </summary>
        public int ID_UZYTKOWNIA
        {
            get { return fID_UZYTKOWNIA; }
            set { SetPropertyValue<int>("ID_UZYTKOWNIA", ref fID_UZYTKOWNIA, value); }
        }

    }

}

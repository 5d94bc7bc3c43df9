/*
 * Maps one log entry for an installation, with unlimited text, an error flag and an entry time. It
 * has no logic of its own.
 */
namespace AlmeVik.RALSAVEL_UPDATE
{
    using System;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;

    public class RALSAVEL_UPDATE_LOG : XPLiteObject
    {
        int fID;
        string fINSTALACJA;
        string fOPIS;
        bool fBLAD;
        DateTime fDATA_WPISU;
        public RALSAVEL_UPDATE_LOG(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }
        /// <summary>
        /// A plain string, not a reference, so it ties to an installed copy only by equal text in
        /// INSTALACJA.
        /// </summary>
        [Size(255)]
        public string INSTALACJA
        {
            get { return fINSTALACJA; }
            set { SetPropertyValue<string>("INSTALACJA", ref fINSTALACJA, value); }
        }

        /// <summary>
        /// Unlimited length, so long messages are kept whole.
        /// </summary>
        [Size(-1)]
        public string OPIS
        {
            get { return fOPIS; }
            set { SetPropertyValue<string>("OPIS", ref fOPIS, value); }
        }
        /// <summary>
        /// Non-nullable; a new entry defaults to false, meaning no error.
        /// </summary>
        public bool BLAD
        {
            get { return fBLAD; }
            set { SetPropertyValue<bool>("BLAD", ref fBLAD, value); }
        }
        public DateTime DATA_WPISU
        {
            get { return fDATA_WPISU; }
            set { SetPropertyValue<DateTime>("DATA_WPISU", ref fDATA_WPISU, value); }
        }
    }

}

/*
 * Records, per notification, the workstation and user it concerns together with a display time and
 * a deletion time. Each row points to its notification through IDREF. It has no logic of its own;
 * callers write the dates.
 */
namespace AlmeVik.RALSAVEL_UPDATE
{
    using System;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;

    public class RALSAVEL_UPDATE_POWIADOMIENIA_USR_HIST : XPLiteObject
    {
        int fID;
        RALSAVEL_UPDATE_POWIADOMIENIA fIDREF;
        string fSTANOWISKO;
        string fUZYTKOWNIK;
        DateTime fDATA_WYSWIETLENIA;
        DateTime fDATA_USUNIECIA;
        public RALSAVEL_UPDATE_POWIADOMIENIA_USR_HIST(Session session) : base(session) { }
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
        [Association("RALSAVEL_UPDATE_POWIADOMIENIA_USR_HISTReferencesRALSAVEL_UPDATE_POWIADOMIENIA")]
        public RALSAVEL_UPDATE_POWIADOMIENIA IDREF
        {
            get { return fIDREF; }
            set { SetPropertyValue<RALSAVEL_UPDATE_POWIADOMIENIA>("IDREF", ref fIDREF, value); }
        }
        /// <summary>
        /// The workstation and user are stored as text of up to 255 characters, with no reference
        /// to other tables.
        /// </summary>
        [Size(255)]
        public string STANOWISKO
        {
            get { return fSTANOWISKO; }
            set { SetPropertyValue<string>("STANOWISKO", ref fSTANOWISKO, value); }
        }
        [Size(255)]
        public string UZYTKOWNIK
        {
            get { return fUZYTKOWNIK; }
            set { SetPropertyValue<string>("UZYTKOWNIK", ref fUZYTKOWNIK, value); }
        }
        /// <summary>
        /// Non-nullable; it reads as DateTime.MinValue until assigned.
        /// </summary>
        public DateTime DATA_WYSWIETLENIA
        {
            get { return fDATA_WYSWIETLENIA; }
            set { SetPropertyValue<DateTime>("DATA_WYSWIETLENIA", ref fDATA_WYSWIETLENIA, value); }
        }
        /// <summary>
        /// Non-nullable as well, so a row whose deletion was never recorded holds
        /// DateTime.MinValue, not null.
        /// </summary>
        public DateTime DATA_USUNIECIA
        {
            get { return fDATA_USUNIECIA; }
            set { SetPropertyValue<DateTime>("DATA_USUNIECIA", ref fDATA_USUNIECIA, value); }
        }
    }

}

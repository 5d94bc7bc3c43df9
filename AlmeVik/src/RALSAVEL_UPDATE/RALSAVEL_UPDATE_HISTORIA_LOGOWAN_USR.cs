/*
 * Maps one login record. Each row links a program through PRG_KOD to the database name,
 * workstation, application user, process id, Windows user, numeric user id and login time. It has
 * no logic of its own. Rows are reached either directly or through the
 * RALSAVEL_UPDATE_HISTORIA_LOGOWAN_USRs collection on RALSAVEL_PROGRAMY.
 */
namespace AlmeVik.RALSAVEL_UPDATE
{
    using System;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;

    public class RALSAVEL_UPDATE_HISTORIA_LOGOWAN_USR : XPLiteObject
    {
        int fID;
        RALSAVEL_PROGRAMY fPRG_KOD;
        string fBAZA_DANYCH;
        string fSTANOWISKO;
        string fUZYTKOWNIK;
        string fID_PROCESU;
        string fUZYTKOWNIK_WIN;
        int fID_UZYTKOWNIKA;
        DateTime fDATA_LOGOWANIA;
        public RALSAVEL_UPDATE_HISTORIA_LOGOWAN_USR(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        /// <summary>
        /// The identity value is generated by XPO on insert.
        /// </summary>
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }
        /// <summary>
        /// Its association name matches the collection on RALSAVEL_PROGRAMY, so XPO keeps the
        /// reference and that collection in step.
        /// </summary>
        [Association("RALSAVEL_UPDATE_HISTORIA_LOGOWAN_USRReferencesRALSAVEL_PROGRAMY")]
        public RALSAVEL_PROGRAMY PRG_KOD
        {
            get { return fPRG_KOD; }
            set { SetPropertyValue<RALSAVEL_PROGRAMY>("PRG_KOD", ref fPRG_KOD, value); }
        }
        [Size(255)]
        public string BAZA_DANYCH
        {
            get { return fBAZA_DANYCH; }
            set { SetPropertyValue<string>("BAZA_DANYCH", ref fBAZA_DANYCH, value); }
        }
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
        /// The process id is stored as text, not as a number.
        /// </summary>
        [Size(255)]
        public string ID_PROCESU
        {
            get { return fID_PROCESU; }
            set { SetPropertyValue<string>("ID_PROCESU", ref fID_PROCESU, value); }
        }
        [Size(255)]
        public string UZYTKOWNIK_WIN
        {
            get { return fUZYTKOWNIK_WIN; }
            set { SetPropertyValue<string>("UZYTKOWNIK_WIN", ref fUZYTKOWNIK_WIN, value); }
        }
        /// <summary>
        /// A plain int rather than a reference, so XPO enforces no link to any user table.
        /// </summary>
        public int ID_UZYTKOWNIKA
        {
            get { return fID_UZYTKOWNIKA; }
            set { SetPropertyValue<int>("ID_UZYTKOWNIKA", ref fID_UZYTKOWNIKA, value); }
        }
        /// <summary>
        /// Non-nullable; it reads as DateTime.MinValue until assigned.
        /// </summary>
        public DateTime DATA_LOGOWANIA
        {
            get { return fDATA_LOGOWANIA; }
            set { SetPropertyValue<DateTime>("DATA_LOGOWANIA", ref fDATA_LOGOWANIA, value); }
        }
    }

}

namespace AlmeVik.RALSAVEL_UPDATE
{
    using System;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;

    /// <summary>
    /// One file of an update package, with the file's contents in PLIK. RALSAVEL_VIEW_PLIKI shows
    /// the same rows without PLIK, so lists of files do not load the contents.
    /// </summary>
    public class RALSAVEL_UPDATE_PLIKI : XPLiteObject
    {
        int fID;
        RALSAVEL_ZESTAWY fID_ZEST;
        Guid fPLIK_NR;
        string fNAZWA_DOCELOWA;
        string fKATALOG_DOCELOWY;
        string fROZSZERZENIE;
        string fKATEGORIA;
        RALSAVEL_UPDATE_PLIKI.statusy fSTATUS;
        string fOPIS;
        string fSERWER_NAZWA_PLIKU;
        int fROZMIAR;
        string fSUMA_KONTROLNA;
        bool fNOWY;
        bool fINSTALUJ_BAZA;
        bool fSTRUKT_WPSOLNA;
        string fNUMER_WERSJI;
        byte[] fPLIK;
        /// <summary>
        /// Download state of one file. XPO stores the numbers, which are the same as those of
        /// RALSAVEL_ZESTAWY.statusy for the same names; do_pobrania is 0, the value of a new object.
        /// </summary>
        public enum statusy
        {
            do_pobrania = 0,
            pobrany = 1,
            uszkodzony = 2
        }
        public RALSAVEL_UPDATE_PLIKI(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }
        [Association("RALSAVEL_UPDATE_PLIKIReferencesRALSAVEL_ZESTAWY")]
        public RALSAVEL_ZESTAWY ID_ZEST
        {
            get { return fID_ZEST; }
            set { SetPropertyValue<RALSAVEL_ZESTAWY>("ID_ZEST", ref fID_ZEST, value); }
        }
        public Guid PLIK_NR
        {
            get { return fPLIK_NR; }
            set { SetPropertyValue<Guid>("PLIK_NR", ref fPLIK_NR, value); }
        }
        [Size(255)]
        public string NAZWA_DOCELOWA
        {
            get { return fNAZWA_DOCELOWA; }
            set { SetPropertyValue<string>("NAZWA_DOCELOWA", ref fNAZWA_DOCELOWA, value); }
        }
        [Size(255)]
        public string KATALOG_DOCELOWY
        {
            get { return fKATALOG_DOCELOWY; }
            set { SetPropertyValue<string>("KATALOG_DOCELOWY", ref fKATALOG_DOCELOWY, value); }
        }
        /// <summary>
        /// The extension with its leading dot, e.g. ".SQL"; RALSAVEL_ZESTAWY.RODZAJ reads it and
        /// throws when it is null.
        /// </summary>
        [Size(10)]
        public string ROZSZERZENIE
        {
            get { return fROZSZERZENIE; }
            set { SetPropertyValue<string>("ROZSZERZENIE", ref fROZSZERZENIE, value); }
        }
        [Size(50)]
        public string KATEGORIA
        {
            get { return fKATEGORIA; }
            set { SetPropertyValue<string>("KATEGORIA", ref fKATEGORIA, value); }
        }
        public RALSAVEL_UPDATE_PLIKI.statusy STATUS
        {
            get { return fSTATUS; }
            set { SetPropertyValue<RALSAVEL_UPDATE_PLIKI.statusy>("STATUS", ref fSTATUS, value); }
        }
        [Size(500)]
        public string OPIS
        {
            get { return fOPIS; }
            set { SetPropertyValue<string>("OPIS", ref fOPIS, value); }
        }
        /// <summary>
        /// Name of the file on the update server and in the download folder; PLIK is written out
        /// under this name.
        /// </summary>
        [Size(255)]
        public string SERWER_NAZWA_PLIKU
        {
            get { return fSERWER_NAZWA_PLIKU; }
            set { SetPropertyValue<string>("SERWER_NAZWA_PLIKU", ref fSERWER_NAZWA_PLIKU, value); }
        }
        public int ROZMIAR
        {
            get { return fROZMIAR; }
            set { SetPropertyValue<int>("ROZMIAR", ref fROZMIAR, value); }
        }
        [Size(50)]
        public string SUMA_KONTROLNA
        {
            get { return fSUMA_KONTROLNA; }
            set { SetPropertyValue<string>("SUMA_KONTROLNA", ref fSUMA_KONTROLNA, value); }
        }
        public bool NOWY
        {
            get { return fNOWY; }
            set { SetPropertyValue<bool>("NOWY", ref fNOWY, value); }
        }
        public bool INSTALUJ_BAZA
        {
            get { return fINSTALUJ_BAZA; }
            set { SetPropertyValue<bool>("INSTALUJ_BAZA", ref fINSTALUJ_BAZA, value); }
        }
        public bool STRUKT_WPSOLNA
        {
            get { return fSTRUKT_WPSOLNA; }
            set { SetPropertyValue<bool>("STRUKT_WPSOLNA", ref fSTRUKT_WPSOLNA, value); }
        }
        [Size(30)]
        public string NUMER_WERSJI
        {
            get { return fNUMER_WERSJI; }
            set { SetPropertyValue<string>("NUMER_WERSJI", ref fNUMER_WERSJI, value); }
        }
        /// <summary>
        /// The file's contents; null while the file has not been stored in the database.
        /// </summary>
        public byte[] PLIK
        {
            get { return fPLIK; }
            set { SetPropertyValue<byte[]>("PLIK", ref fPLIK, value); }
        }
        /// <summary>
        /// True when PLIK holds the whole file, that is ROZMIAR bytes. A missing or shorter copy
        /// gives false, and the package is then treated as damaged.
        /// </summary>
        public bool plik_w_bazie
        {
            get { return PLIK != null && PLIK.Length == ROZMIAR; }
        }
    }

}

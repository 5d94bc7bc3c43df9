/*
 * Maps one XPO persistent class onto a table of the same name, with each public property read and
 * written as a column of the same name, so renaming a property changes the column XPO expects.
 * Every setter goes through SetPropertyValue, which marks the object changed in its Session only
 * when the new value differs, and nothing reaches the database until the object is saved. The
 * three nested enums are stored as their integer values. A new object starts with 0 in each enum
 * and number, false in each flag, null in each text and DateTime.MinValue in each date.
 */
namespace AlmeVik.RALSAVEL_UPDATE
{
    using System;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;

    /// <summary>
    /// Settings of the updater for the whole network. The record with an empty HOST is the one in
    /// use; Konfiguracja.pobierz creates it with defaults when there is none.
    /// </summary>
    public class RALSAVEL_KONFIGURACJA : XPLiteObject
    {
        /// <summary>
        /// Backing field of the identity key; it stays 0 on a new object until XPO saves it and
        /// reads back the number the database generated.
        /// </summary>
        int fID;
        /// <summary>
        /// Null in a new object, and HOST counts null the same as empty, so a record saved without
        /// setting HOST is the network-wide one.
        /// </summary>
        string fHOST;
        DateTime fDATA_ZAPISU;
        bool fOGOLNA;
        bool fDOMYSLNA;
        string fKTO_ZAPISAL;
        string fKATALOG_ZAPISU;
        string fKATALOG_ZAPISU_SKOPIOWANYCH;
        string fKATALOG_ZAPISU_DOMYSLNY;
        string fKATALOG_SIEC;
        /// <summary>
        /// Any text up to the column size is stored as given, so it must match one of the four
        /// values named on CZESTOTLIWOSC_TYP exactly.
        /// </summary>
        string fCZESTOTLIWOSC_TYP;
        int fCZESTOTLIWOSC;
        int fCZESTOTLIWOSC_SYNCHR_WEWN;
        int fCZESTOTLIWOSC_SYNCHR_KONF;
        DateTime fDATA_INSTALACJI_NEXT;
        DateTime fDATA_INSTALACJI_PREV;
        DateTime fDATA_OST_SYNCHRONIZACJI;
        RALSAVEL_KONFIGURACJA.uprawnienia fUPRAWNIENIA_INSTALL;
        bool fWYLACZ_BLADY;
        bool fURUCHOM_START;
        RALSAVEL_KONFIGURACJA.autoinstalacja fAUTO_INSTALACJA;
        bool fLOGOWANIE_SQL;
        bool fKOM_WSKAZANY;
        string fWSKAZANY_NAZWA;
        bool fODRACZANIE;
        bool fWYLACZ_AUTO_POWIADOMIENIA;
        int fTELEMETRIA_CZESTOTLIWOSC;
        int fTELEMETRIA_WIELKOSC_PAKIETOW;
        int fILOSC_POWIAD_LIC;
        int fILOSC_DNI_ODROCZENIE;
        DateTime fDATA_GRANICZNA_ODROCZENIE;
        string fUZYTKOWNIK_URUCHOM;
        RALSAVEL_KONFIGURACJA.uruch_pars fWYWOLANIE_INSTALACJI;
        string fPARAMETRY_URUCHOMIENIA;
        bool fINSTALACJA_WERSJI;
        bool fWYLACZ_SPR_INSTAL;
        /// <summary>
        /// Who may start an installation. XPO stores the numbers; 0 (Wszystkie) is the value of a
        /// new object.
        /// </summary>
        public enum uprawnienia
        {
            /// <summary>
            /// Each number is what the column stores, so renumbering a member would make existing
            /// rows read back as a different choice.
            /// </summary>
            Wszystkie = 0,
            Administrator = 1
        }
        /// <summary>
        /// Whether installations start on their own at DATA_INSTALACJI_NEXT. Stored as a number; 0
        /// (wylaczona) is the value of a new object.
        /// </summary>
        public enum autoinstalacja
        {
            wylaczona = 0,
            zaplanowana = 1
        }
        /// <summary>
        /// How the app may start a waiting installation by itself. Stored as a number; 0 (Brak, not
        /// set) is the value of a new object.
        /// </summary>
        public enum uruch_pars
        {
            Brak = 0,
            Wlasciwe = 1,
            Nie = 2
        }
        /// <summary>
        /// XPO calls this constructor both when it loads a row and when code creates a new object,
        /// and the session passed in owns the object and saves its changes.
        /// </summary>
        public RALSAVEL_KONFIGURACJA(Session session) : base(session) { }
        /// <summary>
        /// Runs only for an object created in code, not for one loaded from the table, so a default
        /// set here would reach new rows alone; at present it adds nothing to the base.
        /// </summary>
        public override void AfterConstruction() { base.AfterConstruction(); }
        /// <summary>
        /// Key(true) makes the database generate the value on the first save, so code does not
        /// assign ID on a new object.
        /// </summary>
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }
        /// <summary>
        /// Empty or null for the network-wide record.
        /// </summary>
        [Size(255)]
        public string HOST
        {
            get { return fHOST; }
            set { SetPropertyValue<string>("HOST", ref fHOST, value); }
        }
        /// <summary>
        /// Nothing in this class fills it; a new object holds DateTime.MinValue until a caller
        /// assigns a date.
        /// </summary>
        public DateTime DATA_ZAPISU
        {
            get { return fDATA_ZAPISU; }
            set { SetPropertyValue<DateTime>("DATA_ZAPISU", ref fDATA_ZAPISU, value); }
        }
        public bool OGOLNA
        {
            get { return fOGOLNA; }
            set { SetPropertyValue<bool>("OGOLNA", ref fOGOLNA, value); }
        }
        public bool DOMYSLNA
        {
            get { return fDOMYSLNA; }
            set { SetPropertyValue<bool>("DOMYSLNA", ref fDOMYSLNA, value); }
        }
        /// <summary>
        /// Size sets the length of the column XPO creates, so text longer than 255 characters does
        /// not fit in it.
        /// </summary>
        [Size(255)]
        public string KTO_ZAPISAL
        {
            get { return fKTO_ZAPISAL; }
            set { SetPropertyValue<string>("KTO_ZAPISAL", ref fKTO_ZAPISAL, value); }
        }
        [Size(255)]
        public string KATALOG_ZAPISU
        {
            get { return fKATALOG_ZAPISU; }
            set { SetPropertyValue<string>("KATALOG_ZAPISU", ref fKATALOG_ZAPISU, value); }
        }
        [Size(255)]
        public string KATALOG_ZAPISU_SKOPIOWANYCH
        {
            get { return fKATALOG_ZAPISU_SKOPIOWANYCH; }
            set { SetPropertyValue<string>("KATALOG_ZAPISU_SKOPIOWANYCH", ref fKATALOG_ZAPISU_SKOPIOWANYCH, value); }
        }
        [Size(255)]
        public string KATALOG_ZAPISU_DOMYSLNY
        {
            get { return fKATALOG_ZAPISU_DOMYSLNY; }
            set { SetPropertyValue<string>("KATALOG_ZAPISU_DOMYSLNY", ref fKATALOG_ZAPISU_DOMYSLNY, value); }
        }
        /// <summary>
        /// Shared network folder for downloaded packages; empty means each computer uses its temp
        /// folder.
        /// </summary>
        [Size(255)]
        public string KATALOG_SIEC
        {
            get { return fKATALOG_SIEC; }
            set { SetPropertyValue<string>("KATALOG_SIEC", ref fKATALOG_SIEC, value); }
        }
        /// <summary>
        /// Kept as text: "GODZINY", "DNI", "RECZNIE" or "NIGDY".
        /// </summary>
        [Size(20)]
        public string CZESTOTLIWOSC_TYP
        {
            get { return fCZESTOTLIWOSC_TYP; }
            // Size(20) above bounds this text; the longest of the four values, "GODZINY" and
            // "RECZNIE", have 7 characters each and fit.
            set { SetPropertyValue<string>("CZESTOTLIWOSC_TYP", ref fCZESTOTLIWOSC_TYP, value); }
        }
        public int CZESTOTLIWOSC
        {
            get { return fCZESTOTLIWOSC; }
            set { SetPropertyValue<int>("CZESTOTLIWOSC", ref fCZESTOTLIWOSC, value); }
        }
        public int CZESTOTLIWOSC_SYNCHR_WEWN
        {
            get { return fCZESTOTLIWOSC_SYNCHR_WEWN; }
            set { SetPropertyValue<int>("CZESTOTLIWOSC_SYNCHR_WEWN", ref fCZESTOTLIWOSC_SYNCHR_WEWN, value); }
        }
        public int CZESTOTLIWOSC_SYNCHR_KONF
        {
            get { return fCZESTOTLIWOSC_SYNCHR_KONF; }
            set { SetPropertyValue<int>("CZESTOTLIWOSC_SYNCHR_KONF", ref fCZESTOTLIWOSC_SYNCHR_KONF, value); }
        }
        public DateTime DATA_INSTALACJI_NEXT
        {
            get { return fDATA_INSTALACJI_NEXT; }
            set { SetPropertyValue<DateTime>("DATA_INSTALACJI_NEXT", ref fDATA_INSTALACJI_NEXT, value); }
        }
        public DateTime DATA_INSTALACJI_PREV
        {
            get { return fDATA_INSTALACJI_PREV; }
            set { SetPropertyValue<DateTime>("DATA_INSTALACJI_PREV", ref fDATA_INSTALACJI_PREV, value); }
        }
        public DateTime DATA_OST_SYNCHRONIZACJI
        {
            get { return fDATA_OST_SYNCHRONIZACJI; }
            set { SetPropertyValue<DateTime>("DATA_OST_SYNCHRONIZACJI", ref fDATA_OST_SYNCHRONIZACJI, value); }
        }
        /// <summary>
        /// Stored as the enum's integer, so Administrator is written as 1 and Wszystkie as 0.
        /// </summary>
        public RALSAVEL_KONFIGURACJA.uprawnienia UPRAWNIENIA_INSTALL
        {
            get { return fUPRAWNIENIA_INSTALL; }
            set { SetPropertyValue<RALSAVEL_KONFIGURACJA.uprawnienia>("UPRAWNIENIA_INSTALL", ref fUPRAWNIENIA_INSTALL, value); }
        }
        public bool WYLACZ_BLADY
        {
            get { return fWYLACZ_BLADY; }
            set { SetPropertyValue<bool>("WYLACZ_BLADY", ref fWYLACZ_BLADY, value); }
        }
        public bool URUCHOM_START
        {
            get { return fURUCHOM_START; }
            set { SetPropertyValue<bool>("URUCHOM_START", ref fURUCHOM_START, value); }
        }
        public RALSAVEL_KONFIGURACJA.autoinstalacja AUTO_INSTALACJA
        {
            get { return fAUTO_INSTALACJA; }
            set { SetPropertyValue<RALSAVEL_KONFIGURACJA.autoinstalacja>("AUTO_INSTALACJA", ref fAUTO_INSTALACJA, value); }
        }
        public bool LOGOWANIE_SQL
        {
            get { return fLOGOWANIE_SQL; }
            set { SetPropertyValue<bool>("LOGOWANIE_SQL", ref fLOGOWANIE_SQL, value); }
        }
        public bool KOM_WSKAZANY
        {
            get { return fKOM_WSKAZANY; }
            set { SetPropertyValue<bool>("KOM_WSKAZANY", ref fKOM_WSKAZANY, value); }
        }
        [Size(255)]
        public string WSKAZANY_NAZWA
        {
            get { return fWSKAZANY_NAZWA; }
            set { SetPropertyValue<string>("WSKAZANY_NAZWA", ref fWSKAZANY_NAZWA, value); }
        }
        public bool ODRACZANIE
        {
            get { return fODRACZANIE; }
            set { SetPropertyValue<bool>("ODRACZANIE", ref fODRACZANIE, value); }
        }
        public bool WYLACZ_AUTO_POWIADOMIENIA
        {
            get { return fWYLACZ_AUTO_POWIADOMIENIA; }
            set { SetPropertyValue<bool>("WYLACZ_AUTO_POWIADOMIENIA", ref fWYLACZ_AUTO_POWIADOMIENIA, value); }
        }
        public int TELEMETRIA_CZESTOTLIWOSC
        {
            get { return fTELEMETRIA_CZESTOTLIWOSC; }
            set { SetPropertyValue<int>("TELEMETRIA_CZESTOTLIWOSC", ref fTELEMETRIA_CZESTOTLIWOSC, value); }
        }
        public int TELEMETRIA_WIELKOSC_PAKIETOW
        {
            get { return fTELEMETRIA_WIELKOSC_PAKIETOW; }
            set { SetPropertyValue<int>("TELEMETRIA_WIELKOSC_PAKIETOW", ref fTELEMETRIA_WIELKOSC_PAKIETOW, value); }
        }
        public int ILOSC_POWIAD_LIC
        {
            get { return fILOSC_POWIAD_LIC; }
            set { SetPropertyValue<int>("ILOSC_POWIAD_LIC", ref fILOSC_POWIAD_LIC, value); }
        }
        /// <summary>
        /// Days that installation may be put off after DATA_GRANICZNA_ODROCZENIE; 0 turns
        /// postponement off.
        /// </summary>
        public int ILOSC_DNI_ODROCZENIE
        {
            get { return fILOSC_DNI_ODROCZENIE; }
            set { SetPropertyValue<int>("ILOSC_DNI_ODROCZENIE", ref fILOSC_DNI_ODROCZENIE, value); }
        }
        public DateTime DATA_GRANICZNA_ODROCZENIE
        {
            get { return fDATA_GRANICZNA_ODROCZENIE; }
            set { SetPropertyValue<DateTime>("DATA_GRANICZNA_ODROCZENIE", ref fDATA_GRANICZNA_ODROCZENIE, value); }
        }
        /// <summary>
        /// The only Windows user allowed to install; empty allows every user.
        /// </summary>
        [Size(255)]
        public string UZYTKOWNIK_URUCHOM
        {
            get { return fUZYTKOWNIK_URUCHOM; }
            set { SetPropertyValue<string>("UZYTKOWNIK_URUCHOM", ref fUZYTKOWNIK_URUCHOM, value); }
        }
        public RALSAVEL_KONFIGURACJA.uruch_pars WYWOLANIE_INSTALACJI
        {
            get { return fWYWOLANIE_INSTALACJI; }
            // A new object reads Brak, which the enum marks as not set, so callers can tell a
            // setting never chosen from an explicit Nie.
            set { SetPropertyValue<RALSAVEL_KONFIGURACJA.uruch_pars>("WYWOLANIE_INSTALACJI", ref fWYWOLANIE_INSTALACJI, value); }
        }
        /// <summary>
        /// Size(-1) is XPO's unlimited size, so this column has no length cap, unlike the
        /// 255-character columns above.
        /// </summary>
        [Size(-1)]
        public string PARAMETRY_URUCHOMIENIA
        {
            get { return fPARAMETRY_URUCHOMIENIA; }
            set { SetPropertyValue<string>("PARAMETRY_URUCHOMIENIA", ref fPARAMETRY_URUCHOMIENIA, value); }
        }
        /// <summary>
        /// True blocks installing new program versions from the app.
        /// </summary>
        public bool INSTALACJA_WERSJI
        {
            // A new object starts with false, so installing versions from the app stays allowed
            // until the flag is set.
            get { return fINSTALACJA_WERSJI; }
            set { SetPropertyValue<bool>("INSTALACJA_WERSJI", ref fINSTALACJA_WERSJI, value); }
        }
        /// <summary>
        /// True skips checking the installed files after an installation.
        /// </summary>
        public bool WYLACZ_SPR_INSTAL
        {
            // False in a new object, so the check of installed files runs after each installation
            // unless this flag is set.
            get { return fWYLACZ_SPR_INSTAL; }
            set { SetPropertyValue<bool>("WYLACZ_SPR_INSTAL", ref fWYLACZ_SPR_INSTAL, value); }
        }
    }

}

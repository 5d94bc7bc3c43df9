/*
 * Describes a persisted update package (zestaw) and derives its state from its associated file
 * rows, installation rows and readiness rows. STATUS tracks the local download state, which
 * RALSAVEL_VIEW_PLIKI.sprawdz lowers, and STATUS_SERW tracks the server-side state. Most checks
 * decide "installed on this machine" by comparing INSTALACJA case-insensitively with
 * Environment.MachineName. When TYLKOSQL is set, any installation row counts as local. Computed
 * properties re-read their collections each time they are accessed, so each get reflects the
 * session's current data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using System.Data.SqlClient;

namespace AlmeVik.RALSAVEL_UPDATE
{
    public class RALSAVEL_ZESTAWY : XPLiteObject
    {
        int fID;
        Guid fZESTAW_NR;
        string fHOST;
        RALSAVEL_PROGRAMY fPRG_KOD;
        string fWERSJA;
        int fLP;
        int fILOSC_PLIKOW;
        RALSAVEL_ZESTAWY.statusy_serwera fSTATUS_SERW;
        RALSAVEL_ZESTAWY.statusy fSTATUS;
        string fOPIS;
        bool fDO_WYCOFANIA;
        bool fAUTOPOPRAWKA;
        bool fTYLKOSQL;
        DateTime fDATA_DODANIA;
        DateTime fDATA_POBRANIA;
        int fILOSC_ZAINSTALOWANYCH;
        RALSAVEL_SLOWNIK_POWIADOMIEN fID_SLOWNIK_POWIADOMIEN;
        Guid fZESTAW_POWIAZANY;
        DateTime fDATA_ZMIANY;
        DateTime fDATA_ROZPOCZECIA;
        string fPOBIERANY_PRZEZ;
        bool fNIE_ZAMYKAJ;
        int fWERSJA_MINIMALNA;
        bool fSPR_WERSJE_PLIKOW;
        /// <summary>
        /// The values match what RALSAVEL_VIEW_PLIKI.sprawdz writes: do_pobrania for a missing file
        /// and uszkodzony for a mismatch. Because do_pobrania is 0, it is also the default for a
        /// new object.
        /// </summary>
        public enum statusy
        {
            do_pobrania = 0,
            pobrany = 1,
            uszkodzony = 2,
            zainstalowany=3
        }
        /// <summary>
        /// No member is 0, so a new object's default STATUS_SERW equals neither value until one is
        /// assigned.
        /// </summary>
        public enum statusy_serwera
        {
            do_instalacji = 1,
            wycofany = 2
        }
        public RALSAVEL_ZESTAWY(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }

        [Key(AutoGenerate = true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }
        public Guid ZESTAW_NR
        {
            get { return fZESTAW_NR; }
            set { SetPropertyValue<Guid>("ZESTAW_NR", ref fZESTAW_NR, value); }
        }
        [Size(255)]
        public string HOST
        {
            get { return fHOST; }
            set { SetPropertyValue<string>("HOST", ref fHOST, value); }
        }
        [Association("RALSAVEL_ZESTAWYReferencesRALSAVEL_PROGRAMY")]
        public RALSAVEL_PROGRAMY PRG_KOD
        {
            get { return fPRG_KOD; }
            set { SetPropertyValue<RALSAVEL_PROGRAMY>("PRG_KOD", ref fPRG_KOD, value); }
        }
        [Size(20)]
        public string WERSJA
        {
            get { return fWERSJA; }
            set { SetPropertyValue<string>("WERSJA", ref fWERSJA, value); }
        }
        public int LP
        {
            get { return fLP; }
            set { SetPropertyValue<int>("LP", ref fLP, value); }
        }
        public int ILOSC_PLIKOW
        {
            get { return fILOSC_PLIKOW; }
            set { SetPropertyValue<int>("ILOSC_PLIKOW", ref fILOSC_PLIKOW, value); }
        }
        public statusy_serwera STATUS_SERW
        {
            get { return fSTATUS_SERW; }
            set { SetPropertyValue<RALSAVEL_ZESTAWY.statusy_serwera>("STATUS_SERW", ref fSTATUS_SERW, value); }
        }
        public RALSAVEL_ZESTAWY.statusy STATUS
        {
            get { return fSTATUS; }
            set { SetPropertyValue<RALSAVEL_ZESTAWY.statusy>("STATUS", ref fSTATUS, value); }
        }
        [Size(500)]
        public string OPIS
        {
            get { return fOPIS; }
            set { SetPropertyValue<string>("OPIS", ref fOPIS, value); }
        }
        /// <summary>
        /// For example, LP 3 and OPIS "Poprawka" give "3. Poprawka", while a null OPIS gives "3. ".
        /// </summary>
        public string LPOPIS
        {
            get { return this.LP.ToString() + ". " + this.OPIS; }
        }
        public string RODZAJ
        {
            get
            {
                // Extensions are uppercased before comparison, so ".sql" counts as SQL. A package
                // with both ".sql" and ".exe" files returns "stanowiskowa bazodanowa", one with
                // only SQL files returns "bazodanowa", and one with no files falls to
                // "stanowiskowa".
                bool plik_sql = RALSAVEL_UPDATE_PLIKIs.ToList().Find(en => en.ROZSZERZENIE.ToUpper() == ".SQL") != null;
                bool plik_exe = RALSAVEL_UPDATE_PLIKIs.ToList().Find(en => en.ROZSZERZENIE.ToUpper() != ".SQL") != null;

                if (plik_sql && plik_exe)
                    return "stanowiskowa bazodanowa";
                else if (plik_sql && !plik_exe)
                    return "bazodanowa";
                else
                    return "stanowiskowa";
            }
        }
        public int iloscZainstalowanych
        {
            get
            {
                bool plik_exe = RALSAVEL_UPDATE_PLIKIs.ToList().Find(en => en.ROZSZERZENIE.ToUpper() != ".SQL") != null;
                // A package made only of SQL files reports 0 even when it has installation rows.
                return plik_exe ? RALSAVEL_UPDATE_INSTALACJEs.Count : 0;
            }
        }
        public bool DO_WYCOFANIA
        {
            get { return fDO_WYCOFANIA; }
            set { SetPropertyValue<bool>("DO_WYCOFANIA", ref fDO_WYCOFANIA, value); }
        }
        public bool AUTOPOPRAWKA
        {
            get { return fAUTOPOPRAWKA; }
            set { SetPropertyValue<bool>("AUTOPOPRAWKA", ref fAUTOPOPRAWKA, value); }
        }
        public bool TYLKOSQL
        {
            get { return fTYLKOSQL; }
            set { SetPropertyValue<bool>("TYLKOSQL", ref fTYLKOSQL, value); }
        }
        public DateTime DATA_DODANIA
        {
            get { return fDATA_DODANIA; }
            set { SetPropertyValue<DateTime>("DATA_DODANIA", ref fDATA_DODANIA, value); }
        }
        public DateTime DATA_POBRANIA
        {
            get { return fDATA_POBRANIA; }
            set { SetPropertyValue<DateTime>("DATA_POBRANIA", ref fDATA_POBRANIA, value); }
        }
        public int ILOSC_ZAINSTALOWANYCH
        {
            get { return fILOSC_ZAINSTALOWANYCH; }
            set { SetPropertyValue<int>("ILOSC_ZAINSTALOWANYCH", ref fILOSC_ZAINSTALOWANYCH, value); }
        }
        [Association("RALSAVEL_ZESTAWYReferencesSLOWNIK_POWIADOMIEN")]
        public RALSAVEL_SLOWNIK_POWIADOMIEN ID_SLOWNIK_POWIADOMIEN
        {
            get { return fID_SLOWNIK_POWIADOMIEN; }
            set { SetPropertyValue<RALSAVEL_SLOWNIK_POWIADOMIEN>("ID_SLOWNIK_POWIADOMIEN", ref fID_SLOWNIK_POWIADOMIEN, value); }
        }
        public Guid ZESTAW_POWIAZANY
        {
            get { return fZESTAW_POWIAZANY; }
            set { SetPropertyValue<Guid>("ZESTAW_POWIAZANY", ref fZESTAW_POWIAZANY, value); }
        }
        public DateTime DATA_ZMIANY
        {
            get { return fDATA_ZMIANY; }
            set { SetPropertyValue<DateTime>("DATA_ZMIANY", ref fDATA_ZMIANY, value); }
        }
        public DateTime DATA_ROZPOCZECIA
        {
            get { return fDATA_ROZPOCZECIA; }
            set { SetPropertyValue<DateTime>("DATA_ROZPOCZECIA", ref fDATA_ROZPOCZECIA, value); }
        }
        [Size(200)]
        public string POBIERANY_PRZEZ
        {
            get { return fPOBIERANY_PRZEZ; }
            set { SetPropertyValue<string>("POBIERANY_PRZEZ", ref fPOBIERANY_PRZEZ, value); }
        }
        public bool NIE_ZAMYKAJ
        {
            get { return fNIE_ZAMYKAJ; }
            set { SetPropertyValue<bool>("NIE_ZAMYKAJ", ref fNIE_ZAMYKAJ, value); }
        }
        public int WERSJA_MINIMALNA
        {
            get { return fWERSJA_MINIMALNA; }
            set { SetPropertyValue<int>("WERSJA_MINIMALNA", ref fWERSJA_MINIMALNA, value); }
        }
        public bool SPR_WERSJE_PLIKOW
        {
            get { return fSPR_WERSJE_PLIKOW; }
            set { SetPropertyValue<bool>("SPR_WERSJE_PLIKOW", ref fSPR_WERSJE_PLIKOW, value); }
        }

        /// <summary>
        /// True only when all of these hold: another machine has an installation row, the view
        /// lists a file other than .WF2/.WFS/.SQL, the server status is do_instalacji, the local
        /// status is pobrany, and this machine has not installed it. If any one of these fails, the
        /// result is false.
        /// </summary>
        public bool zainstalowany_w_sieci
        {
            get
            {
                if (RALSAVEL_UPDATE_INSTALACJEs.ToList().Find(en => en.INSTALACJA.ToUpper() != Environment.MachineName.ToUpper()) != null)
                {
                    if (pliki_v.ToList().Find(p => p.ROZSZERZENIE.ToUpper() != ".WF2" && p.ROZSZERZENIE.ToUpper() != ".WFS" && p.ROZSZERZENIE.ToUpper() != ".SQL") != null)
                    {
                        if (STATUS_SERW == statusy_serwera.do_instalacji)
                        {
                            if (STATUS == statusy.pobrany)
                            {
                                return !zainstalowany;
                            }
                        }
                    }
                }
                return false;
            }                
        }
        public bool zainstalowany
        {
            get
            {
                // Because TYLKOSQL is ORed into the predicate, a SQL-only package counts as
                // installed here as soon as any installation row exists on any machine.
                return RALSAVEL_UPDATE_INSTALACJEs.ToList().Find(en => en.INSTALACJA.ToUpper() == Environment.MachineName.ToUpper() || TYLKOSQL) != null;
            }
        }
        [NonPersistent]
        public string statusinstalacji { get; set; }
        public bool zainstalowanySQL
        {
            get
            {
                // This counts installation rows from every machine, with no filter on INSTALACJA.
                return RALSAVEL_UPDATE_INSTALACJEs.ToList().Count > 0;
            }
        }
        [NonPersistent]
        public DateTime data_instalacji
        {
            get
            {
                // Returns the DATA_INSTALACJI of the first row matching this machine, or of any
                // row when TYLKOSQL is set. It returns DateTime.MinValue when no row matches.
                if (RALSAVEL_UPDATE_INSTALACJEs.ToList().Find(i => i.INSTALACJA.ToUpper() == Environment.MachineName.ToUpper() || TYLKOSQL) != null)
                    return RALSAVEL_UPDATE_INSTALACJEs.ToList().Find(i => i.INSTALACJA.ToUpper() == Environment.MachineName.ToUpper() || TYLKOSQL).DATA_INSTALACJI;
                return DateTime.MinValue;
            }
        }
        [NonPersistent]
        public string odroczenieinstalacji { get; set; }
        public bool do_instalacji_w_sieci
        {
            get
            {
                // True when an active installed program for this package's program has the same
                // WERSJA but has no installation row in this package. Here INSTALACJA and WERSJA
                // are compared with exact string equality, not uppercased as in the other checks.
                return PRG_KOD.RALSAVEL_PROGRAMY_ZAINSTALOWANEs.ToList().Find(p => p.AKTYWNY == true && p.WERSJA == WERSJA && RALSAVEL_UPDATE_INSTALACJEs.ToList().Find(i => i.INSTALACJA == p.INSTALACJA) == null) != null;
            }
        }
        public XPCollection<RALSAVEL_VIEW_PLIKI> pliki_v
        {
            get
            {
                // Each get builds a new, unassociated collection filtered by ID_ZEST, so changes
                // made through one returned instance are not seen by the next.
                XPCollection<RALSAVEL_VIEW_PLIKI> xP = new XPCollection<RALSAVEL_VIEW_PLIKI>(Session);
                xP.CriteriaString = "ID_ZEST = " + this.ID.ToString();
                return xP;
            }
        }
        public List<RALSAVEL_UPDATE_INSTALACJE> ListaBaz
        {
            get
            {
                // This keeps only installation rows whose BAZA is non-empty, and it keeps them in
                // collection order.
                return RALSAVEL_UPDATE_INSTALACJEs.ToList().FindAll(en => !(string.IsNullOrEmpty(en.BAZA)));
            }
        }
        public bool czy_gotowy
        {
            get
            {
                // For example, a package with 2 view files, STATUS pobrany and STATUS_SERW
                // do_instalacji is ready. The same package with no view files, or with STATUS
                // uszkodzony, is not.
                return pliki_v.Count > 0 && STATUS == statusy.pobrany && STATUS_SERW == statusy_serwera.do_instalacji;
            }
        }
        [Association("RALSAVEL_UPDATE_DOINSTALACJIReferencesRALSAVEL_ZESTAWY")]
        public XPCollection<RALSAVEL_ZESTAWY_GOTOWOSC> RALSAVEL_ZESTAWY_GOTOWOSCs
        {
            get { return GetCollection<RALSAVEL_ZESTAWY_GOTOWOSC>("RALSAVEL_ZESTAWY_GOTOWOSCs"); }
        }

        [Association("RALSAVEL_UPDATE_INSTALACJEReferencesRALSAVEL_ZESTAWY")]
        public XPCollection<RALSAVEL_UPDATE_INSTALACJE> RALSAVEL_UPDATE_INSTALACJEs
        {
            get { return GetCollection<RALSAVEL_UPDATE_INSTALACJE>("RALSAVEL_UPDATE_INSTALACJEs"); }
        }

        [Association("RALSAVEL_UPDATE_PLIKIReferencesRALSAVEL_ZESTAWY")]
        public XPCollection<RALSAVEL_UPDATE_PLIKI> RALSAVEL_UPDATE_PLIKIs
        {
            get { return GetCollection<RALSAVEL_UPDATE_PLIKI>("RALSAVEL_UPDATE_PLIKIs"); }
        }

        [Association("RALSAVEL_ZESTAWY_PLIKIReferencesRALSAVEL_ZESTAWY")]
        public XPCollection<RALSAVEL_ZESTAWY_PLIKI> RALSAVEL_ZESTAWY_PLIKIs
        {
            get { return GetCollection<RALSAVEL_ZESTAWY_PLIKI>("RALSAVEL_ZESTAWY_PLIKIs"); }
        }

        /// <summary>
        /// Works like data_instalacji, but for a given installation name instead of the local
        /// machine name, still compared case-insensitively. With TYLKOSQL set, it returns the first
        /// row's date whatever the name is.
        /// </summary>
        public DateTime data_instalacji_w_sieci(string _instalacja)
        {
            if (RALSAVEL_UPDATE_INSTALACJEs.ToList().Find(i => i.INSTALACJA.ToUpper() == _instalacja.ToUpper() || TYLKOSQL) != null)
                return RALSAVEL_UPDATE_INSTALACJEs.ToList().Find(i => i.INSTALACJA.ToUpper() == _instalacja.ToUpper() || TYLKOSQL).DATA_INSTALACJI;
            return DateTime.MinValue;
        }
    }
}

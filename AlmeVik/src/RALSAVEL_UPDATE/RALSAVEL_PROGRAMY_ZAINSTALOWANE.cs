/*
 * Holds one installed copy of a program, linked to its RALSAVEL_PROGRAMY row through PRG_KOD, and
 * turns that link plus the program's sets into status text for display. AKTUALIZACJE_OPIS runs a
 * chain of checks where the first match wins: a newer catalogue version, then pending sets, then
 * the stored message, then sets still waiting for download, and finally an "installed" text. The
 * set checks all go through zwroc_zestawy. With przeladuj true, that method rewrites the sorting
 * and criteria of the program's shared RALSAVEL_ZESTAWYs collection and reloads it, so every later
 * reader of that collection in the same session sees only this copy's version. The caller must set
 * sa_licencje_standard before reading AKTUALIZACJE_OPIS, because it is not stored and defaults to
 * false.
 */
namespace AlmeVik.RALSAVEL_UPDATE
{
    using System;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Linq;

    public class RALSAVEL_PROGRAMY_ZAINSTALOWANE : XPLiteObject
    {
        int fID;
        string fINSTALACJA;
        RALSAVEL_PROGRAMY fPRG_KOD;
        string fWERSJA;
        string fSYSTEM_OP;
        string fKOMUNIKAT;
        string fPROCES;
        string fKATALOG;
        bool fAKTYWNY;
        akcja_instalacji fINSTALUJ;
        bool fNIE_POKAZUJ_INFO_WERSJA;
        Guid fGUID_INSTALACJI;
        DateTime fOST_POWIAD_LIC;
        DateTime fOST_SPR_LIC;
        public RALSAVEL_PROGRAMY_ZAINSTALOWANE(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        /// <summary>
        /// Key(true) lets XPO generate the identity value on insert.
        /// </summary>
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }
        public string INSTALACJA
        {
            get { return fINSTALACJA; }
            set { SetPropertyValue<string>("INSTALACJA", ref fINSTALACJA, value); }
        }
        /// <summary>
        /// Shares its association name with RALSAVEL_PROGRAMY's collection, so setting this
        /// reference also places the object in that program's RALSAVEL_PROGRAMY_ZAINSTALOWANEs.
        /// </summary>
        [Association("RALSAVEL_PROGRAMY_ZAINSTALOWANEReferencesRALSAVEL_PROGRAMY")]
        public RALSAVEL_PROGRAMY PRG_KOD
        {
            get { return fPRG_KOD; }
            set { SetPropertyValue<RALSAVEL_PROGRAMY>("PRG_KOD", ref fPRG_KOD, value); }
        }
        [Size(50)]
        public string WERSJA
        {
            get { return fWERSJA; }
            set { SetPropertyValue<string>("WERSJA", ref fWERSJA, value); }
        }
        [Size(255)]
        public string SYSTEM_OP
        {
            get { return fSYSTEM_OP; }
            set { SetPropertyValue<string>("SYSTEM_OP", ref fSYSTEM_OP, value); }
        }
        public string KOMUNIKAT
        {
            get { return fKOMUNIKAT; }
            set { SetPropertyValue<string>("KOMUNIKAT", ref fKOMUNIKAT, value); }
        }
        public string PROCES
        {
            get { return fPROCES; }
            set { SetPropertyValue<string>("PROCES", ref fPROCES, value); }
        }
        public string KATALOG
        {
            get { return fKATALOG; }
            set { SetPropertyValue<string>("KATALOG", ref fKATALOG, value); }
        }
       
        public bool AKTYWNY
        {
            get { return fAKTYWNY; }
            set { SetPropertyValue<bool>("AKTYWNY", ref fAKTYWNY, value); }
        }     
        /// <summary>
        /// XPO stores the enum as its integer value, 0–4 per akcja_instalacji.
        /// </summary>
        public akcja_instalacji INSTALUJ
        {
            get { return fINSTALUJ; }
            set { SetPropertyValue<akcja_instalacji>("INSTALUJ", ref fINSTALUJ, value); }
        }
        public bool NIE_POKAZUJ_INFO_WERSJA
        {
            get { return fNIE_POKAZUJ_INFO_WERSJA; }
            set { SetPropertyValue<bool>("NIE_POKAZUJ_INFO_WERSJA", ref fNIE_POKAZUJ_INFO_WERSJA, value); }
        }
        public Guid GUID_INSTALACJI
        {
            get { return fGUID_INSTALACJI; }
            set { SetPropertyValue<Guid>("GUID_INSTALACJI", ref fGUID_INSTALACJI, value); }
        }
        /// <summary>
        /// The numbers are explicit because they are the stored values; renumbering a member would
        /// change how existing rows read.
        /// </summary>
        public enum akcja_instalacji
        {
            nieinstaluj = 0,
            instaluj = 1,
            instalujbezzamkniecia = 2,
            wymuszona_instalacja = 3,
            instaluj_bazowa = 4
        }
        public enum rodzaje_instalacji
        {
            reczna = 0,
            automatyczna = 1,
            automatyczna_bazowa = 2,
            wymuszona_bazowa = 3,
            wymuszona = 4,
            reczna_wymuszona = 5,
            zaleznosc = 6,
            instalacja = 7
        }
        /// <summary>
        /// Non-nullable, so an unset date reads as DateTime.MinValue.
        /// </summary>
        public DateTime OST_POWIAD_LIC
        {
            get { return fOST_POWIAD_LIC; }
            set { SetPropertyValue<DateTime>("OST_POWIAD_LIC", ref fOST_POWIAD_LIC, value); }
        }
        public DateTime OST_SPR_LIC
        {
            get { return fOST_SPR_LIC; }
            set { SetPropertyValue<DateTime>("OST_SPR_LIC", ref fOST_SPR_LIC, value); }
        }
        /// <summary>
        /// Reading this property hits the database several times, because the two helper calls and
        /// the explicit Reload below each reload the sets. Any exception, including a null PRG_KOD
        /// or an unparsable version, falls back to the plain installed text.
        /// </summary>
        public string AKTUALIZACJE_OPIS
        {
            get
            {
                try
                {
                    // Versions compare part by part, e.g. "2.10.1" is newer than "2.9.15".
                    // A null or non-numeric version throws and falls to the catch.
                    if (new Version(PRG_KOD.WERSJA_AKT) > new Version(WERSJA) && !NIE_POKAZUJ_INFO_WERSJA)
                    {
                        // The first three characters are taken with dots removed; for example,
                        // installed "2.9.15" becomes "2.9" then 29, and catalogue "2.10.1" becomes
                        // "2.1" then 21, so they differ. With "3.1.0" against "3.1.4", both give
                        // 31, so the plain text is returned.
                        int wersja_akt_int = System.Convert.ToInt32(WERSJA.Substring(0, 3).Replace(".", ""));
                        int wersja_nast_int = System.Convert.ToInt32(PRG_KOD.WERSJA_AKT.Substring(0, 3).Replace(".", ""));

                        // The paid text appears only when that prefix differs, the program code is
                        // not one of 9, 10 or 12, and the caller has set sa_licencje_standard to
                        // true.
                        if (wersja_akt_int != wersja_nast_int && PRG_KOD.PRG_KOD != 9 && PRG_KOD.PRG_KOD != 10 && PRG_KOD.PRG_KOD != 12 && sa_licencje_standard == true)
                            return "Dostępna jest PŁATNA wersja " + PRG_KOD.WERSJA_AKT;

                        return "Dostępna jest wersja " + PRG_KOD.WERSJA_AKT;
                    }

                    // Computed before czy_sa_aktualizacje and kept, because it is needed both
                    // inside the next branch and after it.
                    bool czy_do_pobrania = sprawdz_czy_do_pobrania(true);

                    if (czy_sa_aktualizacje(true))
                    {
                        if (czy_do_pobrania)
                            return "Aktualizacje oczekują na pobranie z serwera RALSAVEL";

                        RALSAVEL_SLOWNIK_POWIADOMIEN slownik = null;

                        // Reload discards the loaded contents and Load refetches them. The
                        // collection still carries the WERSJA criteria and LP sorting set by
                        // zwroc_zestawy above, so only this version's sets come back.
                        PRG_KOD.RALSAVEL_ZESTAWYs.Reload();

                        PRG_KOD.RALSAVEL_ZESTAWYs.Load();

                        // Among sets that are downloaded, not installed and marked for
                        // installation, this keeps the notification with the highest WAGA. A tie
                        // keeps the earlier one because the comparison is strict; for example,
                        // weights 2, 5, 5 pick the first 5.
                        PRG_KOD.RALSAVEL_ZESTAWYs.ToList().FindAll(z => z.ID_SLOWNIK_POWIADOMIEN != null && z.STATUS == RALSAVEL_ZESTAWY.statusy.pobrany &&
                            z.zainstalowany == false && z.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji).ForEach(z =>
                            {
                                if (slownik == null)
                                    slownik = z.ID_SLOWNIK_POWIADOMIEN;
                                else
                                    if (slownik.WAGA < z.ID_SLOWNIK_POWIADOMIEN.WAGA)
                                    slownik = z.ID_SLOWNIK_POWIADOMIEN;
                            });

                        if (slownik != null)
                            return slownik.OPIS;

                        // The bracketed suffix is added only when version notices are switched
                        // off.
                        return "Dostępne są nowe aktualizacje " + (NIE_POKAZUJ_INFO_WERSJA ? "(powiadomienia o nowej wersji zostały wyłączone)" : "");
                    }

                    // The stored message is shown only when no pending sets were found.
                    if (!string.IsNullOrEmpty(KOMUNIKAT))
                        return KOMUNIKAT;

                    if (czy_do_pobrania)
                        return "Aktualizacje oczekują na pobranie z serwera RALSAVEL";


                    return "Aktualizacje są zainstalowane " + (NIE_POKAZUJ_INFO_WERSJA ? "(powiadomienia o nowej wersji zostały wyłączone)" : "");
                }
                catch
                {
                    return "Aktualizacje są zainstalowane";
                }
            }
        }

        /// <summary>
        /// Returns false exactly when the first branch of AKTUALIZACJE_OPIS would fire. It has no
        /// catch, so a null or unparsable version reaches the caller as an exception.
        /// </summary>
        public bool WERSJA_AKTYWNOSC
        {
            get
            {
                if (new Version(PRG_KOD.WERSJA_AKT) > new Version(WERSJA) && !NIE_POKAZUJ_INFO_WERSJA)
                    return false;

                return true;
            }
        }

        public string WERSJA_OPIS
        {
            get
            {
                return WERSJA;
            }
        }

        /// <summary>
        /// NonPersistent: kept only in memory and never written to the table.
        /// </summary>
        [NonPersistent]
        public bool USUN { get; set; }
        /// <summary>
        /// Calls zwroc_zestawy with a reload on every read, so it always hits the database.
        /// </summary>
        public List<RALSAVEL_ZESTAWY> zestawy
        {
            get { return zwroc_zestawy(true).FindAll(en => en.WERSJA == this.WERSJA && en.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji); }
        }

        /// <summary>
        /// With przeladuj false, this only filters whatever the shared collection already holds.
        /// Any failure yields an empty list, so callers read an error as "no sets".
        /// </summary>
        public List<RALSAVEL_ZESTAWY> zwroc_zestawy(bool przeladuj)
        {
            try
            {
                if (przeladuj)
                {
                    SortingCollection srt = new SortingCollection();
                    srt.Add(new SortProperty("LP", DevExpress.Xpo.DB.SortingDirection.Ascending));
                    PRG_KOD.RALSAVEL_ZESTAWYs.Sorting = srt;
                    // The criteria stays on the collection after this call, so any later Reload of
                    // RALSAVEL_ZESTAWYs, anywhere in the session, loads only this version.
                    PRG_KOD.RALSAVEL_ZESTAWYs.Criteria =
                       CriteriaOperator.Parse("WERSJA = ?", WERSJA ?? string.Empty);

                    PRG_KOD.RALSAVEL_ZESTAWYs.Reload();
                    PRG_KOD.RALSAVEL_ZESTAWYs.Load();
                }

                // The in-memory filter repeats the version test and adds the server status
                // do_instalacji, so sets with any other server status are never returned.
                return PRG_KOD.RALSAVEL_ZESTAWYs.ToList().FindAll(en => en.WERSJA == this.WERSJA && en.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji);
            }
            catch
            {
                return new List<RALSAVEL_ZESTAWY>();
            }
        }

        /// <summary>
        /// True if some returned set is not yet downloaded and has no RALSAVEL_UPDATE_INSTALACJEs
        /// entry whose INSTALACJA matches this copy's, compared after ToUpper. A null INSTALACJA
        /// throws and yields false.
        /// </summary>
        public bool sprawdz_czy_do_pobrania(bool przeladuj)
        {
            try
            {
                return zwroc_zestawy(przeladuj).Find(z => z.STATUS != RALSAVEL_ZESTAWY.statusy.pobrany && z.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji
                    && z.RALSAVEL_UPDATE_INSTALACJEs.ToList().Find(i => i.INSTALACJA.ToUpper() == this.INSTALACJA.ToUpper()) == null) != null;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// True when any returned set is not installed, has at least one entry in pliki_v and has
        /// czy_gotowy true; an exception yields false.
        /// </summary>
        public bool czy_sa_aktualizacje(bool przeladuj)
        {
            try
            {
                return zwroc_zestawy(przeladuj).Find(z => z.zainstalowany == false && z.pliki_v.Count > 0 && z.czy_gotowy == true) != null;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Not stored; the caller sets it before reading AKTUALIZACJE_OPIS. Left at false, the
        /// paid-version text is never chosen.
        /// </summary>
        [NonPersistent]
        public bool sa_licencje_standard { get; set; }
        /// <summary>
        /// Not stored; set by the caller when the updates are to be accepted rather than installed
        /// (the app's shortcut captions).
        /// </summary>
        [NonPersistent]
        public bool akceptacja_aktualizacji { get; set; }
    }

}

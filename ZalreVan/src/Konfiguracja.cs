/*
 * Keeps one shared configuration record in the static property rekord and reads and writes it
 * through an XPO session. pobierz must run first: it loads the last record whose HOST is empty, or
 * creates one with defaults, fixes out-of-range values and saves. zapisz stamps the save time, may
 * recompute the next install time from the frequency type and commits the session transaction.
 * zwroc_katalog_zapisu uses rekord to pick a writable folder, trying the network path and falling
 * back to the temp folder. The two list classes hold option rows, each with its own list of
 * allowed values.
 */
using PELSANIA.RALSAVEL.RD.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ZalreVan
{
    public static class Konfiguracja
    {
        public static AlmeVik.RALSAVEL_UPDATE.RALSAVEL_KONFIGURACJA rekord { get; set; }

        /// <summary>
        /// Returns a "WAPRO" subfolder of the network path when the write test passes, otherwise of
        /// the user's temp folder, and creates the folder if it is missing. Each call repeats the
        /// network test, so the result can change between calls.
        /// </summary>
        public static string zwroc_katalog_zapisu()
        {
            var katalog = "";
            if (!sprawdz_dostep_do_sciezki_sieciowej())
            {
                katalog = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "WAPRO");
            }
            else
            {
                katalog = System.IO.Path.Combine(rekord.KATALOG_SIEC, "WAPRO");
            }
           
            if (!System.IO.Directory.Exists(katalog))
            {
                System.IO.Directory.CreateDirectory(katalog);
            }
            return katalog;
        }

        /// <summary>
        /// Tests the network path by creating it, writing a file with a fresh GUID name and
        /// deleting the file again. A failure at any step is logged and gives false, and the caller
        /// then uses the local folder. rekord must already be set by pobierz.
        /// </summary>
        public static bool sprawdz_dostep_do_sciezki_sieciowej()
        {
            try
            {
                if (string.IsNullOrEmpty(rekord.KATALOG_SIEC))
                {
                    return false;
                }
                var nazwaPliku = Guid.NewGuid();

                System.IO.Directory.CreateDirectory(rekord.KATALOG_SIEC);
                string[] linie = { "Sprawdź katalog" };
                System.IO.File.WriteAllLines(System.IO.Path.Combine(rekord.KATALOG_SIEC, nazwaPliku.ToString()), linie);
                System.IO.File.Delete(System.IO.Path.Combine(rekord.KATALOG_SIEC, nazwaPliku.ToString()));
                return true;
            }
            catch (Exception e)
            {
                AlmeVik.LogZdarzen.dodaj_log("Błąd podczas próby dostępu do ścieżki " + rekord.KATALOG_SIEC + ". Użyty zostanie katalog lokalny." + Environment.NewLine + e.Message.ToString()
                    , true);
                return false;
            }
        }
        
        /// <summary>
        /// Must run before any other member reads rekord. When ws is true, it next calls the
        /// web-service configuration fetch with false.
        /// </summary>
        public static void pobierz(bool ws)
        {

            DevExpress.Xpo.XPCollection<AlmeVik.RALSAVEL_UPDATE.RALSAVEL_KONFIGURACJA> konf = new DevExpress.Xpo.XPCollection<AlmeVik.RALSAVEL_UPDATE.RALSAVEL_KONFIGURACJA>(AlmeVik.Polaczenie.uwork);
            // Keeps only records with a null or empty HOST.
            konf.CriteriaString ="isnull(HOST,'') = ''";
            konf.Reload();
            konf.Load();

            if (konf.Count > 0) {
                // If several records match, the last one in collection order is used. The Reload
                // on the next line refreshes it from the database.
                rekord = konf.ToList().Last();
                rekord.Reload();
                // A value of 0 or above 999 becomes 7. It is saved here only when telemetry is
                // already set. Otherwise the block below saves it together with the telemetry
                // defaults, so the record is saved only once.
                if (rekord.ILOSC_POWIAD_LIC == 0 || rekord.ILOSC_POWIAD_LIC > 999)
                {
                    rekord.ILOSC_POWIAD_LIC = 7;
                    if (rekord.TELEMETRIA_CZESTOTLIWOSC > 0)
                    {
                        rekord.Save();
                        zapisz();
                    }
                }
                if (rekord.TELEMETRIA_CZESTOTLIWOSC == 0)
                {
                    rekord.TELEMETRIA_CZESTOTLIWOSC = 24;
                    rekord.TELEMETRIA_WIELKOSC_PAKIETOW = 100;
                    rekord.Save();
                    zapisz();
                }

            }
            else {
                // No matching record exists, so a default one is created. The install date set
                // below is replaced by zapisz, which runs after Save: with type GODZINY and
                // frequency 14, the next install lands about 14 hours from now.
                rekord = new AlmeVik.RALSAVEL_UPDATE.RALSAVEL_KONFIGURACJA(AlmeVik.Polaczenie.uwork);

                rekord.DATA_ZAPISU = DateTime.Now;
                rekord.OGOLNA = false;
                rekord.DOMYSLNA = true;
                rekord.KTO_ZAPISAL = System.Environment.UserName;
                rekord.KATALOG_ZAPISU = ""; 
                rekord.KATALOG_ZAPISU_SKOPIOWANYCH = "";
                rekord.KATALOG_ZAPISU_DOMYSLNY = @"C:\PELSANIA\WAPROUpdate";
                rekord.CZESTOTLIWOSC_TYP = "GODZINY";
                rekord.CZESTOTLIWOSC = 14;
                rekord.CZESTOTLIWOSC_SYNCHR_WEWN = 1;
                rekord.CZESTOTLIWOSC_SYNCHR_KONF = 24;
                rekord.DATA_INSTALACJI_NEXT = new DateTime(2018, 1, 1);
                rekord.DATA_INSTALACJI_PREV = new DateTime(2018, 1, 1);
                rekord.DATA_OST_SYNCHRONIZACJI = new DateTime(2018, 1, 1);
                rekord.UPRAWNIENIA_INSTALL = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_KONFIGURACJA.uprawnienia.Wszystkie;
                rekord.WYLACZ_BLADY = false;
                rekord.URUCHOM_START = true;
                rekord.AUTO_INSTALACJA = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_KONFIGURACJA.autoinstalacja.zaplanowana;
                rekord.LOGOWANIE_SQL = false;
                rekord.KOM_WSKAZANY = false;
                rekord.WSKAZANY_NAZWA = "";
                rekord.ODRACZANIE = true;
                rekord.WYLACZ_AUTO_POWIADOMIENIA = false;
                rekord.TELEMETRIA_CZESTOTLIWOSC = 24;
                rekord.TELEMETRIA_WIELKOSC_PAKIETOW = 100;
                rekord.ILOSC_POWIAD_LIC = 7;
                rekord.Save();
                zapisz();
            }
            if (ws)
            {
              PobieranieDanych.pobierz_konfiguracje_ws(false);
            }
        }

        /// <summary>
        /// With webservice true and a next install date already set, the stored schedule is kept.
        /// Otherwise it is recomputed from CZESTOTLIWOSC_TYP, and any unmatched type leaves it
        /// unchanged. On failure the transaction is rolled back, the error goes to the event log
        /// and the exception is rethrown to the caller.
        /// </summary>
        public static void zapisz(bool webservice=false)
        {
            try
            {
                rekord.DATA_ZAPISU = DateTime.Now;
                if (!webservice || rekord.DATA_INSTALACJI_NEXT == DateTime.MinValue)
                {
                    Random rnd = new Random();

                    if (rekord.CZESTOTLIWOSC_TYP == "DNI")
                    {
                        if (rekord.CZESTOTLIWOSC != 1)
                        {
                            rekord.CZESTOTLIWOSC = 1;
                        }
                        // Daily mode keeps only the hour and minute of the previous next date.
                        // Example: previous 03:30 and now 10:00 gives today 03:30, which has
                        // passed, so the next lines move it to tomorrow 03:30.
                        rekord.DATA_INSTALACJI_NEXT = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, rekord.DATA_INSTALACJI_NEXT.Hour, rekord.DATA_INSTALACJI_NEXT.Minute, 0);
                        if (rekord.DATA_INSTALACJI_NEXT <= DateTime.Now)
                        {
                            rekord.DATA_INSTALACJI_NEXT = rekord.DATA_INSTALACJI_NEXT.AddDays(1);
                        }
                    }

                    if (rekord.CZESTOTLIWOSC_TYP == "GODZINY")
                    {
                        // Adds a random offset of -1200 to 1199 seconds. With CZESTOTLIWOSC 14,
                        // the next install falls between about 13h40m and 14h20m from now.
                        rekord.DATA_INSTALACJI_NEXT = DateTime.Now.AddHours(rekord.CZESTOTLIWOSC).AddSeconds(rnd.Next(-1200, 1200));
                    }

                    if (rekord.CZESTOTLIWOSC_TYP == "NIGDY" || rekord.CZESTOTLIWOSC_TYP == "RECZNIE")
                    {
                        rekord.DATA_INSTALACJI_NEXT = DateTime.Now;
                    }

                }
                // Any permission level other than Wszystkie switches automatic installation off,
                // whatever the stored value was.
                if (rekord.UPRAWNIENIA_INSTALL != AlmeVik.RALSAVEL_UPDATE.RALSAVEL_KONFIGURACJA.uprawnienia.Wszystkie)
                {
                    rekord.AUTO_INSTALACJA = AlmeVik.RALSAVEL_UPDATE.RALSAVEL_KONFIGURACJA.autoinstalacja.wylaczona;
                }

                rekord.Session.CommitTransaction();
            }
            catch (Exception e)
            {

                rekord.Session.RollbackTransaction();
                HandleException.SaveToEventLog("Wystąpił błąd podczas zapisu konfiguracji XML!\r\n" + e.Message, System.Diagnostics.EventLogEntryType.Error);
                throw;
            }

        }

    }


    /// <summary>
    /// A described group of configuration rows. The constructor ensures lista_pozycji is never null
    /// on a new instance.
    /// </summary>
    public class KonfiguracjaLista
    {
        public string opis { get; set; }
        public List<KonfiguracjaLista_pozycja> lista_pozycji { get; set; }

        public KonfiguracjaLista()
        {
            lista_pozycji = new List<KonfiguracjaLista_pozycja>();
        }

    }

    /// <summary>
    /// One configuration row. The constructor starts wartosc and wartosc_parametru as empty strings
    /// and every flag as false, while opis and typ stay null.
    /// </summary>
    public class KonfiguracjaLista_pozycja
    {
        private List<string> lista_wartosci;
        public string opis { get; set; }
        public string wartosc { get; set; }
        public string typ { get; set; }
        public string wartosc_parametru { get; set; }
        public bool opcja_button { get; set; }
        public bool blokuj { get; set; }
        public bool haslo { get; set; }
        public bool aktywne { get; set; }

        public KonfiguracjaLista_pozycja()
        {
            wartosc = "";
            wartosc_parametru = "";
            lista_wartosci = new List<string>();
            opcja_button = false;
            blokuj = false;
            haslo = false;
            aktywne = false;
        }

        public void dodaj_wartosc(string _wartosc)
        {
            lista_wartosci.Add(_wartosc);
        }
        /// <summary>
        /// Returns the internal list itself, so callers that change it also change this row's
        /// values.
        /// </summary>
        public List<string> zwroc_liste_wartosci()
        {
            return lista_wartosci;
        }
    }
}

/*
 * Synchronises the local update tables with the vendor's update service and file servers, all
 * through the shared unit of work Polaczenie.uwork. pobierz_konfiguracje_ws refreshes the program
 * catalog, the file-server list and the general configuration. pobierz_aktualizacje_ws reports
 * installed versions and stores the offered sets and their files. pobierz_aktualizacje_ftp
 * downloads and verifies those sets. Order matters: sets are kept only for programs already in the
 * catalog, and downloads use the stored server list. Each public method loads Konfiguracja.rekord
 * when it is missing, and on failure rolls back and logs instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using AlmeVik;
using AlmeVik.RALSAVEL_UPDATE;
using DevExpress.Xpo;
using ICSharpCode.SharpZipLib.Zip;
using ZalreVan.WebSeviceRalsavel;

namespace ZalreVan
{
    /// <summary>
    /// Pobieranie danych z serwera aktualizacji producenta: konfiguracji, katalogu programów i listy serwerów
    /// plików, zestawów aktualizacji (usługa ActiveServiceSoap, odpowiedzi XML, atrybuty nazwane jak kolumny
    /// tabel) oraz plików zestawów z serwerów plików.
    /// </summary>
    public static class PobieranieDanych
    {
        /// <summary>
        /// Nazwa punktu końcowego usługi w pliku .config programu.
        /// </summary>
        private const string punkt_koncowy = "ActiveServiceSoap";

        /// <summary>
        /// Hasło paczek pack&lt;ZESTAW_NR&gt;.wapro, to samo co przy instalacji.
        /// </summary>
        private const string haslo_paczki = "ZIP_PASSWORD_PLACEHOLDER";

        /// <summary>
        /// Pobiera konfigurację (ogólny rekord RALSAVEL_KONFIGURACJA), katalog programów (RALSAVEL_PROGRAMY) i
        /// serwery plików (RALSAVEL_SERWERY). Bez wymuszenia tylko wtedy, gdy od DATA_OST_SYNCHRONIZACJI minęło
        /// CZESTOTLIWOSC_SYNCHR_KONF godzin. Błąd trafia do dziennika.
        /// </summary>
        /// <param name="wymus">Pobranie bez względu na czas ostatniej synchronizacji.</param>
        public static void pobierz_konfiguracje_ws(bool wymus)
        {
            try
            {
                // Loaded lazily because the interval check below reads its fields.
                if (Konfiguracja.rekord == null)
                    Konfiguracja.pobierz(false);
                RALSAVEL_KONFIGURACJA konf = Konfiguracja.rekord;
                // Example: with the last sync at 08:00 and a frequency of 24 hours, every call is
                // skipped until 08:00 the next day unless wymus is set.
                if (!wymus && konf.DATA_OST_SYNCHRONIZACJI.AddHours(konf.CZESTOTLIWOSC_SYNCHR_KONF) > DateTime.Now)
                    return;

                string konfiguracja, programy, serwery;
                // One client serves all three calls and is closed in finally even when a call
                // throws.
                ActiveServiceSoapClient klient = new ActiveServiceSoapClient(punkt_koncowy);
                try
                {
                    konfiguracja = klient.PobierzKonfiguracje();
                    programy = klient.PobierzProgramy();
                    serwery = klient.PobierzSerwery();
                }
                finally
                {
                    zamknij(klient);
                }

                XPCollection<RALSAVEL_PROGRAMY> katalog = new XPCollection<RALSAVEL_PROGRAMY>(Polaczenie.uwork);
                // Reload discards rows already cached in the unit of work, so Load reads the
                // current table.
                katalog.Reload();
                katalog.Load();
                foreach (XElement p in XElement.Parse(programy).Elements("Program"))
                {
                    // PRG_KOD is parsed as a byte. A non-number or a value outside 0–255 throws
                    // and rolls back the whole sync.
                    byte kod = byte.Parse((string)p.Attribute("PRG_KOD"), CultureInfo.InvariantCulture);
                    // A catalog row is matched by code, and an unknown code creates a new row, so
                    // this loop never removes programs.
                    RALSAVEL_PROGRAMY prg = katalog.ToList().Find(en => en.PRG_KOD == kod);
                    if (prg == null)
                    {
                        prg = new RALSAVEL_PROGRAMY(Polaczenie.uwork);
                        prg.PRG_KOD = kod;
                    }
                    // Odroczenie ustawia administrator sieci, nie serwer.
                    ustaw(prg, p, "PRG_KOD", "ODROCZENIE");
                    prg.Save();
                }

                // Lista serwerów plików jest zastępowana w całości, o ile serwer podał choć jeden.
                List<XElement> lista = XElement.Parse(serwery).Elements("Serwer").ToList();
                if (lista.Count > 0)
                {
                    XPCollection<RALSAVEL_SERWERY> stare = new XPCollection<RALSAVEL_SERWERY>(Polaczenie.uwork);
                    stare.Reload();
                    stare.Load();
                    // The old rows are deleted in the same unit of work that adds the new ones. A
                    // later failure therefore rolls both back, and the previous list survives.
                    Polaczenie.uwork.Delete(stare.ToList());
                    lista.ForEach(s =>
                    {
                        RALSAVEL_SERWERY serwer = new RALSAVEL_SERWERY(Polaczenie.uwork);
                        ustaw(serwer, s);
                        serwer.Save();
                    });
                }

                // Every attribute except HOST is copied onto the general record. The sync date is
                // stamped only after all the steps above succeeded.
                ustaw(konf, XElement.Parse(konfiguracja), "HOST");
                konf.DATA_OST_SYNCHRONIZACJI = DateTime.Now;
                konf.Save();
                // Zapis z usługi zachowuje otrzymaną datę następnej instalacji; zatwierdza całą transakcję.
                Konfiguracja.zapisz(true);
            }
            catch (Exception e)
            {
                // Discards every pending change of this run: catalog rows, the server swap and the
                // configuration.
                Polaczenie.uwork.RollbackTransaction();
                LogZdarzen.dodaj_log("Pobieranie konfiguracji z serwera WAPRO - " + e.Message, true);
            }
        }

        /// <summary>
        /// Wysyła serwerowi (SprawdzAktualizacje) aktywne programy sieci z wersjami (RALSAVEL_PROGRAMY_ZAINSTALOWANE,
        /// AKTYWNY = 1) i zapisuje oferowane zestawy (RALSAVEL_ZESTAWY, nowe: STATUS do_pobrania, STATUS_SERW
        /// do_instalacji) z ich plikami (RALSAVEL_UPDATE_PLIKI); zmieniony plik wraca do pobrania. Po udanym
        /// sprawdzeniu ustawia DATA_INSTALACJI_PREV na teraz, a DATA_INSTALACJI_NEXT według CZESTOTLIWOSC_TYP.
        /// Błąd trafia do dziennika.
        /// </summary>
        public static void pobierz_aktualizacje_ws()
        {
            try
            {
                if (Konfiguracja.rekord == null)
                    Konfiguracja.pobierz(false);

                XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE> aktywne = new XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>(Polaczenie.uwork);
                aktywne.CriteriaString = "AKTYWNY = 1";
                aktywne.Reload();
                aktywne.Load();
                // Każdy program z wersją jeden raz, z całej sieci.
                XElement zapytanie = new XElement("Zapytanie", aktywne.ToList().FindAll(p => p.PRG_KOD != null && !String.IsNullOrEmpty(p.WERSJA))
                    .GroupBy(p => p.PRG_KOD.PRG_KOD + "|" + p.WERSJA)
                    .Select(g => new XElement("Program", new XAttribute("PRG_KOD", g.First().PRG_KOD.PRG_KOD), new XAttribute("WERSJA", g.First().WERSJA))));
                // Grouping example: two workstations with code 5 version 1.2 and one with code 5
                // version 1.3 give two Program elements. With no active program that has a
                // version, the service is not called and DATA_INSTALACJI_PREV stays unchanged.
                if (!zapytanie.HasElements)
                    return;

                string odpowiedz;
                ActiveServiceSoapClient klient = new ActiveServiceSoapClient(punkt_koncowy);
                try
                {
                    // The request is sent as a single unformatted line of XML.
                    odpowiedz = klient.SprawdzAktualizacje(zapytanie.ToString(SaveOptions.DisableFormatting));
                }
                finally
                {
                    zamknij(klient);
                }

                XPCollection<RALSAVEL_PROGRAMY> katalog = new XPCollection<RALSAVEL_PROGRAMY>(Polaczenie.uwork);
                katalog.Reload();
                katalog.Load();
                XPCollection<RALSAVEL_ZESTAWY> zestawy = new XPCollection<RALSAVEL_ZESTAWY>(Polaczenie.uwork);
                zestawy.Reload();
                zestawy.Load();
                // Each Zestaw element is one offered set, and its Plik children are the set's
                // files.
                foreach (XElement z in XElement.Parse(odpowiedz).Elements("Zestaw"))
                {
                    byte kod = byte.Parse((string)z.Attribute("PRG_KOD"), CultureInfo.InvariantCulture);
                    RALSAVEL_PROGRAMY prg = katalog.ToList().Find(en => en.PRG_KOD == kod);
                    // Sets for programs missing from the local catalog are dropped, so a program
                    // must be in the catalog before its sets are stored.
                    if (prg == null)
                        continue;
                    // ZESTAW_NR must be a valid Guid; otherwise the constructor throws and the
                    // whole response is rolled back.
                    Guid nr = new Guid((string)z.Attribute("ZESTAW_NR"));
                    RALSAVEL_ZESTAWY zestaw = zestawy.ToList().Find(en => en.ZESTAW_NR == nr);
                    if (zestaw == null)
                    {
                        zestaw = new RALSAVEL_ZESTAWY(Polaczenie.uwork);
                        zestaw.ZESTAW_NR = nr;
                        // Only a newly seen set gets these starting values. For a known set the
                        // local STATUS is kept.
                        zestaw.STATUS = RALSAVEL_ZESTAWY.statusy.do_pobrania;
                        zestaw.STATUS_SERW = RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji;
                        zestaw.DATA_DODANIA = DateTime.Now;
                    }
                    // The program is set here as a reference to the catalog row, because ustaw
                    // does not set references.
                    zestaw.PRG_KOD = prg;
                    // Stan pobrania i instalacji w sieci jest lokalny.
                    ustaw(zestaw, z, "ZESTAW_NR", "PRG_KOD", "HOST", "STATUS", "ILOSC_PLIKOW", "ILOSC_ZAINSTALOWANYCH", "DATA_POBRANIA", "DATA_ROZPOCZECIA", "POBIERANY_PRZEZ");
                    List<XElement> pliki = z.Elements("Plik").ToList();
                    // The file count comes from the Plik elements actually sent, not from an
                    // attribute.
                    zestaw.ILOSC_PLIKOW = pliki.Count;
                    foreach (XElement p in pliki)
                    {
                        Guid plik_nr = new Guid((string)p.Attribute("PLIK_NR"));
                        // Files are matched by PLIK_NR within this set, and unknown ones are added
                        // to its collection.
                        RALSAVEL_UPDATE_PLIKI plik = zestaw.RALSAVEL_UPDATE_PLIKIs.ToList().Find(en => en.PLIK_NR == plik_nr);
                        if (plik == null)
                        {
                            plik = new RALSAVEL_UPDATE_PLIKI(Polaczenie.uwork);
                            plik.PLIK_NR = plik_nr;
                            zestaw.RALSAVEL_UPDATE_PLIKIs.Add(plik);
                        }
                        // The stored checksum and size are kept to detect whether the server
                        // changed the file.
                        string suma = plik.SUMA_KONTROLNA;
                        int rozmiar = plik.ROZMIAR;
                        ustaw(plik, p, "PLIK_NR", "ID_ZEST", "STATUS", "PLIK");
                        // Example: a file stored as 1000 bytes and now reported as 1200 goes back
                        // to do_pobrania and loses its content. The set also goes back to
                        // do_pobrania unless it is already zainstalowany.
                        if (plik.SUMA_KONTROLNA != suma || plik.ROZMIAR != rozmiar)
                        {
                            plik.STATUS = RALSAVEL_UPDATE_PLIKI.statusy.do_pobrania;
                            plik.PLIK = null;
                            if (zestaw.STATUS != RALSAVEL_ZESTAWY.statusy.zainstalowany)
                                zestaw.STATUS = RALSAVEL_ZESTAWY.statusy.do_pobrania;
                        }
                        plik.Save();
                    }
                    zestaw.Save();
                }
                // Sets are committed before the check date is stamped, so a failure in
                // Konfiguracja.zapisz does not lose them.
                Polaczenie.uwork.CommitTransaction();

                // Stamped only after a successful check. The early return and the catch leave it
                // unchanged.
                Konfiguracja.rekord.DATA_INSTALACJI_PREV = DateTime.Now;
                Konfiguracja.zapisz();
            }
            catch (Exception e)
            {
                Polaczenie.uwork.RollbackTransaction();
                LogZdarzen.dodaj_log("Pobieranie listy aktualizacji z serwera WAPRO - " + e.Message, true);
            }
        }

        /// <summary>
        /// Pobiera z serwerów plików (RALSAVEL_SERWERY, adres http://SERWER/SCIEZKA/&lt;ZESTAW_NR&gt;/&lt;nazwa&gt;) zestawy
        /// do instalacji, które nie są pobrane (do_pobrania, uszkodzony), do katalogu
        /// Konfiguracja.zwroc_katalog_zapisu()\&lt;ZESTAW_NR&gt;. Zestaw od wersji 8.5 to paczka pack&lt;ZESTAW_NR&gt;.wapro,
        /// zapisywana też w RALSAVEL_ZESTAWY_PLIKI; starszy to pliki SERWER_NAZWA_PLIKU, zapisywane też w PLIK
        /// wierszy RALSAVEL_UPDATE_PLIKI. Pliki (z paczki po rozpakowaniu) sprawdza RALSAVEL_VIEW_PLIKI.sprawdz
        /// (rozmiar, wersja, MD5) i ustawia stany pobrany, uszkodzony, do_pobrania. Błędy trafiają do dziennika.
        /// </summary>
        public static void pobierz_aktualizacje_ftp()
        {
            try
            {
                if (Konfiguracja.rekord == null)
                    Konfiguracja.pobierz(false);

                // The server list is read once and shared by every set in this run.
                XPCollection<RALSAVEL_SERWERY> serwery = new XPCollection<RALSAVEL_SERWERY>(Polaczenie.uwork);
                serwery.Reload();
                serwery.Load();
                XPCollection<RALSAVEL_ZESTAWY> zestawy = new XPCollection<RALSAVEL_ZESTAWY>(Polaczenie.uwork);
                zestawy.Reload();
                zestawy.Load();
                // Only sets still marked for installation whose download is missing or damaged are
                // fetched; sets in any other state are skipped.
                zestawy.ToList().FindAll(z => z.STATUS_SERW == RALSAVEL_ZESTAWY.statusy_serwera.do_instalacji
                    && (z.STATUS == RALSAVEL_ZESTAWY.statusy.do_pobrania || z.STATUS == RALSAVEL_ZESTAWY.statusy.uszkodzony)).ForEach(z =>
                {
                    // Each set is handled on its own. pobierz_zestaw commits its own work, so a
                    // failure rolls back and logs only that set, and the loop moves on.
                    try
                    {
                        pobierz_zestaw(z, serwery.ToList());
                    }
                    catch (Exception e)
                    {
                        Polaczenie.uwork.RollbackTransaction();
                        LogZdarzen.dodaj_log("Pobieranie zestawu " + z.LP + ". " + z.OPIS + " - " + e.Message, true);
                    }
                });
            }
            catch (Exception e)
            {
                // Reached for errors outside a single set, such as loading the servers or the
                // sets.
                Polaczenie.uwork.RollbackTransaction();
                LogZdarzen.dodaj_log("Pobieranie aktualizacji z serwera WAPRO - " + e.Message, true);
            }
        }

        /// <summary>
        /// Pobiera i sprawdza jeden zestaw, zapisuje jego stan.
        /// </summary>
        private static void pobierz_zestaw(RALSAVEL_ZESTAWY zestaw, List<RALSAVEL_SERWERY> serwery)
        {
            // Files go to a folder named after ZESTAW_NR under the save folder. CreateDirectory
            // does nothing when the folder already exists.
            string katalog = Path.Combine(Konfiguracja.zwroc_katalog_zapisu(), zestaw.ZESTAW_NR.ToString());
            Directory.CreateDirectory(katalog);
            // The view rows listing the set's files are taken once. They drive the checks and, in
            // the older format, the download list.
            List<RALSAVEL_VIEW_PLIKI> pliki = zestaw.pliki_v.ToList();
            // The set starts as pobrany. A failed download, a damaged package or the file checks,
            // which receive the set, can change this, and the code below branches on the result.
            zestaw.STATUS = RALSAVEL_ZESTAWY.statusy.pobrany;

            // Ten sam warunek co przy instalacji (Instalacja.instaluj).
            if (Convert.ToInt32(zestaw.WERSJA.Substring(0, 3).Replace(".", "")) >= 85)
            {
                // Reached when the first three characters of WERSJA without dots give at least 85.
                // For example, 8.5.2 gives 8.5 and then 85, which takes this branch, while 8.4.0
                // gives 84 and takes the per-file branch.
                string paczka = Path.Combine(katalog, "pack" + zestaw.ZESTAW_NR.ToString() + ".wapro");
                byte[] dane = pobierz_plik(serwery, zestaw, Path.GetFileName(paczka));
                // No server gave the package, so the set returns to do_pobrania and the filter in
                // pobierz_aktualizacje_ftp picks it up again next run.
                if (dane == null)
                    zestaw.STATUS = RALSAVEL_ZESTAWY.statusy.do_pobrania;
                else
                {
                    File.WriteAllBytes(paczka, dane);
                    // Extraction goes to a new temporary folder that is removed in finally, so
                    // only the package stays in the set's folder.
                    string rozpakowane = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                    try
                    {
                        new FastZip { Password = haslo_paczki }.ExtractZip(paczka, rozpakowane, null);
                        // Each listed file is checked against its extracted copy.
                        pliki.ForEach(p => p.sprawdz(rozpakowane, zestaw, false, false));
                    }
                    catch (Exception e)
                    {
                        // Any exception from extraction or from the checks marks the whole set as
                        // damaged.
                        zestaw.STATUS = RALSAVEL_ZESTAWY.statusy.uszkodzony;
                        LogZdarzen.dodaj_log("Uszkodzona paczka zestawu " + zestaw.ZESTAW_NR.ToString() + " - " + e.Message, true);
                    }
                    finally
                    {
                        if (Directory.Exists(rozpakowane))
                            Directory.Delete(rozpakowane, true);
                    }

                    // The package content is stored only while the set is still pobrany. Earlier
                    // package rows of the set are deleted first, so one remains.
                    if (zestaw.STATUS == RALSAVEL_ZESTAWY.statusy.pobrany)
                    {
                        // Reload reads the current rows before they are deleted.
                        zestaw.RALSAVEL_ZESTAWY_PLIKIs.Reload();
                        Polaczenie.uwork.Delete(zestaw.RALSAVEL_ZESTAWY_PLIKIs.ToList());
                        RALSAVEL_ZESTAWY_PLIKI zp = new RALSAVEL_ZESTAWY_PLIKI(Polaczenie.uwork);
                        zp.ID_ZEST = zestaw;
                        zp.PLIK = dane;
                        zp.Save();
                    }
                }
            }
            else
            {
                pliki.ForEach(p =>
                {
                    // When the download fails nothing is written, so the check below sees whatever
                    // copy is already in the folder.
                    byte[] dane = pobierz_plik(serwery, zestaw, p.SERWER_NAZWA_PLIKU);
                    if (dane != null)
                        File.WriteAllBytes(Path.Combine(katalog, p.SERWER_NAZWA_PLIKU), dane);
                    // Brak pliku daje do_pobrania.
                    p.sprawdz(katalog, zestaw, false, false);
                });
                // States found by the view checks are copied to table rows matched by ID. Rows
                // without a view entry are left unchanged, and only pobrany files get their bytes
                // stored in PLIK.
                zestaw.RALSAVEL_UPDATE_PLIKIs.Reload();
                zestaw.RALSAVEL_UPDATE_PLIKIs.ToList().ForEach(p =>
                {
                    RALSAVEL_VIEW_PLIKI v = pliki.Find(en => en.ID == p.ID);
                    if (v == null)
                        return;
                    p.STATUS = v.STATUS;
                    if (v.STATUS == RALSAVEL_UPDATE_PLIKI.statusy.pobrany)
                        p.PLIK = File.ReadAllBytes(Path.Combine(katalog, p.SERWER_NAZWA_PLIKU));
                });
            }

            // DATA_POBRANIA is set only for a fully downloaded set. A damaged set is logged, and a
            // do_pobrania set just waits for the next run.
            if (zestaw.STATUS == RALSAVEL_ZESTAWY.statusy.pobrany)
                zestaw.DATA_POBRANIA = DateTime.Now;
            else if (zestaw.STATUS == RALSAVEL_ZESTAWY.statusy.uszkodzony)
                LogZdarzen.dodaj_log("Zestaw " + zestaw.LP + ". " + zestaw.OPIS + " - pobrane pliki są uszkodzone", true);
            zestaw.Save();
            // Each set commits its own changes, which is what lets the caller roll back one set
            // without touching the others.
            Polaczenie.uwork.CommitTransaction();
        }

        /// <summary>
        /// Pobiera plik zestawu z pierwszego serwera plików, który go poda; null (i wpis w dzienniku), gdy żaden.
        /// Adres serwera bez schematu to http://.
        /// </summary>
        private static byte[] pobierz_plik(List<RALSAVEL_SERWERY> serwery, RALSAVEL_ZESTAWY zestaw, string nazwa)
        {
            // This message is logged only when no server has a SERWER value; otherwise the last
            // server's error replaces it.
            string blad = "brak serwerów plików";
            foreach (RALSAVEL_SERWERY s in serwery.FindAll(en => !String.IsNullOrEmpty(en.SERWER)))
            {
                string adres = (s.SERWER.Contains("://") ? s.SERWER : "http://" + s.SERWER).TrimEnd('/');
                if (!String.IsNullOrEmpty(s.SCIEZKA))
                    adres += "/" + s.SCIEZKA.Trim('/');
                try
                {
                    // The first server that returns data wins, and a failure moves on to the next
                    // one. The file name is escaped so that spaces and similar characters survive
                    // in the address.
                    using (WebClient wc = new WebClient())
                        return wc.DownloadData(adres + "/" + zestaw.ZESTAW_NR.ToString() + "/" + Uri.EscapeDataString(nazwa));
                }
                catch (Exception e)
                {
                    blad = e.Message;
                }
            }
            // Reached only when every server failed or none has a SERWER value.
            LogZdarzen.dodaj_log("Pobieranie pliku " + nazwa + " - " + blad, true);
            return null;
        }

        /// <summary>
        /// Przepisuje atrybuty elementu do właściwości obiektu o tych samych nazwach (tekst, liczby, bool, Guid,
        /// daty w formacie XML, wyliczenia nazwą lub liczbą). Pomija ID, podane nazwy, odwołania do innych obiektów
        /// i właściwości bez zapisu.
        /// </summary>
        private static void ustaw(object obiekt, XElement element, params string[] pomin)
        {
            // Example: PRG_KOD="5" on a byte property becomes 5. An attribute with no property of
            // exactly that name is ignored.
            foreach (XAttribute a in element.Attributes())
            {
                PropertyInfo w = obiekt.GetType().GetProperty(a.Name.LocalName);
                // ID, the names in pomin, read-only properties and non-persistent ones are never
                // overwritten.
                if (w == null || !w.CanWrite || w.Name == "ID" || pomin.Contains(w.Name) || w.IsDefined(typeof(NonPersistentAttribute), true))
                    continue;
                Type t = w.PropertyType;
                string s = a.Value;
                object wartosc;
                // bool is true only for 1 or true in any letter case. An empty Guid or date gives
                // Guid.Empty or DateTime.MinValue. Dates are read as XML dates in local time.
                // Enums accept a name in any case or a number. Other primitives parse with the
                // invariant culture, so 2.5 needs a dot. Any other type, references included, is
                // skipped.
                if (t == typeof(string))
                    wartosc = s;
                else if (t == typeof(bool))
                    wartosc = s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
                else if (t == typeof(Guid))
                    wartosc = String.IsNullOrEmpty(s) ? Guid.Empty : new Guid(s);
                else if (t == typeof(DateTime))
                    wartosc = String.IsNullOrEmpty(s) ? DateTime.MinValue : XmlConvert.ToDateTime(s, XmlDateTimeSerializationMode.Local);
                else if (t.IsEnum)
                    wartosc = Enum.Parse(t, s, true);
                else if (t.IsPrimitive)
                    wartosc = Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
                else
                    continue;
                // A value that fails to parse throws before reaching here and stops the copy,
                // leaving earlier attributes set; the caller then rolls back.
                w.SetValue(obiekt, wartosc, null);
            }
        }

        /// <summary>
        /// Zamyka klienta usługi; klient w stanie błędu jest przerywany.
        /// </summary>
        internal static void zamknij(ActiveServiceSoapClient klient)
        {
            try
            {
                // A faulted channel cannot be closed normally, so it is aborted instead.
                if (klient.State == System.ServiceModel.CommunicationState.Faulted)
                    klient.Abort();
                else
                    klient.Close();
            }
            catch
            {
                // Close can fail itself, for example on a timeout, and Abort then releases the
                // channel without waiting.
                klient.Abort();
            }
        }
    }
}

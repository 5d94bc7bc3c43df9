/*
 * Renews licenses that are near expiry or just past it. przedluzLicencje walks the static Licencje
 * list and matches each entry to an installed-program row. For each entry that is due a check, it
 * asks a SOAP web service for new license parameters, calls a native activation function and then
 * re-reads the license from the database. The service is queried at most once per call, with every
 * entry, and that reply is reused for the later entries. Each handled entry stamps its row's
 * last-check time and commits it; entries found extended are dropped from ListaLicencji.Licencje
 * and named in the returned text.
 */
using PELSANIA.RALSAVEL;
using PELSANIA.RALSAVEL.Administrator;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;
using AlmeVik;
using AlmeVik.RALSAVEL_UPDATE;

namespace ZalreVan
{
    public static class ListaLicencjiPrzedluz
    {
        static ListaLicencjiPrzedluz()
        {
            Licencje = new List<Licencja>();
        }

        /// <summary>
        /// baza names the entry's database, and bazaprgkod picks the product code used when the
        /// license is re-read after activation; codeId is used for any other bazaprgkod value.
        /// </summary>
        public class Licencja
        {
            public int prgkod { get; set; }
            public ProductCodeId codeId { get; set; }
            public string nazwa { get; set; }
            public string baza { get; set; }
            public int bazaprgkod { get; set; }
            public string wersja { get; set; }
            public string numer { get; set; }
            public WaproAdmin.LicenseVariant wariant { get; set; }
            public Boolean wariant365 { get; set; }
            public WaproAdmin.LicenseType? typ { get; set; }
            public DateTime data_waznosci { get; set; }
            public WaproAdmin.LicenseState stan { get; set; }
            public int liczba_stanowisk { get; set; }
            public int pakiet { get; set; }
            /// <summary>
            /// For a variant whose enum name is X, this gives "X 365" when wariant365 is true and
            /// just "X" when it is false.
            /// </summary>
            public string wariant_opis { get { return wariant + (wariant365 ? " 365" : ""); } }
        }

        public static List<Licencja> Licencje { get; private set; }

        /// <summary>
        /// Strings go in as StringBuilder buffers. A nonzero return signals failure, and the two
        /// imports below turn that failure into message text.
        /// </summary>
        [DllImport("waproadmin.dll", EntryPoint = "WaproAktywacjaX")]
        private static extern int WaproAktywacjaX(StringBuilder Server, StringBuilder DataBase, int IDProduktu, StringBuilder cNrlic);

        [DllImport("waproadmin.dll", EntryPoint = "GetWaproAdminError")]
        private static extern int GetWaproAdminError();

        [DllImport("waproadmin.dll", EntryPoint = "GetWaproAdminErrMsg")]
        private static extern void GetWaproAdminErrMsg(int Error, StringBuilder Msg);

        /// <summary>
        /// Used for each item serialized into the request and each item read back from the reply;
        /// one XmlSerializer handles both directions, so the reply must use this same layout.
        /// </summary>
        public class LicencjaWS
        {
            public int prg_kod { get; set; }
            public string numer_licencji { get; set; }
            public DateTime data_waznosci { get; set; }
            public string wariant { get; set; }
            public string pakiet { get; set; }
            public int liczba_stanowisk { get; set; }
        }

        /// <summary>
        /// Returns a newline-separated list of renewed licenses, or an empty string when none were
        /// renewed. It also returns an empty string when any exception escapes the loop, which
        /// stops processing of the remaining entries.
        /// </summary>
        public static string przedluzLicencje(XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE> _prg)
        {
            try
            {
                List<LicencjaWS> licencjeWS = new List<LicencjaWS>();
                List<LicencjaWS> licencjeWSOut = new List<LicencjaWS>();

                string lista = "";
                int licz = 0;
                // Inside this lambda, return only ends the current entry and moves on to the next
                // one, like continue.
                Licencje.ForEach(en => {

                    // Entries with no matching installed-program row are skipped entirely, and
                    // their check time is left as it is.
                    RALSAVEL_PROGRAMY_ZAINSTALOWANE d = _prg.ToList().Find(p => p.PRG_KOD.PRG_KOD == en.prgkod);
                    if (d != null)
                    {
                        // Skips licenses valid more than 90 days ahead: on 1 March the limit is 30
                        // May, so an expiry of 5 June is skipped while 20 May goes on.
                        if (DateTime.Now.AddDays(90).Date < en.data_waznosci)
                            return;
                        // Licenses that expired more than two years ago are also left alone.
                        if (!(en.data_waznosci < DateTime.Now.AddYears(-2)))
                        {
                            // Recheck interval counted from the last check. It is 24 hours
                            // normally and 6 hours once expiry plus 10 days reaches today. A
                            // license that expired 3 days ago is retried every 6 hours; one that
                            // expired 15 days ago waits 24.
                            DateTime dt = d.OST_SPR_LIC.AddHours(24);
                            if (en.data_waznosci.AddDays(10).Date >= DateTime.Now.Date)
                                dt = d.OST_SPR_LIC.AddHours(6);
            
                            if (dt <= DateTime.Now)
                            {
                                #region pobieranie nowych ważności

                                // The request is built from every entry in Licencje, not only this
                                // one, and is sent only for the first entry that reaches this
                                // point; later entries search the same reply.
                                if (licencjeWS.Count == 0)
                                {
                                    Licencje.ForEach(enl => {
                                        LicencjaWS lic = new LicencjaWS();
                                        lic.prg_kod = enl.prgkod;
                                        lic.numer_licencji = enl.numer;
                                        lic.data_waznosci = enl.data_waznosci;
                                        lic.wariant = enl.wariant.ToString();
                                        lic.pakiet = enl.pakiet.ToString();
                                        lic.liczba_stanowisk = enl.liczba_stanowisk;
                                        licencjeWS.Add(lic);
                                    });

                                    StringWriter sw = new StringWriter();
                                    XmlSerializer xs = new XmlSerializer(typeof(List<LicencjaWS>));
                                    xs.Serialize(sw, licencjeWS);
                                    string s = sw.ToString();
                                    // Drops the XML declaration so that the service receives only
                                    // the serialized list element.
                                    int i = s.IndexOf("?>");
                                    if (i > -1)
                                    {
                                        s = s.Substring(i + 2).Trim();
                                    }

                                    // The client is built from the endpoint configuration named
                                    // ActiveServiceSoap.
                                    WebSeviceRalsavel.ActiveServiceSoapClient aps = new WebSeviceRalsavel.ActiveServiceSoapClient("ActiveServiceSoap");
                                    string result = "";
                                    try
                                    {
                                        result = aps.PobierzParametryLicencji(s);
                                    }
                                    catch (Exception w)
                                    {
                                        // A failed call still stamps the check time, so the next
                                        // attempt waits a full interval, and then rethrows; the
                                        // outer catch logs it and the whole call returns an empty
                                        // string.
                                        d.OST_SPR_LIC = DateTime.Now;
                                        d.Save();
                                        d.Session.CommitTransaction();
                                        throw new Exception("Pobieranie listy serwerów " + w.Message);
                                    }

                                    using (TextReader reader = new StringReader(result))
                                    {
                                        licencjeWSOut = (List<LicencjaWS>)xs.Deserialize(reader);
                                    }
                                }

                                // An empty reply skips this entry. The request is not sent again,
                                // so every later due entry in the same call also ends here.
                                if (licencjeWSOut.Count == 0)
                                {
                                    d.OST_SPR_LIC = DateTime.Now;
                                    d.Save();
                                    d.Session.CommitTransaction();
                                    LogZdarzen.dodaj_log("Automatyczne przedłużanie licecnji: nie pobrano żadnych nowych licencji", false);
                                    return;
                                }

                                // Matched by program code and license number, with the number
                                // compared case-insensitively through ToUpper.
                                LicencjaWS nowa = licencjeWSOut.Find(lt => lt.prg_kod == en.prgkod && lt.numer_licencji.ToUpper() == en.numer.ToUpper());
                                if (nowa == null)
                                {
                                    d.OST_SPR_LIC = DateTime.Now;
                                    d.Save();
                                    d.Session.CommitTransaction();
                                    LogZdarzen.dodaj_log("Automatyczne przedłużanie licecnji: nie znaleziono zmiany parametrów licencji " + en.numer, false);
                                    return;
                                }

                                // Only a strictly later expiry counts as a renewal worth
                                // activating.
                                if (nowa.data_waznosci <= en.data_waznosci)
                                {
                                    d.OST_SPR_LIC = DateTime.Now;
                                    d.Save();
                                    d.Session.CommitTransaction();
                                    LogZdarzen.dodaj_log("Automatyczne przedłużanie licecnji: nie znaleziono zmiany daty licencji " + en.numer, false);
                                    return;
                                }

                                #endregion

                                // Buffers of 2048 characters for the native call, holding the
                                // server from the shared connection settings, the entry's database
                                // and its license number.
                                StringBuilder sbb = new StringBuilder(2048);
                                sbb.Append(Polaczenie.serwerWU);
                                Int32 iErr = 0;
                                StringBuilder dbb = new StringBuilder(2048);
                                dbb.Append(en.baza);
                                StringBuilder nbb = new StringBuilder(2048);
                                nbb.Append(en.numer);
                                try
                                {
                                    LogZdarzen.dodaj_log("Automatyczne przedłużanie licecnji zostało uruchomione WaproAktywacjaX(" + sbb.ToString() + "," + dbb.ToString() + "," + en.prgkod + "," + (nbb == null ? null : nbb.ToString()) + ")", false);
                                    iErr = WaproAktywacjaX(sbb, dbb, en.prgkod, nbb);
                                }
                                catch (Exception err)
                                {
                                    d.OST_SPR_LIC = DateTime.Now;
                                    d.Save();
                                    d.Session.CommitTransaction();
                                    LogZdarzen.dodaj_log("Błąd podczas automatycznego przedłużania licencji (WaproAktywacjaX). " + err.Message, true);
                                    return;
                                }

                                string msg = "";
                                // Uses the library's own last-error code when it is nonzero,
                                // otherwise the returned code, to fetch message text; only a
                                // non-empty message stops the entry below.
                                if (iErr != 0)
                                {
                                    int errr = GetWaproAdminError();
                                    if (errr != 0)
                                    {
                                        StringBuilder Msgg = new StringBuilder(2048);
                                        GetWaproAdminErrMsg(errr, Msgg); 
                                        msg = Msgg.ToString();
                                    }
                                    else
                                    {
                                        StringBuilder Msgg = new StringBuilder(2048);
                                        GetWaproAdminErrMsg(iErr, Msgg);
                                        msg = Msgg.ToString();
                                    }
                                }

                                if (!string.IsNullOrEmpty(msg))
                                {
                                    d.OST_SPR_LIC = DateTime.Now;
                                    d.Save();
                                    d.Session.CommitTransaction();
                                    LogZdarzen.dodaj_log("Biblioteka waproadmin.dll zwróciła błąd: " + msg, true);
                                    return;
                                }

                                LogZdarzen.dodaj_log("Automatyczne przedłużanie licecnji: " + en.numer + " nie zwróciło błędu", false);


                                // Re-reads the license stored in the database after activation.
                                // bazaprgkod values 16 or 160 and 17 or 170 map to fixed product
                                // codes; any other value uses the entry's codeId.
                                WaproAdmin.License l = new WaproAdmin.License();
                                try
                                {
                                    if (en.bazaprgkod == 16 || en.bazaprgkod == 160)
                                    {
                                        WaproAdmin.GetWaproDBaseLicInfo(Polaczenie.serwerWU, en.baza, false, ProductCodeId.SubiektGT, out l);
                                    }
                                    else if (en.bazaprgkod == 17 || en.bazaprgkod == 170)
                                    {
                                        WaproAdmin.GetWaproDBaseLicInfo(Polaczenie.serwerWU, en.baza, false, ProductCodeId.SubiektSax, out l);
                                    }
                                    else
                                    {
                                        WaproAdmin.GetWaproDBaseLicInfo(Polaczenie.serwerWU, en.baza, false, en.codeId, out l);
                                    }
                                }
                                catch (Exception w)
                                {
                                    d.OST_SPR_LIC = DateTime.Now;
                                    d.Save();
                                    d.Session.CommitTransaction();
                                    LogZdarzen.dodaj_log("Błąd podczas odczytu licencji. " + Polaczenie.serwerWU + "; " + en.baza + "; " + en.nazwa + "; " + w.Message, true);
                                    return;
                                }

                                if (l == null)
                                {
                                    d.OST_SPR_LIC = DateTime.Now;
                                    d.Save();
                                    d.Session.CommitTransaction();
                                    LogZdarzen.dodaj_log("Błąd podczas odczytu licencji. " + Polaczenie.serwerWU + "; " + en.baza + "; " + en.nazwa + "; Pusta licencja! ", true);
                                    return;
                                }

                                // Stop.Value throws when the license has no end date, and that
                                // exception reaches the outer catch and ends the whole call.
                                DateTime stop = l.Stop.Value.Date;
                                string ver = l.Version;
                                // Takes version digits from the first three characters with dots
                                // removed, so "5.1.2" gives "5.1" and then 51; a shorter or
                                // non-numeric string throws into the outer catch.
                                int? v1 = int.Parse(en.wersja.Substring(0, 3).Replace(".", ""));
                                int? v2 = int.Parse(ver.Substring(0, 3).Replace(".", ""));

                                // Only an end date later than the entry's old expiry counts as
                                // renewed. The returned text lists at most four names and then
                                // adds a single trailing note, so six renewals give four names
                                // plus the note.
                                if (en.data_waznosci.Date < stop)
                                {
                                    if (licz < 4)
                                    {
                                        lista = lista + Environment.NewLine + en.nazwa + ": " + en.numer;
                                    }
                                    else
                                        if (licz == 4)
                                    {
                                        lista = lista + Environment.NewLine + Environment.NewLine + "Oraz kilku innych...";
                                    }

                                    licz++;

                                    // Removal from the shared ListaLicencji list matches the
                                    // license number exactly, case included.
                                    ListaLicencji.Licencja l2 = ListaLicencji.Licencje.Find(lll => lll.prgkod == en.prgkod && lll.numer == en.numer);
                                    if (l2 != null)
                                        ListaLicencji.Licencje.Remove(l2);
                                }

                                // Normal completion also stamps and commits the check time,
                                // whether or not the license was extended.
                                d.OST_SPR_LIC = DateTime.Now;
                                d.Save();
                                d.Session.CommitTransaction();

                            }
                        }
                    }
                });
                return lista;
            }
            catch (Exception e)
            {
                LogZdarzen.dodaj_log("Błąd podczas automatycznego przedłużania licencji. " + e.Message, true);
                return "";
            }
        }

        /// <summary>
        /// Empties the list in place and keeps the instance, so existing references to Licencje
        /// stay valid.
        /// </summary>
        public static void wyczysc()
        {
            Licencje.Clear();
        }
    }
}

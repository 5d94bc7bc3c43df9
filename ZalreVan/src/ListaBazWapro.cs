/*
 * Builds the static list bazy from the database registry table on the master connection, merges
 * rows with the same name and mapped code, and drops databases that fail their connection check.
 * przeladuj clears the two shared license lists and reloads bazy, so it has to run before
 * licencja_aktywna. Until then bazy is null, the lookup throws, and licencja_aktywna logs the
 * error and returns false. licencja_aktywna reads the license of each database that matches a
 * program's code and version. Along the way it adds entries to ListaLicencjiPrzedluz and
 * ListaLicencji and sets the static standard-license flags.
 */
using PELSANIA.RALSAVEL.Administrator;
using PELSANIA.RALSAVEL.RD.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using AlmeVik;
using PELSANIA.RALSAVEL;
using System.Data.SqlClient;
using System.Data;

namespace ZalreVan
{
    public static class ListaBazWapro
    {
        public static List<BazyWapro> bazy { get; set; }

        public static bool sa_licencje_standard { get; private set; }
        public static List<int> standardoweLicencje { get; private set; }

        static ListaBazWapro()
        {
            
        }

        /// <summary>
        /// Replaces bazy with a new list first. If anything below throws, the error is rethrown
        /// with a prefix and bazy keeps whatever was added before the failure.
        /// </summary>
        private static void zaladujBazy()
        {
            bazy = new List<BazyWapro>();
            try
            {

                BazyWapro baza;
                var PolaczenieLokalneSQL = Polaczenie.polacz_master();
                if (PolaczenieLokalneSQL == null)
                {
                    throw new Exception("Błąd podczas ładowania baz danych!");
                }
                if (PolaczenieLokalneSQL.State.ToString() != "Open")
                {
                    PolaczenieLokalneSQL.Open();
                }

                // Rows with PRGKOD 120 are excluded in the query.
                SqlCommand SqlTablice = new SqlCommand("select distinct PRGKOD, DBNAZWA  from WAPRODBREG with (nolock) where PRGKOD <> 120", PolaczenieLokalneSQL);
                SqlTablice.CommandType = CommandType.Text;
                SqlDataReader SqlTablicereader = null;
                try
                {
                    SqlTablicereader = SqlTablice.ExecuteReader();
                    while (SqlTablicereader.Read())
                    {
                        baza = new BazyWapro(Convert.ToInt32(SqlTablicereader[0].ToString()), SqlTablicereader[1].ToString());
                        // The distinct in the query works on the raw code, while this check
                        // compares prg_kod_przemapowanie. Rows the query keeps apart can still
                        // merge here if BazyWapro gives them the same mapped code and database
                        // name.
                        if (bazy.FindIndex(en => en.baza == baza.baza && en.prg_kod_przemapowanie == baza.prg_kod_przemapowanie) == -1)
                        {
                            bazy.Add(baza);
                        }
                    }
                }
                finally
                {
                    if (SqlTablicereader != null)
                    {
                        SqlTablicereader.Close();
                    }
                    SqlTablice.Dispose();
                    PolaczenieLokalneSQL.Close();
                }
                SqlTablicereader = null;
                // Empties the connection pools after the connection is closed, before each
                // database is tested with its own connection below.
                SqlConnection.ClearPool(PolaczenieLokalneSQL);
                SqlConnection.ClearAllPools();

                // Databases whose sprawdz_polaczenie returns false are removed, so later license
                // checks only see databases that were reachable at load time.
                bazy.RemoveAll(en => en.sprawdz_polaczenie() == false);

            }
            catch (Exception e)
            {
                throw new Exception("Błąd podczas ładowania baz danych 1. " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Returns true at once for the two product ids exempt from validation. Otherwise it walks
        /// every matching database, and each database whose license is read replaces the result. In
        /// effect the last non-demo database decides the outcome, while unreachable or demo
        /// databases leave it unchanged. A failed license lookup logs the error and returns the
        /// current result at once, ending the loop. Any other per-database error is logged and the
        /// loop continues.
        /// </summary>
        private static bool obslugalicencji(AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE program, WAPROProductInstalled product)
        {
            try {

                if(standardoweLicencje == null)
                {
                    standardoweLicencje = new List<int>();
                }

                // The per-program standard flag is reset on each call. The static
                // sa_licencje_standard is only ever set to true in this class and is never
                // cleared.
                program.sa_licencje_standard = false;

                bool sa_licencje = false;

                //omijanie validacji licencji dla RD i dSimple
                if (product.Id == PELSANIA.RALSAVEL.ProductCodeId.dSimple || product.Id == PELSANIA.RALSAVEL.ProductCodeId.RD)
                {
                    sa_licencje = true;
                    return sa_licencje;
                }

                PELSANIA.RALSAVEL.Administrator.WaproAdmin.License lL;
                // Versions are compared as integers after the dots are removed. Example: "8.10.0"
                // on both sides gives 8100 and 8100, so they match. A version that is not numeric
                // after removing dots makes Int32.Parse throw, and the outer catch wraps that
                // error.
                foreach (BazyWapro baza in bazy.FindAll(en => en.prg_kod_przemapowanie == program.PRG_KOD.PRG_KOD && Int32.Parse(en.wersja.Replace(".",string.Empty)) == Int32.Parse(program.WERSJA.Replace(".", string.Empty))) )
                {
                    try
                    {
                        if (!baza.sprawdz_polaczenie())
                        {
                            continue;
                        }
                        lL = new PELSANIA.RALSAVEL.Administrator.WaproAdmin.License();
                        try
                        {
                            // Databases with codes 16 or 160, and 17 or 170, are queried with
                            // fixed product ids. Every other database is queried with the id of
                            // the product being checked.
                            if ((baza.prg_kod == 16 || baza.prg_kod == 160))
                            {
                                PELSANIA.RALSAVEL.Administrator.WaproAdmin.GetWaproDBaseLicInfo(Polaczenie.serwerWU, baza.baza, false, PELSANIA.RALSAVEL.ProductCodeId.Symfonia_FK, out  lL);
                            }
                            else if (baza.prg_kod == 17 || baza.prg_kod == 170)
                            {
                                PELSANIA.RALSAVEL.Administrator.WaproAdmin.GetWaproDBaseLicInfo(Polaczenie.serwerWU, baza.baza, false, PELSANIA.RALSAVEL.ProductCodeId.Symfonia_HRP, out  lL);
                            }
                            else
                            {
                                PELSANIA.RALSAVEL.Administrator.WaproAdmin.GetWaproDBaseLicInfo(Polaczenie.serwerWU, baza.baza, false, product.Id, out  lL);
                            }

                        }
                        catch (Exception e)
                        {
                            AlmeVik.LogZdarzen.dodaj_log("Błąd podczas odczytu licencji. Konieczny jest restart usługi. " + Polaczenie.serwerWU + "; " + baza.baza + "; " + product.ToString() +  "; " + e.Message.ToString(), true);
                            return sa_licencje;
                        }
                        // A null license throws here, and the per-database catch logs it and moves
                        // on to the next database.
                        if (lL == null)
                        {
                            throw new Exception("Licencja jest pusta!");
                        }
                        if (lL.IsDemo)
                        {
                            continue;
                        }
                        

                        switch (lL.State)
                        {
                            case PELSANIA.RALSAVEL.Administrator.WaproAdmin.LicenseState.Wstepna:
                                // The preliminary license counts as active only while its end time
                                // has not passed. It is added to the renewal list either way.
                                if(lL.Stop >= DateTime.Now)
                                {
                                    sa_licencje = true;
                                }
                                else {
                                    sa_licencje = false;
                                }

                                ListaLicencjiPrzedluz.Licencja licprzedluzWST = new ListaLicencjiPrzedluz.Licencja();
                                licprzedluzWST.prgkod = program.PRG_KOD.PRG_KOD;
                                licprzedluzWST.nazwa = program.PRG_KOD.NAZWA_GRID;
                                licprzedluzWST.codeId = product.Id;
                                licprzedluzWST.baza = baza.baza;
                                licprzedluzWST.bazaprgkod = baza.prg_kod;
                                licprzedluzWST.wersja = program.WERSJA_OPIS;
                                licprzedluzWST.numer = lL.Number;
                                licprzedluzWST.wariant = lL.Variant;
                                licprzedluzWST.liczba_stanowisk = lL.Computers;
                                licprzedluzWST.pakiet = lL.Resource;
                                licprzedluzWST.wariant365 = lL.IsVariant365;
                                licprzedluzWST.typ = lL.Type;
                                licprzedluzWST.data_waznosci = (DateTime)lL.Stop;
                                licprzedluzWST.stan = lL.State;
                                // The renewal list holds one entry per program code, license
                                // number and type. The first database that reports that
                                // combination wins.
                                if (ListaLicencjiPrzedluz.Licencje.Find(en=> en.prgkod == licprzedluzWST.prgkod && en.numer == licprzedluzWST.numer && en.typ == licprzedluzWST.typ) == null)
                                {
                                    ListaLicencjiPrzedluz.Licencje.Add(licprzedluzWST);
                                }

                                break;
                            case PELSANIA.RALSAVEL.Administrator.WaproAdmin.LicenseState.Pelna:
                               
                                sa_licencje = true;

                                ListaLicencji.Licencja lic = new ListaLicencji.Licencja();
                                lic.prgkod = program.PRG_KOD.PRG_KOD;
                                lic.nazwa = program.PRG_KOD.NAZWA_GRID;
                                lic.wersja = program.WERSJA_OPIS;
                                lic.numer = lL.Number;
                                lic.wariant = lL.Variant;
                                lic.wariant365 = lL.IsVariant365;
                                lic.typ = lL.Type;
                                lic.data_waznosci = lL.Stop;
                                lic.stan = lL.State;

                                DateTime dzisiaj = DateTime.Today;

                                // Only non-365 full licenses set the standard flags and add the
                                // program code to standardoweLicencje.
                                if(lL.IsVariant365 == false){
                                    program.sa_licencje_standard = true;
                                    sa_licencje_standard = true;
                                    standardoweLicencje.Add(program.PRG_KOD.PRG_KOD);
                                }
                                //powiadomienia - licencja wygasajaca w ciagu 30 dni
                                if (lic.data_waznosci != null && ((DateTime)lic.data_waznosci).Year >= dzisiaj.Year && Convert.ToInt32(((DateTime)lic.data_waznosci - dzisiaj).TotalDays) <= 30 && Convert.ToInt32(((DateTime)lic.data_waznosci - dzisiaj).TotalDays) >=0)
                                {
                                    lic.waznosc_opis = ((DateTime)lic.data_waznosci).ToShortDateString() + " (za " + Convert.ToInt32(((DateTime)lic.data_waznosci - dzisiaj).TotalDays).ToString() + " dni)";
                                    if (ListaLicencji.Licencje.Find(en => en.prgkod == lic.prgkod && en.numer == lic.numer && en.typ == lic.typ) == null)
                                    {
                                        ListaLicencji.Licencje.Add(lic);
                                    }
                                }
                                //powiadomienia

                                ListaLicencjiPrzedluz.Licencja licprzedluz = new ListaLicencjiPrzedluz.Licencja();
                                licprzedluz.prgkod = program.PRG_KOD.PRG_KOD;
                                licprzedluz.codeId = product.Id;
                                licprzedluz.nazwa = program.PRG_KOD.NAZWA_GRID;
                                licprzedluz.baza = baza.baza;
                                licprzedluz.bazaprgkod = baza.prg_kod;
                                licprzedluz.wersja = program.WERSJA_OPIS;
                                licprzedluz.numer = lL.Number;
                                licprzedluz.wariant = lL.Variant;
                                licprzedluz.liczba_stanowisk = lL.Computers;
                                licprzedluz.pakiet = lL.Resource;
                                licprzedluz.wariant365 = lL.IsVariant365;
                                licprzedluz.typ = lL.Type;
                                licprzedluz.data_waznosci = (DateTime)lL.Stop;
                                licprzedluz.stan = lL.State;
                                if (ListaLicencjiPrzedluz.Licencje.Find(en => en.prgkod == licprzedluz.prgkod && en.numer == licprzedluz.numer && en.typ == licprzedluz.typ) == null)
                                {
                                    ListaLicencjiPrzedluz.Licencje.Add(licprzedluz);
                                }
                                


                                break;
                            // A limited license always makes the result false.
                            case PELSANIA.RALSAVEL.Administrator.WaproAdmin.LicenseState.Ograniczona:
                                sa_licencje = false;

                                break;
                            // A weekend license is active only until its end time and adds nothing
                            // to either list.
                            case PELSANIA.RALSAVEL.Administrator.WaproAdmin.LicenseState.Wekendowa:
                                if (lL.Stop >= DateTime.Now)
                                {
                                    sa_licencje = true;
                                }
                                else {
                                    sa_licencje = false;
                                }
                               
                                break;
                            default:
                                // An unknown state is logged with the flag false and counts as
                                // inactive.
                                AlmeVik.LogZdarzen.dodaj_log("Sprawdzanie licencji " + program.PRG_KOD.NAZWA_WYWSWIETLANA + " - stan licencncji nieznany. " + Polaczenie.serwerWU + "; " + baza.baza + "; ", false);
                                sa_licencje = false;
                                break;

                        }
                        lL = null;
                    }
                    catch (Exception e)
                    {
                        AlmeVik.LogZdarzen.dodaj_log("Błąd podczas odczytu licencji. " + Polaczenie.serwerWU + "; " + baza.baza + "; " + e.Message.ToString(), true);
                    }
                }

                return sa_licencje;
            }
            catch (Exception e) {
                throw new Exception("Błąd odczytu informacji o licencjach zainstalowanych produktów. " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Forces a garbage collection and waits for finalizers before the lists are rebuilt. Both
        /// license lists are cleared before bazy is reloaded, so the next license pass starts from
        /// empty lists. An error from zaladujBazy reaches the caller.
        /// </summary>
        public static void przeladuj()
        {
            bazy = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            ListaLicencjiPrzedluz.wyczysc();
            ListaLicencji.wyczysc();
            zaladujBazy();
        }

        /// <summary>
        /// Runs the same check as obslugalicencji but never throws: any escaped error is logged and
        /// reported as no active license.
        /// </summary>
        public static bool licencja_aktywna(WAPROProductInstalled product, AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE program)
        {
            try
            {
                return obslugalicencji(program, product);
            }
            catch (Exception e) {
                AlmeVik.LogZdarzen.dodaj_log(e.Message, true);
                return false;
            }
        }

    }
}

/*
 * Holds one process-wide list of license records. The static constructor creates it empty, so
 * Licencje is never null. Callers add Licencja entries directly, and wyczysc empties the same list
 * instance.
 */
using PELSANIA.RALSAVEL;
using PELSANIA.RALSAVEL.Administrator;
using System;
using System.Collections.Generic;

namespace ZalreVan
{
    public static class ListaLicencji
    {
        static ListaLicencji()
        {
            Licencje = new List<Licencja>();
        }

        public class Licencja
        {
            public int prgkod { get; set; }
            public string nazwa { get; set; }
            public string wersja { get; set; }
            public string numer { get; set; }
            public WaproAdmin.LicenseVariant wariant { get; set; }
            public Boolean wariant365 { get; set; }
            public WaproAdmin.LicenseType? typ { get; set; }
            public DateTime? data_waznosci { get; set; }
            public WaproAdmin.LicenseState stan { get; set; }
            public string waznosc_opis { get; set; }
        }

        /// <summary>
        /// The renewal routine in ListaLicencjiPrzedluz removes an entry from this list once it
        /// finds that license extended.
        /// </summary>
        public static List<Licencja> Licencje { get; private set; }

        public static void wyczysc()
        {
            Licencje.Clear();
        }
    }
}

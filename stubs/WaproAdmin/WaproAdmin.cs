// Stand-in for the maker's licence reader PELSANIA.RALSAVEL.Administrator (an assembly over the
// native waproadmin.dll): it finds no licence. Every read gives a licence in state Ograniczona,
// which callers treat as no licence (ListaBazWapro.licencja_aktywna gives false).
using System;

namespace PELSANIA.RALSAVEL.Administrator
{
    /// <summary>
    /// Odczyt licencji programów zapisanych w ich bazach danych.
    /// </summary>
    public static class WaproAdmin
    {
        /// <summary>
        /// Stan licencji. Ograniczona jest pierwsza, więc jest też stanem nowej licencji.
        /// </summary>
        public enum LicenseState
        {
            Ograniczona,
            Wstepna,
            Pelna,
            Wekendowa
        }

        /// <summary>
        /// Wariant licencji; wartości nadaje biblioteka producenta, zaślepka żadnej nie zwraca.
        /// </summary>
        public enum LicenseVariant { }

        /// <summary>
        /// Typ licencji; wartości nadaje biblioteka producenta, zaślepka żadnej nie zwraca.
        /// </summary>
        public enum LicenseType { }

        /// <summary>
        /// Licencja odczytana z bazy danych programu.
        /// </summary>
        public class License
        {
            public LicenseState State { get; set; }
            public bool IsDemo { get; set; }
            public DateTime? Stop { get; set; }
            public string Number { get; set; }
            public string Version { get; set; }
            public LicenseVariant Variant { get; set; }
            public bool IsVariant365 { get; set; }
            public LicenseType? Type { get; set; }
            /// <summary>
            /// Liczba stanowisk.
            /// </summary>
            public int Computers { get; set; }
            /// <summary>
            /// Pakiet.
            /// </summary>
            public int Resource { get; set; }
        }

        /// <summary>
        /// Odczytuje licencję programu z bazy danych; zaślepka nie znajduje żadnej.
        /// </summary>
        /// <param name="server">Serwer SQL.</param>
        /// <param name="db">Baza danych programu.</param>
        /// <param name="logowanie_windows">Czy logowanie przez Windows.</param>
        /// <param name="produkt">Program, którego licencja jest czytana.</param>
        /// <param name="licencja">Licencja w stanie Ograniczona, bez numeru i daty ważności.</param>
        public static void GetWaproDBaseLicInfo(string server, string db, bool logowanie_windows, ProductCodeId produkt, out License licencja)
        {
            licencja = new License { State = LicenseState.Ograniczona, Number = "", Version = "" };
        }
    }
}

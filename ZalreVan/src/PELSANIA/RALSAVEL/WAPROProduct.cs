using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlmeVik;
using AlmeVik.RALSAVEL_UPDATE;
using DevExpress.Xpo;
using Microsoft.Win32;

namespace PELSANIA.RALSAVEL
{
    /// <summary>
    /// Programy producenta zainstalowane na tym komputerze, odczytane z wpisów odinstalowania w rejestrze.
    /// </summary>
    public static class WAPROProduct
    {
        /// <summary>
        /// Klucz HKLM z wpisami odinstalowania programów.
        /// </summary>
        private const string klucz_odinstaluj = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        /// <summary>
        /// Klucz HKLM producenta z wartością CommonPath.
        /// </summary>
        private const string klucz_producenta = @"SOFTWARE\PELSANIA";

        /// <summary>
        /// Ostatnio odczytana lista programów; null przed pierwszym odczytem.
        /// </summary>
        private static List<WAPROProductInstalled> zainstalowane;

        /// <summary>
        /// Wspólny katalog programów producenta: wartość CommonPath klucza HKLM\SOFTWARE\PELSANIA, a bez niej
        /// Common Files\PELSANIA; gdy system nie ma katalogu Common Files (Mono) - katalog nadrzędny katalogu programu.
        /// </summary>
        public static string CommonPath
        {
            get
            {
                string sciezka = widoki().Select(w => czytaj(w, klucz_producenta, k => k.GetValue("CommonPath") as string)).FirstOrDefault(s => !String.IsNullOrEmpty(s));
                if (!String.IsNullOrEmpty(sciezka))
                    return sciezka;
                string wspolne = Environment.GetFolderPath(Environment.Is64BitOperatingSystem ? Environment.SpecialFolder.CommonProgramFilesX86 : Environment.SpecialFolder.CommonProgramFiles);
                if (!String.IsNullOrEmpty(wspolne))
                    return Path.Combine(wspolne, "PELSANIA");
                return Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
            }
        }

        /// <summary>
        /// Zainstalowane programy producenta; przy pierwszym użyciu odczytywane z rejestru.
        /// </summary>
        public static IEnumerable<WAPROProductInstalled> Installed
        {
            get
            {
                if (zainstalowane == null)
                    RescanInstalled();
                return zainstalowane;
            }
        }

        /// <summary>
        /// Ponownie odczytuje z rejestru listę zainstalowanych programów. Wpis odinstalowania należy do programu,
        /// gdy nazwa klucza (także bez końcówki _is1) albo DisplayName jest równa, bez względu na wielkość liter,
        /// NAZWA_W_REJESTRZE lub NAZWA_W_REJ_ALTERNATYWNA wiersza RALSAVEL_PROGRAMY; kodem programu jest PRG_KOD.
        /// Bez połączenia z bazą porównywane są nazwy wartości ProductCodeId.
        /// </summary>
        public static void RescanInstalled()
        {
            List<KeyValuePair<string, ProductCodeId>> katalog = zaladuj_katalog();
            Dictionary<ProductCodeId, WAPROProductInstalled> wynik = new Dictionary<ProductCodeId, WAPROProductInstalled>();
            HashSet<string> widziane = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (RegistryView widok in widoki())
            {
                czytaj(widok, klucz_odinstaluj, odinstaluj =>
                {
                    foreach (string nazwa in odinstaluj.GetSubKeyNames())
                    {
                        using (RegistryKey k = odinstaluj.OpenSubKey(nazwa))
                        {
                            if (k == null)
                                continue;
                            InstanceOfInstalledProduct instancja = new InstanceOfInstalledProduct(k.GetValue("DisplayName") as string, k.GetValue("InstallLocation") as string, k.GetValue("DisplayVersion") as string);
                            // Both views of one registry (Mono, 32-bit Windows) give the same key twice.
                            if (!widziane.Add(nazwa + "|" + instancja.InstallLocation))
                                continue;
                            string[] nazwy = { nazwa, nazwa.EndsWith("_is1", StringComparison.OrdinalIgnoreCase) ? nazwa.Substring(0, nazwa.Length - 4) : nazwa, instancja.DisplayName };
                            KeyValuePair<string, ProductCodeId> pozycja = katalog.Find(p => nazwy.Any(n => String.Equals(n?.Trim(), p.Key, StringComparison.OrdinalIgnoreCase)));
                            if (pozycja.Key == null)
                                continue;
                            if (!wynik.ContainsKey(pozycja.Value))
                                wynik[pozycja.Value] = new WAPROProductInstalled(pozycja.Value);
                            wynik[pozycja.Value].dodaj(instancja);
                        }
                    }
                    return true;
                });
            }

            zainstalowane = wynik.Values.ToList();
        }

        /// <summary>
        /// Katalogi instalacji wszystkich instancji programu.
        /// </summary>
        /// <param name="id">Kod programu.</param>
        public static IEnumerable<string> GetPath(ProductCodeId id)
        {
            return Installed.Where(p => p.Id == id).SelectMany(p => p.Instances).Select(i => i.InstallLocation).Where(s => !String.IsNullOrEmpty(s)).ToList();
        }

        /// <summary>
        /// Nazwy w rejestrze z kodami programów: z RALSAVEL_PROGRAMY, a bez połączenia nazwy wartości ProductCodeId.
        /// </summary>
        private static List<KeyValuePair<string, ProductCodeId>> zaladuj_katalog()
        {
            List<KeyValuePair<string, ProductCodeId>> katalog = new List<KeyValuePair<string, ProductCodeId>>();
            try
            {
                XPCollection<RALSAVEL_PROGRAMY> programy = new XPCollection<RALSAVEL_PROGRAMY>(Polaczenie.uwork);
                programy.Load();
                foreach (RALSAVEL_PROGRAMY p in programy)
                    foreach (string n in new[] { p.NAZWA_W_REJESTRZE, p.NAZWA_W_REJ_ALTERNATYWNA })
                        if (!String.IsNullOrWhiteSpace(n))
                            katalog.Add(new KeyValuePair<string, ProductCodeId>(n.Trim(), (ProductCodeId)p.PRG_KOD));
                if (programy.Count > 0)
                    return katalog;
            }
            catch
            { }
            katalog.Clear();
            foreach (string n in Enum.GetNames(typeof(ProductCodeId)))
                katalog.Add(new KeyValuePair<string, ProductCodeId>(n, (ProductCodeId)Enum.Parse(typeof(ProductCodeId), n)));
            return katalog;
        }

        /// <summary>
        /// Widoki rejestru do przeszukania: w 64-bitowym systemie także gałąź programów 32-bitowych.
        /// </summary>
        private static RegistryView[] widoki()
        {
            return Environment.Is64BitOperatingSystem ? new[] { RegistryView.Registry64, RegistryView.Registry32 } : new[] { RegistryView.Default };
        }

        /// <summary>
        /// Otwiera klucz HKLM w podanym widoku i zwraca wynik funkcji; brak klucza lub błąd daje wartość domyślną.
        /// </summary>
        private static T czytaj<T>(RegistryView widok, string klucz, Func<RegistryKey, T> funkcja)
        {
            try
            {
                using (RegistryKey baza = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, widok))
                using (RegistryKey k = baza.OpenSubKey(klucz))
                    return k == null ? default(T) : funkcja(k);
            }
            catch
            {
                return default(T);
            }
        }
    }
}

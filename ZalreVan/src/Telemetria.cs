using System;
using System.Linq;
using System.Xml.Linq;
using AlmeVik;
using AlmeVik.RALSAVEL_UPDATE;
using DevExpress.Xpo;
using ZalreVan;
using ZalreVan.WebSeviceRalsavel;

namespace WaproUpdateKomunikacja.Telemetria
{
    /// <summary>
    /// Wysyłanie statystyk stanowiska na serwer producenta (operacja GetStats usługi ActiveServiceSoap).
    /// </summary>
    public static class Synchronizacja
    {
        /// <summary>
        /// Czas ostatniego wysłania statystyk przez ten proces.
        /// </summary>
        private static DateTime ostatnie_wyslanie = DateTime.MinValue;

        /// <summary>
        /// Wysyła statystyki tego stanowiska (nazwa, system, wersja programu aktualizującego, jego programy z wersjami;
        /// najwyżej TELEMETRIA_WIELKOSC_PAKIETOW programów), gdy telemetria jest włączona (TELEMETRIA_CZESTOTLIWOSC
        /// większe od 0) i od ostatniego wysłania minęło TELEMETRIA_CZESTOTLIWOSC godzin. Błąd połączenia jest
        /// wyrzucany do wywołującego.
        /// </summary>
        /// <param name="wymus">Wysłanie bez względu na czas ostatniego wysłania.</param>
        /// <param name="konfiguracja">Konfiguracja ogólna; bez niej nic nie jest wysyłane.</param>
        public static void synchronizuj(bool wymus, RALSAVEL_KONFIGURACJA konfiguracja)
        {
            if (konfiguracja == null || konfiguracja.TELEMETRIA_CZESTOTLIWOSC <= 0)
                return;
            if (!wymus && ostatnie_wyslanie.AddHours(konfiguracja.TELEMETRIA_CZESTOTLIWOSC) > DateTime.Now)
                return;

            XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE> programy = new XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>(Polaczenie.uwork);
            programy.CriteriaString = "upper(INSTALACJA) = '" + Environment.MachineName.ToUpper() + "'";
            programy.Reload();
            programy.Load();
            XElement statystyki = new XElement("Statystyki",
                new XAttribute("STANOWISKO", Environment.MachineName.ToUpper()),
                new XAttribute("SYSTEM", Polaczenie.GetWindowsVersionLog()),
                new XAttribute("WERSJA", Polaczenie.wersja),
                new XAttribute("DATA", DateTime.Now.ToString("s")),
                programy.ToList().FindAll(p => p.PRG_KOD != null)
                    .Take(konfiguracja.TELEMETRIA_WIELKOSC_PAKIETOW > 0 ? konfiguracja.TELEMETRIA_WIELKOSC_PAKIETOW : int.MaxValue)
                    .Select(p => new XElement("Program", new XAttribute("PRG_KOD", p.PRG_KOD.PRG_KOD), new XAttribute("WERSJA", p.WERSJA ?? ""), new XAttribute("AKTYWNY", p.AKTYWNY))));

            ActiveServiceSoapClient klient = new ActiveServiceSoapClient("ActiveServiceSoap");
            try
            {
                klient.GetStats(statystyki.ToString(SaveOptions.DisableFormatting));
            }
            finally
            {
                PobieranieDanych.zamknij(klient);
            }
            ostatnie_wyslanie = DateTime.Now;
        }
    }
}

using System;
using Microsoft.Win32;
using AlmeVik;

namespace ZalreVan
{
    /// <summary>
    /// Klasa dodawania Update do automatycznego uruchamiania Windowsa
    /// </summary>
    public static class Uruchom_WinStart
    {
        /// <summary>
        /// This caches the last applied URUCHOM_START. It starts false, so a first call with the
        /// option off returns without touching the registry.
        /// </summary>
        private static bool uruchom = false;
        /// <summary>
        /// Ustawia Update w Automatycznym Uruchamianiu Windowsa
        /// </summary>
        public static void SetStartup()
        {
            try
            {
                if (uruchom == Konfiguracja.rekord.URUCHOM_START)
                    return;

                // The cache is updated before the registry write, so a failed write is not retried
                // until the option changes.
                uruchom = Konfiguracja.rekord.URUCHOM_START;

                // Example result: CommonPath\RALSAVEL Update\RALSAVELUpdate.exe, stored under the
                // RALSAVELUpdate value of the user's Run key.
                string sciezka = System.IO.Path.Combine(PELSANIA.RALSAVEL.WAPROProduct.CommonPath, "RALSAVEL Update");
                sciezka = System.IO.Path.Combine(sciezka, "RALSAVELUpdate.exe");

                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run"))
                {
                    if (Konfiguracja.rekord.URUCHOM_START)
                        rk.SetValue("RALSAVELUpdate", sciezka);
                    else
                        rk.DeleteValue("RALSAVELUpdate", false);
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a Run key the user may not write, is logged rather than thrown.
                LogZdarzen.dodaj_log("Wystąpił błąd podczas ustawiania automatycznego uruchamiania!\r\n" + ex.Message, true);
            }
        }

    }
}

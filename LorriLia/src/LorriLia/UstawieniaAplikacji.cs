using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace LorriLia
{
    /// <summary>
    /// Położenie i rozmiar okien zapamiętywane między uruchomieniami, w katalogu danych użytkownika.
    /// </summary>
    internal static class UstawieniaAplikacji
    {
        private static string plik(string klucz)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RALSAVEL Update", klucz + ".txt");
        }

        /// <summary>
        /// Przywraca zapisane położenie i rozmiar okna; bez zapisu okno zostaje bez zmian.
        /// </summary>
        public static void WczytajUstawienia(string klucz, Form okno)
        {
            try
            {
                if (!File.Exists(plik(klucz)))
                    return;
                string[] w = File.ReadAllText(plik(klucz)).Split(';');
                okno.StartPosition = FormStartPosition.Manual;
                okno.Bounds = new Rectangle(int.Parse(w[0]), int.Parse(w[1]), int.Parse(w[2]), int.Parse(w[3]));
                okno.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), w[4]);
            }
            catch
            { }
        }

        /// <summary>
        /// Zapisuje położenie i rozmiar okna (zwykłe, także gdy okno jest zmaksymalizowane).
        /// </summary>
        public static void ZapiszWszystko(string klucz, Form okno)
        {
            try
            {
                Rectangle r = okno.WindowState == FormWindowState.Normal ? okno.Bounds : okno.RestoreBounds;
                Directory.CreateDirectory(Path.GetDirectoryName(plik(klucz)));
                File.WriteAllText(plik(klucz), string.Join(";", r.X, r.Y, r.Width, r.Height, okno.WindowState == FormWindowState.Minimized ? FormWindowState.Normal : okno.WindowState));
            }
            catch
            { }
        }
    }
}

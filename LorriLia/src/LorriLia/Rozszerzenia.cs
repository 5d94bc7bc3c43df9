using System;
using System.Windows.Forms;

namespace LorriLia
{
    /// <summary>
    /// Rozszerzenia kontrolek okien programu.
    /// </summary>
    internal static class Rozszerzenia
    {
        /// <summary>
        /// Wykonuje akcję w wątku kontrolki: z innego wątku przez Invoke (czekając na jej koniec), w wątku
        /// kontrolki albo przed utworzeniem jej uchwytu od razu.
        /// </summary>
        public static void InvokeIfRequired(this Control kontrolka, Action akcja)
        {
            if (kontrolka.InvokeRequired)
                kontrolka.Invoke(akcja);
            else
                akcja();
        }

        /// <summary>
        /// Jak wyżej, dla akcji z parametrem.
        /// </summary>
        public static void InvokeIfRequired<T>(this Control kontrolka, Action<T> akcja, T parametr)
        {
            if (kontrolka.InvokeRequired)
                kontrolka.Invoke(akcja, parametr);
            else
                akcja(parametr);
        }
    }
}

using System.Windows.Forms;
using System.IO;

namespace AlmeVik
{
    /// <summary>
    /// Klasa do obsługi pomocy tematycznej (kontekstowej) dla programu RALSAVEL Update.
    /// </summary>
    public static class Pomoc
    {
        /// <summary>
        /// Enumeracja zawierająca definicje rozdzialów do których mogą kontrolki odwoływać się z pliku pomocy.
        /// </summary>
        public enum Kontekst { brak = 0, glowne, konfig, pierwsze}

        /// <summary>
        /// Dostęp do okna pomocy.
        /// </summary>
        public static HelpProvider Provider { get; private set; }

        /// <summary>
        /// Konstruktor statyczny.
        /// </summary>
        static Pomoc()
        {
            // The help file is looked up next to the executable, so it must be installed beside
            // it. The provider is shared by every control that takes help from this class.
            Provider = new HelpProvider();
            Provider.HelpNamespace = Path.Combine(Application.StartupPath, "RALSAVELUpdate.chm");
        }

        /// <summary>
        /// Metoda wyświetlająca pomoc dla wskazanego rozdziału.
        /// </summary>
        /// <param name="parent">Formatka główna programu</param>
        /// <param name="kontekst">Enumeracja zawierająca definicje rozdzialów do których mogą kontrolki odwoływać się z pliku pomocy</param>
        public static void Show(Control parent, Kontekst kontekst)
        {
            // For Kontekst.brak no case matches, so the topic stays null and ShowHelp opens the
            // help file without jumping to a chapter.
            string katalog = null;

            // Each enum value maps to one fixed topic page inside the help file. A new enum value
            // needs its own case here, or it falls back to opening the file with no topic.
            switch (kontekst)
            {
                case Kontekst.glowne: katalog = "U-001-001-002.htm"; break;
                case Kontekst.konfig: katalog = "U-001-001-001.htm"; break;
                case Kontekst.pierwsze: katalog = "U-001-001.htm"; break;
            }

            // The path comes from the shared provider, so changing HelpNamespace there also
            // changes where these calls look.
            Help.ShowHelp(parent, Provider.HelpNamespace, katalog);
        }
    }
}

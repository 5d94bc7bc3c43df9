using System.Windows.Forms;

namespace ZalreVan
{
    /// <summary>
    /// Okno komunikatu dla użytkownika.
    /// </summary>
    public static class Informacja
    {
        /// <summary>
        /// Rodzaje okna: OK - komunikat z przyciskiem OK, TN - pytanie Tak/Nie.
        /// </summary>
        public enum Typy
        {
            OK,
            TN
        }

        /// <summary>
        /// Pokazuje komunikat i zwraca odpowiedź użytkownika.
        /// </summary>
        public static DialogResult Pokaz(string _tresc, Typy _typ = Typy.OK)
        {
            if (_typ == Typy.TN)
                return MessageBox.Show(_tresc, "RALSAVEL Update", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            return MessageBox.Show(_tresc, "RALSAVEL Update", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}

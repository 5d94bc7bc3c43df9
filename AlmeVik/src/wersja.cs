/*
 * Plain data holder with three independent, freely settable string properties and no validation.
 */
namespace AlmeVik
{



    public class wersja
    {
        public string wersja_prg { get; set; }
        public string wersja_baza { get; set; }
        public string wersja_baza_akt { get; set; }

    }
}

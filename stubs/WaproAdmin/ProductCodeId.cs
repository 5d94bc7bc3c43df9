// Kody programów producenta (nie zaślepka): w tym zestawie, bo korzysta z nich sygnatura zaślepki
// WaproAdmin.GetWaproDBaseLicInfo, a ZalreVan widzi go przez referencję.
namespace PELSANIA.RALSAVEL
{
    /// <summary>
    /// Kody programów producenta: PRG_KOD w RALSAVEL_PROGRAMY, PRGKOD w WAPRODBREG i WAPRODBSTATE.
    /// Nazwa wartości to nazwa procesu zapisywana w RALSAVEL_PROGRAMY_ZAINSTALOWANE.PROCES.
    /// Bazy programu mogą być zarejestrowane pod kodem dziesięciokrotnym (120 - baza RALSAVEL_UPDATE
    /// programu 12, 160 i 170 - bazy programów 16 i 17).
    /// </summary>
    public enum ProductCodeId
    {
        dSimple = 1,
        WFMAG = 2,
        RD = 3,
        GPS = 4,
        /// <summary>
        /// Wersja serwerowa WFMAG; jej bazy mają kod WFMAG.
        /// </summary>
        WF_Server = 5,
        MOBILE = 7,
        VARIUSSERVICE = 9,
        USWAPRO = 10,
        /// <summary>
        /// Samoaktualizacja programu aktualizującego; jego baza RALSAVEL_UPDATE ma kod 120.
        /// </summary>
        KSR_GESTOR = 12,
        Symfonia_FK = 16,
        Symfonia_HRP = 17,
        /// <summary>
        /// Kod baz programu WFMAG.
        /// </summary>
        WFMAG_OPT = 20,
        /// <summary>
        /// Inna pisownia Symfonia_FK (licencja baz o kodzie 16 i 160).
        /// </summary>
        SubiektGT = Symfonia_FK,
        /// <summary>
        /// Inna pisownia Symfonia_HRP (licencja baz o kodzie 17 i 170).
        /// </summary>
        SubiektSax = Symfonia_HRP
    }
}

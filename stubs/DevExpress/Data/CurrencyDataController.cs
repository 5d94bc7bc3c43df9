// Stand-in for DevExpress XPO's companion DevExpress.Data: only the members this project calls
// (built on ADO.NET / WinForms). Not the real DevExpress library.
namespace DevExpress.Data
{
    public class CurrencyDataController
    {
        // The project sets it before sharing one session between threads; nothing here checks threads.
        public static bool DisableThreadingProblemsDetection { get; set; }
    }
}

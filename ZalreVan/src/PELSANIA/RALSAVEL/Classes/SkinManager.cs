using System.ComponentModel;

namespace PELSANIA.RALSAVEL.Classes
{
    /// <summary>
    /// Składnik okien programu odpowiedzialny za skórkę; skórkę ustawia globalnie Program (UserLookAndFeel).
    /// </summary>
    public class SkinManager : Component
    {
    }
}

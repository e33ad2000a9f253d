/*
 * Separator subclass for the main menu, with no added behavior.
 */
namespace Ex.UI.Kit
{
    using System.Windows.Controls;

    public class ExMainMenuSeparator : Separator
    {
        public ExMainMenuSeparator()
        {
        }
    }
}

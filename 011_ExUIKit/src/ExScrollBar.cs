/*
 * Scroll bar subclass with no behavior beyond the base ScrollBar.
 */
namespace Ex.UI.Kit
{
    using System.Windows.Controls.Primitives;

    public class ExScrollBar : ScrollBar
    {
        public ExScrollBar()
        {
            
        }
    }
}

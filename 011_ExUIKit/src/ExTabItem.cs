/*
 * Tab item subclass with no behavior beyond the base TabItem.
 */
namespace Ex.UI.Kit
{
    using System.Windows.Controls;

    public class ExTabItem : TabItem
    {
        public ExTabItem()
        {
        }
    }
}

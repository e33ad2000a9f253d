/*
 * DevExpress LayoutGroup subclass with an empty constructor and no added members.
 */
using DevExpress.Xpf.Docking;
using System.Windows;

namespace Ex.UI.Kit
{
    public class ExDockLayoutGroup : LayoutGroup
    {
        public ExDockLayoutGroup()
        {
        }
    }
}

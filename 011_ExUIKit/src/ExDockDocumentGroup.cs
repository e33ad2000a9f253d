/*
 * DevExpress DocumentGroup subclass that ExDockLayoutManager adds when its root lacks one.
 */
using DevExpress.Xpf.Docking;
using System.Windows;

namespace Ex.UI.Kit
{
    public class ExDockDocumentGroup : DocumentGroup
    {
        public ExDockDocumentGroup()
        {
        }
    }
}

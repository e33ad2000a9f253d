/*
 * Dock controller whose Container property returns the owning ExDockLayoutManager and throws
 * InvalidCastException for any other container type.
 */
using DevExpress.Xpf.Docking;
using System;
using System.Windows;

namespace Ex.UI.Kit
{
    public class ExDockController : DockController
    {
        public ExDockController(DockLayoutManager container)
            : base(container)
        {
        }

        public new ExDockLayoutManager Container => base.Container as ExDockLayoutManager ?? throw new InvalidCastException();
    }
}

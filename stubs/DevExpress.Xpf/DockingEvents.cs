// Stand-in for DevExpress WPF: the dock manager's closing/closed event arguments and the dock position.
using System;
using System.ComponentModel;
using DevExpress.Xpf.Docking;

namespace DevExpress.Xpf.Docking.Base
{
    /// <summary>
    /// Raised before an item closes; setting Cancel keeps it open.
    /// </summary>
    public class ItemCancelEventArgs : CancelEventArgs
    {
        public ItemCancelEventArgs(BaseLayoutItem item)
        {
            Item = item;
        }

        public BaseLayoutItem Item { get; }
    }

    public class DockItemClosedEventArgs : EventArgs
    {
        public DockItemClosedEventArgs(BaseLayoutItem item)
        {
            Item = item;
        }

        public BaseLayoutItem Item { get; }
    }

    public delegate void DockItemCancelEventHandler(object sender, ItemCancelEventArgs e);

    public delegate void DockItemClosedEventHandler(object sender, DockItemClosedEventArgs e);
}

namespace DevExpress.Xpf.Layout.Core
{
    public enum DockType
    {
        /// <summary>Into the target group, as one more of its items.</summary>
        Fill
    }
}

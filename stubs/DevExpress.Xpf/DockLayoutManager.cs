// Stand-in for DevExpress WPF: the dock manager and its controller over a plain WPF ContentControl.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Layout.Core;

namespace DevExpress.Xpf.Docking
{
    /// <summary>
    /// Shows its LayoutRoot; closing an item goes through DockItemClosing (which may cancel it),
    /// moves the item to ClosedPanels and raises DockItemClosed.
    /// </summary>
    [ContentProperty(nameof(LayoutRoot))]
    public class DockLayoutManager : ContentControl
    {
        private IDockController _dockController;

        public DockLayoutManager()
        {
            LayoutRoot = new LayoutGroup();
        }

        public LayoutGroup LayoutRoot
        {
            get => (LayoutGroup)Content;
            set => Content = value;
        }

        public ObservableCollection<BaseLayoutItem> ClosedPanels { get; } = new ObservableCollection<BaseLayoutItem>();

        public IDockController DockController => _dockController ?? (_dockController = CreateDockController());

        public event DockItemCancelEventHandler DockItemClosing;

        public event DockItemClosedEventHandler DockItemClosed;

        protected virtual IDockController CreateDockController() => new DockController(this);

        internal bool RaiseClosing(BaseLayoutItem item)
        {
            var args = new ItemCancelEventArgs(item);
            DockItemClosing?.Invoke(this, args);
            return !args.Cancel;
        }

        internal void RaiseClosed(BaseLayoutItem item) => DockItemClosed?.Invoke(this, new DockItemClosedEventArgs(item));
    }

    public interface IDockController
    {
        void Dock(BaseLayoutItem item, BaseLayoutItem target, DockType type);

        bool Close(BaseLayoutItem item);
    }

    public class DockController : IDockController
    {
        public DockController(DockLayoutManager container)
        {
            Container = container;
        }

        public DockLayoutManager Container { get; }

        /// <summary>
        /// Moves the item into the target group; with no group as target, into the layout root.
        /// </summary>
        public void Dock(BaseLayoutItem item, BaseLayoutItem target, DockType type)
        {
            var group = target as LayoutGroup ?? Container.LayoutRoot;
            item.Group?.Remove(item);
            group.Add(item);
        }

        /// <summary>
        /// Closes the item unless a DockItemClosing handler cancels; false when it stays open.
        /// </summary>
        public bool Close(BaseLayoutItem item)
        {
            if (item.Group == null || !Container.RaiseClosing(item))
                return false;
            item.Group.Remove(item);
            Container.ClosedPanels.Add(item);
            Container.RaiseClosed(item);
            return true;
        }
    }

    public static class DockLayoutManagerExtension
    {
        /// <summary>
        /// Every item under the manager's layout root, groups and their items, depth first.
        /// </summary>
        public static BaseLayoutItem[] GetItems(this DockLayoutManager manager)
        {
            var items = new List<BaseLayoutItem>();
            Collect(manager.LayoutRoot, items);
            return items.ToArray();
        }

        private static void Collect(LayoutGroup group, List<BaseLayoutItem> items)
        {
            foreach (var item in group.Items)
            {
                items.Add(item);
                if (item is LayoutGroup inner)
                    Collect(inner, items);
            }
        }
    }
}

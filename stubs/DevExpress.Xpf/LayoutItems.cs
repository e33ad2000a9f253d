// Stand-in for DevExpress WPF: the docking layout items (panel, group, document group) over plain WPF controls.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using DevExpress.Xpf.Bars.Native;

namespace DevExpress.Xpf.Docking
{
    /// <summary>
    /// An item of the dock layout: a caption, and whether it is the active one of its group.
    /// </summary>
    public class BaseLayoutItem : ContentControl
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(nameof(Caption), typeof(object), typeof(BaseLayoutItem));

        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register(nameof(IsActive), typeof(bool), typeof(BaseLayoutItem),
                new FrameworkPropertyMetadata(false, (d, e) => { if ((bool)e.NewValue) ((BaseLayoutItem)d).Group?.Activate((BaseLayoutItem)d); }));

        public static readonly DependencyProperty AllowContextMenuProperty =
            DependencyProperty.Register(nameof(AllowContextMenu), typeof(bool), typeof(BaseLayoutItem), new FrameworkPropertyMetadata(true));

        public object Caption
        {
            get => GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        public bool AllowContextMenu
        {
            get => (bool)GetValue(AllowContextMenuProperty);
            set => SetValue(AllowContextMenuProperty, value);
        }

        /// <summary>
        /// The group that holds this item, null while it is not docked.
        /// </summary>
        internal LayoutGroup Group { get; set; }
    }

    public class DocumentPanel : BaseLayoutItem
    {
    }

    /// <summary>
    /// Holds layout items and shows them side by side.
    /// </summary>
    [ContentProperty(nameof(Items))]
    public class LayoutGroup : BaseLayoutItem
    {
        public LayoutGroup()
        {
            Items.CollectionChanged += ItemsChanged;
        }

        public ObservableCollection<BaseLayoutItem> Items { get; } = new ObservableCollection<BaseLayoutItem>();

        public BaseLayoutItem this[int index] => Items[index];

        public void Add(BaseLayoutItem item) => Items.Add(item);

        public bool Remove(BaseLayoutItem item) => Items.Remove(item);

        /// <summary>
        /// Brings the item forward; a plain group shows every item at once.
        /// </summary>
        internal virtual void Activate(BaseLayoutItem item)
        {
        }

        /// <summary>
        /// The element that shows the items; the group keeps it in step with Items.
        /// </summary>
        protected virtual ItemsControl CreateHost()
            => new ItemsControl { ItemsPanel = new ItemsPanelTemplate(Row()) };

        private static FrameworkElementFactory Row()
        {
            var row = new FrameworkElementFactory(typeof(UniformGrid));
            row.SetValue(UniformGrid.RowsProperty, 1);
            return row;
        }

        protected virtual object Wrap(BaseLayoutItem item) => item;

        private ItemsControl _host;

        private void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_host == null)
                Content = _host = CreateHost();
            if (e.OldItems != null)
                foreach (BaseLayoutItem item in e.OldItems)
                {
                    item.Group = null;
                    for (var i = _host.Items.Count - 1; i >= 0; i--)
                        if (_host.Items[i] == item || (_host.Items[i] as ContentControl)?.Content == item)
                        {
                            if (_host.Items[i] is ContentControl wrapper && wrapper != item)
                                wrapper.Content = null;
                            _host.Items.RemoveAt(i);
                        }
                }
            if (e.NewItems != null)
                for (var i = 0; i < e.NewItems.Count; i++)
                {
                    var item = (BaseLayoutItem)e.NewItems[i];
                    item.Group = this;
                    _host.Items.Insert(e.NewStartingIndex + i, Wrap(item));
                    if (item.IsActive)
                        Activate(item);
                }
        }
    }

    /// <summary>
    /// Shows its panels as tabs, with a close button on each tab; the selected tab is the active panel.
    /// </summary>
    public class DocumentGroup : LayoutGroup
    {
        protected override ItemsControl CreateHost()
        {
            var tabs = new TabControl();
            tabs.SelectionChanged += (s, e) =>
            {
                if (e.OriginalSource != tabs)
                    return;
                foreach (TabItem tab in tabs.Items)
                    ((BaseLayoutItem)tab.Content).IsActive = tab.IsSelected;
            };
            return tabs;
        }

        protected override object Wrap(BaseLayoutItem item)
        {
            var caption = new TextBlock();
            caption.SetBinding(TextBlock.TextProperty, new Binding(nameof(Caption)) { Source = item });
            var close = new Button { Content = "×", Margin = new Thickness(6, 0, 0, 0), Padding = new Thickness(3, 0, 3, 0) };
            close.Click += (s, e) => TreeHelper.GetParent<DockLayoutManager>(this)?.DockController.Close(item);
            var header = new StackPanel { Orientation = Orientation.Horizontal };
            header.Children.Add(caption);
            header.Children.Add(close);
            return new TabItem { Header = header, Content = item };
        }

        internal override void Activate(BaseLayoutItem item)
        {
            foreach (var tab in ((ItemsControl)Content).Items)
                if (tab is TabItem tabItem && tabItem.Content == item)
                    tabItem.IsSelected = true;
        }
    }
}

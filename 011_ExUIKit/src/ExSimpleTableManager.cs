/*
 * User control that edits the rows of a linked ExSimpleTable through routed commands. Each command
 * is bound on the manager itself, so handlers receive the manager as sender and fetch it with
 * GetManager. They then work on the table's ItemsSource as an IList and throw when it is not one.
 * A row is moved by removing it and inserting it again one place up or down. UpRow and DownRow
 * move the item passed as the command parameter, while the Selected variants move the table's
 * selected item and reselect it. Linking a table makes its management buttons visible once the
 * table loads.
 */
namespace Ex.UI.Kit
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public class ExSimpleTableManager : UserControl
    {
        public static readonly DependencyProperty ManagementButtonsTypeProperty =
            DependencyProperty.Register("ManagementButtonsType", typeof(ManagementButtonsType),
                typeof(ExSimpleTableManager), new FrameworkPropertyMetadata(ManagementButtonsType.Type1));

        public static readonly DependencyProperty SimpleTableProperty = DependencyProperty.Register("SimpleTable",
            typeof(ExSimpleTable), typeof(ExSimpleTableManager),
            new FrameworkPropertyMetadata(null, SimpleTableChanged));

        /// <summary>
        /// A sequence of factories that each produce an object, null by default.
        /// </summary>
        public static readonly DependencyProperty ItemsForAddingProperty 
            = DependencyProperty.Register("ItemsForAdding", typeof(IEnumerable<Func<object>>), typeof(ExSimpleTableManager),
            new PropertyMetadata(null));

        /// <summary>
        /// The Up and Down commands take the row item from the command parameter. The commands
        /// named with Selected use the table's SelectedItem instead.
        /// </summary>
        public static readonly RoutedCommand AddRow = new RoutedCommand("AddRow", typeof(ExSimpleTableManager));

        public static readonly RoutedCommand ReplaceRow =
            new RoutedCommand("ReplaceRow", typeof(ExSimpleTableManager));

        public static readonly RoutedCommand RemoveRow =
            new RoutedCommand("RemoveRow", typeof(ExSimpleTableManager));

        public static readonly RoutedCommand UpRow =
            new RoutedCommand("UpRow", typeof(ExSimpleTableManager));

        public static readonly RoutedCommand DownRow =
            new RoutedCommand("DownRow", typeof(ExSimpleTableManager));

        public static readonly RoutedCommand UpSelectedRow =
            new RoutedCommand("UpSelectedRow", typeof(ExSimpleTableManager));

        public static readonly RoutedCommand DownSelectedRow =
            new RoutedCommand("DownSelectedRow", typeof(ExSimpleTableManager));

        public ExSimpleTableManager()
        {
            // The bindings sit on the manager, so the commands reach these handlers only when
            // raised on the manager or on an element inside it. The Selected moves are enabled
            // only while the table has a selected item.
            this.CommandBindings.Add(new CommandBinding(AddRow, AddRowExecuted));
            this.CommandBindings.Add(new CommandBinding(ReplaceRow, ReplaceRowExecuted));
            this.CommandBindings.Add(new CommandBinding(RemoveRow, RemoveRowExecuted, this.CanOperationWithRow));
            this.CommandBindings.Add(new CommandBinding(UpRow, UpRowExecuted, CanOperationWithRow));
            this.CommandBindings.Add(new CommandBinding(DownRow, DownRowExecuted, this.CanOperationWithRow));
            this.CommandBindings.Add(new CommandBinding(UpSelectedRow, UpSelectedRowExecuted, this.CanOperationWithSelectedRow));
            this.CommandBindings.Add(new CommandBinding(DownSelectedRow, DownSelectedRowExecuted, this.CanOperationWithSelectedRow));
        }

        public ManagementButtonsType ManagementButtonsType
        {
            get { return (ManagementButtonsType)this.GetValue(ManagementButtonsTypeProperty); }
            set { this.SetValue(ManagementButtonsTypeProperty, value); }
        }

        private void DownRowExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var manager = GetManager(sender);

            if (!(manager.SimpleTable.ItemsSource is IList))
            {
                throw new InvalidOperationException("ItemSource in Simple table not implements IList");
            }

            // The row to move is the command parameter, located in the source through
            // IList.IndexOf.
            var currentItem = e.Parameter;
            var collection = (IList)manager.SimpleTable.ItemsSource;

            // The index is taken before removal, while the list is still one longer. Example with
            // A, B, C moving B: index is 1, removal leaves A, C with Count 2, and 1 < 2, so B goes
            // to 2, giving A, C, B. Moving C gives index 2, which is not below 2, so C goes back
            // to the end.
            var index = collection.IndexOf(currentItem);
            collection.Remove(currentItem);
            collection.Insert(index < collection.Count ? index + 1 : collection.Count, currentItem);
        }

        private void UpRowExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var manager = GetManager(sender);

            if (!(manager.SimpleTable.ItemsSource is IList))
            {
                throw new InvalidOperationException("ItemSource in Simple table not implements IList");
            }

            var currentItem = e.Parameter;
            var collection = (IList)manager.SimpleTable.ItemsSource;
            // Example with A, B, C moving B: index is 1, removal leaves A, C, and inserting at 0
            // gives B, A, C. An item that is already first is put back at 0.
            var index = collection.IndexOf(currentItem);

            collection.Remove(currentItem);
            collection.Insert(index > 0 ? index - 1 : 0, currentItem);
        }

        private void CanOperationWithRow(object sender, CanExecuteRoutedEventArgs e)
        {
            if (sender is Control manager)
            {
                e.CanExecute = manager.Tag != null;
            }

            e.CanExecute = true;
        }

        public ExSimpleTable SimpleTable
        {
            get { return (ExSimpleTable)this.GetValue(SimpleTableProperty); }
            set { this.SetValue(SimpleTableProperty, value); }
        }

        /// <summary>
        /// Runs when SimpleTable changes. The new table gets a Loaded handler that shows its
        /// management buttons, and a null value does nothing.
        /// </summary>
        private static void SimpleTableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var manager = GetManager(d);
            var table = manager.SimpleTable;

            if (table == null)
            {
                return;
            }

            table.Loaded += (s, args) => { table.VisibleManagementButtons = Visibility.Visible; };
        }

        public IEnumerable<Func<object>> ItemsForAdding
        {
            get { return (IEnumerable<Func<object>>)this.GetValue(ItemsForAddingProperty); }
            set { this.SetValue(ItemsForAddingProperty, value); }
        }

        /// <summary>
        /// Throws InvalidOperationException when the sender is not a manager or the table's source
        /// is not an IList.
        /// </summary>
        public static void AddRowExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var manager = GetManager(sender);

            if (!(manager.SimpleTable.ItemsSource is IList))
            {
                throw new InvalidOperationException("ItemSource in Simple table not implements IList");
            }

            var collection = (IList)manager.SimpleTable.ItemsSource;
        }

        public static void ReplaceRowExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var manager = GetManager(sender);

            if (!(manager.SimpleTable.ItemsSource is IList))
            {
                throw new InvalidOperationException("ItemSource in Simple table not implements IList");
            }

            var collection = (IList)manager.SimpleTable.ItemsSource;
        }

        public static void RemoveRowExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var manager = GetManager(sender);

            if (!(manager.SimpleTable.ItemsSource is IList))
            {
                throw new InvalidOperationException("ItemSource in Simple table not implements IList");
            }

            // Removes the table's selected item, then selects the row that took its place.
            var selected = manager.SimpleTable.SelectedItem;
            var collection = (IList)manager.SimpleTable.ItemsSource;

            // Example with A, B, C: removing C (index 2) leaves Count 2, so the selection moves to
            // index 1, which is B. Removing B selects index 1, which is now C. An emptied list
            // gets no new selection.
            var index = collection.IndexOf(selected);
            collection.Remove(selected);

            if (collection.Count > 0)
            {
                manager.SimpleTable.SelectedIndex = index < collection.Count ? index : collection.Count - 1;
            }
        }

        public static void UpSelectedRowExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var manager = GetManager(sender);

            if (!(manager.SimpleTable.ItemsSource is IList))
            {
                throw new InvalidOperationException("ItemSource in Simple table not implements IList");
            }

            // Same reorder as UpRow, applied to SelectedItem.
            var currentItem = manager.SimpleTable.SelectedItem;
            var collection = (IList)manager.SimpleTable.ItemsSource;
            var index = collection.IndexOf(currentItem);

            collection.Remove(currentItem);
            collection.Insert(index > 0 ? index - 1 : 0, currentItem);
            // Removing the item from the source drops it from the grid's selection, so it is
            // selected again after the insert.
            manager.SimpleTable.SelectedItem = currentItem;
        }

        public static void DownSelectedRowExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var manager = GetManager(sender);

            if (!(manager.SimpleTable.ItemsSource is IList))
            {
                throw new InvalidOperationException("ItemSource in Simple table not implements IList");
            }

            // Same reorder as DownRow, applied to SelectedItem, which is then reselected.
            var currentItem = manager.SimpleTable.SelectedItem;
            var collection = (IList)manager.SimpleTable.ItemsSource;

            var index = collection.IndexOf(currentItem);
            collection.Remove(currentItem);
            collection.Insert(index < collection.Count ? index + 1 : collection.Count, currentItem);
            manager.SimpleTable.SelectedItem = currentItem;
        }

        private void CanOperationWithSelectedRow(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enables the command only while the linked table has a selected row. The sender must
            // be the manager.
            var manager = GetManager(sender);
            e.CanExecute = manager.SimpleTable.SelectedItem != null;
        }

        /// <summary>
        /// Casts the sender to the manager and throws InvalidOperationException for any other
        /// sender, so handlers never work on a different kind of object.
        /// </summary>
        private static ExSimpleTableManager GetManager(object sender)
        {
            var manager = sender as ExSimpleTableManager;
            if (!(sender is ExSimpleTableManager))
            {
                throw new InvalidOperationException("Sender not implements ExSimpleTableManager");
            }

            return manager;
        }
    }
}

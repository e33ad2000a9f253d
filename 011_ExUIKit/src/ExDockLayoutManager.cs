/*
 * Extends the DevExpress dock layout manager with an add-tab routed command, a visibility flag for
 * it, and a helper that docks document panels. It supplies ExDockController as its dock
 * controller, so DockController calls go through that subclass. Executions of AddTabCommand that
 * reach this manager are re-raised as the AddTabClick event.
 */
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Layout.Core;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ex.UI.Kit
{
    public class ExDockLayoutManager : DockLayoutManager
    {
        public static readonly DependencyProperty AddTabCommandProperty
          = DependencyProperty.Register(nameof(AddTabCommand), typeof(RoutedCommand), typeof(ExDockLayoutManager),
              new FrameworkPropertyMetadata(new RoutedCommand(nameof(AddTabCommand), typeof(ExDockLayoutManager))));

        public static readonly DependencyProperty AddTabVisibleProperty
            = DependencyProperty.Register(nameof(AddTabVisible), typeof(bool), typeof(ExDockLayoutManager), new FrameworkPropertyMetadata(true));

        public ExDockLayoutManager()
        {
            // Binds the command present at construction, the shared default created in the static
            // metadata.
            this.CommandBindings.Add(new CommandBinding(AddTabCommand, AddTabExecuted));
        }

        #region AddTab Event
        private void AddTabExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            AddTabClick?.Invoke(sender, e);
        }

        public event RoutedEventHandler AddTabClick;
        #endregion
        #region AddTabCommand
        public RoutedCommand AddTabCommand
        {
            get => (RoutedCommand)GetValue(AddTabCommandProperty);
            set => SetValue(AddTabCommandProperty, value);
        }
        #endregion

        public bool AddTabVisible
        {
            get => (bool)GetValue(AddTabVisibleProperty);
            set => SetValue(AddTabVisibleProperty, value);
        }

        protected override IDockController CreateDockController()
        {
            // Returning the subclass lets that controller's Container property hand back this
            // manager typed as ExDockLayoutManager.
            return new ExDockController(this);
        }

        /// <summary>
        /// Docks a panel into the first document group of the root, creating a document group first
        /// when the root holds none.
        /// </summary>
        public void AddDocumentPanel(ExDockDocumentPanel panel, DockType type = DockType.Fill)
        {
            // Only direct children of LayoutRoot are checked; a document group nested deeper does
            // not count, so a new one is added at the root.
            if (!this.LayoutRoot.Items.OfType<DocumentGroup>().Any())
                this.LayoutRoot.Items.Add(new ExDockDocumentGroup());
            // The target passed to Dock is the first DocumentGroup among the root items.
            var itemGroup = this.LayoutRoot.Items.OfType<DocumentGroup>().FirstOrDefault();
            // The panel is docked through the ExDockController created by CreateDockController.
            this.DockController.Dock(panel, itemGroup, type);
        }
    }
}

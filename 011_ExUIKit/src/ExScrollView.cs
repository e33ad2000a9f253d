/*
 * Scroll viewer that can pass mouse-wheel scrolling on to the nearest enclosing ExScrollView once
 * its own content cannot move further in the wheel's direction. The handoff happens only when
 * AutoParentScroll is true.
 */
namespace Ex.UI.Kit
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    public class ExScrollView : ScrollViewer
    {
        public static readonly DependencyProperty AutoParentScrollProperty =
            DependencyProperty.Register("AutoParentScroll", typeof(bool), typeof(ExScrollView), new FrameworkPropertyMetadata(false));

        public ExScrollView()
        {
            this.PreviewMouseWheel += this.OnPreviewMouseWheel;
        }

        public bool AutoParentScroll
        {
            get { return (bool)this.GetValue(AutoParentScrollProperty); }
            set { this.SetValue(AutoParentScrollProperty, value); }
        }


        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!AutoParentScroll)
            {
                return;
            }

            // A negative delta scrolls down. While the offset is below ScrollableHeight this
            // viewer can still move, so the wheel stays here.
            if (e.Delta < 0 && this.VerticalOffset < this.ScrollableHeight)
            {
                return;
            }

            // A positive delta scrolls up, and the wheel passes to the parent only at offset 0.
            if (e.Delta > 0 && this.VerticalOffset != 0)
            {
                return;
            }

            var parent = FindParentScrollView(this);
            if (parent != null)
            {
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = MouseWheelEvent,
                    Source      = sender
                };
                parent.RaiseEvent(eventArg);
            }
        }

        /// <summary>
        /// Walks the visual tree upward from the given element, skipping the element itself.
        /// Returns the first ExScrollView found, or null on reaching the root.
        /// </summary>
        private ExScrollView FindParentScrollView(DependencyObject dependencyObject)
        {
            var parent = VisualTreeHelper.GetParent(dependencyObject);
            if (parent == null)
            {
                return null;
            }

            return parent as ExScrollView ?? FindParentScrollView(parent);
        }




    }
}

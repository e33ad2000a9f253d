// Stand-in for DevExpress WPF: TreeHelper.GetParent, the ancestor lookup the kit calls.
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Bars.Native
{
    public static class TreeHelper
    {
        /// <summary>
        /// Nearest ancestor of type T, walking the visual tree and, where it ends, the logical tree;
        /// null when there is none.
        /// </summary>
        public static T GetParent<T>(DependencyObject element) where T : class
        {
            for (var current = Up(element); current != null; current = Up(current))
            {
                if (current is T found)
                    return found;
            }
            return null;
        }

        private static DependencyObject Up(DependencyObject element)
        {
            var parent = element is Visual ? VisualTreeHelper.GetParent(element) : null;
            return parent ?? LogicalTreeHelper.GetParent(element);
        }
    }
}

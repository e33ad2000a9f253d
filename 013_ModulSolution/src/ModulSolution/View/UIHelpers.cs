using System.Windows;
using System.Windows.Media;

namespace ModulSolution.View
{
    public static class UIHelpers
    {
        /// <summary>
        /// Элемент типа T под точкой (в координатах reference): сам попавший под точку элемент
        /// или ближайший его родитель этого типа; null, если такого нет.
        /// </summary>
        public static T TryFindFromPoint<T>(UIElement reference, Point point) where T : DependencyObject
        {
            var element = reference?.InputHitTest(point) as DependencyObject;
            while (element != null && !(element is T))
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            return element as T;
        }
    }
}

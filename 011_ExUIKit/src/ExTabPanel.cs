/*
 * Uniform grid that sets each added control's TabIndex to its position in Children, so a control
 * added as the third child receives TabIndex 2. Non-control children and removals leave TabIndex
 * values unchanged.
 */
namespace Ex.UI.Kit
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    public class ExTabPanel : UniformGrid
    {
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            if (visualAdded is Control single)
            {
                single.TabIndex = this.Children.IndexOf(single);
            }
        }
    }
}

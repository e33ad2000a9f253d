// Stand-in for DevExpress WPF: Popup.SetOffset, the popup placement helper the kit calls.
using System.Windows;
using System.Windows.Controls.Primitives;

namespace DevExpress.Xpf.Core
{
    public static class PopupExtensions
    {
        /// <summary>
        /// Moves the popup by the given offset from its placement position.
        /// </summary>
        public static void SetOffset(this Popup popup, Point offset)
        {
            popup.HorizontalOffset = offset.X;
            popup.VerticalOffset = offset.Y;
        }
    }
}

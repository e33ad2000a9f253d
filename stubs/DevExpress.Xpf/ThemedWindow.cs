// Stand-in for DevExpress WPF: ThemedWindow and its header and message-box window over plain WPF Window/Control.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    /// <summary>
    /// Window base of the product's dialogs; a plain WPF window.
    /// </summary>
    public class ThemedWindow : Window
    {
    }

    /// <summary>
    /// Window used for message boxes; only tested for by type.
    /// </summary>
    public class ThemedMessageBoxWindow : ThemedWindow
    {
    }

    /// <summary>
    /// Title bar part of a window template; Window is the window that holds it.
    /// </summary>
    public class ThemedWindowHeader : Control
    {
        public Window Window => Window.GetWindow(this);
    }
}

using System.ComponentModel;
using System.Windows;
using BelbeNor.Config;

namespace TerminalZenravo
{
    /// <summary>
    /// The startup window: hosts MainView, which runs everything from its Loaded handler.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            Title = CfgBelbeNor.NameApplication;
            View._panelClass.OnUpdateTitile += title => Title = CfgBelbeNor.NameApplication + title;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            View.OnClosing(e);
            base.OnClosing(e);
        }
    }
}

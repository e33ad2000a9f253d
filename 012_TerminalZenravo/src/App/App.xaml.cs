using System.Windows;

namespace TerminalZenravo
{
    /// <summary>
    /// The program's start: its startup window hosts MainView.
    /// </summary>
    public partial class App : Application
    {
    }
}

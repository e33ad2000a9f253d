/*
 * Shows the about window: the constructor puts the running assembly's version into label3, and
 * releasing the mouse over label5 opens a fixed web address through the shell.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Ex.UI.Kit;

namespace TerminalZenravo.View.AboutForm
{
    /// <summary>
    /// Логика взаимодействия для About.xaml
    /// </summary>
    public partial class About : ExWindow
    {
        public About()
        {
            InitializeComponent();
            // Version.ToString() gives all four parts, for example 1.2.0.0.
            label3.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        private void label5_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void label5_MouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        private void label5_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // UseShellExecute lets the system's default handler open the address instead of
            // starting it as a program.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://www.company.example") { UseShellExecute = true });
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}

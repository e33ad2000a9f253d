/*
 * Code-behind for a balances table: the constructor builds the XAML layout, then binds the grid to
 * the money-limits collection held by the shared AllTerminals object, so the grid shows whatever
 * that collection holds.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Adapter;
using ClassControlsAndStyle.Dialogs;
using PRIVALIN.Resources;
using Ex.UI.Kit;
using TerminalZenravo.Config;
using TerminalZenravo.Model;

namespace TerminalZenravo.View.Table
{
    /// <summary>
    /// Логика взаимодействия для TableBalanceAndLimit.xaml
    /// </summary>
    public partial class TableBalances
    {
        public TableBalances(AllTerminals allTerminals)
        {
            InitializeComponent();

            DtgdLimtiMoneyShares.ItemsSource = allTerminals.MoneyLimits;
        }
    }
}

/*
 * Lists the positions from AllTerminals in a dock panel grid and opens a new-order window from the
 * context menu or by double-click. With a selected position, it reuses an open window whose title
 * matches the localized new-order title, pushing the symbol, class code, client code and account
 * into it. If no such window is open, it opens a new prefilled one. With no position it opens a
 * blank order window. The window last opened or reused is kept in _sendOrder.
 */
using System.Text;
using System.Windows.Controls;
using Adapter;
using BelbeNor.Table;
using System.Windows;
using System.Windows.Input;
using PRIVALIN.Resources;
using Ex.UI.Kit;
using TerminalZenravo.Model;

namespace TerminalZenravo.View.Table
{
    /// <summary>
    /// Логика взаимодействия для TablePositions.xaml
    /// </summary>
    public partial class TablePositions : ExDockDocumentPanel
    {
        private AllTerminals _allTerminals;

        public TablePositions(AllTerminals allTerminals)
        {
            InitializeComponent();
            _allTerminals = allTerminals;
            dtgdPosShares.ItemsSource = _allTerminals.Positions;
        }

        #region ---- ОТКРЫТИЕ ОКНА ЗАЯВКИ ----

        private void MnitNewOrder_OnClick(object sender, RoutedEventArgs e)
        {
            OpenOrderForm(dtgdPosShares.SelectedItem as IPositionSymbol);
        }

        private void DtgdPosShares_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click from the grid passes the selected item, which is null when nothing is
            // selected or the item is not an IPositionSymbol. Any other sender passes null, which
            // opens a blank form.
            if (sender is DataGrid)
                OpenOrderForm(dtgdPosShares.SelectedItem as IPositionSymbol);
            else OpenOrderForm(null);
        }
        #region ---- НОВАЯ ЗАЯВКА ----

        private SendOrder _sendOrder { get; set; }

        private void OpenOrderForm(IPositionSymbol sec)
        {
            SendOrder(sec);
        }

        private void SendOrder(IPositionSymbol sec)
        {
            // A null position always opens a new blank window without looking for an existing one.
            if (sec == null)
            {
                var orderAdd = new SendOrder(_allTerminals);
                orderAdd.Show();
                _sendOrder = orderAdd;
            }
            if (sec != null)
            {
                // The window is found by title and cast with as. A window with that title that is
                // not a SendOrder yields null, so a new window is opened.
                var openOrder = GetActiveWindowNewOrder(LanguageModel.GetString(LanguageNewOrder.NewOrderKey)) as SendOrder;
                if (openOrder == null)
                {
                    var orderAdd = new SendOrder(_allTerminals, sec.Symbol, sec.ClassCode, sec.ClientCode, sec.Account);
                    orderAdd.Show();
                    _sendOrder = orderAdd;
                }
                else
                {
                    _sendOrder = openOrder;
                    _sendOrder.UpdateData(sec.Symbol, sec.ClassCode, sec.ClientCode, sec.Account);
                }
            }
        }

        #endregion

        /// <summary>
        /// Scans the application's windows in order and returns the first one whose title matches
        /// exactly, or null if none match.
        /// </summary>
        internal Window GetActiveWindowNewOrder(string title)
        {
            foreach (Window item in App.Current.Windows)
            {
                if (item.Title == title)
                    return item;
            }
            return null;
        }
        #endregion
    }
}

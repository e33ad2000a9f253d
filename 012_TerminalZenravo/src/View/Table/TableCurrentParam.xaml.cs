/*
 * Shows the current securities list in a grid and opens an order-entry window for the chosen
 * security, from a menu item or a double-click. Both paths reach SendOrder. If a window titled
 * with the localized new-order caption is already open, SendOrder reuses it and refreshes its
 * symbol and class code; otherwise it opens a new one. With no security, it opens a blank window
 * instead.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Adapter;
using PRIVALIN.Resources;
using Ex.UI.Kit;
using BelbeNor.Table;

namespace TerminalZenravo.View.Table
{
    public partial class TableCurretnParam
    {
        /// <summary>
        /// Passed on to every SendOrder window this table creates.
        /// </summary>
        private AllTerminals _allterminals;

        public TableCurretnParam(AllTerminals allterminals) : base()
        {
            InitializeComponent();
            _allterminals = allterminals;
            dtgdSecurities.ItemsSource = allterminals.CurrentList;
        }

        private void MnitNewOrder_OnClick(object sender, RoutedEventArgs e)
        {
            OpenOrderForm(dtgdSecurities.SelectedItem as ISecurity);
        }

        /// <summary>
        /// A sender that is not a DataGrid falls back to a blank order window.
        /// </summary>
        private void DtgdSecurities_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataGrid dtgd = sender as DataGrid;
            if (dtgd != null)
            {
                OpenOrderForm(dtgd.SelectedItem as ISecurity);
            }
            else
            {
                OpenOrderForm(null);
            }
        }

        private SendOrder _sendOrder { get; set; }

        
        private void OpenOrderForm(ISecurity sec)
        {
            SendOrder(sec);
        }


        private void SendOrder(ISecurity sec)
        {
            // With no usable selection (nothing selected, or an item that is not ISecurity) a new
            // blank window opens on every call, without looking for an open one.
            if (sec == null)
            {
                SendOrder sendOrder = new SendOrder(_allterminals);
                sendOrder.Show();
                _sendOrder = sendOrder;
            }

            if (sec != null)
            {
                SendOrder openOrder = GetActiveWindowNewOrder(
                        LanguageModel.GetString(LanguageNewOrder.NewOrderKey)) as SendOrder;
                if (openOrder == null)
                {
                    SendOrder sendOrder = new SendOrder(_allterminals, sec.Symbol, sec.ClassCode);
                    sendOrder.Show();
                    _sendOrder = sendOrder;
                }
                else
                {
                    _sendOrder = openOrder;
                    _sendOrder.UpdateData(sec.Symbol, sec.ClassCode);
                }
            }
        }
        internal Window GetActiveWindowNewOrder(string title)
        {
            foreach (Window win in Application.Current.Windows)
            {
                // Title comparison is exact and case-sensitive; the first match wins, and null
                // means no such window is open.
                if (win.Title == title) return win;
            }
            return null;
        }

    }
}

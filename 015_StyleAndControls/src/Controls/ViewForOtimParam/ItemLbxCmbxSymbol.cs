/*
 * Builds a row editor from three editable combo boxes placed side by side in a one-row UniformGrid
 * and hands the grid to SetEditor. Each property reads one box's typed text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace StyleAndControls.Controls.ViewForOtimParam
{
    /// <summary>
    /// Параметр-инструмент: инструмент, класс и код клиента, каждый вводится или выбирается;
    /// пустое поле даёт null.
    /// </summary>
    public class ItemLbxCmbxSymbol : ItemLbxBase
    {
        private readonly ComboBox _cmbxSymbol = new ComboBox { IsEditable = true };
        private readonly ComboBox _cmbxClassCode = new ComboBox { IsEditable = true, Margin = new Thickness(5, 0, 0, 0) };
        private readonly ComboBox _cmbxClientCodes = new ComboBox { IsEditable = true, Margin = new Thickness(5, 0, 0, 0) };

        public ItemLbxCmbxSymbol()
        {
            var grid = new UniformGrid { Rows = 1 };
            grid.Children.Add(_cmbxSymbol);
            grid.Children.Add(_cmbxClassCode);
            grid.Children.Add(_cmbxClientCodes);
            SetEditor(grid);
        }

        public string SelectedItemSymbol => Text(_cmbxSymbol);
        public string SelectedItemClassCode => Text(_cmbxClassCode);
        public string SelectedItemCleintCodes => Text(_cmbxClientCodes);

        /// <summary>
        /// Internal so that ItemLbxTimeFrame can reuse it. It reads Text, not SelectedItem, so a
        /// typed value that is not in the list still comes back. Both null text and empty text give
        /// null.
        /// </summary>
        internal static string Text(ComboBox box) => string.IsNullOrEmpty(box.Text) ? null : box.Text;
    }
}

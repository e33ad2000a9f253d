/*
 * Lays out four controls in one UniformGrid row: a period text box, a combo of time frame types
 * from CfgBelbeNor.TypeTimeFrame, and editable symbol and class-code combos. The period is read
 * and written as raw text. The type combo maps to EnumTimeFrame. The two editable boxes reuse
 * ItemLbxCmbxSymbol.Text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BelbeNor;
using BelbeNor.Config;

namespace StyleAndControls.Controls.ViewForOtimParam
{
    /// <summary>
    /// Параметр-таймфрейм инструмента: период, тип таймфрейма, инструмент и класс;
    /// пустое поле инструмента или класса даёт null.
    /// </summary>
    public class ItemLbxTimeFrame : ItemLbxBase
    {
        private readonly TextBox _txbxTimeFrame = new TextBox();
        private readonly ComboBox _cmbxTimeFrame = new ComboBox { ItemsSource = CfgBelbeNor.TypeTimeFrame, Margin = new Thickness(5, 0, 0, 0) };
        private readonly ComboBox _cmbxSymbol = new ComboBox { IsEditable = true, Margin = new Thickness(5, 0, 0, 0) };
        private readonly ComboBox _cmbxClassCode = new ComboBox { IsEditable = true, Margin = new Thickness(5, 0, 0, 0) };

        public ItemLbxTimeFrame()
        {
            var grid = new UniformGrid { Rows = 1 };
            grid.Children.Add(_txbxTimeFrame);
            grid.Children.Add(_cmbxTimeFrame);
            grid.Children.Add(_cmbxSymbol);
            grid.Children.Add(_cmbxClassCode);
            SetEditor(grid);
        }

        public string TxbxTimeFrame
        {
            get => _txbxTimeFrame.Text;
            set => _txbxTimeFrame.Text = value;
        }

        public EnumTimeFrame SelectedItemTimeFrame
        {
            // Anything in SelectedItem that is not an EnumTimeFrame, including no selection at
            // all, reads as EnumTimeFrame.None.
            get => _cmbxTimeFrame.SelectedItem is EnumTimeFrame timeFrame ? timeFrame : EnumTimeFrame.None;
            set => _cmbxTimeFrame.SelectedItem = value;
        }

        public string SelectedItemSymbol => ItemLbxCmbxSymbol.Text(_cmbxSymbol);
        public string SelectedItemClassCode => ItemLbxCmbxSymbol.Text(_cmbxClassCode);
    }
}

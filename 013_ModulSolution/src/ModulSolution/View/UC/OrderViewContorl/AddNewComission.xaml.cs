/*
 * Edits a ComissionModel in a dialog. The constructor fills the class-code, symbol and
 * commission-type boxes from the terminals and from the model, and choosing a class code refills
 * the symbol box. Save writes every field back into the same model instance and closes with
 * DialogResult true. Cancel closes without touching the model, so the caller should read the model
 * only after a true result.
 */
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Bars;
using Ex.UI.Kit;
using ScriptSolution.Model;
using BelbeNor;

namespace ModulSolution.View.UC.OrderViewContorl
{
    /// <summary>
    /// Логика взаимодействия для AddNewComission.xaml
    /// </summary>
    public partial class AddNewComission : ExWindow
    {
        /// <summary>
        /// Model passed in by the caller; it is edited in place, and only by a successful Save.
        /// </summary>
        private ComissionModel _comisModel;
        /// <summary>
        /// Supplies the class codes, and the symbol list for each class code.
        /// </summary>
        private Adapter.AllTerminals _allTerminals;
        public AddNewComission(Adapter.AllTerminals allTerminals, ComissionModel comisModel)
        {
            InitializeComponent();
            _allTerminals = allTerminals;
            _comisModel = comisModel;

            var list = allTerminals.GetClasscodeList();
            // Index 0 is the None entry: codes A and B give None, A, B. SelectedIndex 0 below
            // therefore starts on None.
            list.Insert(0, EnumComissionLevel.None.ToString());

            CmbxClassCode.ItemsSource = list;
            CmbxClassCode.SelectedIndex = 0;

            if (!string.IsNullOrEmpty(_comisModel.ClassCode))
            {
                CmbxClassCode.SelectedItem = _comisModel.ClassCode;
            }

            // The stored symbol can be selected only if CmbxSymbol already holds it, which depends
            // on its list having been filled for the chosen class code.
            if (!string.IsNullOrEmpty(_comisModel.Symbol))
            {
                CmbxSymbol.SelectedItem = _comisModel.Symbol;
            }

            CmbxTypeComission.ItemsSource = new List<EnumComission>()
            {
                EnumComission.Fix,
                EnumComission.Percents
            };

            CmbxTypeComission.SelectedIndex = 0;
            CmbxTypeComission.SelectedItem = _comisModel.TypeComis;
            TxbxComission.Text = _comisModel.Comission.ToString();
            TxbxAccuracy.Text = _comisModel.Accuracy.ToString();
            CmbxMaxComisType.ItemsSource = new List<EnumComission>()
            {
              EnumComission.NotUse,
              EnumComission.Maximum,
            };
            CmbxMaxComisType.SelectedIndex = 0;
            CmbxMaxComisType.SelectedItem = _comisModel.MaxTypeComis;
            TxbxMinComis.Text = _comisModel.MinComis.ToString();
            TxbxMaxComis.Text = _comisModel.MaxComis.ToString();
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
        {
            // Both a class code and a symbol must be chosen with non-empty text; otherwise the
            // click does nothing.
            if (CmbxClassCode.SelectedItem != null && CmbxSymbol.SelectedItem != null && !string.IsNullOrEmpty(CmbxClassCode.SelectedItem.ToString()) && !string.IsNullOrEmpty(CmbxSymbol.SelectedItem.ToString()))
            {
                // Text that is not a number leaves the model unchanged and the window open.
                if (!double.TryParse(TxbxComission.Text, out var comission) ||
                    !int.TryParse(TxbxAccuracy.Text, out var accuracy) ||
                    !double.TryParse(TxbxMinComis.Text, out var minComis) ||
                    !double.TryParse(TxbxMaxComis.Text, out var maxComis))
                    return;
                _comisModel.Comission = comission;
                _comisModel.ClassCode = CmbxClassCode.SelectedItem.ToString();
                _comisModel.Symbol = CmbxSymbol.SelectedItem.ToString();
                _comisModel.TypeComis = (EnumComission) CmbxTypeComission.SelectedItem;
                _comisModel.Accuracy = accuracy;
                _comisModel.MaxTypeComis = (EnumComission) CmbxMaxComisType.SelectedItem;
                _comisModel.MinComis = minComis;
                _comisModel.MaxComis = maxComis;
                // A true DialogResult is what ShowDialog returns to the opener, telling it the
                // model was updated.
                this.DialogResult = true;
                Close();
            }
        }

        private void CmbxClassCode_SelectedChanged(object sender, RoutedEventArgs e)
        {
            var cmb = sender as ExComboBox;

            if (cmb != null && cmb.SelectedItem != null)
            {
                IList<string> symList = new List<string>();

                // The None class code has no symbols, so its list holds only the AllInsrumetns
                // entry. Any other code loads its symbols: code X gives AllInsrumetns followed by
                // X's symbols.
                if (cmb.SelectedItem.ToString() != EnumComissionLevel.None.ToString())
                {
                    symList = _allTerminals.GetSeccodeList(cmb.SelectedItem.ToString());
                }

                symList.Insert(0, EnumComissionLevel.AllInsrumetns.ToString());
                CmbxSymbol.ItemsSource = symList;
                // Each change of class code resets the symbol to the AllInsrumetns entry at index
                // 0.
                CmbxSymbol.SelectedIndex = 0;
            }
        }
    }
}

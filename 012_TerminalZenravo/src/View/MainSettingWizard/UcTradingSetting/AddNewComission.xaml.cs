/*
 * Dialog window that edits one commission rule in place. The two-argument constructor fills the
 * class-code, symbol and commission-type lists and selects the values held by the passed model.
 * The save button parses the text boxes and, only if every field is valid, writes everything into
 * that same model and closes with DialogResult true. The caller keeps the model reference and
 * decides what to do with it once the dialog closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BelbeNor;
using BelbeNor.CommonSettings.Trading;

namespace TerminalZenravo.View.MainSettingWizard.UcTradingSetting
{
    /// <summary>
    /// Логика взаимодействия для AddNewComission.xaml
    /// </summary>
    public partial class AddNewComission
    {
        /// <summary>
        /// The object being edited. It is written only by a successful save.
        /// </summary>
        private ComissionSettingModel _comisModel;
        private Adapter.AllTerminals _allTerminals;

        /// <summary>
        /// Leaves both fields unset. Only the other constructor loads the lists and a model.
        /// </summary>
        public AddNewComission()
        {
            InitializeComponent();
        }

        public AddNewComission(Adapter.AllTerminals allTerminals, ComissionSettingModel comisModel)
        {
            InitializeComponent();
            _allTerminals = allTerminals;
            _comisModel = comisModel;

            //Загружаем ClassCodes доступные для классов
            var classCodeList = allTerminals.GetClasscodeList();
            // The "all markets" entry goes first, so index 0 means the rule covers every class
            // code. Setting the index runs CmbxClassCode_SelectedChanged, which fills CmbxSymbol.
            classCodeList.Insert(0, EnumComissionLevel.AllMarkets.ToString());
            CmbxClassCode.ItemsSource = classCodeList;
            CmbxClassCode.SelectedIndex = 0;

            //Загружаем ClassCodes доступные для классов
            if (!string.IsNullOrEmpty(_comisModel.ClassCode) && classCodeList.Contains(_comisModel.ClassCode))
            {
                // The class code is chosen only when the stored one is in the list. Otherwise
                // index 0, all markets, stays selected. Selecting a class code refills the symbol
                // list, which is why the symbol is set afterwards.
                CmbxClassCode.SelectedItem = _comisModel.ClassCode;
            }

            //Загружаем бумаг доступных для клссов
            if (!string.IsNullOrEmpty(_comisModel.Symbol))
            {
                CmbxSymbol.SelectedItem = _comisModel.Symbol;
            }

            CmbxTypeComission.ItemsSource = new[]
            {
                EnumComission.Percents, EnumComission.Money
            };
            CmbxTypeComission.SelectedIndex = 0;
            // NotUse is not among the offered types, so a new model keeps the first entry,
            // Percents.
            if (_comisModel.TypeComis != EnumComission.NotUse)
                CmbxTypeComission.SelectedItem = _comisModel.TypeComis;

            TxbxComission.Text = _comisModel.Comission.ToString();
            TxbxAccuracy.Text = _comisModel.Accuracy.ToString();

            CmbxMaxComisType.ItemsSource = new[]
            {
                EnumComission.NotUse,
                EnumComission.Money
            };
            CmbxMaxComisType.SelectedIndex = 0;
            CmbxMaxComisType.SelectedItem = _comisModel.MaxTypeComis;
            TxbxMinComis.Text = _comisModel.MinComis.ToString();
            TxbxMaxComis.Text = _comisModel.MaxComis.ToString();
            TxbxRepo.Text = _comisModel.Repo.ToString();
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
        {
            // Both combo boxes need a non-empty selection. Otherwise the click does nothing.
            if (CmbxClassCode.SelectedItem != null && CmbxSymbol.SelectedItem != null &&
                !string.IsNullOrEmpty(CmbxClassCode.SelectedItem.ToString()) &&
                !string.IsNullOrEmpty(CmbxSymbol.SelectedItem.ToString()))
            {
                // Parsing uses the current culture. If any of the five numbers fails to parse, the
                // method returns before assigning anything, so the model stays unchanged and the
                // window stays open.
                if (!double.TryParse(TxbxComission.Text, out var comission) ||
                    !int.TryParse(TxbxAccuracy.Text, out var accuracy) ||
                    !double.TryParse(TxbxMinComis.Text, out var minComis) ||
                    !double.TryParse(TxbxMaxComis.Text, out var maxComis) ||
                    !double.TryParse(TxbxRepo.Text, out var repo))
                    return;
                _comisModel.Comission = comission;
                _comisModel.ClassCode = CmbxClassCode.SelectedItem.ToString();
                _comisModel.Symbol = CmbxSymbol.SelectedItem.ToString();
                _comisModel.TypeComis = (EnumComission)CmbxTypeComission.SelectedItem;
                _comisModel.Accuracy = accuracy;
                _comisModel.MaxTypeComis = (EnumComission)CmbxMaxComisType.SelectedItem;
                _comisModel.MinComis = minComis;
                _comisModel.MaxComis = maxComis;
                _comisModel.Repo = repo;
                // Setting DialogResult on a window shown with ShowDialog tells the caller that the
                // model was updated.
                DialogResult = true;
                Close();
            }
        }

        private void CmbxClassCode_SelectedChanged(object sender, RoutedEventArgs e)
        {
            // Only an ExComboBox with a selection is handled. A null selection leaves the symbol
            // list as it is.
            if (sender is Ex.UI.Kit.ExComboBox cmbx && cmbx.SelectedItem != null)
            {
                System.Collections.Generic.IList<string> secCodeList = new System.Collections.Generic.List<string>();
                // For "all markets" no symbols are fetched, so the list holds only the
                // class-level entry.
                if (cmbx.SelectedItem.ToString() != EnumComissionLevel.AllMarkets.ToString())
                {
                    secCodeList = _allTerminals.GetSeccodeList(cmbx.SelectedItem.ToString());
                }

                // The "all instruments" entry at index 0 means the rule covers the whole class, not one
                // symbol.
                secCodeList.Insert(0, EnumComissionLevel.AllInsrumetns.ToString());
                CmbxSymbol.ItemsSource = secCodeList;
                // Every class change resets the symbol to all instruments.
                CmbxSymbol.SelectedIndex = 0;

            }
        }
    }
}

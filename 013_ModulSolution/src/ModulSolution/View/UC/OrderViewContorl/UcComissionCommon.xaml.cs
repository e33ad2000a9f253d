/*
 * Edits a model's list of per-instrument commission entries in a data grid. LoadParam must run
 * first: it stores the model and terminal settings, seeds an empty list with copies of the global
 * commission entries, and binds the grid and checkbox. The add, double-click and delete handlers
 * then change that same list through the AddNewComission dialog or a confirmation prompt.
 * SaveParam writes back only the checkbox flag, because the grid edits have already gone into the
 * model.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ClassControlsAndStyle.Dialogs;
using PRIVALIN.Resources;
using ScriptSolution.Model;
using Adapter;

namespace ModulSolution.View.UC.OrderViewContorl
{
    public partial class UcComissionCommon : UserControl
    {
        /// <summary>
        /// Both fields stay null until LoadParam runs, so the button and grid handlers depend on it
        /// being called first.
        /// </summary>
        private ComissionCommonModel _comisModel;
        private AllTerminals _allTerminals;
        public UcComissionCommon()
        {
            InitializeComponent();
        }

        public void LoadParam(AllTerminals allTerminals, ComissionCommonModel comisModel)
        {
            _comisModel = comisModel;
            _allTerminals = allTerminals;

            // Seeding happens only when the list is empty. Each global entry is copied field by
            // field into a new object, so later edits never change the global settings.
            if (_comisModel.ComisModelList.Count == 0)
            {
                foreach (var comis in _allTerminals.MainSettings.CommonTradingSet.ComissionCommon.ComisModelList)
                {
                    _comisModel.ComisModelList.Add(new ComissionModel()
                    {
                        ClassCode = comis.ClassCode,
                        Symbol = comis.Symbol,
                        TypeComis = comis.TypeComis,
                        Comission = comis.Comission,
                        Accuracy = comis.Accuracy,
                        AddComission = comis.AddComission
                    });
                }
            }

            // The grid is bound to the model's own list, so adds and removes below act on the
            // model directly.
            DtgdComission.ItemsSource = _comisModel.ComisModelList;
            ChbxUseComisForProfitLoss.IsChecked = _comisModel.UseComisForProfitLoss;
        }

        public void SaveParam()
        {
            // IsChecked is a nullable bool, and Convert.ToBoolean turns null into false.
            _comisModel.UseComisForProfitLoss = Convert.ToBoolean(ChbxUseComisForProfitLoss.IsChecked);
        }

        private void BtnDelete_OnClick(object sender, RoutedEventArgs e)
        {
            if (new DialogOkCancel("Вы действительно хотите УДАЛИТЬ выделенные строки?", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey)).Result == MessageBoxResult.OK)
            {
                // The selected rows are copied first so that removing them does not change
                // SelectedItems while it is being looped over.
                var removeItemsArray = new List<ComissionModel>();

                foreach (var comisSelected in DtgdComission.SelectedItems)
                {
                    removeItemsArray.Add(comisSelected as ComissionModel);
                }
                foreach (var comis in removeItemsArray)
                {
                    _comisModel.ComisModelList.Remove(comis);
                }
            }
        }

        private void BtnAddRow_Click(object sender, RoutedEventArgs e)
        {
            var comis = new ScriptSolution.Model.ComissionModel();
            var win = new AddNewComission(_allTerminals, comis);
            win.ShowDialog();
            // The new entry is added only when the dialog is confirmed. If it is cancelled, the
            // list stays unchanged.
            if (win.DialogResult == true)
            {
                _comisModel.ComisModelList.Add(comis);
            }
        }

        private void DtgdComission_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // This acts only when exactly one row is selected. It is ignored when no row or
            // several rows are selected.
            if (DtgdComission.SelectedIndex >= 0 && DtgdComission.SelectedItems.Count == 1)
            {
                var comis = (sender as DataGrid).SelectedItem;
                var comission = comis as ComissionModel;
                if (comission == null) return;

                // The dialog gets the object that is already in the list, and its result is not
                // checked here.
                var win = new AddNewComission(_allTerminals, comission);
                win.ShowDialog();
            }
        }
    }
}

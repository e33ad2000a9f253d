/*
 * Adds a personal-commission checkbox to the shared commission editor for an order settings model.
 * The full constructor loads the checkbox, passes the model's ComissionCommon part to the inner
 * control, and hooks the orders view's close event. On close it saves both its own flag and the
 * inner control's flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Adapter;
using ScriptSolution.Model;

namespace ModulSolution.View.UC.OrderViewContorl
{
    public partial class UcComissionTrading : UserControl
    {
        private OrderOpenCloseTypeModel model;
        private UcOrdersView _ucUcOrdersView;

        /// <summary>
        /// This constructor leaves the model unset, so Load and Save must not be called after it.
        /// </summary>
        public UcComissionTrading()
        {
            InitializeComponent();
        }

        public UcComissionTrading(AllTerminals allTerminals,  OrderOpenCloseTypeModel mod, UcOrdersView ucOrdersView)
        {
            InitializeComponent();
            model = mod;
            LoadInitialSettings();
            ucOrdersView.OnCloseForm += ucOrdersView_OnCloseForm;
            _ucUcOrdersView = ucOrdersView;

            // The inner control shares the same ComissionCommon object, so its list edits go into
            // this model.
            UcComisCommon.LoadParam(allTerminals, model.ComissionCommon);
        }

        private void ucOrdersView_OnCloseForm()
        {
            // Unsubscribing first makes the save run only once and releases the reference to the
            // orders view.
            _ucUcOrdersView.OnCloseForm -= ucOrdersView_OnCloseForm;
            SaveInitialSettings();
        }

        #region Загрузка и сохранение надтроек
        public void LoadInitialSettings()
        {
            ChbxUsePersonalComiss.IsChecked = model.ComissionCommon.UsePerconalSettingComis;
        }

        public void SaveInitialSettings()
        {
            // A null checkbox state is saved as false.
            model.ComissionCommon.UsePerconalSettingComis = Convert.ToBoolean(ChbxUsePersonalComiss.IsChecked);
            UcComisCommon.SaveParam();
        }
        #endregion
    }
}

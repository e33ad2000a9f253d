/*
 * Shows a robot's indicators as editable panels and copies values between those panels and the
 * indicator models. LoadInitialSettings must run first, because it stores the robot model,
 * terminal and robot data that the other methods read. It first matches the script's public
 * CreateIndicator fields against the saved indicators, then builds one BaseViewIndi panel per
 * indicator, with a ViewLine per line and a textbox or combobox per parameter. SaveInitialSettings
 * and CheckTimeFrameIndi write the panel values back into the models, and SaveInitialSettings sets
 * Tag to true when any value differs. The remaining methods push time frame, language or
 * optimisation values into panels that already exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ScriptSolution.Model;
using ModulSolution.Model;
using BelbeNor;
using BelbeNor.Config;
using BelbeNor.Table;
using PRIVALIN.Resources;
using Adapter;
using ScriptSolution.Config;
using ScriptSolution;
using ScriptSolution.Indicators;
using StyleAndControls.Controls.ViewIndikators;
using System.Collections.ObjectModel;
using Adapter.Config;

namespace ModulSolution.View.UC
{
    /// <summary>
    /// Логика взаимодействия для UcIndiView.xaml
    /// </summary>
    public partial class UcIndiView : UserControl
    {
        /// <summary>
        /// Rebuilt by LoadSymbol. Each entry has the form "Symbol/ClassCode"; for example, symbol
        /// ABC with class code XYZ gives "ABC/XYZ". listClass holds each class code once.
        /// </summary>
        List<string> listSymbolAndClass = new List<string>();
        List<string> listClass = new List<string>();
        /// <summary>
        /// Robot model stored by LoadInitialSettings. Every later panel-to-indicator match uses its
        /// IndicatorsRobot list, so calling those methods earlier fails on a null reference.
        /// </summary>
        ScriptSolution.Model.BaseRobotModel _robot;
        AllTerminals _absTerminal;
        /// <summary>
        /// Time frame types offered in each panel's type combobox. SetAvalibleTimeFrame fills it
        /// from the source type down to Minute.
        /// </summary>
        ObservableCollection<EnumTimeFrame> _avalibleTimeFrame = new ObservableCollection<EnumTimeFrame>();
        /// <summary>
        /// Period text and type last passed to SetAvalibleTimeFrame, which
        /// SetCurrentTImeFrameAndInterval applies to every panel.
        /// </summary>
        string _currentTimeFrame = "1";
        EnumTimeFrame _currentTypeTimeFrame = EnumTimeFrame.Minute;
        /// <summary>
        /// When this is non-null, LoadSymbol leaves both instrument lists empty.
        /// </summary>
        DataRobots _dataRobots;

        public UcIndiView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Загрузка из настроек оптимизаций
        /// </summary>
        /// <param name="brm"></param>
        public void LoadFromOptimSettings(BaseRobotModel brm)
        {
            // LoadSymbol reads _absTerminal, so LoadInitialSettings must already have stored the
            // terminal.
            LoadSymbol();

            // Only children that are BaseViewIndi panels are filled. A panel belongs to an
            // indicator when its GpbxName equals the indicator's NameForControl, the field name
            // given by SetParamIndiNewScript.
            foreach (var item in LbxIndicators.Children)
            {
                if (item is BaseViewIndi)
                {
                    BaseViewIndi iBVi = item as BaseViewIndi;

                    foreach (var itemInd in brm.IndicatorsRobot)
                    {
                        if (itemInd.NameForControl == iBVi.GpbxName)
                        {
                            // Copies the indicator's time frame type and period from the
                            // optimisation model into the panel's combobox and textbox.
                            iBVi.CmbxTypeIntervalSelectedItem = itemInd.TimeFrameType;
                            iBVi.TxbxIntervalText = itemInd.TimeFramePeriod.ToString();

                            foreach (var itemLines in itemInd.LinesIndicators)
                            {
                                foreach (var itemStpl in iBVi.GetShildrenStplBase())
                                {
                                    ViewLine VL = itemStpl as ViewLine;

                                    if (VL != null)
                                    {
                                        // Lines are matched by their displayed header, not by
                                        // control name, so two lines with the same header both
                                        // take values from each matching line.
                                        if (itemLines.NameLine == VL.Header)
                                        {
                                            foreach (var itemChlid in VL.GetShildrenStpl())
                                            {
                                                string nameControll = "";

                                                // Textbox controls hold numeric parameters. The
                                                // control's Name is the parameter's NameControl, as
                                                // set when LoadInitialSettings built the panel.
                                                if (itemChlid is ItemStplTxbx)
                                                {
                                                    ItemStplTxbx iStplTxbx = itemChlid as ItemStplTxbx;
                                                    nameControll = iStplTxbx.Name;

                                                    foreach (var setng in itemLines.LineParam)
                                                    {
                                                        if (setng.NameControl == nameControll)
                                                        {
                                                            iStplTxbx.TxbxText = setng.Value.ToString();
                                                        }
                                                    }

                                                    // The shift textbox is not in LineParam. It is found
                                                    // by the fixed name Shift from
                                                    // Cfg.LineParamIndiEnum, which LoadInitialSettings
                                                    // gave it.
                                                    if (itemLines.IsShift)
                                                    {
                                                        if (nameControll == ScriptSolution.Config.Cfg.LineParamIndiEnum.Shift.ToString())
                                                        {
                                                            iStplTxbx.TxbxText = itemLines.Shift.ToString();
                                                        }
                                                    }
                                                }

                                                if (itemChlid is ItemStplCmbx)
                                                {
                                                    ItemStplCmbx iStplCmbx = itemChlid as ItemStplCmbx;
                                                    nameControll = iStplCmbx.Name;

                                                    foreach (var setng in itemLines.LineParam)
                                                    {
                                                        // A combobox parameter is only selected when the
                                                        // model holds a non-empty string value; an empty
                                                        // ValueString keeps the current selection.
                                                        if (setng.NameControl == nameControll && !String.IsNullOrEmpty(setng.ValueString))
                                                        {
                                                            iStplCmbx.SelectedItem = setng.ValueString;
                                                        }
                                                    }

                                                    // The Method and TypePrice comboboxes are extra
                                                    // controls named after Cfg.LineParamIndiEnum values.
                                                    // They show the line's enum value as its name
                                                    // string.
                                                    if (itemLines.IsMethodCalculation && nameControll == Cfg.LineParamIndiEnum.Method.ToString())
                                                    {
                                                        iStplCmbx.SelectedItem = itemLines.MethodCalculation.ToString();
                                                    }

                                                    if (itemLines.IsTypePriceSeries && nameControll == Cfg.LineParamIndiEnum.TypePrice.ToString())
                                                    {
                                                        iStplCmbx.SelectedItem = itemLines.TypePriceSeries.ToString();
                                                    }
                                                }



                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Brings the robot's indicator list in line with the script and rebuilds all panels. Any
        /// earlier panels are discarded and replaced with new ones in indicator order. With rebuild
        /// set, values typed into the old panels are first saved into brm. The instrument and class
        /// code arguments are not read here.
        /// </summary>
        public void LoadInitialSettings(Script logic, BaseRobotModel brm, AllTerminals abstractTerminal, DataRobots dataRobots, string instr, string classCode, bool rebuild = false)
        {
            _robot = brm;
            _absTerminal = abstractTerminal;
            _dataRobots = dataRobots;

            // Must follow the three field assignments above, because LoadSymbol reads _absTerminal
            // and _dataRobots.
            LoadSymbol();

            List<BaseViewIndi> newListIndi = new List<BaseViewIndi>();

            List<string> listNameIndiOwnerScript = new List<string>();

            // Replaces _robot.IndicatorsRobot with the script's indicators and returns their field
            // names. When logic is null it returns an empty list and leaves the model unchanged.
            listNameIndiOwnerScript = SetParamIndiNewScript(logic);

            // Removes every indicator whose name is not among the script's fields. The i-- keeps
            // the index on the element that moved into the removed slot. With a null script the
            // name list is empty, so every indicator is removed.
            for (int i = 0; i < _robot.IndicatorsRobot.Count; i++)
            {
                bool isInlistNameIndiOwnerScript = false;

                foreach (var item1 in listNameIndiOwnerScript)
                {
                    if (_robot.IndicatorsRobot[i].NameForControl == item1)
                    { isInlistNameIndiOwnerScript = true; }
                }

                if (!isInlistNameIndiOwnerScript)
                {
                    _robot.IndicatorsRobot.RemoveAt(i);
                    i--;
                }
            }

            bool isExist = false;

            // Walks the existing children backwards so that RemoveAt(i) does not shift the
            // elements still to be visited. A child stays only if it is a panel whose name matches
            // a remaining indicator.
            for (int i = LbxIndicators.Children.Count - 1; i >= 0; i--)
            {
                UIElement item = LbxIndicators.Children[i];

                isExist = false;

                BaseViewIndi iBVi = item as BaseViewIndi;

                foreach (var itemInd in _robot.IndicatorsRobot)
                {
                    if (iBVi != null && (iBVi.GpbxName == itemInd.NameForControl))
                    {
                        // Copies every panel's current values into brm before the panels are
                        // rebuilt from the model. Otherwise the rebuild would show the values
                        // stored in the model instead. This runs once for each matching indicator.
                        if (rebuild)
                            SaveInitialSettings(logic, brm, abstractTerminal);

                        isExist = true;
                    }
                }

                if (!isExist)
                    LbxIndicators.Children.RemoveAt(i);
            }

            // Builds one new panel per indicator, in the order of IndicatorsRobot, with one
            // ViewLine per line of that indicator.
            for (int j = 0; j < _robot.IndicatorsRobot.Count; j++)
            {
                AbstractIndicators itemInd = _robot.IndicatorsRobot[j];

                BaseViewIndi iBVi = new BaseViewIndi();
                if (_absTerminal.MainSettings.CommonTradingSet.IsVisibleIndicatorsTimeFrame)
                    iBVi.VisibleTimeFrame();
                iBVi.GpbxName = itemInd.NameForControl;
                iBVi.GpbxHeader = itemInd.Name ?? "";
                iBVi.TxbxIntervalText = itemInd.TimeFramePeriod.ToString();
                iBVi.CmbxTypeIntervalItemSource = CfgBelbeNor.TypeTimeFrame;
                // Index 2 is the default entry of CfgBelbeNor.TypeTimeFrame. It is replaced by the
                // indicator's own type unless that type is None.
                iBVi.CmbxTypeIntervalSelectedIndex = 2;

                if (itemInd.TimeFrameType != EnumTimeFrame.None)
                    iBVi.CmbxTypeIntervalSelectedItem = itemInd.TimeFrameType;

                // Refreshes the line names on the model before they are read below as ViewLine
                // headers.
                itemInd.SetNameLine();


                if (itemInd.LinesIndicators.Count > 0)
                {
                    for (int i = 0; i < itemInd.LinesIndicators.Count; i++)
                    {
                        SettingLines item = itemInd.LinesIndicators[i];
                        ViewLine VL = new ViewLine();
                        VL.Name = item.NameLineForControl;

                        // The header is hidden only when the new view has no header and the line
                        // has no name; otherwise the line name becomes the header.
                        if (String.IsNullOrEmpty(VL.Header) && String.IsNullOrEmpty(item.NameLine))
                        {
                            VL.VisibleHeader = Visibility.Collapsed;
                        }
                        else
                        {
                            VL.Header = item.NameLine;
                        }







                        foreach (var setng in item.LineParam)
                        {
                            // How each parameter is shown depends on ValueString. If it is empty,
                            // the parameter is numeric and gets a textbox filled from Value.
                            // Otherwise it gets a combobox fed by ListString, with ValueString
                            // selected. Exactly one of the two branches runs for each parameter.
                            if (String.IsNullOrEmpty(setng.ValueString))
                            {
                                ItemStplTxbx iStpl = new ItemStplTxbx();
                                iStpl.Name = setng.NameControl;
                                iStpl.TxblText = setng.Name;
                                iStpl.TxbxText = setng.Value.ToString();
                                VL.StplChildren = iStpl;
                            }

                            if (!String.IsNullOrEmpty(setng.ValueString))
                            {
                                ItemStplCmbx iStpl = new ItemStplCmbx();
                                iStpl.Name = setng.NameControl;
                                iStpl.TxblText = setng.Name;
                                iStpl.CmbxSource = setng.ListString;
                                iStpl.SelectedInex = 0;
                                iStpl.SelectedItem = setng.ValueString;
                                VL.StplChildren = iStpl;
                            }
                        }

                        // The optional shift, calculation method and price series controls get
                        // fixed names from Cfg.LineParamIndiEnum and localised labels.
                        // SaveInitialSettings, LoadFromOptimSettings and ChangeLanguage find them
                        // by those names.
                        if (item.IsShift)
                        {
                            ItemStplTxbx iStpl = new ItemStplTxbx();
                            iStpl.Name = Cfg.LineParamIndiEnum.Shift.ToString();
                            iStpl.TxblText = LanguageModel.GetString(LanguageIndiKeys.Shift);
                            iStpl.TxbxText = item.Shift.ToString();
                            VL.StplChildren = iStpl;
                        }

                        if (item.IsMethodCalculation)
                        {
                            ItemStplCmbx iStpl = new ItemStplCmbx();
                            iStpl.Name = Cfg.LineParamIndiEnum.Method.ToString();
                            iStpl.TxblText = LanguageModel.GetString(LanguageIndiKeys.Method);
                            iStpl.CmbxSource = ParamIndicators.EnumMethodCalcultaionList;
                            iStpl.SelectedInex = 0;
                            iStpl.SelectedItem = item.MethodCalculation.ToString();
                            VL.StplChildren = iStpl;
                        }

                        if (item.IsTypePriceSeries)
                        {
                            ItemStplCmbx iStpl = new ItemStplCmbx();
                            iStpl.Name = Cfg.LineParamIndiEnum.TypePrice.ToString();
                            iStpl.TxblText = LanguageModel.GetString(LanguageIndiKeys.TypePrice);
                            iStpl.CmbxSource = ParamIndicators.EnumPriceSeriesList;
                            iStpl.SelectedInex = 0;
                            iStpl.SelectedItem = item.TypePriceSeries.ToString();
                            VL.StplChildren = iStpl;
                        }

                        // A line view is attached only if it has a control name and at least one
                        // control; lines without a name or without parameters show nothing.
                        if (!String.IsNullOrEmpty(item.NameLineForControl))
                        {
                            if (item.LineParam.Count > 0 || item.IsTypePriceSeries || item.IsMethodCalculation || item.IsShift)
                                iBVi.StplChildren = VL;
                        }


                    }
                }

                // Inserting at j puts the new panel ahead of the surviving old ones. The panel is
                // also recorded so the children can be replaced below.
                LbxIndicators.Children.Insert(j, iBVi);
                newListIndi.Add(iBVi);
            }


            // Removes the old panels that were kept for the rebuild save, and also the new ones.
            // Re-adding newListIndi leaves exactly one new panel per indicator, in indicator
            // order.
            LbxIndicators.Children.Clear();

            foreach (var item in newListIndi)
            {
                LbxIndicators.Children.Add(item);
            }
        }

        /// <summary>
        /// Список инструментов
        /// </summary>
        private void LoadSymbol()
        {
            // Both lists are recreated on every call, so entries from an earlier call never
            // remain. They stay empty when _dataRobots is set.
            listSymbolAndClass = new List<string>();
            listClass = new List<string>();

            ObservableList<ISecurity> listSm = _absTerminal.CurrentList;

            if (_dataRobots == null)
            {
                for (int i = 0; i < listSm.Count; i++)
                {
                    if (!listClass.Contains(listSm[i].ClassCode))
                        listClass.Add(listSm[i].ClassCode);

                    // A class code is added to listClass only the first time it is seen, but every
                    // security adds its own "Symbol/ClassCode" entry.
                    listSymbolAndClass.Add(listSm[i].Symbol + "/" + listSm[i].ClassCode);
                }
            }
        }


        /// <summary>
        /// Writes the values shown in each panel back into the matching indicators of brm. Each
        /// changed value also goes through ResetStratetgy, which sets Tag to true; nothing here
        /// sets Tag back to false. The logic and abstractTerminal arguments are not read.
        /// </summary>
        public void SaveInitialSettings(Script logic, BaseRobotModel brm, AllTerminals abstractTerminal)
        {
            foreach (var item in LbxIndicators.Children)
            {
                if (item is BaseViewIndi)
                {
                    BaseViewIndi iBVi = item as BaseViewIndi;

                    foreach (var itemInd in brm.IndicatorsRobot)
                    {
                        if (itemInd.NameForControl == iBVi.GpbxName)
                        {
                            // Each ResetStratetgy call compares the model's old value with the
                            // control's value as strings, so it runs before the model is
                            // overwritten.
                            ResetStratetgy(itemInd.TimeFrameType.ToString(), iBVi.CmbxTypeIntervalSelectedItem.ToString());
                            itemInd.TimeFrameType = (EnumTimeFrame)iBVi.CmbxTypeIntervalSelectedItem;
                            ResetStratetgy(itemInd.TimeFramePeriod.ToString(), iBVi.TxbxIntervalText);
                            // Convert.ToInt32 throws FormatException if the period text is not an
                            // integer, and the exception leaves the remaining panels unsaved.
                            itemInd.TimeFramePeriod = Convert.ToInt32(iBVi.TxbxIntervalText);

                            // Symbol and class code are cleared on every save. They are filled
                            // again below only when the indicator is anchored to an optimisation
                            // parameter.
                            itemInd.ClassCode = "";
                            itemInd.Symbol = "";

                            if (!String.IsNullOrEmpty(itemInd.AnchorToControl))
                            {
                                #region Установка Symbol и ClassCode
                                foreach (var item1 in brm.ParamOptimizationsRobot)
                                {
                                    if (item1.NameParam == itemInd.AnchorToControl)
                                    {
                                        // The anchored parameter's string value is split on '/'.
                                        // For example, "ABC/XYZ" gives Symbol "ABC" and ClassCode
                                        // "XYZ". A value without a slash leaves both empty.
                                        string[] deviationSm = item1.ValueString.Split('/');

                                        if (deviationSm.Length > 1)
                                        {
                                            itemInd.ClassCode = deviationSm[1];
                                            itemInd.Symbol = deviationSm[0];
                                        }
                                    }
                                }
                            }

                            #endregion

                            foreach (var itemLines in itemInd.LinesIndicators)
                            {
                                foreach (var itemStpl in iBVi.GetShildrenStplBase())
                                {
                                    ViewLine VL = itemStpl as ViewLine;

                                    if (VL != null)
                                    {
                                        // As in LoadFromOptimSettings, lines are matched to views
                                        // by NameLine against the header.
                                        if (itemLines.NameLine == VL.Header)
                                        {
                                            foreach (var itemChlid in VL.GetShildrenStpl())
                                            {
                                                string nameControll = "";
                                                string value = "";

                                                if (itemChlid is ItemStplTxbx)
                                                {
                                                    ItemStplTxbx iStplTxbx = itemChlid as ItemStplTxbx;
                                                    nameControll = iStplTxbx.Name;
                                                    value = iStplTxbx.TxbxText;

                                                    // An empty textbox counts as "1", so the conversions
                                                    // below never receive an empty string.
                                                    if (String.IsNullOrEmpty(value))
                                                        value = "1";

                                                    foreach (var setng in itemLines.LineParam)
                                                    {
                                                        if (setng.NameControl == nameControll)
                                                        {
                                                            ResetStratetgy(setng.Value.ToString(), value);
                                                            // The value goes through
                                                            // ConfigTermins.ConvertToDoubleMy and is kept to six
                                                            // decimal places; for example, "0.1234567" is stored
                                                            // as 0.123457.
                                                            setng.Value = Math.Round(ConfigTermins.ConvertToDoubleMy(value), 6);
                                                        }
                                                    }

                                                    if (itemLines.IsShift)
                                                    {
                                                        if (nameControll == ScriptSolution.Config.Cfg.LineParamIndiEnum.Shift.ToString())
                                                        {
                                                            ResetStratetgy(itemLines.Shift.ToString(), value);
                                                            // A negative shift is stored as a positive number;
                                                            // for example, "-3" becomes 3. Non-integer text such
                                                            // as "2.5" makes Convert.ToInt32 throw.
                                                            itemLines.Shift = Math.Abs(Convert.ToInt32(value));
                                                        }
                                                    }
                                                }

                                                if (itemChlid is ItemStplCmbx)
                                                {
                                                    ItemStplCmbx iStplCmbx = itemChlid as ItemStplCmbx;
                                                    nameControll = iStplCmbx.Name;
                                                    value = iStplCmbx.SelectedItem;

                                                    foreach (var setng in itemLines.LineParam)
                                                    {
                                                        if (setng.NameControl == nameControll)
                                                        {
                                                            // A combobox value replaces ValueString only for
                                                            // parameters that have a non-empty list of choices.
                                                            if (setng.ListString != null && setng.ListString.Count > 0)
                                                            {
                                                                ResetStratetgy(setng.ValueString, value);
                                                                setng.ValueString = value;
                                                            }
                                                        }
                                                    }

                                                    // The selected text is compared with each method
                                                    // name in turn and sets the matching enum value.
                                                    // Text that matches no listed name leaves
                                                    // MethodCalculation unchanged.
                                                    if (itemLines.IsMethodCalculation)
                                                    {
                                                        if (value == ParamIndicators.EnumMethodCalcultaion.Average.ToString())
                                                        {
                                                            ResetStratetgy(itemLines.MethodCalculation.ToString(), value);
                                                            itemLines.MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Average;
                                                        }
                                                        if (value == ParamIndicators.EnumMethodCalcultaion.Decimal.ToString())
                                                        {
                                                            ResetStratetgy(itemLines.MethodCalculation.ToString(), value);
                                                            itemLines.MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Decimal;
                                                        }
                                                        if (value == ParamIndicators.EnumMethodCalcultaion.Log.ToString())
                                                        {
                                                            ResetStratetgy(itemLines.MethodCalculation.ToString(), value);
                                                            itemLines.MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Log;
                                                        }
                                                    }

                                                    // Same matching for the price series. Only the six
                                                    // names checked below are taken; any other selection
                                                    // keeps the previous TypePriceSeries.
                                                    if (itemLines.IsTypePriceSeries)
                                                    {
                                                        if (value == ParamIndicators.EnumPriceSeries.Close.ToString())
                                                        {
                                                            ResetStratetgy(itemLines.TypePriceSeries.ToString(), value);
                                                            itemLines.TypePriceSeries = ParamIndicators.EnumPriceSeries.Close;
                                                        }
                                                        if (value == ParamIndicators.EnumPriceSeries.High.ToString())
                                                        {
                                                            ResetStratetgy(itemLines.TypePriceSeries.ToString(), value);
                                                            itemLines.TypePriceSeries = ParamIndicators.EnumPriceSeries.High;
                                                        }
                                                        if (value == ParamIndicators.EnumPriceSeries.Low.ToString())
                                                        {
                                                            ResetStratetgy(itemLines.TypePriceSeries.ToString(), value);
                                                            itemLines.TypePriceSeries = ParamIndicators.EnumPriceSeries.Low;
                                                        }
                                                        if (value == ParamIndicators.EnumPriceSeries.Median.ToString())
                                                        {
                                                            ResetStratetgy(itemLines.TypePriceSeries.ToString(), value);
                                                            itemLines.TypePriceSeries = ParamIndicators.EnumPriceSeries.Median;
                                                        }
                                                        if (value == ParamIndicators.EnumPriceSeries.Open.ToString())
                                                        {
                                                            ResetStratetgy(itemLines.TypePriceSeries.ToString(), value);
                                                            itemLines.TypePriceSeries = ParamIndicators.EnumPriceSeries.Open;
                                                        }
                                                        if (value == ParamIndicators.EnumPriceSeries.Typical.ToString())
                                                        {
                                                            ResetStratetgy(itemLines.TypePriceSeries.ToString(), value);
                                                            itemLines.TypePriceSeries = ParamIndicators.EnumPriceSeries.Typical;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the robot's indicator list from the script's public fields, which are found by
        /// reflection. Each field holding a CreateIndicator becomes one indicator named after the
        /// field. A saved indicator with that name is reused; otherwise the script's own param is
        /// added. The list is then replaced, so saved indicators without a matching field are
        /// dropped. Returns the field names in discovery order.
        /// </summary>
        private List<string> SetParamIndiNewScript(Script logic)
        {
            // With no script, no indicators are reported and _robot is not touched;
            // LoadInitialSettings then removes every indicator.
            if (logic == null)
                return new List<string>();

            List<string> listNameIndiOwnerScript = new List<string>();

            Type species = logic.GetType();
            // counter is the position of the current CreateIndicator among those found so far,
            // starting at 0 for the first.
            int counter = -1;

            ObservableCollection<AbstractIndicators> newListIndi = new ObservableCollection<AbstractIndicators>();
            // Type.GetFields with no arguments returns only public fields, so non-public indicator
            // fields are skipped.
            foreach (System.Reflection.FieldInfo member in species.GetFields())
            {
                object value = member.GetValue(logic);
                if (value is CreateIndicator)
                {
                    CreateIndicator indi = value as CreateIndicator;
                    counter++;

                    // Naming the script's param after its field is what ties panels (GpbxName) and
                    // saved indicators to this field.
                    AbstractIndicators item = indi.param;

                    item.NameForControl = member.Name;


                    listNameIndiOwnerScript.Add(member.Name);

                    bool isNewIndi = false;

                    for (int i = 0; i < _robot.IndicatorsRobot.Count; i++)
                    {
                        if (_robot.IndicatorsRobot[i].NameForControl == member.Name)
                        {
                            #region Установка цвета и видимости 

                            for (int j = 0; j < _robot.IndicatorsRobot[i].LinesIndicators.Count; j++)
                            {
                                if (item.LinesIndicators.Count > j)
                                {
                                    _robot.IndicatorsRobot[i].LinesIndicators[j].ColorLine = item.LinesIndicators[j].ColorLine;
                                    _robot.IndicatorsRobot[i].LinesIndicators[j].ArgbLine = item.LinesIndicators[j].ArgbLine;
                                }
                            }
                            #endregion

                            isNewIndi = true;
                            // newListIndi already holds counter items at this point, so inserting
                            // at counter appends and keeps the fields' order.
                            newListIndi.Insert(counter, _robot.IndicatorsRobot[i]);
                            break;
                        }
                    }
                    // The flag is true when a saved indicator was reused. Otherwise the script's
                    // param is inserted both into the old list and into the new one.
                    if (!isNewIndi)
                    {
                        _robot.IndicatorsRobot.Insert(counter, item);
                        newListIndi.Insert(counter, item);
                    }
                }
            }

            // Swaps in the new collection. Saved indicators that match no field are dropped, and
            // the order follows the script's fields.
            _robot.IndicatorsRobot = newListIndi;

            return listNameIndiOwnerScript;
        }

        /// <summary>
        /// Links the script to the saved settings when it is loaded. Each public CreateIndicator
        /// field gets the saved indicator with its field name as its param, with colours still
        /// taken from the script. Unknown fields are added to brm's list. Unlike
        /// SetParamIndiNewScript, nothing is removed and the list order is not changed. logic must
        /// not be null.
        /// </summary>
        public void SetParamIndiNewScriptOnLoad(BaseRobotModel brm, Script logic)
        {
            List<string> listNameIndiOwnerScript = new List<string>();

            Type species = logic.GetType();

            foreach (System.Reflection.FieldInfo member in species.GetFields())
            {
                object value = member.GetValue(logic);
                if (value is CreateIndicator)
                {
                    CreateIndicator indi = value as CreateIndicator;

                    AbstractIndicators item = indi.param;

                    item.NameForControl = member.Name;

                    listNameIndiOwnerScript.Add(member.Name);

                    bool isNewIndi = false;

                    for (int i = 0; i < brm.IndicatorsRobot.Count; i++)
                    {
                        if (brm.IndicatorsRobot[i].NameForControl == member.Name)
                        {
                            #region Установка цвета и видимости 

                            for (int j = 0; j < brm.IndicatorsRobot[i].LinesIndicators.Count; j++)
                            {
                                if (item.LinesIndicators.Count > j)
                                {
                                    brm.IndicatorsRobot[i].LinesIndicators[j].ColorLine = item.LinesIndicators[j].ColorLine;
                                    brm.IndicatorsRobot[i].LinesIndicators[j].ArgbLine = item.LinesIndicators[j].ArgbLine;
                                }
                            }
                            #endregion
                            // The script's field now points at the saved model object, so later
                            // edits to brm's indicator are seen through the script.
                            indi.param = brm.IndicatorsRobot[i];
                            isNewIndi = true;
                            break;
                        }
                    }
                    if (!isNewIndi)
                    {
                        // A new indicator without its own symbol takes the robot's instrument,
                        // time frame type and period. One that already has a symbol keeps its own
                        // time frame.
                        if (String.IsNullOrEmpty(item.Symbol))
                        {
                            item.Symbol = brm.Instrument;
                            item.TimeFrameType = brm.TimeframeType;
                            item.TimeFramePeriod = brm.TimeframePeriod;
                        }
                        brm.IndicatorsRobot.Add(item);
                    }
                }
            }

        }

        /// <summary>
        /// Marks the control as changed by setting Tag to true when the stored and shown values
        /// differ. Callers pass values as strings, for example TimeFramePeriod 5 against textbox
        /// text "5", which counts as equal.
        /// </summary>
        private void ResetStratetgy(string robot, string control)
        {
            if (robot != control)
            {
                Tag = true;
            }
        }
        private void ResetStratetgy(bool robot, bool control)
        {
            if (robot != control)
            {
                Tag = true;
            }
        }

        /// <summary>
        /// Puts the period text into every panel that matches an indicator. It does nothing before
        /// the control is initialised. _robot must already be set by LoadInitialSettings.
        /// </summary>
        public void ChangeTimeFrame(string inst)
        {
            if (LbxIndicators != null && IsInitialized)
            {
                foreach (var item in LbxIndicators.Children)
                {
                    if (item is BaseViewIndi)
                    {
                        BaseViewIndi iBVi = item as BaseViewIndi;

                        foreach (var itemInd in _robot.IndicatorsRobot)
                        {
                            if (itemInd.NameForControl == iBVi.GpbxName)
                            {
                                iBVi.TxbxIntervalText = inst;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Selects a time frame type given by name in every matching panel; text that does not
        /// parse to an EnumTimeFrame leaves the selection unchanged.
        /// </summary>
        public void ChangeTypeTimeFrame(string inst)
        {
            if (LbxIndicators != null && IsInitialized)
            {
                foreach (var item in LbxIndicators.Children)
                {
                    if (item is BaseViewIndi)
                    {
                        BaseViewIndi iBVi = item as BaseViewIndi;

                        foreach (var itemInd in _robot.IndicatorsRobot)
                        {
                            if (itemInd.NameForControl == iBVi.GpbxName)
                            {
                                EnumTimeFrame typeTimeFrame;
                                // Enum.TryParse is case-sensitive here and also accepts numeric
                                // strings, so "1" selects the member whose value is 1.
                                if (Enum.TryParse(inst, out typeTimeFrame))
                                    iBVi.CmbxTypeIntervalSelectedItem = typeTimeFrame;
                            }
                        }
                    }
                }
            }
        }
        public void ChangeInstrument(string inst, string classcode)
        {
        }

        /// <summary>
        /// Writes each matching panel's time frame type and period into the indicators of the model
        /// stored by LoadInitialSettings. It returns true whenever it completes; non-integer period
        /// text throws instead. ResetStratetgy is not called, so Tag is not set.
        /// </summary>
        public bool CheckTimeFrameIndi(BaseRobotModel brm)
        {
            foreach (var item in LbxIndicators.Children)
            {
                if (item is BaseViewIndi)
                {
                    BaseViewIndi iBVi = item as BaseViewIndi;

                    foreach (var itemInd in _robot.IndicatorsRobot)
                    {
                        if (itemInd.NameForControl == iBVi.GpbxName)
                        {
                            itemInd.TimeFrameType = (EnumTimeFrame)iBVi.CmbxTypeIntervalSelectedItem;
                            itemInd.TimeFramePeriod = Convert.ToInt32(iBVi.TxbxIntervalText);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Offers, in each panel, only time frame types that can be built from the source type,
        /// then applies the given type and period. For example, Minute gives [Minute]; Tick gives
        /// [Tick, Second, Minute]; Range gives [Range, Volume, Tick, Second, Minute].
        /// </summary>
        public void SetAvalibleTimeFrame(EnumTimeFrame source, string timeFrame)
        {
            _avalibleTimeFrame.Clear();
            _avalibleTimeFrame.Add(EnumTimeFrame.Minute);

            // Each nested test adds the next coarser-to-finer type at the front and stops once the
            // source is reached. A source not found in the chain, such as None, therefore yields
            // all six types, from PointAndFigure down to Minute.
            if (source != EnumTimeFrame.Minute)
            {
                _avalibleTimeFrame.Insert(0, EnumTimeFrame.Second);
                if (source != EnumTimeFrame.Second)
                {
                    _avalibleTimeFrame.Insert(0, EnumTimeFrame.Tick);
                    if (source != EnumTimeFrame.Tick)
                    {
                        _avalibleTimeFrame.Insert(0, EnumTimeFrame.Volume);
                        if (source != EnumTimeFrame.Volume)
                        {
                            _avalibleTimeFrame.Insert(0, EnumTimeFrame.Range);
                            if (source != EnumTimeFrame.Range)
                            {
                                _avalibleTimeFrame.Insert(0, EnumTimeFrame.PointAndFigure);
                            }
                        }
                    }
                }
            }

            // Both values must be stored before the call below, which reads them.
            _currentTimeFrame = timeFrame;
            _currentTypeTimeFrame = source;
            SetCurrentTImeFrameAndInterval();
        }


        /// <summary>
        /// Applies _avalibleTimeFrame, _currentTypeTimeFrame and _currentTimeFrame to every panel
        /// that matches an indicator.
        /// </summary>
        private void SetCurrentTImeFrameAndInterval()
        {
            foreach (var item in LbxIndicators.Children)
            {
                if (item is BaseViewIndi)
                {
                    BaseViewIndi iBVi = item as BaseViewIndi;

                    foreach (var itemInd in _robot.IndicatorsRobot)
                    {
                        if (itemInd.NameForControl == iBVi.GpbxName)
                        {
                            iBVi.CmbxTypeIntervalItemSource = _avalibleTimeFrame;

                            // Index 0 is the first available type, and it stays selected when the
                            // current type is None; any other current type replaces it.
                            iBVi.CmbxTypeIntervalSelectedIndex = 0;

                            if (_currentTypeTimeFrame != EnumTimeFrame.None)
                                iBVi.CmbxTypeIntervalSelectedItem = _currentTypeTimeFrame;

                            iBVi.TxbxIntervalText = _currentTimeFrame;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the localised texts of all panels: line headers, parameter labels and the
        /// fixed Shift, TypePrice and Method labels. The values in the controls are not changed.
        /// </summary>
        public void ChangeLanguage()
        {
            #region Обновление язык.
            // Any exception is caught and ignored, so an error leaves the labels updated only up
            // to that point.
            try
            {
                foreach (var item in LbxIndicators.Children)
                {
                    if (item is BaseViewIndi)
                    {
                        BaseViewIndi iBVi = item as BaseViewIndi;

                        foreach (var itemInd in _robot.IndicatorsRobot)
                        {

                            // SetNameLine runs for every indicator on each panel pass, so the line
                            // names are regenerated before any of them is read.
                            itemInd.SetNameLine();

                            if (itemInd.NameForControl == iBVi.GpbxName)
                            {
                                foreach (var itemLines in itemInd.LinesIndicators)
                                {
                                    foreach (var itemStpl in iBVi.GetShildrenStplBase())
                                    {
                                        ViewLine VL = itemStpl as ViewLine;

                                        if (VL != null)
                                        {
                                            // Here lines are matched by NameLineForControl against
                                            // the view Name set in LoadInitialSettings. That name
                                            // does not depend on the language, whereas the header
                                            // does.
                                            if (itemLines.NameLineForControl == VL.Name)
                                            {
                                                VL.Header = itemLines.NameLine;

                                                foreach (var setng in itemLines.LineParam)
                                                {
                                                    foreach (var itemChlid in VL.GetShildrenStpl())
                                                    {
                                                        if (itemChlid is ItemStplTxbx)
                                                        {
                                                            if (((ItemStplTxbx)itemChlid).Name == setng.NameControl)
                                                            {
                                                                ((ItemStplTxbx)itemChlid).TxblText = setng.Name;
                                                            }

                                                            if (((ItemStplTxbx)itemChlid).Name == Cfg.LineParamIndiEnum.Shift.ToString())
                                                            {
                                                                ((ItemStplTxbx)itemChlid).TxblText = LanguageModel.GetString(LanguageIndiKeys.Shift);
                                                            }
                                                        }

                                                        if (itemChlid is ItemStplCmbx)
                                                        {
                                                            if (((ItemStplCmbx)itemChlid).Name == setng.NameControl)
                                                            {
                                                                ((ItemStplCmbx)itemChlid).TxblText = setng.Name;
                                                            }

                                                            if (((ItemStplCmbx)itemChlid).Name == Cfg.LineParamIndiEnum.TypePrice.ToString())
                                                            {
                                                                ((ItemStplCmbx)itemChlid).TxblText = LanguageModel.GetString(LanguageIndiKeys.TypePrice);
                                                            }

                                                            if (((ItemStplCmbx)itemChlid).Name == Cfg.LineParamIndiEnum.Method.ToString())
                                                            {
                                                                ((ItemStplCmbx)itemChlid).TxblText = LanguageModel.GetString(LanguageIndiKeys.Method);
                                                            }
                                                        }
                                                    }
                                                }
                                                // Only the first view with a matching name is
                                                // updated for each line.
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }
            #endregion
        }
    }
}

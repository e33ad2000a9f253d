/*
 * Shows a trading script's optimization parameters as a stack of editor controls, and copies
 * values between those controls and a robot's stored parameter list. LoadInitialSettings keeps the
 * robot and calls ListFields. ListFields first merges the script's public ParamOptimization fields
 * into the robot's list, then builds one control per visible parameter and names each control
 * after the parameter's NameVariable. LoadOptimSetting and SaveInitialSettings later walk the
 * controls and match them to parameters by that name: the first fills the controls, the second
 * writes edits back. Any differing value sets the control's Tag to true, and a newly chosen
 * instrument can empty the robot's instrument list so it gets reloaded.
 */
#pragma warning disable CA1416
using ScriptSolution;
using StyleAndControls.Controls.ViewForOtimParam;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ScriptSolution.Model;
using ScriptSolution.Data;
using Adapter;
using System.Collections.ObjectModel;

namespace ModulSolution.View.UC
{
    /// <summary>
    /// Логика взаимодействия для UcRobotsView.xaml
    /// </summary>
    public partial class UcRobotsView : UserControl
    {
        /// <summary>
        /// Robot whose ParamOptimizationsRobot list the controls mirror; ListFields and
        /// SetVariableScript read it, so LoadInitialSettings must set it before they run.
        /// </summary>
        private BaseRobotModel _robot;
        private AllTerminals _absTerminal;
        public UcRobotsView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Метод вызываемый вообщее
        /// </summary>
        /// <param name="logic">скрипт</param>
        /// <param name="brm">роботм даные из бд </param>
        /// <param name="abstractTerminal">терминалы</param>
        public void LoadInitialSettings(Script logic, BaseRobotModel brm, AllTerminals abstractTerminal)
        {
            // The robot is stored before ListFields runs, because ListFields and SetVariableScript
            // work on _robot, not on a parameter.
            _robot = brm;
            _absTerminal = abstractTerminal;

            // Rebuilds the robot's parameter list from the script and replaces every control in
            // LbxUserElement.
            ListFields(logic);
        }

        /// <summary>
        /// Метод вызываемый при запуске программы
        /// </summary>
        /// <param name="brm">робот</param>
        public void LoadOptimSetting(BaseRobotModel brm)
        {
            // Each control is matched to a parameter by comparing its Name with NameVariable; a
            // control with no matching parameter keeps what ListFields put in it.
            foreach (var sp in LbxUserElement.Children)
            {
                if (sp is ItemLbxCmbx)
                {
                    // This loop has no break, so it runs through the whole list and the last
                    // parameter whose name matches wins.
                    foreach (ParamOptimization item in brm.ParamOptimizationsRobot)
                    {
                        // A combo box with nothing selected is left as it is, even when a
                        // parameter with its name exists.
                        if ((sp as ItemLbxCmbx).SelectedItem != null)
                        {
                            if ((sp as ItemLbxCmbx).Name == item.NameVariable)
                            {
                                ((sp as ItemLbxCmbx).SelectedItem) = item.ValueString;
                            }
                        }
                    }
                }
                if (sp is ItemLbxTxbx)
                {
                    foreach (ParamOptimization item in brm.ParamOptimizationsRobot)
                    {
                        if ((sp as ItemLbxTxbx).Name == item.NameVariable)
                        {
                            // A parameter value that cannot be formatted ends the search for this
                            // control without an error, and the text stays as it was.
                            try
                            {
                                (sp as ItemLbxTxbx).TxbxText = item.Value.ToString("#####0.########"); ;
                                break;
                            }
                            catch (Exception e) { break; }
                        }
                    }
                }
                if (sp is ItemLbxTxbxString)
                {
                    foreach (ParamOptimization item in brm.ParamOptimizationsRobot)
                    {
                        // Only parameters marked as strings fill a string box, so a numeric
                        // parameter with the same name is skipped.
                        if ((sp as ItemLbxTxbxString).Name == item.NameVariable && item.IsStirng == true)
                        {
                            (sp as ItemLbxTxbxString).TxbxText = item.ValueString;
                            break;
                        }
                    }
                }
                if (sp is ItemLbxPath)
                {
                    foreach (ParamOptimization item in brm.ParamOptimizationsRobot)
                    {
                        if ((sp as ItemLbxPath).Name == item.NameVariable && item.IsStirng == true)
                        {
                            (sp as ItemLbxPath).TxbxText = item.ValueString;
                            break;
                        }
                    }
                }
                // Only the time of day is shown, for example "09:30:00"; the date part of
                // ValueDateTime is dropped.
                if (sp is ItemLbxTxbxDateTime)
                {
                    foreach (ParamOptimization item in brm.ParamOptimizationsRobot)
                    {
                        if ((sp as ItemLbxTxbxDateTime).Name == item.NameVariable)
                        {
                            (sp as ItemLbxTxbxDateTime).TxbxText = item.ValueDateTime.TimeOfDay.ToString();
                            break;
                        }
                    }
                }
                if (sp is ItemLbxChbx)
                {
                    foreach (ParamOptimization item in brm.ParamOptimizationsRobot)
                    {
                        if ((sp as ItemLbxChbx).Name == item.NameVariable)
                        {
                            (sp as ItemLbxChbx).ChbxChecked = item.ValueBool;
                            break;
                        }
                    }
                }
                // Sets both the numeric period text and the chosen period type of the time-frame
                // control.
                if (sp is ItemLbxTimeFrame)
                {
                    foreach (ParamOptimization item in brm.ParamOptimizationsRobot)
                    {
                        if ((sp as ItemLbxTimeFrame).Name == item.NameVariable)
                        {
                            (sp as ItemLbxTimeFrame).TxbxTimeFrame = item.TimeFrame.ToString();
                            (sp as ItemLbxTimeFrame).SelectedItemTimeFrame = item.TypeTimeFrame;

                            break;
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Метод вызывается для сохранения настроек робота
        /// </summary>
        /// <param name="logic">скрипт</param>
        /// <param name="brm">данные робота</param>
        /// <param name="abstractTerminal">терминалы</param>
        public void SaveInitialSettings(Script logic, BaseRobotModel brm, AllTerminals abstractTerminal)
        {
            // Set when a chosen instrument is not yet in the robot's script instrument list; it is
            // checked once after all controls are saved.
            bool flagInfo = false;


            foreach (var sp in LbxUserElement.Children)
            {
                // Symbol pickers store their choice as one string of symbol, class code and client
                // code joined by "/".
                if (sp is ItemLbxCmbxSymbol)
                {
                    foreach (ParamOptimization item in brm.ParamOptimizationsRobot)
                    {
                        var r = (sp as ItemLbxCmbxSymbol);
                        // Nothing is written while either the symbol or the class code is
                        // unselected.
                        if (r.SelectedItemClassCode != null && r.SelectedItemSymbol != null)
                        {
                            if (r.Name == item.NameVariable)
                            {

                                // For example, symbol ABC, class XYZ and client code C1 give
                                // "ABC/XYZ/C1"; a null client code leaves the string ending in
                                // "/".
                                string temp = r.SelectedItemSymbol + "/" + r.SelectedItemClassCode + "/" + r.SelectedItemCleintCodes;

                                // An unchanged choice is skipped entirely, so neither Tag nor
                                // flagInfo changes.
                                if (temp != item.ValueString)
                                {

                                    // Picking the "не выбран" entry clears the stored value to an
                                    // empty string instead of storing the joined text.
                                    if (r.SelectedItemSymbol != "не выбран")
                                    {                       //дополнительного добавления инструментов.
                                        bool isNewSymbol = true;
                                        // Only symbol and class code are compared here; a change
                                        // of client code alone never counts as a new instrument.
                                        foreach (var item_FII in brm.FinInfoBaseInstruments.ColFinInfoFromScript)
                                        {
                                            if (item_FII.Symbol == r.SelectedItemSymbol && item_FII.ClassCode == r.SelectedItemClassCode)
                                            {
                                                isNewSymbol = false;
                                            }
                                        }
                                        if (isNewSymbol)
                                        {
                                            flagInfo = true;
                                        }
                                        // The change is flagged before the new value overwrites
                                        // the old one, because the comparison needs both.
                                        ResetStratetgy(item.ValueString, temp);
                                        item.ValueString = temp;
                                        break;
                                    }
                                    else
                                    {
                                        ResetStratetgy(item.ValueString, (""));
                                        item.ValueString = "";
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // For every combo box, the selected text replaces ValueString at the first
                // parameter with the same name.
                if (sp is ItemLbxCmbx)
                {
                    foreach (ParamOptimization item in brm.ParamOptimizationsRobot)
                    {
                        if ((sp as ItemLbxCmbx).SelectedItem != null)
                        {
                            if ((sp as ItemLbxCmbx).Name == item.NameVariable)
                            {
                                ResetStratetgy(item.ValueString, (sp as ItemLbxCmbx).SelectedItem);
                                item.ValueString = (sp as ItemLbxCmbx).SelectedItem;
                                break;
                            }
                        }
                    }
                }
                // Numeric boxes fill both Value and ValueInt from the same text.
                if (sp is ItemLbxTxbx)
                {
                    foreach (ParamOptimization item in brm.ParamOptimizationsRobot)
                    {
                        if ((sp as ItemLbxTxbx).Name == item.NameVariable)
                        {
                            // This compares the default ToString of the value, not the display
                            // format, so a value such as 0.123456789, shown as "0.12345679",
                            // counts as changed.
                            ResetStratetgy(item.Value.ToString(), (sp as ItemLbxTxbx).TxbxText);
                            try
                            {
                                if (!string.IsNullOrEmpty((sp as ItemLbxTxbx).TxbxText))
                                {
                                    item.Value = Convert.ToDouble((sp as ItemLbxTxbx).TxbxText);
                                    // ValueInt is the double rounded by Convert.ToInt32: "2.7"
                                    // gives 3, and "2.5" gives 2 because halves round to the even
                                    // number.
                                    item.ValueInt = Convert.ToInt32(Convert.ToDouble((sp as ItemLbxTxbx).TxbxText));
                                }
                                else
                                {
                                    // An empty box stores 1 in both fields, not 0.
                                    item.Value = 1;
                                    item.ValueInt = 1;
                                }
                                break;
                            }
                            catch (Exception e) { break; }
                        }

                    }
                }
                // String and path boxes copy their text only to parameters marked as strings.
                if (sp is ItemLbxTxbxString)
                {
                    foreach (ParamOptimization item in brm.ParamOptimizationsRobot)
                    {
                        if ((sp as ItemLbxTxbxString).Name == item.NameVariable && item.IsStirng == true)
                        {
                            ResetStratetgy(item.ValueString, (sp as ItemLbxTxbxString).TxbxText);
                            item.ValueString = (sp as ItemLbxTxbxString).TxbxText;
                            break;
                        }
                    }
                }
                if (sp is ItemLbxPath)
                {
                    foreach (ParamOptimization item in brm.ParamOptimizationsRobot)
                    {
                        if ((sp as ItemLbxPath).Name == item.NameVariable && item.IsStirng == true)
                        {
                            ResetStratetgy(item.ValueString, (sp as ItemLbxPath).TxbxText);
                            item.ValueString = (sp as ItemLbxPath).TxbxText;
                            break;
                        }
                    }
                }
                if (sp is ItemLbxTxbxDateTime)
                {
                    foreach (ParamOptimization item in brm.ParamOptimizationsRobot)
                    {
                        if ((sp as ItemLbxTxbxDateTime).Name == item.NameVariable)
                        {
                            ResetStratetgy(item.ValueString, (sp as ItemLbxTxbxDateTime).TxbxText);
                            // Text that is not a time keeps the stored time, as a number box does,
                            // and the save goes on with the controls after this one.
                            if (DateTime.TryParse((sp as ItemLbxTxbxDateTime).TxbxText, out var time)) item.ValueDateTime = time;
                            break;
                        }
                    }
                }
                if (sp is ItemLbxChbx)
                {
                    foreach (ParamOptimization item in brm.ParamOptimizationsRobot)
                    {
                        if ((sp as ItemLbxChbx).Name == item.NameVariable)
                        {
                            // The bool overload compares check states directly, without turning
                            // them into text.
                            ResetStratetgy(item.ValueBool, (sp as ItemLbxChbx).ChbxChecked);
                            item.ValueBool = (sp as ItemLbxChbx).ChbxChecked;
                            break;
                        }
                    }
                }
                // A time-frame control saves three things in order: the period number, the period
                // type, and then the symbol and class code it may carry.
                if (sp is ItemLbxTimeFrame)
                {
                    foreach (var item in brm.ParamOptimizationsRobot)
                    {
                        if ((sp as ItemLbxTimeFrame).Name == item.NameVariable)
                        {
                            ResetStratetgy(item.TimeFrame.ToString(), (sp as ItemLbxTimeFrame).TxbxTimeFrame);
                            // Non-numeric or empty time frame text keeps the stored time frame, as
                            // a number box does, and the save goes on; the change flag is already set.
                            if (int.TryParse((sp as ItemLbxTimeFrame).TxbxTimeFrame, out var timeFrame)) item.TimeFrame = timeFrame;
                            // The period type is compared through its ToString text and then
                            // copied as it is.
                            ResetStratetgy(item.TypeTimeFrame.ToString(), (sp as ItemLbxTimeFrame).SelectedItemTimeFrame.ToString());
                            item.TypeTimeFrame = (sp as ItemLbxTimeFrame).SelectedItemTimeFrame;

                            var zz = (sp as ItemLbxTimeFrame);
                            // Without a selected symbol and class code, the loop over parameters
                            // ends at this first name match; the period values saved above are
                            // kept.
                            if (zz.SelectedItemClassCode != null && zz.SelectedItemSymbol != null)
                            {
                                if (zz.Name == item.NameVariable)
                                {

                                    // Unlike the symbol picker, this key has no client code:
                                    // symbol ABC and class XYZ give "ABC/XYZ".
                                    string temp = zz.SelectedItemSymbol + "/" + zz.SelectedItemClassCode;

                                    if (temp != item.ValueString)
                                    {

                                        if (zz.SelectedItemSymbol != "не выбран")
                                        {
                                            bool isNewSymbol = true;
                                            foreach (var item_FII in brm.FinInfoBaseInstruments.ColFinInfoFromScript)
                                            {
                                                if (item_FII.Symbol == zz.SelectedItemSymbol && item_FII.ClassCode == zz.SelectedItemClassCode)
                                                {
                                                    isNewSymbol = false;
                                                }
                                            }
                                            if (isNewSymbol)
                                            {
                                                flagInfo = true;
                                            }
                                            ResetStratetgy(item.ValueString, temp);
                                            item.ValueString = temp;
                                            break;
                                        }
                                        else
                                        {
                                            ResetStratetgy(item.ValueString, "");
                                            item.ValueString = ("");
                                            break;
                                        }
                                    }
                                }

                            }
                            else
                            {
                                // Leaving here also stops the search for later parameters with the
                                // same name.
                                break;
                            }
                        }
                    }
                }
            }

            // The instrument list is emptied and marked for update only when a new instrument was
            // chosen and the robot's IsNotCalculationScript is set.
            if (flagInfo && brm.IsNotCalculationScript)
            {
                // A new empty collection replaces the old one, so code bound to the old collection
                // instance does not see it emptied.
                brm.FinInfoBaseInstruments.ColFinInfoFromScript = new ObservableCollection<FinInfoInstrument>();
                brm.FinInfoBaseInstruments.IsUpdateInstrument = true;
            }



        }

        /// <summary>
        /// Tag is only ever set to true here, never cleared, so after a save it is true when any
        /// control differed from the robot, and it stays true from earlier saves.
        /// </summary>
        private void ResetStratetgy(string robot, string control)
        {
            if (robot != control) Tag = true;
        }
        /// <summary>
        /// Same change check for check boxes.
        /// </summary>
        private void ResetStratetgy(bool robot, bool control)
        {
            if (robot != control) Tag = true;
        }


        /// <summary>
        /// метод для отображения параметров скрипта
        /// </summary>
        /// <param name="logic">загружаемый скрипт</param>

        public void ListFields(Script logic)
        {
            // With no script the existing controls and the robot's list are left untouched.
            if (logic == null)
            {
                return;
            }
            // Runs first, so the list walked below is in script field order and holds only
            // parameters the script declares.
            SetVariableScript(logic);
            List<System.Windows.Controls.UserControl> list = new List<System.Windows.Controls.UserControl>();

            // Controls are gathered in a separate list and put on screen only after all of them
            // are built.
            for (int i = 0; i < _robot.ParamOptimizationsRobot.Count; i++)
            {
                // Parameters marked IsVisibleOnlyModulControl get no control here, so
                // LoadOptimSetting and SaveInitialSettings never touch them.
                if (_robot.ParamOptimizationsRobot[i].IsVisibleOnlyModulControl == false)
                {
                    // TypeControl is compared with the enum member names as text, so a type string
                    // that matches none of the checks below produces no control.
                    if (_robot.ParamOptimizationsRobot[i].TypeControl == ParamOptimization.EnumTypeControl.Combobox.ToString())
                    {

                        list.Add(new ItemLbxCmbx()
                        {
                            CmbxSource = _robot.ParamOptimizationsRobot[i].Source,
                            TxblText = _robot.ParamOptimizationsRobot[i].NameParam,
                            Name = _robot.ParamOptimizationsRobot[i].NameVariable,
                            TxblToolTipText = _robot.ParamOptimizationsRobot[i].Description,
                            SelectedItem = _robot.ParamOptimizationsRobot[i].ValueString
                        });


                    }
                    // A parameter with no TypeControl gets only this text box.
                    if (string.IsNullOrEmpty(_robot.ParamOptimizationsRobot[i].TypeControl) || _robot.ParamOptimizationsRobot[i].TypeControl == ParamOptimization.EnumTypeControl.TextBox.ToString())
                    {
                        // IsStirng decides between a numeric box and a text box; exactly one of
                        // the two is added.
                        if(_robot.ParamOptimizationsRobot[i].IsStirng == false)
                        {
                            // Numeric values are shown with up to six integer placeholders and
                            // eight decimals; larger integers still show in full, for example
                            // 1234567 stays "1234567".
                            list.Add(new ItemLbxTxbx()
                            {
                                TxbxText = _robot.ParamOptimizationsRobot[i].Value.ToString("#####0.########"),
                                TxblText = _robot.ParamOptimizationsRobot[i].NameParam,
                                Name = _robot.ParamOptimizationsRobot[i].NameVariable,
                                TxblToolTipText = _robot.ParamOptimizationsRobot[i].Description
                            });
                        }

                        if (_robot.ParamOptimizationsRobot[i].IsStirng == true)
                        {
                            list.Add(new ItemLbxTxbxString()
                            {
                                TxbxText = _robot.ParamOptimizationsRobot[i].ValueString,
                                TxblText = _robot.ParamOptimizationsRobot[i].NameParam,
                                Name = _robot.ParamOptimizationsRobot[i].NameVariable,
                                TxblToolTipText = _robot.ParamOptimizationsRobot[i].Description
                            });
                        }


                    }
                    // Path, time span and check box parameters each get their own control type,
                    // filled from ValueString, ValueDateTime and ValueBool in turn.
                    if (_robot.ParamOptimizationsRobot[i].TypeControl == ParamOptimization.EnumTypeControl.Path.ToString())
                    {
                        list.Add(new ItemLbxPath()
                        {
                            TxbxText = _robot.ParamOptimizationsRobot[i].ValueString,
                            TxblText = _robot.ParamOptimizationsRobot[i].NameParam,
                            Name = _robot.ParamOptimizationsRobot[i].NameVariable,
                            TxblToolTipText = _robot.ParamOptimizationsRobot[i].Description
                        });
                    }
                    // The control shows only the time of day of ValueDateTime.
                    if (_robot.ParamOptimizationsRobot[i].TypeControl == ParamOptimization.EnumTypeControl.TimeSpan.ToString())
                    {
                        list.Add(new ItemLbxTxbxDateTime()
                        {
                            TxbxText = _robot.ParamOptimizationsRobot[i].ValueDateTime.TimeOfDay.ToString(),
                            TxblText = _robot.ParamOptimizationsRobot[i].NameParam,
                            Name = _robot.ParamOptimizationsRobot[i].NameVariable,
                            TxblToolTipText = _robot.ParamOptimizationsRobot[i].Description
                        });
                    }
                    if (_robot.ParamOptimizationsRobot[i].TypeControl == ParamOptimization.EnumTypeControl.Checkbox.ToString())
                    {
                        list.Add(new ItemLbxChbx()
                        {
                            ChbxChecked = _robot.ParamOptimizationsRobot[i].ValueBool,
                            TxblText = _robot.ParamOptimizationsRobot[i].NameParam,
                            Name = _robot.ParamOptimizationsRobot[i].NameVariable,
                            TxblToolTipText = _robot.ParamOptimizationsRobot[i].Description
                        });
                    }
                }

            }
            // Old controls are removed only now, after the new list is fully built.
            LbxUserElement.Children.Clear();


            foreach (var item in list)
            {
                LbxUserElement.Children.Add(item);

            }





        }

        /// <summary>
        /// Rebuilds _robot.ParamOptimizationsRobot so that it holds exactly one entry per
        /// ParamOptimization field of the script, in the order reflection returns the fields.
        /// </summary>
        private void SetVariableScript(Script logic)
        {
            // Type.GetFields() without flags returns public fields only, so private parameter
            // fields are not seen.
            var fields = logic.GetType().GetFields();
            // Counts the ParamOptimization fields found so far; because each one is inserted at
            // that count, Insert(i) always appends to the end.
            int i = -1;
            var obser = new ObservableCollection<ParamOptimization>();
            foreach (var fil in fields)
            {
                var fieldValue = (fil.GetValue(logic));
                if (fieldValue is ParamOptimization)
                {

                    i++;
                    var pi = fieldValue as ParamOptimization;
                    pi.NameVariable = fil.Name;
                    bool flag_no = false;
                    // A stored entry with the field's name is reused, so its saved values survive;
                    // otherwise the script's own field object is added with its default values.
                    for (int j = 0; j < _robot.ParamOptimizationsRobot.Count; j++)
                    {
                        if (_robot.ParamOptimizationsRobot[j].NameVariable == fil.Name)
                        {
                            // Label and description always come from the script, so text changed
                            // in the script replaces what was stored.
                            _robot.ParamOptimizationsRobot[j].NameParam = pi.NameParam;
                            _robot.ParamOptimizationsRobot[j].Description = pi.Description;
                            flag_no = true;
                            obser.Insert(i, _robot.ParamOptimizationsRobot[j]);
                            break;
                        }

                    }
                    // Stored entries whose name matches no field are not copied over, so they are
                    // dropped from the robot.
                    if (!flag_no)
                        obser.Insert(i, pi);
                }
            }
            // The list is replaced by a new collection, not edited in place.
            _robot.ParamOptimizationsRobot = obser;
        }


        /// <summary>
        /// Brings brm's parameter list in line with the script without reordering it: entries
        /// missing from the list are appended, and entries with no matching field are removed.
        /// </summary>
        public void SetVariableScriptOnLoad(BaseRobotModel brm, Script logic)
        {
            // Setting NameVariable on each field object below also renames the script's own
            // parameter objects to their field names.
            var fields = logic.GetType().GetFields();
            foreach (var fil in fields)
            {
                var fieldValue = (fil.GetValue(logic));
                if (fieldValue is ParamOptimization)
                {
                    var pi = fieldValue as ParamOptimization;
                    pi.NameVariable = fil.Name;
                    bool flag_add = true;
                    // The first stored entry with the field's name counts as present; duplicates
                    // with the same name are not added again.
                    foreach (var item in brm.ParamOptimizationsRobot)
                    {
                        if (item.NameVariable == fil.Name)
                        {
                            pi = item;
                            flag_add = false;
                            break;
                        }

                    }
                    // New parameters join at the end of the list, after the ones already stored.
                    if (flag_add)
                        brm.ParamOptimizationsRobot.Add(pi);

                }
            }

            // Walks backwards so RemoveAt does not shift entries not yet visited: for [a, b, c]
            // with b undeclared, c is kept, b is removed at index 1, and a is still at index 0.
            for (int j = brm.ParamOptimizationsRobot.Count - 1; j >= 0; j--)
            {
                var item = brm.ParamOptimizationsRobot[j];
                bool isDeclared = false;
                // Every field is read again for each stored entry, so the cost grows with the
                // number of entries times the number of fields.
                foreach (var fil in fields)
                {
                    var fieldValue = (fil.GetValue(logic));
                    if (fieldValue is ParamOptimization)
                    {
                        var pi = fieldValue as ParamOptimization;
                        pi.NameVariable = fil.Name;
                        if (item.NameVariable == pi.NameVariable)
                        {
                            isDeclared = true;
                        }
                    }
                }
                // An entry is removed only when no ParamOptimization field has its name.
                if (!isDeclared)
                {
                    brm.ParamOptimizationsRobot.RemoveAt(j);
                }
            }
        }
    }
}

/*
 * Binds a robot's script object to the runtime it needs and starts it. The constructor hands the
 * script the UI dispatcher, service properties, main settings, the robot and its market data, then
 * ListFieldsSet copies the robot's saved parameter and indicator settings into the script's public
 * fields by field name before SetParam and Execute run. Exceptions from Execute go through
 * OutPutException, which picks a stack frame to name the failing function and passes the text to
 * AddSystemPersonalLogRobot. That method raises a robot log event and shows a dialog on the
 * dispatcher thread.
 */
using System.Windows;
using ClassControlsAndStyle.Dialogs;
using PRIVALIN.Resources;
using ScriptSolution.Config;
using ScriptSolution.Model;
using BelbeNor;
using BelbeNor.CommonSettings;
using BelbeNor.Robot;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Threading;

namespace ScriptSolution.Logic
{
    public class MainLogikSetting : ViewModelBase
    {
        BaseRobotModel _robot;        
        Script scr;
        /// <summary>
        /// Dispatcher of the UI thread; every dialog in this class is created on it, either
        /// directly or queued with BeginInvoke.
        /// </summary>
        private Dispatcher _mainDispatcher;
        public MainLogikSetting(MainSettingsModel mainSetting, BaseRobotModel robot, ServicePropertiesModel service, Dispatcher mainDispatcher)
        {            
            _robot = robot;
            scr = robot.ScriptRobot;
            scr.SetDispatcher(mainDispatcher);
            scr.Service = service;
            scr.MainSettings = mainSetting;
            _mainDispatcher = mainDispatcher;
            scr.Brm = robot;
            scr.Candles = _robot.FinInfoBaseInstruments.FinInfo.Candles;
            scr.FinInfo = robot.FinInfoBaseInstruments.FinInfo;
            // Called after the script has its service, settings and data and before SetParam and
            // Execute, so when those two are called the script's fields already hold the robot's
            // values rather than the script's own defaults.
            ListFieldsSet();
            scr.SetParam(_robot);
            scr.AllTables = _robot.TableDataForModul;
            if (scr is ModulScriptModel)
            {
                (scr as ModulScriptModel).RobotModel = _robot;
            }
            try
            {
                // On a first acceptance ListFieldsSet has just set IsParamChange to true, so
                // Execute runs with the flag raised; the flag is cleared only after Execute
                // returns normally and stays as it was if Execute throws.
                scr.Execute();
                (scr.Service as ServicePropertiesModel).IsParamChange = false;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // An ArgumentOutOfRangeException is only reported and IsRun is left untouched,
                // while any other exception also stops the robot. This clause must stay before the
                // general catch, which would otherwise take it.
                OutPutException(robot, ex);
            }
            catch (Exception ex)
            {
                OutPutException(robot, ex);
                robot.IsRun = false;

            }
        }

        /// <summary>
        /// Builds a readable report for an exception from the script. It walks the stack frames
        /// from the throw point outward and stops at the first frame that has a source line number
        /// or whose method belongs to a type with ModulSolution.Robots in its full name; that
        /// frame's method name becomes the function in the report.
        /// </summary>
        private void OutPutException(BaseRobotModel robot, Exception ex)
        {
            string namef = "";
            int line = 0;
            // TargetSite can be null, for instance when the exception was created but never
            // thrown.
            string namef2 = ex.TargetSite?.Name;
            // Passing true asks StackTrace for file and line information; without it
            // GetFileLineNumber returns 0 for every frame.
            System.Diagnostics.StackTrace st = new StackTrace(ex, true);
            for (int i = 0; i < st.FrameCount; i++)
            {
                var frame = st.GetFrame(i);
                line = frame.GetFileLineNumber();
                bool isCatning = false;
                var Fn = frame.GetMethod();
                if (Fn != null && Fn.ReflectedType != null && Fn.ReflectedType.FullName.Contains("ModulSolution.Robots"))
                    isCatning = true;
                if (line > 0 || isCatning)
                {                    
                    namef = frame.GetMethod().Name;
                    break;
                }                
            }
            string mess = "";
            mess += "Исключение: " + ex.Message + ". ";
            mess += "\r\n";            
            mess += "Функция: " + namef + ". ";
            mess += "\r\n";
            if (line > 0)
            {                
                mess += "Строка: " + line.ToString() + ". ";
            }
            AddSystemPersonalLogRobot(mess + "Исключение: " + ex.Message + ". " + "\r\n" + "Функция: " + namef + ".", robot);
        }

        /// <summary>
        /// Reports a message twice: it raises the robot's script event with an important LogRobot
        /// command carrying the text, then creates a DialogMessage with the localized attention
        /// caption. CheckAccess picks the thread: on the dispatcher thread the dialog is created at
        /// once, from any other thread it is queued with BeginInvoke, which returns without waiting
        /// for it.
        /// </summary>
        public void AddSystemPersonalLogRobot(string mess, BaseRobotModel brm)
        {
            var innerClassForTranslateParam = new InnerClassForTranslateParam()
            {
                Signal = mess,
                IsImportantMessage = true,
                TypeCommand = Cfg.EnumTypeCommand.LogRobot
            };
            brm.EventBaseScript.Raise_OnSomething(innerClassForTranslateParam, brm);            
            if (_mainDispatcher.CheckAccess())
                new DialogMessage(mess, LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            else
            {
                _mainDispatcher.BeginInvoke(new Action(() =>
                {
                    new DialogMessage(mess, LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                }));
            }                       
        }

        /// <summary>
        /// Copies values the user set for the robot into the script object. It reflects over the
        /// public fields of the script's runtime type and handles ParamOptimization and
        /// CreateIndicator values, matching each to the robot's lists by field name. Each field has
        /// its own try blocks, so one failed conversion stops the robot and shows a dialog but the
        /// remaining fields are still copied.
        /// </summary>
        public void ListFieldsSet()
        {//Если запускается робот впервые или нужно обновить параметры скрипта не запуская робота
            // Skipped only when parameters were already accepted and the script runs for real; for
            // example, IsAcceptNewParamScript true with IsRealAction false still copies.
            if (!_robot.IsAcceptNewParamScript || !_robot.ScriptRobot.Service.IsRealAction)
            {
                //Получение всех свойст поля класса robot.Script
                foreach (var prop in _robot.ScriptRobot.GetType().GetFields())
                {
                    var prop_value = prop.GetValue(_robot.ScriptRobot);
                    //sc_prop - свойство Script 
                    try
                    {
                        if (prop_value is ParamOptimization)
                        {
                            ParamOptimization sc_prop = (prop_value as ParamOptimization);
                            // The field name becomes the parameter's NameVariable, the key used to
                            // find its entry in ParamOptimizationsRobot.
                            sc_prop.NameVariable = prop.Name;
                            //Что бы индекс параметра совпадал с индексом на форме робота используем if                        
                            if (prop.Name == sc_prop.NameVariable)
                            {
                                // Every entry with a matching name is applied, not only the first;
                                // if two entries shared a name, the later one would win.
                                for (int i = 0; i < _robot.ParamOptimizationsRobot.Count; i++)
                                {
                                    if (_robot.ParamOptimizationsRobot[i].NameVariable == sc_prop.NameVariable)
                                    {
                                        if (sc_prop.TypeControl != ParamOptimization.EnumTypeControl.Combobox.ToString())
                                        {
                                            if (!sc_prop.IsStirng)
                                            {
                                                sc_prop.Value = Convert.ToDouble(_robot.ParamOptimizationsRobot[i].Value);
                                                sc_prop.ValueInt = Convert.ToInt32(_robot.ParamOptimizationsRobot[i].ValueInt);
                                            }
                                            else
                                            {
                                                sc_prop.ValueString = _robot.ParamOptimizationsRobot[i].ValueString;
                                            }
                                        }
                                        sc_prop.ValueString = _robot.ParamOptimizationsRobot[i].ValueString;
                                        sc_prop.ListString = _robot.ParamOptimizationsRobot[i].ListString;
                                        sc_prop.ListDouble = _robot.ParamOptimizationsRobot[i].ListDouble;
                                        sc_prop.ListInt = _robot.ParamOptimizationsRobot[i].ListInt;
                                        sc_prop.ListBool = _robot.ParamOptimizationsRobot[i].ListBool;
                                        sc_prop.FinInfo = _robot.ParamOptimizationsRobot[i].FinInfo;
                                        // Path, Checkbox and TimeSpan parameters also take their
                                        // type-specific value; the copies above apply to every
                                        // type.
                                        if (sc_prop.TypeControl == ParamOptimization.EnumTypeControl.Path.ToString())
                                        {
                                            sc_prop.ValueString = _robot.ParamOptimizationsRobot[i].ValueString;
                                        }
                                        if (sc_prop.TypeControl == ParamOptimization.EnumTypeControl.Checkbox.ToString())
                                        {
                                            sc_prop.ValueBool = _robot.ParamOptimizationsRobot[i].ValueBool;
                                        }
                                        if (sc_prop.TypeControl == ParamOptimization.EnumTypeControl.TimeSpan.ToString())
                                        {
                                            sc_prop.ValueDateTime = _robot.ParamOptimizationsRobot[i].ValueDateTime;
                                        }                                            
                                        sc_prop.TimeFrame = _robot.ParamOptimizationsRobot[i].TimeFrame;
                                        sc_prop.TypeTimeFrame = _robot.ParamOptimizationsRobot[i].TypeTimeFrame;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are not rethrown: IsRun is cleared, a dialog with the robot name,
                        // message and stack trace is shown, and the indicator check still runs for
                        // the same field.
                        _robot.IsRun = false;
                        if (_mainDispatcher.CheckAccess())
                            new DialogMessage("Ошибка по роботу " + _robot.Name + " при преобразовании параметров оптимизации. " +
                            ex.Message + ". Источник ошибки " + ex.StackTrace, LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                        else
                        {
                            _mainDispatcher.BeginInvoke(new Action(() =>
                            {
                                new DialogMessage("Ошибка по роботу " + _robot.Name + " при преобразовании параметров оптимизации. " +
                            ex.Message + ". Источник ошибки " + ex.StackTrace, LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                            }));
                        }
                    }
                    //Настройка параметров индикаторов 
                    try
                    {
                        // Indicator fields match IndicatorsRobot entries whose NameForControl
                        // equals the field name. Within a match, lines pair by NameLine and line
                        // parameters by Name; a line or parameter found on only one side is left
                        // unchanged, so the script keeps its own value for it.
                        if (prop_value is ScriptSolution.Indicators.CreateIndicator)
                        {
                            ScriptSolution.Indicators.CreateIndicator sc_prop = (prop_value as ScriptSolution.Indicators.CreateIndicator);
                            for (int i = 0; i < _robot.IndicatorsRobot.Count; i++)
                            {
                                if (_robot.IndicatorsRobot[i].NameForControl == prop.Name)
                                {
                                    sc_prop.param.FinInfo = _robot.IndicatorsRobot[i].FinInfo;
                                    foreach (var sl in _robot.IndicatorsRobot[i].LinesIndicators)
                                    {
                                        foreach (var s in sc_prop.param.LinesIndicators)
                                        {
                                            if (s.NameLine == sl.NameLine)
                                            {
                                                s.PriceSeries = sl.PriceSeries;
                                                s.PriceSeriesDecompress = sl.PriceSeriesDecompress;
                                                s.PriceSeriesSource = sl.PriceSeriesSource;
                                                s.PrevCandleDecomperss = sl.PrevCandleDecomperss;
                                                s.TypePriceSeries = sl.TypePriceSeries;
                                                s.Shift = sl.Shift;
                                                s.MethodCalculation = sl.MethodCalculation;
                                                foreach (var p in sl.LineParam)
                                                {
                                                    for (int j = 0; j < s.LineParam.Count; j++)
                                                    {
                                                        if (s.LineParam[j].Name == p.Name)
                                                        {
                                                            s.LineParam[j].Value = p.Value;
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
                    catch (Exception ex)
                    {
                        // Same handling as for parameter errors, but this dialog omits the stack
                        // trace.
                        _robot.IsRun = false;
                        if (_mainDispatcher.CheckAccess())
                            new DialogMessage("Ошибка по роботу " + _robot.Name + " при преобразовании параметров индикаторов. " +
                            ex.Message, LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                        else
                        {
                            _mainDispatcher.BeginInvoke(new Action(() =>
                            {
                                new DialogMessage("Ошибка по роботу " + _robot.Name + " при преобразовании параметров индикаторов. " +
                            ex.Message, LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                            }));
                        }
                    }
                }
                // IsParamChange is raised only on the first acceptance; the constructor clears it
                // again once Execute succeeds.
                if(!_robot.IsAcceptNewParamScript)
                {
                    (scr.Service as ServicePropertiesModel).IsParamChange = true;
                }
            }            
            // Set even when a copy failed or was skipped, so later calls with IsRealAction true do
            // not copy again.
            _robot.IsAcceptNewParamScript = true;
        }
    }
}

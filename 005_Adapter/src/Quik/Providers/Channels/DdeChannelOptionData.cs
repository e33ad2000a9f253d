/*
 * Keeps the shared option-parameters collection in QuikClass.DataProvider up to date from a DDE
 * table. Row 0 of the first table becomes the inherited Namespace list of column names. Each later
 * row is parsed into an OptionDataModel by matching Namespace[j] exactly, with conversions to
 * double, decimal, DateTime and int. A parsed row is matched against existing entries by base
 * asset code, strike, expiry and option type. Matches get their pricing and Greek fields
 * overwritten; a row with no match is appended. Errors are reported once through SendMessage, and
 * a disconnect restarts DDE.
 */
using Adapter.Config;
using Adapter.Model.Tables;
using Adapter.Quik.Providers.XlDde;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ETS.Util;

namespace Adapter.Quik.Providers.Channels
{
    /// <summary>
    ///  таблица параметров опционов
    /// </summary>
    internal class DdeChannelOptionData : XlDdeChannel
    {
        /// <summary>
        /// Set at the start of each ProcessTable call from DataProvider.OptionDataList, so updates
        /// go to whatever list the provider holds at that moment.
        /// </summary>
        private ObservableCollection<OptionDataModel> _observableCollection;

        private QuikClass _staticQuik;
        /// <summary>
        /// Keeps the QuikClass that supplies both the option collection and the BaseMon message
        /// hub.
        /// </summary>
        public DdeChannelOptionData(QuikClass staticQuik)
        {
            _staticQuik = staticQuik;
        }

        /// <summary>
        /// Parses each row, then merges it into the collection. Unlike the header branch, a
        /// conversion error does not null the model, so a row with one bad cell is still merged
        /// with that field left at its default.
        /// </summary>
        protected override void ProcessTable(XlTable xt, string topic)
        {
            // Must run before the row loop because the merge below indexes this field directly.
            _observableCollection = _staticQuik.DataProvider.OptionDataList;
            try
            {
                for (var r = 0; r < xt.Rows; r++)
                {
                    // One model per row. On the header row or on an IsSend rejection it becomes
                    // null, and the merge is skipped.
                    OptionDataModel dmn = new OptionDataModel();

                    List<string> listHead = new List<string>();
                    for (int j = 0; j < xt.Columns; j++)
                    {
                        // Reads exactly one cell per column so the position j stays aligned with
                        // Namespace[j].
                        xt.ReadValue(XlTable.BlockType.Bad);
                        // The first row of the first table becomes Namespace; no model is built from
                        // it.
                        if (Namespace.Count == 0 && r == 0)
                        {
                            dmn = null;

                            listHead.Add(xt.StringValue);
                            continue;
                        }
                        // A rejected cell nulls the model. Any later mapped cell in that row then
                        // throws and is caught, so the row is neither merged nor added.
                        if (IsSend(xt))
                        {
                            try
                            {
                                //  Имя базового актива – BASE_ACTIVE_NAME
                                if (Namespace[j] == "BASE_ACTIVE_NAME")
                                    dmn.BaseActiveName = xt.StringValue;

                                //  Код базового актива - BASE_ACTIVE_CODE
                                if (Namespace[j] == "BASE_ACTIVE_CODE")
                                    dmn.BaseActiveCode = xt.StringValue;

                                //  Цена базового актива - SETTLE_PRICE
                                if (Namespace[j] == "SETTLE_PRICE")
                                    dmn.SettlePrice = Convert.ToDouble(xt.FloatValue);

                                //  Дата истечения опциона - OPTION_EXPIRY
                                if (Namespace[j] == "OPTION_EXPIRY")
                                    dmn.OptionExpiry = Convert.ToDateTime(xt.StringValue);

                                //  Дата истечения опциона в днях  - OPTION_EXPIRY_DAYS
                                if (Namespace[j] == "OPTION_EXPIRY_DAYS")
                                    dmn.OptionExpirDate = Convert.ToInt32(xt.StringValue);

                                //  Вид опциона - OPTION_TYPE  
                                if (Namespace[j] == "OPTION_TYPE")
                                    dmn.OptionType = xt.StringValue;

                                //    Величина волатильности - VOLATILE_VALUE
                                if (Namespace[j] == "VOLATILE_VALUE")
                                    dmn.VolatileValue = Convert.ToDouble(xt.FloatValue);

                                //  Безрисковая ставка - RATE_VALUE
                                if (Namespace[j] == "RATE_VALUE")
                                    dmn.RateValue = Convert.ToDouble(xt.FloatValue);

                                //  Расчетная цена опциона(Цена внут.модели) - PREMIUM_VALUE
                                if (Namespace[j] == "PREMIUM_VALUE")
                                    dmn.PremiumValue = Convert.ToDouble(xt.FloatValue);

                                //  Цена исполнения опциона - STRIKE
                                if (Namespace[j] == "STRIKE")
                                    dmn.Strike = Convert.ToDouble(xt.FloatValue);

                                //  Волатильность опциона - VOLATILITY
                                if (Namespace[j] == "VOLATILITY")
                                    dmn.Volatility = Convert.ToDouble(xt.FloatValue);

                                //  Теоретическая цена - THEORETICAL_PRICE
                                if (Namespace[j] == "THEORETICAL_PRICE")
                                    dmn.TheoreticalPrice = Convert.ToDouble(xt.FloatValue);

                                // Коэффициент дельта - DELTA_COEFF
                                if (Namespace[j] == "DELTA_COEFF")
                                    dmn.DeltaCoeff = Convert.ToDouble(xt.FloatValue);

                                //  Коэффициент гамма - GAMMA_COEFF
                                if (Namespace[j] == "GAMMA_COEFF")
                                    dmn.GammaCoef = Convert.ToDecimal(xt.FloatValue);

                                //  Коэффциент тета - THETA_COEFF
                                if (Namespace[j] == "THETA_COEFF")
                                    dmn.ThetaCoeff = Convert.ToDouble(xt.FloatValue);

                                //  Коэффициент вега - VEGA_COEFF
                                if (Namespace[j] == "VEGA_COEFF")
                                    dmn.VegaCoef = Convert.ToDouble(xt.FloatValue);

                                //  Коэффициент ро - RHO_COEFF
                                if (Namespace[j] == "RHO_COEFF")
                                    dmn.RhoCoef = Convert.ToDouble(xt.FloatValue);



                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                // Namespace holds fewer names than this table has columns, so
                                // positions no longer line up with the header read earlier.
                                var mes = "\"Таблица параметров опционов\" в разных терминалах настроены по разному. \n\rДля правильной настройки таблице ознакомьтесь с инструкцией.\n\rНеобходимо чтоб название и количество выводимых параметров совпадало.";
                                SendMessage(Cfg.DdeOption + " " + mes);
                            }
                            catch (Exception error)
                            {
                                // Covers the per-cell conversion failures, such as
                                // Convert.ToDateTime or Convert.ToInt32 rejecting the cell text.
                                // The column name is added to show which cell failed.
                                SendMessage(Cfg.DdeOption + " " + error.Message + " Значение=" + Namespace[j]);
                            }

                        }
                        else
                        {
                            dmn = null;

                        }
                    }
                    // Merge step: rows already present are updated in place, and only unknown rows
                    // grow the collection.
                    if (dmn != null)
                    {
                        var isFound = false;
                        // The loop does not stop at the first hit, so every entry matching the key
                        // is updated.
                        for (int i = 0; i < _observableCollection.Count; i++)
                        {
                            // Strikes count as equal within 0.01. For example, a stored 100.00 and
                            // an incoming 100.005 differ by 0.005 and match, while 100.00 and
                            // 100.02 do not. The other three key parts are compared exactly.
                            if (_observableCollection[i].BaseActiveCode == dmn.BaseActiveCode && Math.Abs(_observableCollection[i].Strike - dmn.Strike) < 0.01 && _observableCollection[i].OptionExpiry == dmn.OptionExpiry && _observableCollection[i].OptionType == dmn.OptionType)
                            {
                                // Only pricing and Greek fields are copied. Key fields such as
                                // code, strike, expiry and type, plus OptionExpirDate and
                                // BaseActiveName, keep their stored values.
                                _observableCollection[i].Volatility = dmn.Volatility;
                                _observableCollection[i].SettlePrice = dmn.SettlePrice;
                                _observableCollection[i].TheoreticalPrice = dmn.TheoreticalPrice;
                                _observableCollection[i].PremiumValue = dmn.PremiumValue;
                                _observableCollection[i].VolatileValue = dmn.VolatileValue;
                                _observableCollection[i].GammaCoef = dmn.GammaCoef;
                                _observableCollection[i].ThetaCoeff = dmn.ThetaCoeff;
                                _observableCollection[i].DeltaCoeff = dmn.DeltaCoeff;
                                _observableCollection[i].VegaCoef = dmn.VegaCoef;
                                _observableCollection[i].RhoCoef = dmn.RhoCoef;
                                isFound = true;
                            }
                        }
                        // No existing entry matched all four key parts, so the row is new.
                        if (!isFound)
                        {
                            AddOptionDataModel(dmn);
                        }
                    }

                    // Namespace is set only from the header row, and it is stored as a copy.
                    if (listHead.Count > 0)
                    {
                        Namespace = new List<string>(listHead);
                    }
                }

            }
            catch (Exception error)
            {
                // Reached when something outside the per-cell handlers throws. The rows still
                // unread in this table are skipped.
                SendMessage(Cfg.DdeOption + " " + error.Message);
            }
        }

        /// <summary>
        /// Restarts DDE regardless of isConnected.
        /// </summary>
        public override void Disconnected(bool isConnected)
        {
            QuikUtil.StartDDE();
        }

        /// <summary>
        /// Делегат переадресации
        /// </summary>
        /// <param name="dl">Опционы</param>
        public delegate void OptionDataModelDelegate(OptionDataModel dl);

        /// <summary>
        /// Appends without any duplicate check; ProcessTable calls it only after the search found
        /// no match.
        /// </summary>
        public void AddOptionDataModel(OptionDataModel dl)
        {
            _observableCollection.Add(dl);
        }

        /// <summary>
        /// Raises the message only while _isShowMessage is false, then sets the flag. This
        /// suppresses later messages from this method until the flag is cleared.
        /// </summary>
        private void SendMessage(string mes)
        {
            if (!_isShowMessage)
            {
                _staticQuik.BaseMon.Raise_OnSomething(mes, true);
                _isShowMessage = true;
            }
        }
    }
}

using BelbeNor.Table;
using System.Collections.Generic;

namespace Adapter.Model.Tables
{
    /// <summary>
    /// Plain money-limit row. Unlike the other table models it does not derive from ViewModelBase
    /// and raises no change notifications, so bound views do not see updates to it. The equality
    /// checks in its setters only skip assigning the same value again.
    /// </summary>
    public class PortfelModel : IMoneyLimit
    {
        public PortfelModel()
        {
        }
        ///<summary>Валюта портфеля.</summary>
        private string _currency;
        public string Currency
        {
            get => _currency;
            set
            {
                if (_currency != value)
                {
                    _currency = value;
                }
            }
        }
        ///<summary> Словарь данных для сохранения из вне </summary>
        private Dictionary<string, object> _dicValue;
        /// <summary>
        /// Created on first read, so callers always get a dictionary to store values in.
        /// </summary>
        public Dictionary<string, object> DicValue
        {
            get => _dicValue ?? (_dicValue = new Dictionary<string, object>());
            // Replaces the stored dictionary with the assigned one. Assigning null clears the field, and
            // the next read creates a new empty dictionary.
            set
            {
                if (_dicValue != value)
                {
                    _dicValue = value;
                }
            }
        }
        #region Поля модели
        ///<summary>Код фирмы.</summary>
        private string _firm;
        ///<summary>Код фирмы.</summary>
        public string Firm
        {
            get => _firm;
            set
            {
                if (_firm != value)
                {
                    _firm = value;
                }
            }
        }
        ///<summary>Код торгового счета.</summary>
        private string _clientCode;
        ///<summary>Код клиента.</summary>
        public string ClientCode
        {
            get => _clientCode;
            set
            {
                if (_clientCode != value)
                {
                    _clientCode = value;
                }
            }
        }
        ///<summary> Торговый счёт</summary>
        private string _account;
        ///<summary> Торговый счёт</summary>
        public string Account
        {
            get => _account;
            // Assigns unconditionally, with no equality check, unlike the other setters.
            set => _account = value;
        }
        ///<summary>Тип лемита.</summary>
        public string LimitKind { get; private set; }
        ///<summary>Группа.</summary>
        public string Group { get; private set; }
        ///<summary>Наибольший уровень риска.</summary>
        private string _bigestLevelRisk;
        ///<summary>Наибольший уровень риска.</summary>
        public string BigestLevelRisk
        {
            get => _bigestLevelRisk;
            set
            {
                if (_bigestLevelRisk != value)
                {
                    _bigestLevelRisk = value;
                }
            }
        }
        ///<summary>Тип клиента.Значение может быть 1 и 4. , где 1 означает клиента 'длинные деньги' тип Т0, а 4 - 'Т1'.</summary>
        private string _typeClient;
        ///<summary>Тип клиента.Значение может быть 1 и 4. , где 1 означает клиента 'длинные деньги' тип Т0, а 4 - 'Т1'.</summary>
        public string TypeClient
        {
            get => _typeClient;
            set
            {
                if (_typeClient != value)
                {
                    _typeClient = value;
                }
            }
        }
        ///<summary>Счёт срочного рынка.</summary>
        private string _srochAccount;
        ///<summary>Счёт срочного рынка.</summary>
        public string SrochAccount
        {
            get => _srochAccount;
            set
            {
                if (_srochAccount != value)
                {
                    _srochAccount = value;
                }
            }
        }
        ///<summary>Начальный остаток денежных средств.</summary>
        private double _openBalance;
        ///<summary>Начальный остаток денежных средств.</summary>
        public double EnterBalance
        {
            get => _openBalance;
            set
            {
                if (_openBalance != value)
                {
                    _openBalance = value;
                }
            }
        }
        ///<summary>Текущий остаток денежных средств на планку, активированный для текущего торгового дня, с учетом зачисленных д/с, клиринга, оборотов по сделкам и начисленных комиссий и %%.</summary>
        private double _laverage;
        ///<summary>Текущий остаток денежных средств на планку, активированный для текущего торгового дня, с учетом зачисленных д/с, клиринга, оборотов по сделкам и начисленных комиссий и %%.</summary>
        public double Laverage
        {
            get => _laverage;
            set
            {
                if (_laverage != value)
                {
                    _laverage = value;
                }
            }
        }
        ///<summary> значение customMargin на момент начала сессии.</summary>
        private double _enterLimite;
        ///<summary> значение customMargin на момент начала сессии.</summary>
        public double EnterLimite
        {
            get => _enterLimite;
            set
            {
                if (_enterLimite != value)
                {
                    _enterLimite = value;
                }
            }
        }
        ///<summary> Стоимость коротких позиций по инструментам. Для ФОРТС: LONGBALUE - SPREAD_LONGBALUE.Для денег = 0.</summary>
        private double _short;
        ///<summary> Стоимость коротких позиций по инструментам. Для ФОРТС: LONGBALUE - SPREAD_LONGBALUE.Для денег = 0.</summary>
        public double Short
        {
            get => _short; set
            {
                if (_short != value)
                {
                    _short = value;
                }
            }
        }
        ///<summary> Стоимость длинных позиций по инструментам. Для ФОРТС: LONGBALUE - SPREAD_LONGBALUE.Для денег = DDEPO.</summary>
        private double _long;
        ///<summary> Стоимость длинных позиций по инструментам. Для ФОРТС: LONGBALUE - SPREAD_LONGBALUE.Для денег = DDEPO.</summary>
        public double Long
        {
            get => _long;
            set
            {
                if (_long != value)
                {
                    _long = value;
                }
            }
        }
        ///<summary>Стоимость длинных позиций по инструментам. Для ФОРТС: LONGBALUE - SPREAD_LONGBALUE.Для денег = DDEPO.Используйте свойство Long.</summary>
        private double _longMo;
        ///<summary> Биржевый лимит для денег</summary>
        public double LongMO
        {
            get => _longMo;
            set
            {
                if (_longMo != value)
                {
                    _longMo = value;
                }
            }
        }
        ///<summary> __Свойство устарело и не рекомендуется к применению__. Внебиржевой лимит для денег. Вместо этого cвойства используйте свойство Long для объекта PositionModel.</summary>
        private double _longO;
        ///<summary> __Свойство устарело и не рекомендуется к применению__. Внебиржевой лимит для денег.</summary>
        public double LongO
        {
            get => _longO;
            set
            {
                if (_longO != value)
                {
                    _longO = value;
                }
            }
        }
        ///<summary> Баланс по денежному активу.</summary>
        private double _balance;
        ///<summary>Баланс по денежному активу.</summary>
        public double Balance
        {
            get => _balance;
            set
            {
                if (_balance != value)
                {
                    _balance = value;
                }
            }
        }
        ///<summary> Текущий остаток денежных средств на планку, активированный для текущего торгового дня, с учетом зачисленных д/с, клиринга, оборотов по сделкам и начисленных комиссий и %%</summary>
        private double _currentLaverage;
        ///<summary> Текущий остаток денежных средств на планку, активированный для текущего торгового дня, с учетом зачисленных д/с, клиринга, оборотов по сделкам и начисленных комиссий и %%</summary>
        public double CurrentLaverage
        {
            get => _currentLaverage;
            set
            {
                if (_currentLaverage != value)
                {
                    _currentLaverage = value;
                }
            }
        }
        ///<summary> Уровень маржи.||||</summary>
        private double _levelMarga;
        ///<summary> Уровень маржи.||||</summary>
        public double LevelMarga
        {
            get => _levelMarga;
            set
            {
                if (_levelMarga != value)
                {
                    _levelMarga = value;
                }
            }
        }
        ///<summary> Ликвидная стоимость портфеля CLIENTVALUE + COMBINEDVALUE.||||</summary>
        private double _currentLimite;
        ///<summary> Ликвидная стоимость портфеля CLIENTVALUE + COMBINEDVALUE.||||</summary>
        public double CurrentLimite
        {
            get => _currentLimite;
            set
            {
                if (_currentLimite != value)
                {
                    _currentLimite = value;
                }
            }
        }
        ///<summary> Остаток средств на покупку ценных бумаг и срочных контрактов; для валютного клиента - в доллар США эквиваленте.||||</summary>
        private double _dostCurrentLimite;
        ///<summary> Остаток средств на покупку ценных бумаг и срочных контрактов; для валютного клиента - в доллар США эквиваленте.||||</summary>
        public double DostCurrentLimite
        {
            get => _dostCurrentLimite;
            set
            {
                if (_dostCurrentLimite != value)
                {
                    _dostCurrentLimite = value;
                }
            }
        }
        ///<summary>Заявки на покупку ценных бумаг с депо по заявкам.||||</summary>
        private double _blockBuy;
        ///<summary>Заявки на покупку ценных бумаг с депо по заявкам.||||</summary>
        public double BlockBuy
        {
            get => _blockBuy;
            set
            {
                if (_blockBuy != value)
                {
                    _blockBuy = value;
                }
            }
        }
        ///<summary> Заявки на покупку ценных бумаг с депо по заявкам.Для обнуления данного параметра необходимо снять все активные заявки на покупку бумаг данного клиента.</summary>
        private double _blockBuyMo;
        ///<summary> Заявки на покупку ценных бумаг с депо по заявкам.Для обнуления данного параметра необходимо снять все активные заявки на покупку бумаг данного клиента.</summary>
        public double BlockBuyMo
        {
            get => _blockBuyMo;
            set
            {
                if (_blockBuyMo != value)
                {
                    _blockBuyMo = value;
                }
            }
        }
        ///<summary>Заявки на покупку ценных бумаг с депо по заявкам.||||</summary>
        private double _blockBuyO;
        ///<summary>Заявки на покупку ценных бумаг с депо по заявкам.||||</summary>
        public double BlockBuyO
        {
            get => _blockBuyO;
            set
            {
                if (_blockBuyO != value)
                {
                    _blockBuyO = value;
                }
            }
        }
        ///<summary> Заявки на покупку ценных бумаг с депо по заявкам.Для обнуления данного параметра необходимо снять все активные заявки на покупку бумаг данного клиента.Для обнуления данного параметра необходимо снять все активные заявки на покупку бумаг данного клиента.</summary>
        private double _blockBuyNoMarge;
        ///<summary> Заявки на покупку ценных бумаг с депо по заявкам.Для обнуления данного параметра необходимо снять все активные заявки на покупку бумаг данного клиента.</summary>
        public double BlockBuyNoMarge
        {
            get => _blockBuyNoMarge;
            set
            {
                if (_blockBuyNoMarge != value)
                {
                    _blockBuyNoMarge = value;
                }
            }
        }
        ///<summary> Заявки на продажу ценных бумаг с депо по заявкам.||||</summary>
        private double _blockSell;
        ///<summary> Заявки на продажу ценных бумаг с депо по заявкам.||||</summary>
        public double BlockSell
        {
            get => _blockSell;
            set
            {
                if (_blockSell != value)
                {
                    _blockSell = value;
                }
            }
        }
        ///<summary> Входящие денежные средства по клиенту в расчетах на текущий торговый день (Изменение входящих остатков).||||</summary>
        private double _enterSredstva;
        ///<summary> Входящие денежные средства по клиенту в расчетах на текущий торговый день (Изменение входящих остатков).||||</summary>
        public double EnterSredstva
        {
            get => _enterSredstva;
            set
            {
                if (_enterSredstva != value)
                {
                    _enterSredstva = value;
                }
            }
        }
        ///<summary> Текущие денежные средства, в расчетах на текущий торговый день (с учетом зачисленных д/с, клиринга, оборотов по сделкам и начисленных комиссий и %%).||||</summary>
        private double _currentSredstva;
        ///<summary> Текущие денежные средства, в расчетах на текущий торговый день (с учетом зачисленных д/с, клиринга, оборотов по сделкам и начисленных комиссий и %%).||||</summary>
        public double CurrentSredstva
        {
            get => _currentSredstva;
            set
            {
                if (_currentSredstva != value)
                {
                    _currentSredstva = value;
                }
            }
        }
        ///<summary>Текущий финансовый результат по позициям(Переоценка средств),из этого значения должен расчитываться процент изменения FirmSum/(FirmSum-RESULT)*100.</summary>
        private double _profitLoss;
        ///<summary>Текущий финансовый результат по позициям(Переоценка средств),из этого значения должен расчитываться процент изменения FirmSum/(FirmSum-RESULT)*100.</summary>
        public double ProfitLoss
        {
            get => _profitLoss;
            set
            {
                if (_profitLoss != value)
                {
                    _profitLoss = value;
                }
            }
        }
        ///<summary>Текущие переоценки в денежных средства.||||</summary>
        private double _persentChange;
        ///<summary>Текущие переоценки в денежных средства.||||</summary>
        public double PersentChange
        {
            get => _persentChange;
            set
            {
                if (_persentChange != value)
                {
                    _persentChange = value;
                }
            }
        }
        ///<summary>Всего заявлено на покупку денежных средств.||||</summary>
        private double _onBuy;
        ///<summary>Всего заявлено на покупку денежных средств.||||</summary>
        public double OnBuy
        {
            get => _onBuy;
            set
            {
                if (_onBuy != value)
                {
                    _onBuy = value;
                }
            }
        }
        ///<summary>Всего заявлено на продажу денежных средств.||||</summary>
        private double _onSell;
        ///<summary>Всего заявлено на продажу денежных средств.||||</summary>
        public double OnSell
        {
            get => _onSell;
            set
            {
                if (_onSell != value)
                {
                    _onSell = value;
                }
            }
        }
        /// <summary>
        /// OnBuyNoMarge has no description. It follows the same pattern as OnBuy and OnSell: stored
        /// only, not derived.
        /// </summary>
        private double _onBuyNoMarge;
        public double OnBuyNoMarge
        {
            get => _onBuyNoMarge;
            set
            {
                if (_onBuyNoMarge != value)
                {
                    _onBuyNoMarge = value;
                }
            }
        }
        ///<summary> на покупку ценных бумаг с учетом сделок по этим ЦБ.||||</summary>
        private double _onBuyObesp;
        ///<summary> на покупку ценных бумаг с учетом сделок по этим ЦБ.||||</summary>
        public double OnBuyObesp
        {
            get => _onBuyObesp;
            set
            {
                if (_onBuyObesp != value)
                {
                    _onBuyObesp = value;
                }
            }
        }
        ///<summary> Контроль Риска. Сумма ГО по позициям.||||</summary>
        private double _goPositions;
        ///<summary> Контроль Риска. Сумма ГО по позициям.||||</summary>
        public double GOPositions
        {
            get => _goPositions;
            set
            {
                if (_goPositions != value)
                {
                    _goPositions = value;
                }
            }
        }
        ///<summary>Контроль Риска. ГО по зарегистрированным заявкам.||||</summary>
        private double _goOrders;
        ///<summary>Контроль Риска. ГО по зарегистрированным заявкам.||||</summary>
        public double GOOrders
        {
            get => _goOrders;
            set
            {
                if (_goOrders != value)
                {
                    _goOrders = value;
                }
            }
        }
        ///<summary> Контроль Риска. Вариационная маржа позиций.||||</summary>
        private double _variableMarg;
        ///<summary> Контроль Риска. Вариационная маржа позиций.||||</summary>
        public double VariableMarg
        {
            get => _variableMarg;
            set
            {
                if (_variableMarg != value)
                {
                    _variableMarg = value;
                }
            }
        }

        ///<summary> Контроль Риска. |||||</summary>
        private double _activedOnGo;
        ///<summary> Контроль Риска. |||||</summary>
        public double ActivedOnGO
        {
            get => _activedOnGo;
            set
            {
                if (_activedOnGo != value)
                {
                    _activedOnGo = value;
                }
            }
        }
        ///<summary> ВМ + БС + ГО |||||</summary>
        private double _summMoneyOstatoc;
        ///<summary> ВМ + БС + ГО |||||</summary>
        public double SummMoneyOstatoc
        {
            get => _summMoneyOstatoc;
            set
            {
                if (_summMoneyOstatoc != value)
                {
                    _summMoneyOstatoc = value;
                }
            }
        }
        ///<summary> Сумма блока |||||</summary>
        private double _summBlock;
        ///<summary> Сумма блока |||||</summary>
        public double SummBlock
        {
            get => _summBlock;
            set
            {
                if (_summBlock != value)
                {
                    _summBlock = value;
                }
            }
        }

        ///<summary>Строка параметров. Например, "SaveStartCheck=-1,SaveStopCheck=-1,ChangeSkipBankComission=-1,ChangeAddingLBorderCheck=-1,ChangeDecreasingLBorderCheck=-1,NoCheckBigSumParamFlag=-1".||||</summary>
        private string _parametersRaschet;
        ///<summary>Строка параметров. Например, "SaveStartCheck=-1,SaveStopCheck=-1,ChangeSkipBankComission=-1,ChangeAddingLBorderCheck=-1,ChangeDecreasingLBorderCheck=-1,NoCheckBigSumParamFlag=-1".||||</summary>
        public string ParametersRaschet
        {
            get => _parametersRaschet;
            set
            {
                if (_parametersRaschet != value)
                {
                    _parametersRaschet = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// TotalBalance, Exchange and FreeMoney are get-only with no initializer or constructor
        /// assignment, so they keep their default values 0 and null.
        /// </summary>
        public double TotalBalance { get; }

        public string Exchange { get; }

        public double FreeMoney { get; }
    }
}

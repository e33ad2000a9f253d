/*
 * Holds the full parameter set of one traded instrument as a change-notifying object derived from
 * ViewModelBase and exposed through ISecurity: identity, option and strike data, order-book and
 * trade figures, margin, bond data and price limits. Each notifying setter stores a value and
 * passes the property name to RaisePropertyChanged only when the value counts as changed. Strings,
 * ints, bools, enums, DateTime values and BgoBuy use plain equality. TheorPrice, Strike,
 * PriceQuotation, MinAmount, MaxAmount and MinNational need a difference above double.Epsilon, and
 * the remaining doubles need a difference above CfgBelbeNor.MyEpsilon. LongName is the only
 * derived value and is rebuilt whenever Symbol or ClassCode changes. PointCostEx, LotSizeAccuracy,
 * Isin, LastNumberTrade and DicValue store values without raising any event.
 */
using System;
using System.Collections.Generic;
using BelbeNor;
using BelbeNor.Config;
using BelbeNor.Table;

namespace Adapter.TransaqConnector.Model.BaseTransaqCalss;

public class CurrentParamModelTrCon : ViewModelBase, ISecurity
{
    string _longName;
    public string LongName
    {
        get => _longName;
        set
        {
            if (_longName != value)
            {
                _longName = value;
                RaisePropertyChanged("LongName");
            }
        }
    }
    
    /// <summary>
    /// Rebuilds LongName from the current Symbol and ClassCode, and a null part becomes empty text.
    /// Symbol "ABC" with no class code gives "ABC ()", and a later ClassCode "XYZ" gives "ABC
    /// (XYZ)". A value assigned to LongName directly is overwritten at the next Symbol or ClassCode
    /// change.
    /// </summary>
    void SetLongName() => LongName = $"{Symbol} ({ClassCode})";
    
    /// <summary>
    /// PointCostEx is an auto-property, so assigning it raises no PropertyChanged and bound views
    /// are not told when it changes. It is not linked to PointCost.
    /// </summary>
    public double PointCostEx { get; set; }

    double _theorPrice;
    public double TheorPrice
    {
        get => _theorPrice;
        set
        {
            // With double.Epsilon as the threshold, any non-zero difference notifies, so this
            // works as an exact-change check. Fields compared against CfgBelbeNor.MyEpsilon
            // instead ignore differences up to that configured tolerance.
            if (Math.Abs(_theorPrice - value) > double.Epsilon)
            {
                _theorPrice = value;
                RaisePropertyChanged("TheorPrice");
            }
        }
    }
    
    /***********************Страйк*****************/
    string _baseActive;
    public string BaseActive
    {
        get => _baseActive;
        set
        {
            if (_baseActive != value)
            {

                _baseActive = value;
                RaisePropertyChanged("BaseActive");
            }
        }
    }
    
    /// <summary>
    /// The field starts at EnumTypeOption.Null, so assigning Null to a fresh object raises nothing.
    /// The first different value raises TypeOption.
    /// </summary>
    EnumTypeOption _typeOption = EnumTypeOption.Null;
    public EnumTypeOption TypeOption
    {
        get => _typeOption;
        set
        {
            if (_typeOption != value)
            {

                _typeOption = value;
                RaisePropertyChanged("TypeOption");
            }
        }
    }
    
    double _strike;
    public double Strike
    {
        get => _strike;
        set
        {
            // Math.Abs of a difference involving NaN is NaN, and NaN > double.Epsilon is false. So
            // NaN assigned here, or to any Math.Abs-guarded double in this class, is dropped
            // without an event and the old value stays.
            if (Math.Abs(_strike - value) > double.Epsilon)
            {

                _strike = value;
                RaisePropertyChanged("Strike");
            }
        }
    }
    
    DateTime _dateExpire;
    public DateTime DateExpire
    {
        get => _dateExpire;
        set
        {
            // DateTime != compares ticks only. The same clock time with a different DateTimeKind
            // therefore counts as unchanged, and the previously stored Kind is kept.
            if (_dateExpire != value)
            {
                _dateExpire = value;
                RaisePropertyChanged("DateExpire");
            }
        }
    }
    
    double _priceQuotation;
    public double PriceQuotation
    {
        get => _priceQuotation;
        set
        {
            // If a finite value is stored, assigning PositiveInfinity gives an infinite
            // difference, so it is stored and notifies. Assigning it again computes Infinity −
            // Infinity = NaN, which fails the test and raises nothing. A later finite value
            // differs by Infinity and is stored.
            if (Math.Abs(_priceQuotation - value) > double.Epsilon)
            {
                _priceQuotation = value;
                RaisePropertyChanged("PriceQuotation");
            }
        }
    }
    /***********************Страйк*****************/
    bool _isTrade;
    public bool IsTrade
    {
        get => _isTrade;
        set
        {
            if (_isTrade != value)
            {
                _isTrade = value;
                RaisePropertyChanged("IsTrade");
            }
        }
    }
    
    double _lastChangePercent;
    public double LastChangePercent
    {
        get => _lastChangePercent;
        set
        {
            // A difference no larger than CfgBelbeNor.MyEpsilon is treated as no change: the
            // stored value stays as it was and no event is raised.
            if (Math.Abs(_lastChangePercent - value) > CfgBelbeNor.MyEpsilon)
            {
                _lastChangePercent = value;
                RaisePropertyChanged("LastChangePercent");
            }
        }
    }

    /// <summary>
    /// Unlike Accuracy further down, LotSizeAccuracy is a plain auto-property. It never raises
    /// PropertyChanged and is not derived from LotSize.
    /// </summary>
    public int LotSizeAccuracy { get; set; }

    bool _isCrypto;
    public bool IsCrypto
    {
        get => _isCrypto;
        set
        {
            if (_isCrypto != value)
            {
                _isCrypto = value;
                RaisePropertyChanged("IsCrypto");
            }
        }
    }
    
    double _minAmount = default;
    public double MinAmount
    {
        get => _minAmount;
        set
        {
            // MinAmount and MaxAmount both start at zero and are stored independently. No setter
            // compares one with the other, so a caller can leave MinAmount above MaxAmount.
            if (Math.Abs(_minAmount - value) > double.Epsilon)
            {
                _minAmount = value;
                RaisePropertyChanged("MinAmount");
            }
        }
    }
    
    double _maxAmount = default;
    public double MaxAmount
    {
        get => _maxAmount;
        set
        {
            if (Math.Abs(_maxAmount - value) > double.Epsilon)
            {
                _maxAmount = value;
                RaisePropertyChanged("MaxAmount");
            }
        }
    }
    
    Dictionary<string, object> _dicValue;
    public Dictionary<string, object> DicValue
    {
        // The getter creates the dictionary on first read, so it never returns null. After null is
        // assigned, the next read creates a new empty dictionary and the earlier entries are gone.
        // Adding or removing entries through the returned instance raises no PropertyChanged, and
        // neither does replacing the dictionary.
        get => _dicValue ?? (_dicValue = new Dictionary<string, object>());
        set
        {
            // The assigned dictionary replaces the stored one. Assigning the same instance does
            // nothing.
            if (_dicValue != value)
            {
                _dicValue = value;
            }
        }
    }
    
    double _prevLastPrice;
    public double PrevLastPrice
    {
        get => _prevLastPrice;
        set
        {
            // Worked case with tolerance t = CfgBelbeNor.MyEpsilon and 100 stored. Assigning 100 +
            // t/2 is dropped, and 100 + t is also dropped because the test is strictly greater.
            // 100 + 2t is stored. Each new value is measured against the last stored one, so a run
            // of small steps can creep away from the stored value without ever being stored.
            if (Math.Abs(_prevLastPrice - value) > CfgBelbeNor.MyEpsilon)
            {
                _prevLastPrice = value;
                RaisePropertyChanged("PrevLastPrice");
            }
        }
    }
    
    int _secid;
    public int Secid
    {
        get => _secid;
        set
        {
            // Secid is compared as a plain int. Re-sending the same id on a refresh is silent, and
            // only a different id notifies.
            if (_secid != value)
            {
                _secid = value;
                RaisePropertyChanged("Secid");
            }
        }
    }
    
    
    int _market;
    public int Market
    {
        get => _market;
        set
        {
            if (_market != value)
            {
                _market = value;
                RaisePropertyChanged("Market");
            }
        }
    }
    
    string _shortName;
    public string ShortName
    {
        get => _shortName;
        set
        {
            if (_shortName != value)
            {
                _shortName = value;
                RaisePropertyChanged("ShortName");
            }
        }
    }
    
    string _secname;
    public string Secname
    {
        get => _secname;
        set
        {
            if (_secname != value)
            {
                _secname = value;
                RaisePropertyChanged("Secname");
            }
        }
    }
    
    /// <summary>
    /// Pname is separate from Secname, ShortName and LongName, and changing one does not touch the
    /// others.
    /// </summary>
    string _pname;
    //Бумага (например FORTS BR-9.16).
    public string Pname
    {
        get => _pname;
        set
        {
            if (_pname != value)
            {
                _pname = value;
                RaisePropertyChanged("Pname");
            }
        }
    }
    
    double _clearingPrice = 0;
    //Расчётная (котировальная цена, то есть вчерашний клиринг). Есть только у фьючерсов FORTS.
    //Для получения цены в рублях - использовать конвертор PriceForts
    public double ClearingPrice
    {
        get => _clearingPrice;
        set
        {
            // ClearingPrice follows the tolerance rule. A clearing price that moves by no more
            // than CfgBelbeNor.MyEpsilon between updates keeps the earlier figure, and listeners
            // see no event.
            if (Math.Abs(_clearingPrice - value) > CfgBelbeNor.MyEpsilon)
            {
                _clearingPrice = value;
                RaisePropertyChanged("ClearingPrice");
            }
        }
    }
	
    bool _active;
    public bool Active
    {
        get => _active;
        set
        {
            if (_active != value)
            {
                _active = value;
                RaisePropertyChanged("Active");
            }
        }
    }
    
    double _goC;
    //ГО при продаже коротких позиций по COMMON сделкам, в т.ч. по сделкам внесения залогов, размер залога.
    public double GoC
    {
        get => _goC;
        set
        {
            // GoC and GoNc are stored independently under the same tolerance rule, and neither is
            // computed from GoBuy, GoSell or BgoBuy.
            if (Math.Abs(_goC - value) > CfgBelbeNor.MyEpsilon)
            {
                _goC = value;
                RaisePropertyChanged("GoC");
            }
        }
    }
    
    double _goNc;
    public double GoNc
    {
        get => _goNc;
        set
        {
            if (Math.Abs(_goNc - value) > CfgBelbeNor.MyEpsilon)
            {
                _goNc = value;
                RaisePropertyChanged("GoNc");
            }
        }
    }
    
    string _putCall;
    //Для опциона. «P» - пут, «C» - колл.
    public string PutCall
    {
        get => _putCall;
        set
        {
            if (_putCall != value)
            {
                _putCall = value;
                RaisePropertyChanged("PutCall");
            }
        }
    }
    
    string _optType;
    //Для опциона. «AMERICAN» - американский, «EUROPEAN» - европейский.
    public string OptType
    {
        get => _optType;
        set
        {
            if (_optType != value)
            {
                _optType = value;
                RaisePropertyChanged("OptType");
            }
        }
    }
    
    int _lotVolume = 0; //объем лота в базовом активе контракта
    public int LotVolume
    {
        get => _lotVolume;
        set
        {
            if (_lotVolume != value)
            {
                _lotVolume = value;
                RaisePropertyChanged("LotVolume");
            }
        }
    }
    
    double _bgoBuy;
    public double BgoBuy
    {
        get => _bgoBuy;
        set
        {
            // BgoBuy is the only double here compared with plain !=, so any difference notifies.
            // Because NaN != NaN holds, assigning NaN stores it and raises BgoBuy on every
            // assignment, while the Math.Abs-guarded doubles drop NaN.
            if (_bgoBuy != value)
            {
                _bgoBuy = value;
                RaisePropertyChanged("BgoBuy");
            }
        }
    }
    
    string _usecredit;
    public string Usecredit
    {
        get => _usecredit;
        set
        {
            // Usecredit, BuyMarket, Nosplit, Immocancel and CancelBalance are kept as raw text.
            // Their setters compare the strings only and do not parse, trim or validate them, so
            // values differing only in case or spacing count as changes.
            if (_usecredit != value)
            {
                _usecredit = value;
                RaisePropertyChanged("Usecredit");
            }
        }
    }
    
    string _buyMarket;
    public string BuyMarket
    {
        get => _buyMarket;
        set
        {
            if (_buyMarket != value)
            {
                _buyMarket = value;
                RaisePropertyChanged("BuyMarket");
            }
        }
    }
    
    string _nosplit;
    public string Nosplit
    {
        get => _nosplit;
        set
        {
            if (_nosplit != value)
            {
                _nosplit = value;
                RaisePropertyChanged("Nosplit");
            }
        }
    }
    
    string _immocancel;
    public string Immocancel
    {
        get => _immocancel;
        set
        {
            if (_immocancel != value)
            {
                _immocancel = value;
                RaisePropertyChanged("Immocancel");
            }
        }
    }
    
    string _cancelBalance;
    public string CancelBalance
    {
        get => _cancelBalance;
        set
        {
            if (_cancelBalance != value)
            {
                _cancelBalance = value;
                RaisePropertyChanged("CancelBalance");
            }
        }
    }
    
    string _secTz;
    public string SecTz
    {
        get => _secTz;
        set
        {
            // SecTz is stored as text. This class does not apply it to TimeLast, TimeLastChange or
            // any other DateTime property.
            if (_secTz != value)
            {
                _secTz = value;
                RaisePropertyChanged("SecTz");
            }
        }
    }
    
    double _accruedintvalue;
    public double Accruedintvalue
    {
        get => _accruedintvalue;
        set
        {
            // Accruedintvalue and Accuedint further down are distinct fields with separate events,
            // and setting one leaves the other unchanged.
            if (Math.Abs(_accruedintvalue - value) > CfgBelbeNor.MyEpsilon)
            {
                _accruedintvalue = value;
                RaisePropertyChanged("Accruedintvalue");
            }
        }
    }
    
    double _wapPrice;
    public double WapPrice
    {
        get => _wapPrice;
        set
        {
            if (Math.Abs(_wapPrice - value) > CfgBelbeNor.MyEpsilon)
            {
                _wapPrice = value;
                RaisePropertyChanged("WapPrice");
            }
        }
    }
    
    int _bidDepth;
    public int BidDepth
    {
        get => _bidDepth;
        set
        {
            // BidDepth and BidDeptht are separate fields with their own notifications, so setting
            // one does not change the other. The same holds for OfferDepth and OfferDeptht.
            if (_bidDepth != value)
            {
                _bidDepth = value;
                RaisePropertyChanged("BidDepth");
            }
        }
    }
    
    int _bidDeptht;
    public int BidDeptht
    {
        get => _bidDeptht;
        set
        {
            if (_bidDeptht != value)
            {
                _bidDeptht = value;
                RaisePropertyChanged("BidDeptht");
            }
        }
    }
    
    int _offerDepth;
    public int OfferDepth
    {
        get => _offerDepth;
        set
        {
            if (_offerDepth != value)
            {
                _offerDepth = value;
                RaisePropertyChanged("OfferDepth");
            }
        }
    }
    
    int _offerDeptht;
    public int OfferDeptht
    {
        get => _offerDeptht;
        set
        {
            if (_offerDeptht != value)
            {
                _offerDeptht = value;
                RaisePropertyChanged("OfferDeptht");
            }
        }
    }
    
    int _volToday;
    public int VolToday
    {
        get => _volToday;
        set
        {
            // VolToday is an int compared exactly, while ValToday further down is a double under
            // the tolerance rule. The two are not kept in step.
            if (_volToday != value)
            {
                _volToday = value;
                RaisePropertyChanged("VolToday");
            }
        }
    }

    int _openPositions;
    public int OpenPositions
    {
        get => _openPositions;
        set
        {
            if (_openPositions != value)
            {
                _openPositions = value;
                RaisePropertyChanged("OpenPositions");
            }
        }
    }
    
    int _deltaPositions;
    public int DeltaPositions
    {
        get => _deltaPositions;
        set
        {
            // DeltaPositions is stored as given. Its setter does not derive it from OpenPositions,
            // and changing OpenPositions does not update it.
            if (_deltaPositions != value)
            {
                _deltaPositions = value;
                RaisePropertyChanged("DeltaPositions");
            }
        }
    }
    
    int _quantityLast;
    public int QuantityLast
    {
        get => _quantityLast;
        set
        {
            if (_quantityLast != value)
            {
                _quantityLast = value;
                RaisePropertyChanged("QuantityLast");
            }
        }
    }

    DateTime _timeLast;
    public DateTime TimeLast
    {
        get => _timeLast;
        set
        {
            // TimeLast is compared by ticks. Two trades reported at the same instant raise no
            // TimeLast event, even though QuantityLast may still raise its own.
            if (_timeLast != value)
            {
                _timeLast = value;
                RaisePropertyChanged("TimeLast");
            }
        }
    }
    
    double _change;
    //Насколько изменилась цена последней сделки по сравнению с ценой последней сделки совершившейся в предыдущий торговый день
    public double Change
    {
        get => _change;
        set
        {
            // Change is stored as supplied and not recomputed from LastPrice, ClosePrice or
            // PrevLastPrice.
            if (Math.Abs(_change - value) > CfgBelbeNor.MyEpsilon)
            {
                _change = value;
                RaisePropertyChanged("Change");
            }
        }
    }
    
    double _priceminusprevwaprice;
    //Разница между ценой последней сделки и средневзвешенной ценой предыдущей торговой сессии. Указывает на относительную дешевизну или, наоборот, дороговизну покупки бумаги.
    public double Priceminusprevwaprice
    {
        get => _priceminusprevwaprice;
        set
        {
            if (Math.Abs(_priceminusprevwaprice - value) > CfgBelbeNor.MyEpsilon)
            {
                _priceminusprevwaprice = value;
                RaisePropertyChanged("Priceminusprevwaprice");
            }
        }
    }
    
    double _valToday;
    public double  ValToday
    {
        get => _valToday;
        set
        {
            if (Math.Abs(_valToday - value) > CfgBelbeNor.MyEpsilon)
            {
                _valToday = value;
                RaisePropertyChanged("ValToday");
            }
        }
    }
    
    double _yieldDatWaprice;
    public double YieldDatWaprice
    {
        get => _yieldDatWaprice;
        set
        {
            if (Math.Abs(_yieldDatWaprice - value) > CfgBelbeNor.MyEpsilon)
            {
                _yieldDatWaprice = value;
                RaisePropertyChanged("YieldDatWaprice");
            }
        }
    }
    
    double _marketPriceToday;
    public double MarketPriceToday
    {
        get => _marketPriceToday;
        set
        {
            if (Math.Abs(_marketPriceToday - value) > CfgBelbeNor.MyEpsilon)
            {
                _marketPriceToday = value;
                RaisePropertyChanged("MarketPriceToday");
            }
        }
    }
    
    double _highBid;
    public double HighBid
    {
        get => _highBid;
        set
        {
            // HighBid and LowOffer are kept independently of Bid and Offer, and of each other. No
            // setter checks their relative order.
            if (Math.Abs(_highBid - value) > CfgBelbeNor.MyEpsilon)
            {
                _highBid = value;
                RaisePropertyChanged("HighBid");
            }
        }
    }
    
    double _lowOffer;
    public double LowOffer
    {
        get => _lowOffer;
        set
        {
            if (Math.Abs(_lowOffer - value) > CfgBelbeNor.MyEpsilon)
            {
                _lowOffer = value;
                RaisePropertyChanged("LowOffer");
            }
        }
    }
    
    double _high;
    public double High
    {
        get => _high;
        set
        {
            // High and Low are stored independently. No setter compares them with each other or
            // with LastPrice, so each keeps its last accepted value until assigned again.
            if (Math.Abs(_high - value) > CfgBelbeNor.MyEpsilon)
            {
                _high = value;
                RaisePropertyChanged("High");
            }
        }
    }
    
    double _low;
    public double Low
    {
        get => _low;
        set
        {
            if (Math.Abs(_low - value) > CfgBelbeNor.MyEpsilon)
            {
                _low = value;
                RaisePropertyChanged("Low");
            }
        }
    }
    
    double _closeYield;
    public double CloseYield
    {
        get => _closeYield;
        set
        {
            if (Math.Abs(_closeYield - value) > CfgBelbeNor.MyEpsilon)
            {
                _closeYield = value;
                RaisePropertyChanged("CloseYield");
            }
        }
    }
    
    double _openPrice;
    public double OpenPrice
    {
        get => _openPrice;
        set
        {
            if (Math.Abs(_openPrice - value) > CfgBelbeNor.MyEpsilon)
            {
                _openPrice = value;
                RaisePropertyChanged("OpenPrice");
            }
        }
    }
    
    DateTime _timeLastChange;
    public DateTime TimeLastChange
    {
        get => _timeLastChange;
        set
        {
            // TimeLastChange is not set by any other setter here, so it changes only when assigned
            // directly.
            if (_timeLastChange != value)
            {
                _timeLastChange = value;
                RaisePropertyChanged("TimeLastChange");
            }
        }
    }
    
    double _bid;
    //Лучшая цена покупки в стакане (если нет лучшей цены покупки, то значение не указывается).
    public double Bid
    {
        get => _bid;
        set
        {
            // If no best bid is supplied, the previously stored Bid stays in place, because only
            // an assignment can change it. Offer behaves the same way.
            if (Math.Abs(_bid - value) > CfgBelbeNor.MyEpsilon)
            {
                _bid = value;
                RaisePropertyChanged("Bid");
            }
        }
    }
    
    double _offer;
    //Лучшая цена продажи в стакане. Аналогично предыдущему.
    public double Offer
    {
        get => _offer;
        set
        {
            if (Math.Abs(_offer - value) > CfgBelbeNor.MyEpsilon)
            {
                _offer = value;
                RaisePropertyChanged("Offer");
            }
        }
    }
    
    /// <summary>
    /// Isin is an auto-property, so it raises nothing when assigned and is not part of LongName.
    /// </summary>
    public string Isin { get; set; }

    string _seccode;
    public string Symbol
    {
        get => _seccode;
        set
        {
            // Inside the setter the field is written first, then the Symbol event is raised, then
            // SetLongName runs. A Symbol handler that reads LongName therefore still sees the
            // previous text, and the LongName event follows only if the rebuilt text differs.
            if (_seccode != value)
            {
                _seccode = value;
                RaisePropertyChanged("Symbol");
                SetLongName();
            }
        }
    }

    string _classCode;
    public string ClassCode
    {
        get => _classCode;
        set
        {
            if (_classCode != value)
            {
                _classCode = value;
                RaisePropertyChanged("ClassCode");
                // This setter uses the same order as Symbol. Setting Symbol and then ClassCode on
                // a new object raises two LongName events, first with "ABC ()" and then with "ABC
                // (XYZ)".
                SetLongName();
            }
        }
    }

    int _accuracy = 0;
    //Количество значащих знаков после запятой.
    public int Accuracy
    {
        get => _accuracy;
        set
        {
            // Accuracy starts at zero, so assigning 0 to a fresh object raises nothing.
            if (_accuracy != value)
            {
                _accuracy = value;
                RaisePropertyChanged("Accuracy");
            }
        }
    }
    
    double _minStep = default;
    //Минимальный шаг цены.
    public double MinStep
    {
        get => _minStep;
        set
        {
            // The price step is itself compared against CfgBelbeNor.MyEpsilon. A step change
            // smaller than that tolerance is not stored.
            if (Math.Abs(_minStep - value) > CfgBelbeNor.MyEpsilon)
            {
                _minStep = value;
                RaisePropertyChanged("MinStep");
            }
        }
    }
    
    double _maxPrice;
    //Максимальная цена для выставления заявки с данным инструментом в этом торговом режиме.
    public double MaxPrice
    {
        get => _maxPrice;
        set
        {
            // MaxPrice and MinPrice are stored independently. No setter checks that MinPrice stays
            // below MaxPrice or relates either one to LastPrice.
            if (Math.Abs(_maxPrice - value) > CfgBelbeNor.MyEpsilon)
            {
                _maxPrice = value;
                RaisePropertyChanged("MaxPrice");
            }
        }
    }
    
    double _minPrice;
    //Минимальная цена для выставления заявки с данным инструментом в этом торговом режиме
    public double MinPrice
    {
        get => _minPrice;
        set
        {
            if (Math.Abs(_minPrice - value) > CfgBelbeNor.MyEpsilon)
            {
                _minPrice = value;
                RaisePropertyChanged("MinPrice");
            }
        }
    }
    
    /// <summary>
    /// Values within CfgBelbeNor.MyEpsilon of the current one are dropped, so LastPrice keeps the
    /// earlier value.
    /// </summary>
    double _lastPrice;
    //Цена последней сделки. Значение может отсутствовать, если сделок еще не было (например, во время открытия). В этом случае нужно использовать значение параметра CLOSEPRICE.
    public double LastPrice
    {
        get => _lastPrice;
        set
        {
            if (Math.Abs(_lastPrice - value) > CfgBelbeNor.MyEpsilon)
            {
                _lastPrice = value;
                RaisePropertyChanged("LastPrice");
            }
        }
    }
    
    double _closePrice;
    //Рыночная цена закрытия предыдущего торгового дня.
    public double ClosePrice
    {
        get => _closePrice;
        set
        {
            // No property here falls back to ClosePrice automatically. LastPrice keeps whatever
            // value was last stored, even when no trades have happened yet.
            if (Math.Abs(_closePrice - value) > CfgBelbeNor.MyEpsilon)
            {
                _closePrice = value;
                RaisePropertyChanged("ClosePrice");
            }
        }
    }
    
    double _goSell;
    //ГО на продажу для фьючерсного контракта, определенное Правилами для расчета ГО FORTS.
    public double GoSell
    {
        get => _goSell;
        set
        {
            // GoSell and GoBuy are independent fields under the tolerance rule, and neither is
            // derived from GoC, GoNc or BgoBuy.
            if (Math.Abs(_goSell - value) > CfgBelbeNor.MyEpsilon)
            {
                _goSell = value;
                RaisePropertyChanged("GoSell");
            }
        }
    }
    
    double _goBuy;
    //ГО на покупку для фьючерсного контракта, определенное Правилами для расчета ГО FORTS.
    public double GoBuy
    {
        get => _goBuy;
        set
        {
            if (Math.Abs(_goBuy - value) > CfgBelbeNor.MyEpsilon)
            {
                _goBuy = value;
                RaisePropertyChanged("GoBuy");
            }
        }
    }
    
    double _pointCost;
    //Стоимость шага цены деривативного, т.е. отношение рублевой стоимости его шага цены к самому шагу.
    public double PointCost
    {
        get => _pointCost;
        set
        {
            // PointCost notifies under the tolerance rule, while PointCostEx above never notifies.
            // Assigning one leaves the other as it was.
            if (Math.Abs(_pointCost - value) > CfgBelbeNor.MyEpsilon)
            {
                _pointCost = value;
                RaisePropertyChanged("PointCost");
            }
        }
    }
    
    string _tradingStatus;
    //Статус торгов по инструменту FORTS. Если статус не определен, то статус торгов данного инструмента доступен из соответствующей фьючерсной заявки.
    public string TradingStatus
    {
        get => _tradingStatus;
        set
        {
            // TradingStatus and Status are separate strings with their own events, and setting one
            // does not update the other.
            if (_tradingStatus != value)
            {
                _tradingStatus = value;
                RaisePropertyChanged("TradingStatus");
            }
        }
    }
    
    string _status;
    public string Status
    {
        get => _status;
        set
        {
            if (_status != value)
            {
                _status = value;
                RaisePropertyChanged("Status");
            }
        }
    }
    
    double _lotSize;
    //Размер лота.
    public double LotSize
    {
        get => _lotSize;
        set
        {
            // LotSize is a double under the tolerance rule, while LotVolume above is an int
            // compared exactly. The two are not kept in step.
            if (Math.Abs(_lotSize - value) > CfgBelbeNor.MyEpsilon)
            {
                _lotSize = value;
                RaisePropertyChanged("LotSize");
            }
        } 
    }
    
    double _volatility;
    public double Volatility
    {
        get => _volatility;
        set
        {
            if (Math.Abs(_volatility - value) > CfgBelbeNor.MyEpsilon)
            {
                _volatility = value;
                RaisePropertyChanged("Volatility");
            }
        }
    }

    /// <summary>
    /// LastNumberTrade is an auto-property, so it raises no event when assigned.
    /// </summary>
    public string LastNumberTrade { get; set; }
    
    
    int _numBids;
    //Количество лучших цен покупки в стакане.
    public int NumBids
    {
        get => _numBids;
        set
        {
            if (_numBids != value)
            {
                _numBids = value;
                RaisePropertyChanged("NumBids");
            }
        }
    }
    
    int _numOffers;
    //Количество лучших цен продажи в стакане.
    public int NumOffers
    {
        get => _numOffers;
        set
        {
            if (_numOffers != value)
            {
                _numOffers = value;
                RaisePropertyChanged("NumOffers");
            }
        }
    }

    int _numTrades;
    public int NumTrades
    {
        get => _numTrades;
        set
        {
            // NumTrades, NumBids and NumOffers are plain int counts. Each is stored as given and
            // not computed from the other fields.
            if (_numTrades != value)
            {
                _numTrades = value;
                RaisePropertyChanged("NumTrades");
            }
        }
    }
    
    double _volatToday;
    public double VolatToday
    {
        get => _volatToday;
        set
        {
            if (Math.Abs(_volatToday - value) > CfgBelbeNor.MyEpsilon)
            {
                _volatToday = value;
                RaisePropertyChanged("VolatToday");
            }
        }
    }

    DateTime _nextCoupon;
    public DateTime NextCoupon
    {
        get => _nextCoupon;
        set
        {
            // NextCoupon starts at default(DateTime), so assigning DateTime.MinValue to a fresh
            // object raises nothing. MatDate behaves the same way.
            if (_nextCoupon != value)
            {
                _nextCoupon = value;
                RaisePropertyChanged("NextCoupon");
            }
        }
    }
    
    DateTime _matDate;
    public DateTime MatDate
    {
        get => _matDate;
        set
        {
            if (_matDate != value)
            {
                _matDate = value;
                RaisePropertyChanged("MatDate");
            }
        }
    }
    
    int _couponPeriod;
    public int CouponPeriod
    {
        get => _couponPeriod;
        set
        {
            // CouponPeriod is stored as given and not derived from NextCoupon or MatDate.
            if (_couponPeriod != value)
            {
                _couponPeriod = value;
                RaisePropertyChanged("CouponPeriod");
            }
        }
    }
    
    double _yield;
    public double Yield
    {
        get => _yield;
        set
        {
            if (Math.Abs(_yield - value) > CfgBelbeNor.MyEpsilon)
            {
                _yield = value;
                RaisePropertyChanged("Yield");
            }
        }
    }
    
    double _duration;
    public double Duration
    {
        get => _duration;
        set
        {
            if (Math.Abs(_duration - value) > CfgBelbeNor.MyEpsilon)
            {
                _duration = value;
                RaisePropertyChanged("Duration");
            }
        }
    }
    
    double _accuedint;
    public double Accuedint
    {
        get => _accuedint;
        set
        {
            if (Math.Abs(_accuedint - value) >CfgBelbeNor.MyEpsilon)
            {
                _accuedint = value;
                RaisePropertyChanged("Accuedint");
            }
        }
    }
    
    double _secFaceValue;
    public double SecFaceValue
    {
        get => _secFaceValue;
        set
        {
            if (Math.Abs(_secFaceValue - value) > CfgBelbeNor.MyEpsilon)
            {
                _secFaceValue = value;
                RaisePropertyChanged("SecFaceValue");
            }
        }
    }
    
    double _couponValue;
    public double CouponValue
    {
        get => _couponValue;
        set
        {
            if (Math.Abs(_couponValue - value) > CfgBelbeNor.MyEpsilon)
            {
                _couponValue = value;
                RaisePropertyChanged("CouponValue");
            }
        }
    }
    
    string _secType;
    public string SecType
    {
        get => _secType;
        set
        {
            if (_secType != value)
            {
                _secType = value;
                RaisePropertyChanged("SecType");
            }
        }
    }

    string _quotesBasis;
    public string QuotesBasis
    {
        get => _quotesBasis;
        set
        {
            if (_quotesBasis != value)
            {
                _quotesBasis = value;
                RaisePropertyChanged("QuotesBasis");
            }
        }
    }
    
    string _typePriceBond;
    public string TypePriceBond
    {
        get => _typePriceBond;
        set
        {
            if (_typePriceBond != value)
            {
                _typePriceBond = value;
                RaisePropertyChanged("TypePriceBond");
            }
        }
    }

    int _daysToMatDateBond;
    public int DaysToMatDateBond
    {
        get => _daysToMatDateBond;
        set
        {
            // DaysToMatDateBond is stored as supplied and not recomputed when MatDate changes.
            if (_daysToMatDateBond != value)
            {
                _daysToMatDateBond = value;
                RaisePropertyChanged("DaysToMatDateBond");
            }
        }
    }
    
    double _minNational;
    public double MinNational
    {
        get => _minNational;
        set
        {
            // MinNational uses the double.Epsilon rule like TheorPrice and Strike. A change
            // smaller than CfgBelbeNor.MyEpsilon still notifies here as long as it exceeds
            // double.Epsilon.
            if (Math.Abs(_minNational - value) > double.Epsilon)
            {
                _minNational = value;
                RaisePropertyChanged("MinNational");
            }
        }
    }
}

/*
 * Holds the position-sizing settings for a trading robot: the deposit, independent mode flags with
 * their amounts, long and short leverage, a ГО coefficient and the deposit source. Setters raise
 * PropertyChanged only when a value really changes. SetPosition turns the chosen mode into the
 * display text QuantityTradeText. Instances are cloned through the copy constructor or Copy and
 * persisted through ISerializable, where GetObjectData and the deserializing constructor must use
 * the same string keys.
 */
using PRIVALIN.Resources;
using System;
using System.Runtime.Serialization;

namespace ScriptSolution.Model
{
  [Serializable]
  public class PositionSizeModel : BelbeNor.ViewModelBase, ISerializable
  {
    #region Параметры - Депозит

    /// <summary>
    /// Like every double property here except FixContract, Deposit ignores a new value within
    /// MyEpsilon of the stored one, so nothing is stored and no notification is raised for such
    /// tiny differences.
    /// </summary>
    private double _deposit;

    /// <summary>
    /// Величина депозита
    /// </summary>
    public double Deposit { get => _deposit; set { if (Math.Abs(_deposit - value) > BelbeNor.Config.CfgBelbeNor.MyEpsilon) { _deposit = value; RaisePropertyChanged(); } } }
    #endregion

    #region Параметры - Количество совершаемых сделок (размер открываемой позиции)

    /// <summary>
    /// The mode flags IsFixContract, IsFixSumm, IsFromScript and IsPercentsOfDeposit are separate
    /// booleans, and nothing here keeps more than one from being true; SetPosition settles any
    /// overlap by its check order.
    /// </summary>
    private bool _isFixContract;

    public bool IsFixContract {
      get { return _isFixContract; }
      set { if (_isFixContract != value) { _isFixContract = value; RaisePropertyChanged(); } }
    }

    private double _fixContract;
    /// <summary>
    /// размер открываемой позиции фиксированного количества
    /// </summary>
    public double FixContract {
      get { return _fixContract; }
      set
      {
        // Unlike the other double setters, this one compares exactly, so any nonzero difference is
        // stored and raises a notification.
        if (_fixContract != value)
        {
          _fixContract = value;
          RaisePropertyChanged();
        }
      }
    }

    /// <summary>
    /// FractionalContract is copied and serialized, but SetPosition does not use it when building
    /// the text.
    /// </summary>
    private double _fractionalContract;
    /// <summary>
    /// размер открываемой позиции в % от 0 до 1
    /// </summary>
    public double FractionalContract
    {
      get { return _fractionalContract; }
      set
      {
        if (Math.Abs(_fractionalContract - value) > BelbeNor.Config.CfgBelbeNor.MyEpsilon)
        {
          _fractionalContract = value;
          RaisePropertyChanged();
        }
      }
    }
    #endregion

    #region Параметры - Количество используемых средств (размер открываемой позиции)
    private bool _isFixSumm;

    /// <summary>
    /// true - размер позиции фиксированная сумма s$
    /// </summary>
    public bool IsFixSumm { get => _isFixSumm; set { if (_isFixSumm != value) { _isFixSumm = value; RaisePropertyChanged(); } } }

    private double _fixSumm;

    /// <summary>
    /// Размер фиксированной суммы
    /// </summary>
    public double FixSumm { get => _fixSumm; set { if (Math.Abs(_fixSumm - value) > BelbeNor.Config.CfgBelbeNor.MyEpsilon) { _fixSumm = value; RaisePropertyChanged(); } } }
    #endregion

    #region Параметры - Процент от депозита (размер открываемой позиции)

    private bool _isPercentsOfDeposit;

    /// <summary>
    /// true - размер позиции s% от депозита
    /// </summary>
    public bool IsPercentsOfDeposit { get => _isPercentsOfDeposit; set { if (_isPercentsOfDeposit != value) { _isPercentsOfDeposit = value;  RaisePropertyChanged(); } } }

    private double _percentsOfDeposit;

    /// <summary>
    /// Размер процентов от депозита
    /// </summary>
    public double PercentsOfDeposit { get => _percentsOfDeposit; set { if (Math.Abs(_percentsOfDeposit - value) > BelbeNor.Config.CfgBelbeNor.MyEpsilon) { _percentsOfDeposit = value; RaisePropertyChanged(); } } }
    #endregion

    private bool _isFromScript;

    public bool IsFromScript { get => _isFromScript; set { if (_isFromScript != value) { _isFromScript = value;  RaisePropertyChanged(); } } }

    private double _leverageLong;
    /// <summary>
    /// Величина плеча для long
    /// </summary>
    public double LeverageLong { get => _leverageLong; set { if (Math.Abs(_leverageLong - value) > BelbeNor.Config.CfgBelbeNor.MyEpsilon) { _leverageLong = value; RaisePropertyChanged(); } } }

    private bool _isUseLeverage;

    /// <summary>
    /// true - есть значение плеча
    /// </summary>
    public bool IsUseLeverage { get => _isUseLeverage; set { if (_isUseLeverage != value) { _isUseLeverage = value; RaisePropertyChanged(); } } }
    private double _leverageShort;
    /// <summary>
    /// Величина плеча для short
    /// </summary>
    public double LeverageShort { get => _leverageShort; set { if (Math.Abs(_leverageShort - value) > BelbeNor.Config.CfgBelbeNor.MyEpsilon) { _leverageShort = value; RaisePropertyChanged(); } } }

    private bool _isCalcFromGo;
    /// <summary>
    /// требуется вычислять ГО
    /// </summary>
    public bool IsCalcFromGo { get => _isCalcFromGo; set { if (_isCalcFromGo != value) { _isCalcFromGo = value; RaisePropertyChanged(); } } }

    private double _koefGo;
    /// <summary>
    /// Коэффициент ГО
    /// </summary>
    public double KoefGo { get => _koefGo; set { if (Math.Abs(_koefGo - value) > BelbeNor.Config.CfgBelbeNor.MyEpsilon) { _koefGo = value; RaisePropertyChanged(); } } }

    /// <summary>
    /// A freshly constructed instance holds the enum's default value here until it is assigned,
    /// copied or deserialized.
    /// </summary>
    private BelbeNor.EnumPortfelSource _typeSourceDeposit;
    /// <summary>
    /// Источник, на основе которогоо формируется доходность
    /// </summary>
    public BelbeNor.EnumPortfelSource TypeSourceDeposit { get => _typeSourceDeposit; set { if (_typeSourceDeposit != value) { _typeSourceDeposit = value; RaisePropertyChanged(); } } }

    /// <summary>
    /// This is cached display text, not a derived value: it changes only when SetPosition runs or a
    /// value is assigned, copied or deserialized, so it can go stale after a mode flag changes.
    /// </summary>
    private string _quantityTradeText;

    /// <summary>
    /// Текст - количество для торговли
    /// </summary>
    public string QuantityTradeText { get => _quantityTradeText; set { if (_quantityTradeText != value) { _quantityTradeText = value; RaisePropertyChanged(); } } }

    /// <summary>
    /// Builds the text from the mode flags. Each true flag overwrites the text set by earlier
    /// checks, so the last true flag in check order wins.
    /// </summary>
    public void SetPosition()
    {
      var info = "";
      // Priority comes from order. For example, with IsFixContract and IsFixSumm both true and
      // FixSumm = 500, the fixed-sum text with 500 replaces the fixed-quantity text.
      if (IsFixContract)
      {
        info = $"{LanguageModel.GetString(LanguageRobotSettingKeys.FixedQuantityKey)}: {FixContract}";
      }
      if (IsFixSumm)
      {
        info = $"{LanguageModel.GetString(LanguageRobotSettingKeys.FixedSumKey)}: {FixSumm}";
      }
      if(IsFromScript)
      {
        info = $"{LanguageModel.GetString(LanguageRobotSettingKeys.CalculationInScriptKey)}";
      }
      // Checked last, so percent of deposit overrides every other mode, including calculation in
      // the script.
      if(IsPercentsOfDeposit)
      {
        info = $"{LanguageModel.GetString(LanguageRobotSettingKeys.PercentDepositKey)}: {PercentsOfDeposit}";

      }

      // With no flag set, the text becomes an empty string, not null.
      QuantityTradeText = info;
    }


    /// <summary>
    /// Сериализация
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // Each key written here must match the key read in the deserializing constructor. A field
      // added to one side but not the other makes saved data fail to load, because
      // SerializationInfo getters throw SerializationException for a missing key.
      info.AddValue("Deposit", Deposit);
      info.AddValue("IsFixContract", IsFixContract);
      info.AddValue("FixContract", FixContract);

      info.AddValue("FractionalContract", FractionalContract);
      info.AddValue("IsFixSumm", IsFixSumm);
      info.AddValue("FixSumm", FixSumm);

      info.AddValue("IsPercentsOfDeposit", IsPercentsOfDeposit);
      info.AddValue("PercentsOfDeposit", PercentsOfDeposit);
      info.AddValue("IsFromScript", IsFromScript);

      info.AddValue("LeverageLong", LeverageLong);
      info.AddValue("IsUseLeverage", IsUseLeverage);
      info.AddValue("LeverageShort", LeverageShort);

      info.AddValue("KoefGo", KoefGo);
      info.AddValue("IsCalcFromGo", IsCalcFromGo);
        
      // The enum is stored as an object value, so the reading side must use GetValue with the enum
      // type and cast, not a typed getter.
      info.AddValue("TypeSourceDeposit", TypeSourceDeposit);
      info.AddValue("QuantityTradeText", QuantityTradeText);
    }
    /// <summary>
    /// All fields keep their defaults: false, 0, a null QuantityTradeText and the enum's default
    /// value.
    /// </summary>
    public PositionSizeModel()
    {

    }

    /// <summary>
    /// Assigns through the setters in the same order as Copy. A null argument throws
    /// NullReferenceException on the first read.
    /// </summary>
    public PositionSizeModel(PositionSizeModel pos)
    {
      Deposit = pos.Deposit;
      IsFixContract = pos.IsFixContract;
      FixContract = pos.FixContract;

      FractionalContract = pos.FractionalContract;
      IsFixSumm = pos.IsFixSumm;
      FixSumm =   pos.FixSumm;

      IsPercentsOfDeposit = pos.IsPercentsOfDeposit;
      PercentsOfDeposit = pos.PercentsOfDeposit;
      IsFromScript = pos.IsFromScript;

      LeverageLong = pos.LeverageLong;
      IsUseLeverage = pos.IsUseLeverage;
      LeverageShort = pos.LeverageShort;

      KoefGo = pos.KoefGo;
      IsCalcFromGo = pos.IsCalcFromGo;
      TypeSourceDeposit = pos.TypeSourceDeposit;
      QuantityTradeText = pos.QuantityTradeText;
    }
    /// <summary>
    /// Overwrites this instance in place through the setters, so listeners get one PropertyChanged
    /// per property that really changes. Because of the epsilon check, a double that differs from
    /// the source by no more than MyEpsilon keeps its old value.
    /// </summary>
    public void Copy(PositionSizeModel pos)
    {
      Deposit = pos.Deposit;
      IsFixContract = pos.IsFixContract;
      FixContract = pos.FixContract;

      FractionalContract = pos.FractionalContract;
      IsFixSumm = pos.IsFixSumm;
      FixSumm = pos.FixSumm;

      IsPercentsOfDeposit = pos.IsPercentsOfDeposit;
      PercentsOfDeposit = pos.PercentsOfDeposit;
      IsFromScript = pos.IsFromScript;

      LeverageLong = pos.LeverageLong;
      IsUseLeverage = pos.IsUseLeverage;
      LeverageShort = pos.LeverageShort;

      KoefGo = pos.KoefGo;
      IsCalcFromGo = pos.IsCalcFromGo;
      TypeSourceDeposit = pos.TypeSourceDeposit;
      QuantityTradeText = pos.QuantityTradeText;
    }

    /// <summary>
    /// Reads back the keys written by GetObjectData through the setters. QuantityTradeText is
    /// restored as saved, not rebuilt from the flags.
    /// </summary>
    public PositionSizeModel(SerializationInfo info, StreamingContext context)
    {
      Deposit = info.GetDouble("Deposit");
      IsFixContract = info.GetBoolean("IsFixContract");
      FixContract = info.GetDouble("FixContract");
      FractionalContract = info.GetDouble("FractionalContract");

      IsFixSumm = info.GetBoolean("IsFixSumm");
      FixSumm = info.GetDouble("FixSumm");

      IsPercentsOfDeposit = info.GetBoolean("IsPercentsOfDeposit");
      PercentsOfDeposit = info.GetDouble("PercentsOfDeposit");
      IsFromScript = info.GetBoolean("IsFromScript");

      LeverageLong = info.GetDouble("LeverageLong");
      IsUseLeverage = info.GetBoolean("IsUseLeverage");
      LeverageShort = info.GetDouble("LeverageShort");

      KoefGo = info.GetDouble("KoefGo");
      IsCalcFromGo = info.GetBoolean("IsCalcFromGo");
      // The cast matches the boxed enum stored by GetObjectData.
      TypeSourceDeposit = (BelbeNor.EnumPortfelSource)info.GetValue("TypeSourceDeposit", typeof(BelbeNor.EnumPortfelSource));
      QuantityTradeText = info.GetString("QuantityTradeText");
    }
  }
}

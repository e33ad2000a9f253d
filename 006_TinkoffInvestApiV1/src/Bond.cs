/*
 * Holds one protobuf message of string, integer, flag, enum and nested message fields, and
 * converts it to and from the protobuf binary wire format. Parsing runs from Parser or
 * MergeFrom(CodedInputStream) into InternalMergeFrom, which reads tag after tag and stores each
 * value through its property. Writing runs from WriteTo into InternalWriteTo, and CalculateSize
 * predicts the same byte count so an enclosing message can write a length prefix first. A field at
 * its default (empty string, zero, false, Unspecified or null) is skipped by writing, sizing,
 * hashing and MergeFrom(Bond). Unrecognized input fields are kept in _unknownFields and travel
 * with the object through copying, comparing, hashing and writing.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Tinkoff.InvestApi.V1 {

/// <summary>
/// The class is sealed and mutable: every property has a public setter, and parsing or merging
/// writes into the same instance. IBufferMessage adds the InternalWriteTo and InternalMergeFrom
/// pair, which work on ref-struct contexts. WriteTo and MergeFrom(CodedInputStream) reach that pair
/// through WriteRawMessage and ReadRawMessage rather than holding their own encoding logic.
/// </summary>
public sealed class Bond : pb::IMessage<Bond>
    , global::System.IEquatable<Bond>, pb::IDeepCloneable<Bond>, pb::IBufferMessage
{
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<Bond> Parser { get { return _parser; } }
  /// <summary>
  /// One parser instance is shared by all callers, and its factory hands it a fresh empty Bond for
  /// each parse. ParseFrom on it therefore always returns a new object filled through
  /// InternalMergeFrom and never reuses or changes an existing instance.
  /// </summary>
  private static readonly pb::MessageParser<Bond> _parser = new pb::MessageParser<Bond>(() => new Bond());
  /// <summary>
  /// Starts as null and stays null until InternalMergeFrom meets a tag that no case handles, or
  /// MergeFrom(Bond) brings unknown data over from another message. Once it is filled, the copy
  /// constructor clones it, Equals compares it, GetHashCode mixes it in and InternalWriteTo appends
  /// it after all known fields. Data the parser does not understand is therefore written back out
  /// instead of being lost on a read and write round trip.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Index 25 selects this message's entry in the message list of the shared descriptor that
    // InstrumentsReflection builds. The index has to match that list's order, or reflection, JSON
    // formatting and ToString would describe the wrong message type.
    get { return global::Tinkoff.InvestApi.V1.InstrumentsReflection.Descriptor.MessageTypes[25]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    // Returns the same static descriptor, so code that holds the object only as an IMessage still
    // reaches the field metadata without knowing the concrete type.
    get { return Descriptor; }
  }

  /// <summary>
  /// Leaves every field at its declared default: strings "", numbers 0, flags false, enums
  /// Unspecified, nested messages null and _unknownFields null. An instance built this way writes
  /// zero bytes and compares equal to any other default instance.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public Bond() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public Bond(Bond other) : this() {
    // Strings, numbers, flags and enums are copied by assignment. Strings are immutable in .NET,
    // so sharing the reference leaves no mutable state in common between the two objects.
    figi_ = other.figi_;
    ticker_ = other.ticker_;
    classCode_ = other.classCode_;
    isin_ = other.isin_;
    lot_ = other.lot_;
    currency_ = other.currency_;
    // Each nested message is cloned so the copy owns its own sub-objects, and a later MergeFrom on
    // either object cannot change the other. A null source field stays null, so "absent" is kept
    // as absent.
    klong_ = other.klong_ != null ? other.klong_.Clone() : null;
    kshort_ = other.kshort_ != null ? other.kshort_.Clone() : null;
    dlong_ = other.dlong_ != null ? other.dlong_.Clone() : null;
    dshort_ = other.dshort_ != null ? other.dshort_.Clone() : null;
    dlongMin_ = other.dlongMin_ != null ? other.dlongMin_.Clone() : null;
    dshortMin_ = other.dshortMin_ != null ? other.dshortMin_.Clone() : null;
    shortEnabledFlag_ = other.shortEnabledFlag_;
    name_ = other.name_;
    exchange_ = other.exchange_;
    couponQuantityPerYear_ = other.couponQuantityPerYear_;
    maturityDate_ = other.maturityDate_ != null ? other.maturityDate_.Clone() : null;
    nominal_ = other.nominal_ != null ? other.nominal_.Clone() : null;
    initialNominal_ = other.initialNominal_ != null ? other.initialNominal_.Clone() : null;
    stateRegDate_ = other.stateRegDate_ != null ? other.stateRegDate_.Clone() : null;
    placementDate_ = other.placementDate_ != null ? other.placementDate_.Clone() : null;
    placementPrice_ = other.placementPrice_ != null ? other.placementPrice_.Clone() : null;
    aciValue_ = other.aciValue_ != null ? other.aciValue_.Clone() : null;
    countryOfRisk_ = other.countryOfRisk_;
    countryOfRiskName_ = other.countryOfRiskName_;
    sector_ = other.sector_;
    issueKind_ = other.issueKind_;
    issueSize_ = other.issueSize_;
    issueSizePlan_ = other.issueSizePlan_;
    tradingStatus_ = other.tradingStatus_;
    otcFlag_ = other.otcFlag_;
    buyAvailableFlag_ = other.buyAvailableFlag_;
    sellAvailableFlag_ = other.sellAvailableFlag_;
    floatingCouponFlag_ = other.floatingCouponFlag_;
    perpetualFlag_ = other.perpetualFlag_;
    amortizationFlag_ = other.amortizationFlag_;
    minPriceIncrement_ = other.minPriceIncrement_ != null ? other.minPriceIncrement_.Clone() : null;
    apiTradeAvailableFlag_ = other.apiTradeAvailableFlag_;
    uid_ = other.uid_;
    realExchange_ = other.realExchange_;
    positionUid_ = other.positionUid_;
    assetUid_ = other.assetUid_;
    forIisFlag_ = other.forIisFlag_;
    forQualInvestorFlag_ = other.forQualInvestorFlag_;
    weekendFlag_ = other.weekendFlag_;
    blockedTcaFlag_ = other.blockedTcaFlag_;
    subordinatedFlag_ = other.subordinatedFlag_;
    liquidityFlag_ = other.liquidityFlag_;
    first1MinCandleDate_ = other.first1MinCandleDate_ != null ? other.first1MinCandleDate_.Clone() : null;
    first1DayCandleDate_ = other.first1DayCandleDate_ != null ? other.first1DayCandleDate_.Clone() : null;
    riskLevel_ = other.riskLevel_;
    brand_ = other.brand_ != null ? other.brand_.Clone() : null;
    bondType_ = other.bondType_;
    // Unknown fields are copied too, so the clone writes the same bytes as the original.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public Bond Clone() {
    // Gives a deep copy through the copy constructor: nested messages and unknown fields are new
    // objects, and changing the clone leaves the original untouched.
    return new Bond(this);
  }

  /// <summary>Field number for the "figi" field.</summary>
  public const int FigiFieldNumber = 1;
  /// <summary>
  /// Every string field follows this pattern. The backing value starts as "", and the setter passes
  /// the new value through ProtoPreconditions.CheckNotNull, which throws ArgumentNullException for
  /// null. The getter therefore never returns null, and the empty string is the only way to mark
  /// the field absent: InternalWriteTo, CalculateSize, GetHashCode and MergeFrom(Bond) all test
  /// Length != 0.
  /// </summary>
  private string figi_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string Figi {
    get { return figi_; }
    set {
      // The null check runs before the assignment, so a rejected null leaves the old value in
      // place.
      figi_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "ticker" field.</summary>
  public const int TickerFieldNumber = 2;
  private string ticker_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string Ticker {
    get { return ticker_; }
    set {
      ticker_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "class_code" field.</summary>
  public const int ClassCodeFieldNumber = 3;
  private string classCode_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string ClassCode {
    get { return classCode_; }
    set {
      classCode_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "isin" field.</summary>
  public const int IsinFieldNumber = 4;
  private string isin_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string Isin {
    get { return isin_; }
    set {
      isin_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "lot" field.</summary>
  public const int LotFieldNumber = 5;
  /// <summary>
  /// Zero is the default and the absent marker, so Lot = 0 is never written and a reader cannot
  /// tell it from a message without the field. A negative value is still written and sized as a
  /// varint, which takes ten bytes for a negative int32.
  /// </summary>
  private int lot_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int Lot {
    get { return lot_; }
    set {
      lot_ = value;
    }
  }

  /// <summary>Field number for the "currency" field.</summary>
  public const int CurrencyFieldNumber = 6;
  /// <summary>
  /// Same string rules as figi_: never null, and "" means absent on the wire.
  /// </summary>
  private string currency_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string Currency {
    get { return currency_; }
    set {
      currency_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "klong" field.</summary>
  public const int KlongFieldNumber = 7;
  /// <summary>
  /// Every nested message field follows this pattern. Null means absent, and the setter accepts
  /// null to clear the field. The setter stores the given reference as is, so a Quotation assigned
  /// here and changed later through another reference changes this message too. InternalMergeFrom
  /// and MergeFrom(Bond) merge into the stored object instead of replacing it.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.Quotation klong_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.Quotation Klong {
    get { return klong_; }
    set {
      klong_ = value;
    }
  }

  /// <summary>Field number for the "kshort" field.</summary>
  public const int KshortFieldNumber = 8;
  /// <summary>
  /// Same rules as klong_: null means absent, and the setter keeps the caller's reference.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.Quotation kshort_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.Quotation Kshort {
    get { return kshort_; }
    set {
      kshort_ = value;
    }
  }

  /// <summary>Field number for the "dlong" field.</summary>
  public const int DlongFieldNumber = 9;
  /// <summary>
  /// Same rules as klong_: null means absent, and the setter keeps the caller's reference.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.Quotation dlong_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.Quotation Dlong {
    get { return dlong_; }
    set {
      dlong_ = value;
    }
  }

  /// <summary>Field number for the "dshort" field.</summary>
  public const int DshortFieldNumber = 10;
  /// <summary>
  /// Same rules as klong_. Its wire tag 82 is field 10 shifted left three bits plus wire type 2.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.Quotation dshort_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.Quotation Dshort {
    get { return dshort_; }
    set {
      dshort_ = value;
    }
  }

  /// <summary>Field number for the "dlong_min" field.</summary>
  public const int DlongMinFieldNumber = 11;
  /// <summary>
  /// Same rules as klong_. Field 11 gives tag 11 &lt;&lt; 3 | 2 = 90.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.Quotation dlongMin_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.Quotation DlongMin {
    get { return dlongMin_; }
    set {
      dlongMin_ = value;
    }
  }

  /// <summary>Field number for the "dshort_min" field.</summary>
  public const int DshortMinFieldNumber = 12;
  /// <summary>
  /// Same rules as klong_, with tag 12 &lt;&lt; 3 | 2 = 98.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.Quotation dshortMin_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.Quotation DshortMin {
    get { return dshortMin_; }
    set {
      dshortMin_ = value;
    }
  }

  /// <summary>Field number for the "short_enabled_flag" field.</summary>
  public const int ShortEnabledFlagFieldNumber = 13;
  /// <summary>
  /// False is the default and the absent marker: a false flag adds no bytes, no hash term and
  /// cannot overwrite a true value during MergeFrom(Bond).
  /// </summary>
  private bool shortEnabledFlag_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool ShortEnabledFlag {
    get { return shortEnabledFlag_; }
    set {
      shortEnabledFlag_ = value;
    }
  }

  /// <summary>Field number for the "name" field.</summary>
  public const int NameFieldNumber = 15;
  /// <summary>
  /// Field number 15 is the highest one here whose tag still fits in one byte: 15 &lt;&lt; 3 | 2 =
  /// 122, below 128. No field numbered 14 is declared, so input carrying field 14 falls into the
  /// unknown-field path.
  /// </summary>
  private string name_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string Name {
    get { return name_; }
    set {
      name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "exchange" field.</summary>
  public const int ExchangeFieldNumber = 16;
  /// <summary>
  /// Field 16 is the first field whose tag needs two varint bytes: 16 &lt;&lt; 3 | 2 = 130, which
  /// is at least 128. This is why CalculateSize adds 2 instead of 1 for this field and every later
  /// one.
  /// </summary>
  private string exchange_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string Exchange {
    get { return exchange_; }
    set {
      exchange_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "coupon_quantity_per_year" field.</summary>
  public const int CouponQuantityPerYearFieldNumber = 17;
  /// <summary>
  /// Written as a plain int32 varint with tag 17 &lt;&lt; 3 | 0 = 136. Zero counts as absent.
  /// </summary>
  private int couponQuantityPerYear_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CouponQuantityPerYear {
    get { return couponQuantityPerYear_; }
    set {
      couponQuantityPerYear_ = value;
    }
  }

  /// <summary>Field number for the "maturity_date" field.</summary>
  public const int MaturityDateFieldNumber = 18;
  /// <summary>
  /// Uses the protobuf well-known Timestamp type, a seconds-plus-nanoseconds instant. Its
  /// ToDateTime method gives a UTC DateTime. Null means absent, and the setter keeps the caller's
  /// object.
  /// </summary>
  private global::Google.Protobuf.WellKnownTypes.Timestamp maturityDate_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Google.Protobuf.WellKnownTypes.Timestamp MaturityDate {
    get { return maturityDate_; }
    set {
      maturityDate_ = value;
    }
  }

  /// <summary>Field number for the "nominal" field.</summary>
  public const int NominalFieldNumber = 19;
  /// <summary>
  /// A nested MoneyValue message with the same null-means-absent and keep-the-reference rules as
  /// the Quotation fields.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.MoneyValue nominal_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.MoneyValue Nominal {
    get { return nominal_; }
    set {
      nominal_ = value;
    }
  }

  /// <summary>Field number for the "initial_nominal" field.</summary>
  public const int InitialNominalFieldNumber = 20;
  /// <summary>
  /// Same nested-message rules as nominal_, on its own field number 20.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.MoneyValue initialNominal_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.MoneyValue InitialNominal {
    get { return initialNominal_; }
    set {
      initialNominal_ = value;
    }
  }

  /// <summary>Field number for the "state_reg_date" field.</summary>
  public const int StateRegDateFieldNumber = 21;
  /// <summary>
  /// Timestamp field with the same rules as maturityDate_.
  /// </summary>
  private global::Google.Protobuf.WellKnownTypes.Timestamp stateRegDate_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Google.Protobuf.WellKnownTypes.Timestamp StateRegDate {
    get { return stateRegDate_; }
    set {
      stateRegDate_ = value;
    }
  }

  /// <summary>Field number for the "placement_date" field.</summary>
  public const int PlacementDateFieldNumber = 22;
  /// <summary>
  /// Timestamp field with the same rules as maturityDate_.
  /// </summary>
  private global::Google.Protobuf.WellKnownTypes.Timestamp placementDate_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Google.Protobuf.WellKnownTypes.Timestamp PlacementDate {
    get { return placementDate_; }
    set {
      placementDate_ = value;
    }
  }

  /// <summary>Field number for the "placement_price" field.</summary>
  public const int PlacementPriceFieldNumber = 23;
  /// <summary>
  /// MoneyValue field with the same rules as nominal_.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.MoneyValue placementPrice_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.MoneyValue PlacementPrice {
    get { return placementPrice_; }
    set {
      placementPrice_ = value;
    }
  }

  /// <summary>Field number for the "aci_value" field.</summary>
  public const int AciValueFieldNumber = 24;
  /// <summary>
  /// MoneyValue field with the same rules as nominal_. Its two-byte tag is 24 &lt;&lt; 3 | 2 = 194,
  /// written as bytes 194, 1.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.MoneyValue aciValue_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.MoneyValue AciValue {
    get { return aciValue_; }
    set {
      aciValue_ = value;
    }
  }

  /// <summary>Field number for the "country_of_risk" field.</summary>
  public const int CountryOfRiskFieldNumber = 25;
  /// <summary>
  /// String field under the same never-null, empty-means-absent rules as figi_.
  /// </summary>
  private string countryOfRisk_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string CountryOfRisk {
    get { return countryOfRisk_; }
    set {
      countryOfRisk_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "country_of_risk_name" field.</summary>
  public const int CountryOfRiskNameFieldNumber = 26;
  private string countryOfRiskName_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string CountryOfRiskName {
    get { return countryOfRiskName_; }
    set {
      countryOfRiskName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "sector" field.</summary>
  public const int SectorFieldNumber = 27;
  private string sector_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string Sector {
    get { return sector_; }
    set {
      sector_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "issue_kind" field.</summary>
  public const int IssueKindFieldNumber = 28;
  private string issueKind_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string IssueKind {
    get { return issueKind_; }
    set {
      issueKind_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "issue_size" field.</summary>
  public const int IssueSizeFieldNumber = 29;
  /// <summary>
  /// A 64-bit varint field. 0L is the default and is never written, and a negative value would take
  /// ten bytes on the wire.
  /// </summary>
  private long issueSize_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public long IssueSize {
    get { return issueSize_; }
    set {
      issueSize_ = value;
    }
  }

  /// <summary>Field number for the "issue_size_plan" field.</summary>
  public const int IssueSizePlanFieldNumber = 30;
  /// <summary>
  /// Same int64 rules as issueSize_, on field 30.
  /// </summary>
  private long issueSizePlan_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public long IssueSizePlan {
    get { return issueSizePlan_; }
    set {
      issueSizePlan_ = value;
    }
  }

  /// <summary>Field number for the "trading_status" field.</summary>
  public const int TradingStatusFieldNumber = 31;
  /// <summary>
  /// Every enum field follows this pattern: the default is Unspecified, and InternalWriteTo,
  /// CalculateSize, GetHashCode and MergeFrom(Bond) all treat that member as absent. The setter
  /// takes any value, including numbers with no named member, because a C# enum can hold any int.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.SecurityTradingStatus tradingStatus_ = global::Tinkoff.InvestApi.V1.SecurityTradingStatus.Unspecified;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.SecurityTradingStatus TradingStatus {
    get { return tradingStatus_; }
    set {
      tradingStatus_ = value;
    }
  }

  /// <summary>Field number for the "otc_flag" field.</summary>
  public const int OtcFlagFieldNumber = 32;
  /// <summary>
  /// Flag on field 32, whose tag 32 &lt;&lt; 3 | 0 = 256 needs two bytes (128, 2). Same
  /// false-means-absent rule as shortEnabledFlag_.
  /// </summary>
  private bool otcFlag_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool OtcFlag {
    get { return otcFlag_; }
    set {
      otcFlag_ = value;
    }
  }

  /// <summary>Field number for the "buy_available_flag" field.</summary>
  public const int BuyAvailableFlagFieldNumber = 33;
  private bool buyAvailableFlag_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool BuyAvailableFlag {
    get { return buyAvailableFlag_; }
    set {
      buyAvailableFlag_ = value;
    }
  }

  /// <summary>Field number for the "sell_available_flag" field.</summary>
  public const int SellAvailableFlagFieldNumber = 34;
  private bool sellAvailableFlag_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool SellAvailableFlag {
    get { return sellAvailableFlag_; }
    set {
      sellAvailableFlag_ = value;
    }
  }

  /// <summary>Field number for the "floating_coupon_flag" field.</summary>
  public const int FloatingCouponFlagFieldNumber = 35;
  private bool floatingCouponFlag_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool FloatingCouponFlag {
    get { return floatingCouponFlag_; }
    set {
      floatingCouponFlag_ = value;
    }
  }

  /// <summary>Field number for the "perpetual_flag" field.</summary>
  public const int PerpetualFlagFieldNumber = 36;
  private bool perpetualFlag_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool PerpetualFlag {
    get { return perpetualFlag_; }
    set {
      perpetualFlag_ = value;
    }
  }

  /// <summary>Field number for the "amortization_flag" field.</summary>
  public const int AmortizationFlagFieldNumber = 37;
  private bool amortizationFlag_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool AmortizationFlag {
    get { return amortizationFlag_; }
    set {
      amortizationFlag_ = value;
    }
  }

  /// <summary>Field number for the "min_price_increment" field.</summary>
  public const int MinPriceIncrementFieldNumber = 38;
  /// <summary>
  /// Quotation field with the same null-means-absent and keep-the-reference rules as klong_, on
  /// field 38.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.Quotation minPriceIncrement_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.Quotation MinPriceIncrement {
    get { return minPriceIncrement_; }
    set {
      minPriceIncrement_ = value;
    }
  }

  /// <summary>Field number for the "api_trade_available_flag" field.</summary>
  public const int ApiTradeAvailableFlagFieldNumber = 39;
  private bool apiTradeAvailableFlag_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool ApiTradeAvailableFlag {
    get { return apiTradeAvailableFlag_; }
    set {
      apiTradeAvailableFlag_ = value;
    }
  }

  /// <summary>Field number for the "uid" field.</summary>
  public const int UidFieldNumber = 40;
  /// <summary>
  /// String field with the same rules as figi_, on field 40.
  /// </summary>
  private string uid_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string Uid {
    get { return uid_; }
    set {
      uid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "real_exchange" field.</summary>
  public const int RealExchangeFieldNumber = 41;
  /// <summary>
  /// Enum field with the same Unspecified-means-absent rule as tradingStatus_.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.RealExchange realExchange_ = global::Tinkoff.InvestApi.V1.RealExchange.Unspecified;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.RealExchange RealExchange {
    get { return realExchange_; }
    set {
      realExchange_ = value;
    }
  }

  /// <summary>Field number for the "position_uid" field.</summary>
  public const int PositionUidFieldNumber = 42;
  private string positionUid_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string PositionUid {
    get { return positionUid_; }
    set {
      positionUid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "asset_uid" field.</summary>
  public const int AssetUidFieldNumber = 43;
  private string assetUid_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string AssetUid {
    get { return assetUid_; }
    set {
      assetUid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "for_iis_flag" field.</summary>
  public const int ForIisFlagFieldNumber = 51;
  /// <summary>
  /// Field numbers jump from 43 to 51 here, so tags for fields 44 to 50 match no case in
  /// InternalMergeFrom and end up in _unknownFields.
  /// </summary>
  private bool forIisFlag_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool ForIisFlag {
    get { return forIisFlag_; }
    set {
      forIisFlag_ = value;
    }
  }

  /// <summary>Field number for the "for_qual_investor_flag" field.</summary>
  public const int ForQualInvestorFlagFieldNumber = 52;
  /// <summary>
  /// Flag with the same false-means-absent rule as shortEnabledFlag_, on field 52.
  /// </summary>
  private bool forQualInvestorFlag_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool ForQualInvestorFlag {
    get { return forQualInvestorFlag_; }
    set {
      forQualInvestorFlag_ = value;
    }
  }

  /// <summary>Field number for the "weekend_flag" field.</summary>
  public const int WeekendFlagFieldNumber = 53;
  private bool weekendFlag_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool WeekendFlag {
    get { return weekendFlag_; }
    set {
      weekendFlag_ = value;
    }
  }

  /// <summary>Field number for the "blocked_tca_flag" field.</summary>
  public const int BlockedTcaFlagFieldNumber = 54;
  private bool blockedTcaFlag_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool BlockedTcaFlag {
    get { return blockedTcaFlag_; }
    set {
      blockedTcaFlag_ = value;
    }
  }

  /// <summary>Field number for the "subordinated_flag" field.</summary>
  public const int SubordinatedFlagFieldNumber = 55;
  private bool subordinatedFlag_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool SubordinatedFlag {
    get { return subordinatedFlag_; }
    set {
      subordinatedFlag_ = value;
    }
  }

  /// <summary>Field number for the "liquidity_flag" field.</summary>
  public const int LiquidityFlagFieldNumber = 56;
  /// <summary>
  /// Field numbers jump from 56 to 61 after this field, so fields 57 to 60 are kept only as unknown
  /// fields.
  /// </summary>
  private bool liquidityFlag_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool LiquidityFlag {
    get { return liquidityFlag_; }
    set {
      liquidityFlag_ = value;
    }
  }

  /// <summary>Field number for the "first_1min_candle_date" field.</summary>
  public const int First1MinCandleDateFieldNumber = 61;
  /// <summary>
  /// Timestamp field 61. Its tag 61 &lt;&lt; 3 | 2 = 490 is written as bytes 234, 3.
  /// </summary>
  private global::Google.Protobuf.WellKnownTypes.Timestamp first1MinCandleDate_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Google.Protobuf.WellKnownTypes.Timestamp First1MinCandleDate {
    get { return first1MinCandleDate_; }
    set {
      first1MinCandleDate_ = value;
    }
  }

  /// <summary>Field number for the "first_1day_candle_date" field.</summary>
  public const int First1DayCandleDateFieldNumber = 62;
  private global::Google.Protobuf.WellKnownTypes.Timestamp first1DayCandleDate_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Google.Protobuf.WellKnownTypes.Timestamp First1DayCandleDate {
    get { return first1DayCandleDate_; }
    set {
      first1DayCandleDate_ = value;
    }
  }

  /// <summary>Field number for the "risk_level" field.</summary>
  public const int RiskLevelFieldNumber = 63;
  /// <summary>
  /// Enum field with the same Unspecified-means-absent rule as tradingStatus_.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.RiskLevel riskLevel_ = global::Tinkoff.InvestApi.V1.RiskLevel.Unspecified;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.RiskLevel RiskLevel {
    get { return riskLevel_; }
    set {
      riskLevel_ = value;
    }
  }

  /// <summary>Field number for the "brand" field.</summary>
  public const int BrandFieldNumber = 64;
  /// <summary>
  /// Nested BrandData message with the same null-means-absent and keep-the-reference rules as
  /// klong_.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.BrandData brand_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.BrandData Brand {
    get { return brand_; }
    set {
      brand_ = value;
    }
  }

  /// <summary>Field number for the "bond_type" field.</summary>
  public const int BondTypeFieldNumber = 65;
  /// <summary>
  /// Highest field number in the message. Its tag 65 &lt;&lt; 3 | 0 = 520 is written as varint
  /// bytes 136, 4.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.BondType bondType_ = global::Tinkoff.InvestApi.V1.BondType.Unspecified;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.BondType BondType {
    get { return bondType_; }
    set {
      bondType_ = value;
    }
  }

  /// <summary>
  /// The as cast gives null for any object that is not a Bond, and the typed overload returns false
  /// for null, so a foreign type never compares equal.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as Bond);
  }

  /// <summary>
  /// Value equality over every field plus the unknown fields, with early exits. A null argument
  /// gives false, and the same reference gives true without comparing fields.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(Bond other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // String fields are compared with !=, which compares content, so two separately read but
    // identical strings count as equal.
    if (Figi != other.Figi) return false;
    if (Ticker != other.Ticker) return false;
    if (ClassCode != other.ClassCode) return false;
    if (Isin != other.Isin) return false;
    if (Lot != other.Lot) return false;
    if (Currency != other.Currency) return false;
    // The static object.Equals returns true when both sides are null and false when only one is.
    // Otherwise it defers to the sub-message's own Equals, so an absent Klong never equals a
    // present but empty one.
    if (!object.Equals(Klong, other.Klong)) return false;
    if (!object.Equals(Kshort, other.Kshort)) return false;
    if (!object.Equals(Dlong, other.Dlong)) return false;
    if (!object.Equals(Dshort, other.Dshort)) return false;
    if (!object.Equals(DlongMin, other.DlongMin)) return false;
    if (!object.Equals(DshortMin, other.DshortMin)) return false;
    if (ShortEnabledFlag != other.ShortEnabledFlag) return false;
    if (Name != other.Name) return false;
    if (Exchange != other.Exchange) return false;
    if (CouponQuantityPerYear != other.CouponQuantityPerYear) return false;
    if (!object.Equals(MaturityDate, other.MaturityDate)) return false;
    if (!object.Equals(Nominal, other.Nominal)) return false;
    if (!object.Equals(InitialNominal, other.InitialNominal)) return false;
    if (!object.Equals(StateRegDate, other.StateRegDate)) return false;
    if (!object.Equals(PlacementDate, other.PlacementDate)) return false;
    if (!object.Equals(PlacementPrice, other.PlacementPrice)) return false;
    if (!object.Equals(AciValue, other.AciValue)) return false;
    if (CountryOfRisk != other.CountryOfRisk) return false;
    if (CountryOfRiskName != other.CountryOfRiskName) return false;
    if (Sector != other.Sector) return false;
    if (IssueKind != other.IssueKind) return false;
    if (IssueSize != other.IssueSize) return false;
    if (IssueSizePlan != other.IssueSizePlan) return false;
    // Enum comparison is by underlying number, so an unnamed value read from the wire compares
    // correctly too.
    if (TradingStatus != other.TradingStatus) return false;
    if (OtcFlag != other.OtcFlag) return false;
    if (BuyAvailableFlag != other.BuyAvailableFlag) return false;
    if (SellAvailableFlag != other.SellAvailableFlag) return false;
    if (FloatingCouponFlag != other.FloatingCouponFlag) return false;
    if (PerpetualFlag != other.PerpetualFlag) return false;
    if (AmortizationFlag != other.AmortizationFlag) return false;
    if (!object.Equals(MinPriceIncrement, other.MinPriceIncrement)) return false;
    if (ApiTradeAvailableFlag != other.ApiTradeAvailableFlag) return false;
    if (Uid != other.Uid) return false;
    if (RealExchange != other.RealExchange) return false;
    if (PositionUid != other.PositionUid) return false;
    if (AssetUid != other.AssetUid) return false;
    if (ForIisFlag != other.ForIisFlag) return false;
    if (ForQualInvestorFlag != other.ForQualInvestorFlag) return false;
    if (WeekendFlag != other.WeekendFlag) return false;
    if (BlockedTcaFlag != other.BlockedTcaFlag) return false;
    if (SubordinatedFlag != other.SubordinatedFlag) return false;
    if (LiquidityFlag != other.LiquidityFlag) return false;
    if (!object.Equals(First1MinCandleDate, other.First1MinCandleDate)) return false;
    if (!object.Equals(First1DayCandleDate, other.First1DayCandleDate)) return false;
    if (RiskLevel != other.RiskLevel) return false;
    if (!object.Equals(Brand, other.Brand)) return false;
    if (BondType != other.BondType) return false;
    // The unknown fields take part as well, so two objects with identical known fields still
    // differ when one carries extra unrecognized data.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    // Starts at 1 and XORs in the hash of each field that is not at its default. Because equal
    // objects have equal fields, and default fields are left out on both sides, equal objects
    // always produce the same hash. For example, an object with only Lot = 3 gives 1 ^ 3 = 2,
    // since an int hashes to its own value.
    int hash = 1;
    // Skipping defaults means a field left at "" or 0 adds nothing, which is the same as the field
    // being absent.
    if (Figi.Length != 0) hash ^= Figi.GetHashCode();
    if (Ticker.Length != 0) hash ^= Ticker.GetHashCode();
    if (ClassCode.Length != 0) hash ^= ClassCode.GetHashCode();
    if (Isin.Length != 0) hash ^= Isin.GetHashCode();
    if (Lot != 0) hash ^= Lot.GetHashCode();
    if (Currency.Length != 0) hash ^= Currency.GetHashCode();
    // The test reads the backing field but hashes through the property, and both refer to the same
    // object. The sub-message's hash comes from its own GetHashCode.
    if (klong_ != null) hash ^= Klong.GetHashCode();
    if (kshort_ != null) hash ^= Kshort.GetHashCode();
    if (dlong_ != null) hash ^= Dlong.GetHashCode();
    if (dshort_ != null) hash ^= Dshort.GetHashCode();
    if (dlongMin_ != null) hash ^= DlongMin.GetHashCode();
    if (dshortMin_ != null) hash ^= DshortMin.GetHashCode();
    if (ShortEnabledFlag != false) hash ^= ShortEnabledFlag.GetHashCode();
    if (Name.Length != 0) hash ^= Name.GetHashCode();
    if (Exchange.Length != 0) hash ^= Exchange.GetHashCode();
    if (CouponQuantityPerYear != 0) hash ^= CouponQuantityPerYear.GetHashCode();
    if (maturityDate_ != null) hash ^= MaturityDate.GetHashCode();
    if (nominal_ != null) hash ^= Nominal.GetHashCode();
    if (initialNominal_ != null) hash ^= InitialNominal.GetHashCode();
    if (stateRegDate_ != null) hash ^= StateRegDate.GetHashCode();
    if (placementDate_ != null) hash ^= PlacementDate.GetHashCode();
    if (placementPrice_ != null) hash ^= PlacementPrice.GetHashCode();
    if (aciValue_ != null) hash ^= AciValue.GetHashCode();
    if (CountryOfRisk.Length != 0) hash ^= CountryOfRisk.GetHashCode();
    if (CountryOfRiskName.Length != 0) hash ^= CountryOfRiskName.GetHashCode();
    if (Sector.Length != 0) hash ^= Sector.GetHashCode();
    if (IssueKind.Length != 0) hash ^= IssueKind.GetHashCode();
    if (IssueSize != 0L) hash ^= IssueSize.GetHashCode();
    if (IssueSizePlan != 0L) hash ^= IssueSizePlan.GetHashCode();
    if (TradingStatus != global::Tinkoff.InvestApi.V1.SecurityTradingStatus.Unspecified) hash ^= TradingStatus.GetHashCode();
    if (OtcFlag != false) hash ^= OtcFlag.GetHashCode();
    if (BuyAvailableFlag != false) hash ^= BuyAvailableFlag.GetHashCode();
    if (SellAvailableFlag != false) hash ^= SellAvailableFlag.GetHashCode();
    if (FloatingCouponFlag != false) hash ^= FloatingCouponFlag.GetHashCode();
    if (PerpetualFlag != false) hash ^= PerpetualFlag.GetHashCode();
    if (AmortizationFlag != false) hash ^= AmortizationFlag.GetHashCode();
    if (minPriceIncrement_ != null) hash ^= MinPriceIncrement.GetHashCode();
    if (ApiTradeAvailableFlag != false) hash ^= ApiTradeAvailableFlag.GetHashCode();
    if (Uid.Length != 0) hash ^= Uid.GetHashCode();
    if (RealExchange != global::Tinkoff.InvestApi.V1.RealExchange.Unspecified) hash ^= RealExchange.GetHashCode();
    if (PositionUid.Length != 0) hash ^= PositionUid.GetHashCode();
    if (AssetUid.Length != 0) hash ^= AssetUid.GetHashCode();
    if (ForIisFlag != false) hash ^= ForIisFlag.GetHashCode();
    if (ForQualInvestorFlag != false) hash ^= ForQualInvestorFlag.GetHashCode();
    if (WeekendFlag != false) hash ^= WeekendFlag.GetHashCode();
    if (BlockedTcaFlag != false) hash ^= BlockedTcaFlag.GetHashCode();
    if (SubordinatedFlag != false) hash ^= SubordinatedFlag.GetHashCode();
    if (LiquidityFlag != false) hash ^= LiquidityFlag.GetHashCode();
    if (first1MinCandleDate_ != null) hash ^= First1MinCandleDate.GetHashCode();
    if (first1DayCandleDate_ != null) hash ^= First1DayCandleDate.GetHashCode();
    if (RiskLevel != global::Tinkoff.InvestApi.V1.RiskLevel.Unspecified) hash ^= RiskLevel.GetHashCode();
    if (brand_ != null) hash ^= Brand.GetHashCode();
    if (BondType != global::Tinkoff.InvestApi.V1.BondType.Unspecified) hash ^= BondType.GetHashCode();
    // Unknown fields join the hash only when present, matching their part in Equals.
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    // Renders the message as JSON text through the library's diagnostic formatter, using the
    // descriptor for field names. It is meant for logs and debugging, not as a parse format.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    // Hands the stream to WriteRawMessage, which drives InternalWriteTo below. Nothing is written
    // for fields at their defaults.
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Writes fields in ascending field-number order, each as a tag and then a value, and skips
    // every field at its default. A tag is (field number << 3) | wire type, sent as a varint. For
    // Figi that is 1 << 3 | 2 = 10, with 2 meaning a length-delimited value.
    if (Figi.Length != 0) {
      // WriteRawTag emits its arguments as raw bytes, so these numbers must already be the varint
      // encoding of the tag. A changed field number or type would need new bytes here and new case
      // labels in InternalMergeFrom.
      output.WriteRawTag(10);
      output.WriteString(Figi);
    }
    if (Ticker.Length != 0) {
      output.WriteRawTag(18);
      output.WriteString(Ticker);
    }
    if (ClassCode.Length != 0) {
      output.WriteRawTag(26);
      output.WriteString(ClassCode);
    }
    if (Isin.Length != 0) {
      output.WriteRawTag(34);
      output.WriteString(Isin);
    }
    if (Lot != 0) {
      // Lot is field 5 with wire type 0 (varint), giving 5 << 3 | 0 = 40.
      output.WriteRawTag(40);
      output.WriteInt32(Lot);
    }
    if (Currency.Length != 0) {
      output.WriteRawTag(50);
      output.WriteString(Currency);
    }
    if (klong_ != null) {
      // A nested message is written as its length followed by its own bytes. WriteMessage takes
      // that length from the sub-message's CalculateSize.
      output.WriteRawTag(58);
      output.WriteMessage(Klong);
    }
    if (kshort_ != null) {
      output.WriteRawTag(66);
      output.WriteMessage(Kshort);
    }
    if (dlong_ != null) {
      output.WriteRawTag(74);
      output.WriteMessage(Dlong);
    }
    if (dshort_ != null) {
      output.WriteRawTag(82);
      output.WriteMessage(Dshort);
    }
    if (dlongMin_ != null) {
      output.WriteRawTag(90);
      output.WriteMessage(DlongMin);
    }
    if (dshortMin_ != null) {
      output.WriteRawTag(98);
      output.WriteMessage(DshortMin);
    }
    if (ShortEnabledFlag != false) {
      // Field 13 with wire type 0 gives 104. WriteBool then writes a single byte.
      output.WriteRawTag(104);
      output.WriteBool(ShortEnabledFlag);
    }
    if (Name.Length != 0) {
      output.WriteRawTag(122);
      output.WriteString(Name);
    }
    if (Exchange.Length != 0) {
      // Field 16 gives tag 130, which needs two varint bytes. The low seven bits 2 with the
      // continuation bit set make 130, and the remaining 130 >> 7 = 1 gives the second byte, hence
      // (130, 1).
      output.WriteRawTag(130, 1);
      output.WriteString(Exchange);
    }
    if (CouponQuantityPerYear != 0) {
      output.WriteRawTag(136, 1);
      output.WriteInt32(CouponQuantityPerYear);
    }
    if (maturityDate_ != null) {
      output.WriteRawTag(146, 1);
      output.WriteMessage(MaturityDate);
    }
    if (nominal_ != null) {
      output.WriteRawTag(154, 1);
      output.WriteMessage(Nominal);
    }
    if (initialNominal_ != null) {
      output.WriteRawTag(162, 1);
      output.WriteMessage(InitialNominal);
    }
    if (stateRegDate_ != null) {
      output.WriteRawTag(170, 1);
      output.WriteMessage(StateRegDate);
    }
    if (placementDate_ != null) {
      output.WriteRawTag(178, 1);
      output.WriteMessage(PlacementDate);
    }
    if (placementPrice_ != null) {
      output.WriteRawTag(186, 1);
      output.WriteMessage(PlacementPrice);
    }
    if (aciValue_ != null) {
      output.WriteRawTag(194, 1);
      output.WriteMessage(AciValue);
    }
    if (CountryOfRisk.Length != 0) {
      output.WriteRawTag(202, 1);
      output.WriteString(CountryOfRisk);
    }
    if (CountryOfRiskName.Length != 0) {
      output.WriteRawTag(210, 1);
      output.WriteString(CountryOfRiskName);
    }
    if (Sector.Length != 0) {
      output.WriteRawTag(218, 1);
      output.WriteString(Sector);
    }
    if (IssueKind.Length != 0) {
      output.WriteRawTag(226, 1);
      output.WriteString(IssueKind);
    }
    if (IssueSize != 0L) {
      output.WriteRawTag(232, 1);
      output.WriteInt64(IssueSize);
    }
    if (IssueSizePlan != 0L) {
      output.WriteRawTag(240, 1);
      output.WriteInt64(IssueSizePlan);
    }
    if (TradingStatus != global::Tinkoff.InvestApi.V1.SecurityTradingStatus.Unspecified) {
      output.WriteRawTag(248, 1);
      // The enum is written through its int value, so a number with no named member still goes out
      // unchanged.
      output.WriteEnum((int) TradingStatus);
    }
    if (OtcFlag != false) {
      // OtcFlag is field 32: 32 << 3 | 0 = 256, whose varint bytes are 128 (low bits 0 plus
      // continuation) and 2.
      output.WriteRawTag(128, 2);
      output.WriteBool(OtcFlag);
    }
    if (BuyAvailableFlag != false) {
      output.WriteRawTag(136, 2);
      output.WriteBool(BuyAvailableFlag);
    }
    if (SellAvailableFlag != false) {
      output.WriteRawTag(144, 2);
      output.WriteBool(SellAvailableFlag);
    }
    if (FloatingCouponFlag != false) {
      output.WriteRawTag(152, 2);
      output.WriteBool(FloatingCouponFlag);
    }
    if (PerpetualFlag != false) {
      output.WriteRawTag(160, 2);
      output.WriteBool(PerpetualFlag);
    }
    if (AmortizationFlag != false) {
      output.WriteRawTag(168, 2);
      output.WriteBool(AmortizationFlag);
    }
    if (minPriceIncrement_ != null) {
      output.WriteRawTag(178, 2);
      output.WriteMessage(MinPriceIncrement);
    }
    if (ApiTradeAvailableFlag != false) {
      output.WriteRawTag(184, 2);
      output.WriteBool(ApiTradeAvailableFlag);
    }
    if (Uid.Length != 0) {
      output.WriteRawTag(194, 2);
      output.WriteString(Uid);
    }
    if (RealExchange != global::Tinkoff.InvestApi.V1.RealExchange.Unspecified) {
      output.WriteRawTag(200, 2);
      output.WriteEnum((int) RealExchange);
    }
    if (PositionUid.Length != 0) {
      output.WriteRawTag(210, 2);
      output.WriteString(PositionUid);
    }
    if (AssetUid.Length != 0) {
      output.WriteRawTag(218, 2);
      output.WriteString(AssetUid);
    }
    if (ForIisFlag != false) {
      // The field-number gap shows in the tags: field 51 gives 408, which is varint bytes 152, 3.
      output.WriteRawTag(152, 3);
      output.WriteBool(ForIisFlag);
    }
    if (ForQualInvestorFlag != false) {
      output.WriteRawTag(160, 3);
      output.WriteBool(ForQualInvestorFlag);
    }
    if (WeekendFlag != false) {
      output.WriteRawTag(168, 3);
      output.WriteBool(WeekendFlag);
    }
    if (BlockedTcaFlag != false) {
      output.WriteRawTag(176, 3);
      output.WriteBool(BlockedTcaFlag);
    }
    if (SubordinatedFlag != false) {
      output.WriteRawTag(184, 3);
      output.WriteBool(SubordinatedFlag);
    }
    if (LiquidityFlag != false) {
      output.WriteRawTag(192, 3);
      output.WriteBool(LiquidityFlag);
    }
    if (first1MinCandleDate_ != null) {
      output.WriteRawTag(234, 3);
      output.WriteMessage(First1MinCandleDate);
    }
    if (first1DayCandleDate_ != null) {
      output.WriteRawTag(242, 3);
      output.WriteMessage(First1DayCandleDate);
    }
    if (RiskLevel != global::Tinkoff.InvestApi.V1.RiskLevel.Unspecified) {
      output.WriteRawTag(248, 3);
      output.WriteEnum((int) RiskLevel);
    }
    if (brand_ != null) {
      // Field 64 with wire type 2 gives 514: low bits 2 with the continuation bit make 130, and
      // 514 >> 7 = 4.
      output.WriteRawTag(130, 4);
      output.WriteMessage(Brand);
    }
    if (BondType != global::Tinkoff.InvestApi.V1.BondType.Unspecified) {
      output.WriteRawTag(136, 4);
      output.WriteEnum((int) BondType);
    }
    if (_unknownFields != null) {
      // Unknown fields go last, after all known fields, so a message read and written again keeps
      // their bytes, though no longer in their first position.
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    // Returns the exact byte count InternalWriteTo will produce. An enclosing message writes this
    // value as a length prefix before the bytes themselves, so each branch here must test the same
    // condition and count the same tag bytes as its match above. Any mismatch makes the output
    // unreadable.
    int size = 0;
    if (Figi.Length != 0) {
      // One byte for the tag, since fields 1 to 15 have tags below 128. ComputeStringSize already
      // counts the UTF-8 length prefix and the bytes, so "abc" gives 1 + (1 + 3) = 5.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Figi);
    }
    if (Ticker.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Ticker);
    }
    if (ClassCode.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(ClassCode);
    }
    if (Isin.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Isin);
    }
    if (Lot != 0) {
      // ComputeInt32Size gives the varint length: 1 byte for values 0 to 127, up to 5 for larger
      // positive values, and 10 for any negative value.
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(Lot);
    }
    if (Currency.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Currency);
    }
    if (klong_ != null) {
      // ComputeMessageSize counts the nested message's length prefix as well as its body.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Klong);
    }
    if (kshort_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Kshort);
    }
    if (dlong_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Dlong);
    }
    if (dshort_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Dshort);
    }
    if (dlongMin_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(DlongMin);
    }
    if (dshortMin_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(DshortMin);
    }
    if (ShortEnabledFlag != false) {
      // One tag byte plus one byte for the bool value, which always fits in a single varint byte.
      size += 1 + 1;
    }
    if (Name.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
    }
    if (Exchange.Length != 0) {
      // From field 16 on, every tag takes two bytes, matching the two-argument WriteRawTag calls.
      size += 2 + pb::CodedOutputStream.ComputeStringSize(Exchange);
    }
    if (CouponQuantityPerYear != 0) {
      size += 2 + pb::CodedOutputStream.ComputeInt32Size(CouponQuantityPerYear);
    }
    if (maturityDate_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(MaturityDate);
    }
    if (nominal_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(Nominal);
    }
    if (initialNominal_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(InitialNominal);
    }
    if (stateRegDate_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(StateRegDate);
    }
    if (placementDate_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(PlacementDate);
    }
    if (placementPrice_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(PlacementPrice);
    }
    if (aciValue_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(AciValue);
    }
    if (CountryOfRisk.Length != 0) {
      size += 2 + pb::CodedOutputStream.ComputeStringSize(CountryOfRisk);
    }
    if (CountryOfRiskName.Length != 0) {
      size += 2 + pb::CodedOutputStream.ComputeStringSize(CountryOfRiskName);
    }
    if (Sector.Length != 0) {
      size += 2 + pb::CodedOutputStream.ComputeStringSize(Sector);
    }
    if (IssueKind.Length != 0) {
      size += 2 + pb::CodedOutputStream.ComputeStringSize(IssueKind);
    }
    if (IssueSize != 0L) {
      size += 2 + pb::CodedOutputStream.ComputeInt64Size(IssueSize);
    }
    if (IssueSizePlan != 0L) {
      size += 2 + pb::CodedOutputStream.ComputeInt64Size(IssueSizePlan);
    }
    if (TradingStatus != global::Tinkoff.InvestApi.V1.SecurityTradingStatus.Unspecified) {
      // Enums are sized as the varint of their int value, the same as WriteEnum writes them.
      size += 2 + pb::CodedOutputStream.ComputeEnumSize((int) TradingStatus);
    }
    if (OtcFlag != false) {
      // Two tag bytes plus one value byte for each true flag from field 32 upward.
      size += 2 + 1;
    }
    if (BuyAvailableFlag != false) {
      size += 2 + 1;
    }
    if (SellAvailableFlag != false) {
      size += 2 + 1;
    }
    if (FloatingCouponFlag != false) {
      size += 2 + 1;
    }
    if (PerpetualFlag != false) {
      size += 2 + 1;
    }
    if (AmortizationFlag != false) {
      size += 2 + 1;
    }
    if (minPriceIncrement_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(MinPriceIncrement);
    }
    if (ApiTradeAvailableFlag != false) {
      size += 2 + 1;
    }
    if (Uid.Length != 0) {
      size += 2 + pb::CodedOutputStream.ComputeStringSize(Uid);
    }
    if (RealExchange != global::Tinkoff.InvestApi.V1.RealExchange.Unspecified) {
      size += 2 + pb::CodedOutputStream.ComputeEnumSize((int) RealExchange);
    }
    if (PositionUid.Length != 0) {
      size += 2 + pb::CodedOutputStream.ComputeStringSize(PositionUid);
    }
    if (AssetUid.Length != 0) {
      size += 2 + pb::CodedOutputStream.ComputeStringSize(AssetUid);
    }
    if (ForIisFlag != false) {
      size += 2 + 1;
    }
    if (ForQualInvestorFlag != false) {
      size += 2 + 1;
    }
    if (WeekendFlag != false) {
      size += 2 + 1;
    }
    if (BlockedTcaFlag != false) {
      size += 2 + 1;
    }
    if (SubordinatedFlag != false) {
      size += 2 + 1;
    }
    if (LiquidityFlag != false) {
      size += 2 + 1;
    }
    if (first1MinCandleDate_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(First1MinCandleDate);
    }
    if (first1DayCandleDate_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(First1DayCandleDate);
    }
    if (RiskLevel != global::Tinkoff.InvestApi.V1.RiskLevel.Unspecified) {
      size += 2 + pb::CodedOutputStream.ComputeEnumSize((int) RiskLevel);
    }
    if (brand_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(Brand);
    }
    if (BondType != global::Tinkoff.InvestApi.V1.BondType.Unspecified) {
      size += 2 + pb::CodedOutputStream.ComputeEnumSize((int) BondType);
    }
    if (_unknownFields != null) {
      // The unknown-field set reports the size of its own stored tags and values.
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(Bond other) {
    // Merging null is a no-op rather than an error.
    if (other == null) {
      return;
    }
    // Copies only fields of the source that are not at their defaults, following proto3 merge
    // rules. A value already set here can be overwritten but never reset to "", 0, false or
    // Unspecified. For example, with this.Lot = 10 and other.Lot = 0, Lot stays 10; with other.Lot
    // = 4, it becomes 4.
    if (other.Figi.Length != 0) {
      // Assignment goes through the checked setter, but the source string is never null, so the
      // check always passes.
      Figi = other.Figi;
    }
    if (other.Ticker.Length != 0) {
      Ticker = other.Ticker;
    }
    if (other.ClassCode.Length != 0) {
      ClassCode = other.ClassCode;
    }
    if (other.Isin.Length != 0) {
      Isin = other.Isin;
    }
    if (other.Lot != 0) {
      Lot = other.Lot;
    }
    if (other.Currency.Length != 0) {
      Currency = other.Currency;
    }
    if (other.klong_ != null) {
      // A present sub-message is merged into this one's instead of replacing it. An empty one is
      // created first when needed, and its fields are merged on top, field by field. The source's
      // sub-message object itself is never stored here, so later changes to the source do not
      // reach this object.
      if (klong_ == null) {
        Klong = new global::Tinkoff.InvestApi.V1.Quotation();
      }
      Klong.MergeFrom(other.Klong);
    }
    if (other.kshort_ != null) {
      if (kshort_ == null) {
        Kshort = new global::Tinkoff.InvestApi.V1.Quotation();
      }
      Kshort.MergeFrom(other.Kshort);
    }
    if (other.dlong_ != null) {
      if (dlong_ == null) {
        Dlong = new global::Tinkoff.InvestApi.V1.Quotation();
      }
      Dlong.MergeFrom(other.Dlong);
    }
    if (other.dshort_ != null) {
      if (dshort_ == null) {
        Dshort = new global::Tinkoff.InvestApi.V1.Quotation();
      }
      Dshort.MergeFrom(other.Dshort);
    }
    if (other.dlongMin_ != null) {
      if (dlongMin_ == null) {
        DlongMin = new global::Tinkoff.InvestApi.V1.Quotation();
      }
      DlongMin.MergeFrom(other.DlongMin);
    }
    if (other.dshortMin_ != null) {
      if (dshortMin_ == null) {
        DshortMin = new global::Tinkoff.InvestApi.V1.Quotation();
      }
      DshortMin.MergeFrom(other.DshortMin);
    }
    if (other.ShortEnabledFlag != false) {
      ShortEnabledFlag = other.ShortEnabledFlag;
    }
    if (other.Name.Length != 0) {
      Name = other.Name;
    }
    if (other.Exchange.Length != 0) {
      Exchange = other.Exchange;
    }
    if (other.CouponQuantityPerYear != 0) {
      CouponQuantityPerYear = other.CouponQuantityPerYear;
    }
    if (other.maturityDate_ != null) {
      if (maturityDate_ == null) {
        MaturityDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
      }
      // Timestamp merges the same way: a non-zero seconds or nanos value in the source overwrites
      // the one held here.
      MaturityDate.MergeFrom(other.MaturityDate);
    }
    if (other.nominal_ != null) {
      if (nominal_ == null) {
        Nominal = new global::Tinkoff.InvestApi.V1.MoneyValue();
      }
      Nominal.MergeFrom(other.Nominal);
    }
    if (other.initialNominal_ != null) {
      if (initialNominal_ == null) {
        InitialNominal = new global::Tinkoff.InvestApi.V1.MoneyValue();
      }
      InitialNominal.MergeFrom(other.InitialNominal);
    }
    if (other.stateRegDate_ != null) {
      if (stateRegDate_ == null) {
        StateRegDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
      }
      StateRegDate.MergeFrom(other.StateRegDate);
    }
    if (other.placementDate_ != null) {
      if (placementDate_ == null) {
        PlacementDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
      }
      PlacementDate.MergeFrom(other.PlacementDate);
    }
    if (other.placementPrice_ != null) {
      if (placementPrice_ == null) {
        PlacementPrice = new global::Tinkoff.InvestApi.V1.MoneyValue();
      }
      PlacementPrice.MergeFrom(other.PlacementPrice);
    }
    if (other.aciValue_ != null) {
      if (aciValue_ == null) {
        AciValue = new global::Tinkoff.InvestApi.V1.MoneyValue();
      }
      AciValue.MergeFrom(other.AciValue);
    }
    if (other.CountryOfRisk.Length != 0) {
      CountryOfRisk = other.CountryOfRisk;
    }
    if (other.CountryOfRiskName.Length != 0) {
      CountryOfRiskName = other.CountryOfRiskName;
    }
    if (other.Sector.Length != 0) {
      Sector = other.Sector;
    }
    if (other.IssueKind.Length != 0) {
      IssueKind = other.IssueKind;
    }
    if (other.IssueSize != 0L) {
      IssueSize = other.IssueSize;
    }
    if (other.IssueSizePlan != 0L) {
      IssueSizePlan = other.IssueSizePlan;
    }
    if (other.TradingStatus != global::Tinkoff.InvestApi.V1.SecurityTradingStatus.Unspecified) {
      // The enum is copied only when it is not Unspecified, so an Unspecified source cannot clear
      // a status already set here.
      TradingStatus = other.TradingStatus;
    }
    if (other.OtcFlag != false) {
      OtcFlag = other.OtcFlag;
    }
    if (other.BuyAvailableFlag != false) {
      BuyAvailableFlag = other.BuyAvailableFlag;
    }
    if (other.SellAvailableFlag != false) {
      SellAvailableFlag = other.SellAvailableFlag;
    }
    if (other.FloatingCouponFlag != false) {
      FloatingCouponFlag = other.FloatingCouponFlag;
    }
    if (other.PerpetualFlag != false) {
      PerpetualFlag = other.PerpetualFlag;
    }
    if (other.AmortizationFlag != false) {
      AmortizationFlag = other.AmortizationFlag;
    }
    if (other.minPriceIncrement_ != null) {
      if (minPriceIncrement_ == null) {
        MinPriceIncrement = new global::Tinkoff.InvestApi.V1.Quotation();
      }
      MinPriceIncrement.MergeFrom(other.MinPriceIncrement);
    }
    if (other.ApiTradeAvailableFlag != false) {
      ApiTradeAvailableFlag = other.ApiTradeAvailableFlag;
    }
    if (other.Uid.Length != 0) {
      Uid = other.Uid;
    }
    if (other.RealExchange != global::Tinkoff.InvestApi.V1.RealExchange.Unspecified) {
      RealExchange = other.RealExchange;
    }
    if (other.PositionUid.Length != 0) {
      PositionUid = other.PositionUid;
    }
    if (other.AssetUid.Length != 0) {
      AssetUid = other.AssetUid;
    }
    if (other.ForIisFlag != false) {
      ForIisFlag = other.ForIisFlag;
    }
    if (other.ForQualInvestorFlag != false) {
      ForQualInvestorFlag = other.ForQualInvestorFlag;
    }
    if (other.WeekendFlag != false) {
      WeekendFlag = other.WeekendFlag;
    }
    if (other.BlockedTcaFlag != false) {
      BlockedTcaFlag = other.BlockedTcaFlag;
    }
    if (other.SubordinatedFlag != false) {
      SubordinatedFlag = other.SubordinatedFlag;
    }
    if (other.LiquidityFlag != false) {
      LiquidityFlag = other.LiquidityFlag;
    }
    if (other.first1MinCandleDate_ != null) {
      if (first1MinCandleDate_ == null) {
        First1MinCandleDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
      }
      First1MinCandleDate.MergeFrom(other.First1MinCandleDate);
    }
    if (other.first1DayCandleDate_ != null) {
      if (first1DayCandleDate_ == null) {
        First1DayCandleDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
      }
      First1DayCandleDate.MergeFrom(other.First1DayCandleDate);
    }
    if (other.RiskLevel != global::Tinkoff.InvestApi.V1.RiskLevel.Unspecified) {
      RiskLevel = other.RiskLevel;
    }
    if (other.brand_ != null) {
      if (brand_ == null) {
        Brand = new global::Tinkoff.InvestApi.V1.BrandData();
      }
      Brand.MergeFrom(other.Brand);
    }
    if (other.BondType != global::Tinkoff.InvestApi.V1.BondType.Unspecified) {
      BondType = other.BondType;
    }
    // Joins both unknown-field sets, so data neither message understands is kept from both sides.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    // Reads tags until the input or the current length limit ends and routes each one by its full
    // tag value, that is field number and wire type together. Scalar fields that appear more than
    // once keep the last value read. Nested messages that appear more than once are merged into
    // the same object.
    uint tag;
    // ReadTag returns 0 at the end of input, which ends the loop. Inside a nested message, the
    // same happens when the length limit of that message is reached.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          // The position of default among the cases does not matter in a C# switch. Any tag
          // without a matching case goes here, including a known field number that arrives with
          // another wire type. Field 5 sent as length-delimited has tag 42, not 40, so it is
          // stored as unknown data.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          // ReadString never gives null, so the checked setter cannot throw here. A repeated tag
          // 10 replaces the earlier Figi.
          Figi = input.ReadString();
          break;
        }
        case 18: {
          Ticker = input.ReadString();
          break;
        }
        case 26: {
          ClassCode = input.ReadString();
          break;
        }
        case 34: {
          Isin = input.ReadString();
          break;
        }
        case 40: {
          Lot = input.ReadInt32();
          break;
        }
        case 50: {
          Currency = input.ReadString();
          break;
        }
        case 58: {
          // The sub-message is created only on first sight, and ReadMessage then reads its length
          // prefix and merges that many bytes into it. A second tag 58 therefore adds to the same
          // Quotation instead of starting a new one.
          if (klong_ == null) {
            Klong = new global::Tinkoff.InvestApi.V1.Quotation();
          }
          input.ReadMessage(Klong);
          break;
        }
        case 66: {
          if (kshort_ == null) {
            Kshort = new global::Tinkoff.InvestApi.V1.Quotation();
          }
          input.ReadMessage(Kshort);
          break;
        }
        case 74: {
          if (dlong_ == null) {
            Dlong = new global::Tinkoff.InvestApi.V1.Quotation();
          }
          input.ReadMessage(Dlong);
          break;
        }
        case 82: {
          if (dshort_ == null) {
            Dshort = new global::Tinkoff.InvestApi.V1.Quotation();
          }
          input.ReadMessage(Dshort);
          break;
        }
        case 90: {
          if (dlongMin_ == null) {
            DlongMin = new global::Tinkoff.InvestApi.V1.Quotation();
          }
          input.ReadMessage(DlongMin);
          break;
        }
        case 98: {
          if (dshortMin_ == null) {
            DshortMin = new global::Tinkoff.InvestApi.V1.Quotation();
          }
          input.ReadMessage(DshortMin);
          break;
        }
        case 104: {
          // Tag 104 is field 13 read as a varint bool. Any non-zero varint value reads as true.
          ShortEnabledFlag = input.ReadBool();
          break;
        }
        case 122: {
          Name = input.ReadString();
          break;
        }
        // ReadTag returns the decoded number, so the two wire bytes 130, 1 arrive here as the
        // single value 130 = field 16 << 3 | 2.
        case 130: {
          Exchange = input.ReadString();
          break;
        }
        case 136: {
          CouponQuantityPerYear = input.ReadInt32();
          break;
        }
        case 146: {
          if (maturityDate_ == null) {
            MaturityDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          input.ReadMessage(MaturityDate);
          break;
        }
        case 154: {
          if (nominal_ == null) {
            Nominal = new global::Tinkoff.InvestApi.V1.MoneyValue();
          }
          input.ReadMessage(Nominal);
          break;
        }
        case 162: {
          if (initialNominal_ == null) {
            InitialNominal = new global::Tinkoff.InvestApi.V1.MoneyValue();
          }
          input.ReadMessage(InitialNominal);
          break;
        }
        case 170: {
          if (stateRegDate_ == null) {
            StateRegDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          input.ReadMessage(StateRegDate);
          break;
        }
        case 178: {
          if (placementDate_ == null) {
            PlacementDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          input.ReadMessage(PlacementDate);
          break;
        }
        case 186: {
          if (placementPrice_ == null) {
            PlacementPrice = new global::Tinkoff.InvestApi.V1.MoneyValue();
          }
          input.ReadMessage(PlacementPrice);
          break;
        }
        case 194: {
          if (aciValue_ == null) {
            AciValue = new global::Tinkoff.InvestApi.V1.MoneyValue();
          }
          input.ReadMessage(AciValue);
          break;
        }
        case 202: {
          CountryOfRisk = input.ReadString();
          break;
        }
        case 210: {
          CountryOfRiskName = input.ReadString();
          break;
        }
        case 218: {
          Sector = input.ReadString();
          break;
        }
        case 226: {
          IssueKind = input.ReadString();
          break;
        }
        case 232: {
          IssueSize = input.ReadInt64();
          break;
        }
        case 240: {
          IssueSizePlan = input.ReadInt64();
          break;
        }
        case 248: {
          // The cast keeps any int the stream sends, including numbers with no named
          // SecurityTradingStatus member. Such a value compares, hashes and writes back unchanged.
          TradingStatus = (global::Tinkoff.InvestApi.V1.SecurityTradingStatus) input.ReadEnum();
          break;
        }
        case 256: {
          // 256 is field 32 with wire type 0, the decoded form of the bytes 128, 2 written by
          // InternalWriteTo.
          OtcFlag = input.ReadBool();
          break;
        }
        case 264: {
          BuyAvailableFlag = input.ReadBool();
          break;
        }
        case 272: {
          SellAvailableFlag = input.ReadBool();
          break;
        }
        case 280: {
          FloatingCouponFlag = input.ReadBool();
          break;
        }
        case 288: {
          PerpetualFlag = input.ReadBool();
          break;
        }
        case 296: {
          AmortizationFlag = input.ReadBool();
          break;
        }
        case 306: {
          if (minPriceIncrement_ == null) {
            MinPriceIncrement = new global::Tinkoff.InvestApi.V1.Quotation();
          }
          input.ReadMessage(MinPriceIncrement);
          break;
        }
        case 312: {
          ApiTradeAvailableFlag = input.ReadBool();
          break;
        }
        case 322: {
          Uid = input.ReadString();
          break;
        }
        case 328: {
          RealExchange = (global::Tinkoff.InvestApi.V1.RealExchange) input.ReadEnum();
          break;
        }
        case 338: {
          PositionUid = input.ReadString();
          break;
        }
        case 346: {
          AssetUid = input.ReadString();
          break;
        }
        // The case labels jump from 346 to 408, matching the gap in field numbers between 43 and
        // 51.
        case 408: {
          ForIisFlag = input.ReadBool();
          break;
        }
        case 416: {
          ForQualInvestorFlag = input.ReadBool();
          break;
        }
        case 424: {
          WeekendFlag = input.ReadBool();
          break;
        }
        case 432: {
          BlockedTcaFlag = input.ReadBool();
          break;
        }
        case 440: {
          SubordinatedFlag = input.ReadBool();
          break;
        }
        case 448: {
          LiquidityFlag = input.ReadBool();
          break;
        }
        case 490: {
          if (first1MinCandleDate_ == null) {
            First1MinCandleDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          input.ReadMessage(First1MinCandleDate);
          break;
        }
        case 498: {
          if (first1DayCandleDate_ == null) {
            First1DayCandleDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          input.ReadMessage(First1DayCandleDate);
          break;
        }
        case 504: {
          RiskLevel = (global::Tinkoff.InvestApi.V1.RiskLevel) input.ReadEnum();
          break;
        }
        case 514: {
          if (brand_ == null) {
            Brand = new global::Tinkoff.InvestApi.V1.BrandData();
          }
          input.ReadMessage(Brand);
          break;
        }
        // Field 65 is the last case. Input with higher field numbers, or with a wire type that
        // does not fit, reaches the default branch and lands in _unknownFields.
        case 520: {
          BondType = (global::Tinkoff.InvestApi.V1.BondType) input.ReadEnum();
          break;
        }
      }
    }
  }
}

}

#endregion

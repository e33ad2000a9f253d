/*
 * Carries a short description of one instrument and converts it to and from the protobuf wire
 * format. The description has eight strings, an enum, five flags and two timestamps. Serialization
 * runs from WriteTo through the library's raw writer into InternalWriteTo, and CalculateSize
 * predicts the same byte count. Parsing runs from MergeFrom(CodedInputStream) into
 * InternalMergeFrom, which dispatches on each tag and keeps unrecognised tags in _unknownFields.
 * An empty string, false, Unspecified or null means not set, so such values are skipped when
 * writing, sizing, hashing and merging. Equals compares every field plus the unknown ones.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Tinkoff.InvestApi.V1 {

  /// <summary>
  ///  Информация об инструменте.
  /// </summary>
  public sealed class InstrumentShort : pb::IMessage<InstrumentShort>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Wire fields with tags this type does not handle. The field stays null until the first one is
    /// read, and is then kept through clone, merge, equality, hashing and writing.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    public static pb::MessageParser<InstrumentShort> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Returns the descriptor at a fixed position in the shared message list, so the index is
      // tied to the order in which messages are declared there.
      get { return global::Tinkoff.InvestApi.V1.InstrumentsReflection.Descriptor.MessageTypes[70]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public InstrumentShort() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public InstrumentShort(InstrumentShort other) : this() {
      // Strings are immutable, so sharing the references with other is enough; only the two
      // Timestamp messages need cloning.
      isin_ = other.isin_;
      figi_ = other.figi_;
      ticker_ = other.ticker_;
      classCode_ = other.classCode_;
      instrumentType_ = other.instrumentType_;
      name_ = other.name_;
      uid_ = other.uid_;
      positionUid_ = other.positionUid_;
      instrumentKind_ = other.instrumentKind_;
      apiTradeAvailableFlag_ = other.apiTradeAvailableFlag_;
      forIisFlag_ = other.forIisFlag_;
      // Cloning keeps the copy's timestamps independent, so changing other.First1MinCandleDate
      // afterwards does not affect this instance.
      first1MinCandleDate_ = other.first1MinCandleDate_ != null ? other.first1MinCandleDate_.Clone() : null;
      first1DayCandleDate_ = other.first1DayCandleDate_ != null ? other.first1DayCandleDate_.Clone() : null;
      forQualInvestorFlag_ = other.forQualInvestorFlag_;
      weekendFlag_ = other.weekendFlag_;
      blockedTcaFlag_ = other.blockedTcaFlag_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public InstrumentShort Clone() {
      return new InstrumentShort(this);
    }

    /// <summary>Field number for the "isin" field.</summary>
    public const int IsinFieldNumber = 1;
    /// <summary>
    /// String fields start as empty rather than null, and empty is the value treated as not set.
    /// </summary>
    private string isin_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string Isin {
      get { return isin_; }
      set {
        // CheckNotNull throws ArgumentNullException for null. Every string property therefore
        // stays non-null, and the Length checks in hashing, writing, sizing and merging can read
        // it directly.
        isin_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "figi" field.</summary>
    public const int FigiFieldNumber = 2;
    private string figi_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string Figi {
      get { return figi_; }
      set {
        figi_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ticker" field.</summary>
    public const int TickerFieldNumber = 3;
    private string ticker_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string Ticker {
      get { return ticker_; }
      set {
        ticker_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "class_code" field.</summary>
    public const int ClassCodeFieldNumber = 4;
    private string classCode_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ClassCode {
      get { return classCode_; }
      set {
        classCode_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "instrument_type" field.</summary>
    public const int InstrumentTypeFieldNumber = 5;
    private string instrumentType_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string InstrumentType {
      get { return instrumentType_; }
      set {
        instrumentType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "name" field.</summary>
    public const int NameFieldNumber = 6;
    private string name_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string Name {
      get { return name_; }
      set {
        name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "uid" field.</summary>
    public const int UidFieldNumber = 7;
    private string uid_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string Uid {
      get { return uid_; }
      set {
        uid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "position_uid" field.</summary>
    public const int PositionUidFieldNumber = 8;
    private string positionUid_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string PositionUid {
      get { return positionUid_; }
      set {
        positionUid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "instrument_kind" field.</summary>
    public const int InstrumentKindFieldNumber = 10;
    /// <summary>
    /// Starts at Unspecified, which is the enum value treated as not set.
    /// </summary>
    private global::Tinkoff.InvestApi.V1.InstrumentType instrumentKind_ = global::Tinkoff.InvestApi.V1.InstrumentType.Unspecified;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Tinkoff.InvestApi.V1.InstrumentType InstrumentKind {
      get { return instrumentKind_; }
      set {
        instrumentKind_ = value;
      }
    }

    /// <summary>Field number for the "api_trade_available_flag" field.</summary>
    public const int ApiTradeAvailableFlagFieldNumber = 11;
    private bool apiTradeAvailableFlag_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool ApiTradeAvailableFlag {
      get { return apiTradeAvailableFlag_; }
      set {
        apiTradeAvailableFlag_ = value;
      }
    }

    /// <summary>Field number for the "for_iis_flag" field.</summary>
    public const int ForIisFlagFieldNumber = 12;
    private bool forIisFlag_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool ForIisFlag {
      get { return forIisFlag_; }
      set {
        forIisFlag_ = value;
      }
    }

    /// <summary>Field number for the "first_1min_candle_date" field.</summary>
    public const int First1MinCandleDateFieldNumber = 26;
    /// <summary>
    /// Null means the timestamp is absent. Unlike the strings and flags, this field can tell not
    /// set apart from a zero value, because a non-null Timestamp is written even when it holds
    /// zero.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp first1MinCandleDate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Google.Protobuf.WellKnownTypes.Timestamp First1MinCandleDate {
      get { return first1MinCandleDate_; }
      set {
        // The setter accepts null, which clears the field, and it stores the given reference, so
        // the caller and this message share one Timestamp.
        first1MinCandleDate_ = value;
      }
    }

    /// <summary>Field number for the "first_1day_candle_date" field.</summary>
    public const int First1DayCandleDateFieldNumber = 27;
    private global::Google.Protobuf.WellKnownTypes.Timestamp first1DayCandleDate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Google.Protobuf.WellKnownTypes.Timestamp First1DayCandleDate {
      get { return first1DayCandleDate_; }
      set {
        first1DayCandleDate_ = value;
      }
    }

    /// <summary>Field number for the "for_qual_investor_flag" field.</summary>
    public const int ForQualInvestorFlagFieldNumber = 28;
    private bool forQualInvestorFlag_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool ForQualInvestorFlag {
      get { return forQualInvestorFlag_; }
      set {
        forQualInvestorFlag_ = value;
      }
    }

    /// <summary>Field number for the "weekend_flag" field.</summary>
    public const int WeekendFlagFieldNumber = 29;
    private bool weekendFlag_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool WeekendFlag {
      get { return weekendFlag_; }
      set {
        weekendFlag_ = value;
      }
    }

    /// <summary>Field number for the "blocked_tca_flag" field.</summary>
    public const int BlockedTcaFlagFieldNumber = 30;
    private bool blockedTcaFlag_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool BlockedTcaFlag {
      get { return blockedTcaFlag_; }
      set {
        blockedTcaFlag_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as InstrumentShort);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(InstrumentShort other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // C# string == is ordinal and case-sensitive, so "abc" and "ABC" count as different.
      if (Isin != other.Isin) return false;
      if (Figi != other.Figi) return false;
      if (Ticker != other.Ticker) return false;
      if (ClassCode != other.ClassCode) return false;
      if (InstrumentType != other.InstrumentType) return false;
      if (Name != other.Name) return false;
      if (Uid != other.Uid) return false;
      if (PositionUid != other.PositionUid) return false;
      if (InstrumentKind != other.InstrumentKind) return false;
      if (ApiTradeAvailableFlag != other.ApiTradeAvailableFlag) return false;
      if (ForIisFlag != other.ForIisFlag) return false;
      // object.Equals counts two missing timestamps as equal and exactly one missing timestamp as
      // a difference.
      if (!object.Equals(First1MinCandleDate, other.First1MinCandleDate)) return false;
      if (!object.Equals(First1DayCandleDate, other.First1DayCandleDate)) return false;
      if (ForQualInvestorFlag != other.ForQualInvestorFlag) return false;
      if (WeekendFlag != other.WeekendFlag) return false;
      if (BlockedTcaFlag != other.BlockedTcaFlag) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // XORs hashes starting from 1 and skips default values, so equal messages give equal hashes.
      // For example, an instance with only Ticker set hashes to 1 ^ Ticker.GetHashCode().
      int hash = 1;
      if (Isin.Length != 0) hash ^= Isin.GetHashCode();
      if (Figi.Length != 0) hash ^= Figi.GetHashCode();
      if (Ticker.Length != 0) hash ^= Ticker.GetHashCode();
      if (ClassCode.Length != 0) hash ^= ClassCode.GetHashCode();
      if (InstrumentType.Length != 0) hash ^= InstrumentType.GetHashCode();
      if (Name.Length != 0) hash ^= Name.GetHashCode();
      if (Uid.Length != 0) hash ^= Uid.GetHashCode();
      if (PositionUid.Length != 0) hash ^= PositionUid.GetHashCode();
      // Inside this class, the simple name InstrumentType resolves to the string property, so the
      // enum type is written with its full namespace here and elsewhere.
      if (InstrumentKind != global::Tinkoff.InvestApi.V1.InstrumentType.Unspecified) hash ^= InstrumentKind.GetHashCode();
      if (ApiTradeAvailableFlag != false) hash ^= ApiTradeAvailableFlag.GetHashCode();
      if (ForIisFlag != false) hash ^= ForIisFlag.GetHashCode();
      if (first1MinCandleDate_ != null) hash ^= First1MinCandleDate.GetHashCode();
      if (first1DayCandleDate_ != null) hash ^= First1DayCandleDate.GetHashCode();
      if (ForQualInvestorFlag != false) hash ^= ForQualInvestorFlag.GetHashCode();
      if (WeekendFlag != false) hash ^= WeekendFlag.GetHashCode();
      if (BlockedTcaFlag != false) hash ^= BlockedTcaFlag.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Fields are written in ascending field-number order, each as a tag and then its payload.
      if (Isin.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(Isin);
      }
      if (Figi.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(Figi);
      }
      if (Ticker.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(Ticker);
      }
      if (ClassCode.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(ClassCode);
      }
      if (InstrumentType.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(InstrumentType);
      }
      if (Name.Length != 0) {
        output.WriteRawTag(50);
        output.WriteString(Name);
      }
      if (Uid.Length != 0) {
        output.WriteRawTag(58);
        output.WriteString(Uid);
      }
      if (PositionUid.Length != 0) {
        output.WriteRawTag(66);
        output.WriteString(PositionUid);
      }
      if (InstrumentKind != global::Tinkoff.InvestApi.V1.InstrumentType.Unspecified) {
        // Tag 80 is field 10 with wire type 0 (varint), since 10 << 3 = 80. The enum is written as
        // its integer value.
        output.WriteRawTag(80);
        output.WriteEnum((int) InstrumentKind);
      }
      if (ApiTradeAvailableFlag != false) {
        output.WriteRawTag(88);
        output.WriteBool(ApiTradeAvailableFlag);
      }
      if (ForIisFlag != false) {
        output.WriteRawTag(96);
        output.WriteBool(ForIisFlag);
      }
      if (first1MinCandleDate_ != null) {
        // Field 26 with wire type 2 gives tag (26 << 3) | 2 = 210. That does not fit in seven
        // bits, so its varint takes two bytes: 210, which is the low seven bits 82 plus the
        // continuation bit, and then 1.
        output.WriteRawTag(210, 1);
        output.WriteMessage(First1MinCandleDate);
      }
      if (first1DayCandleDate_ != null) {
        output.WriteRawTag(218, 1);
        output.WriteMessage(First1DayCandleDate);
      }
      if (ForQualInvestorFlag != false) {
        // Field 28 with wire type 0 gives 28 << 3 = 224, which the same varint rule encodes as the
        // bytes 224 and 1.
        output.WriteRawTag(224, 1);
        output.WriteBool(ForQualInvestorFlag);
      }
      if (WeekendFlag != false) {
        output.WriteRawTag(232, 1);
        output.WriteBool(WeekendFlag);
      }
      if (BlockedTcaFlag != false) {
        output.WriteRawTag(240, 1);
        output.WriteBool(BlockedTcaFlag);
      }
      if (_unknownFields != null) {
        // Unknown fields are appended after all known fields, so data this type cannot interpret
        // is passed along when the message is written again.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Must match InternalWriteTo field by field. The library uses this size as the length prefix
      // when the message is nested inside another.
      int size = 0;
      if (Isin.Length != 0) {
        // The 1 is the one-byte tag, and ComputeStringSize adds the UTF-8 byte count plus its
        // varint length prefix. For example, an Isin of "ABC" costs 1 + 1 + 3 = 5 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Isin);
      }
      if (Figi.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Figi);
      }
      if (Ticker.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Ticker);
      }
      if (ClassCode.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ClassCode);
      }
      if (InstrumentType.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(InstrumentType);
      }
      if (Name.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
      }
      if (Uid.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Uid);
      }
      if (PositionUid.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(PositionUid);
      }
      if (InstrumentKind != global::Tinkoff.InvestApi.V1.InstrumentType.Unspecified) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) InstrumentKind);
      }
      if (ApiTradeAvailableFlag != false) {
        // One tag byte plus one byte for the value true.
        size += 1 + 1;
      }
      if (ForIisFlag != false) {
        size += 1 + 1;
      }
      if (first1MinCandleDate_ != null) {
        // Tags for fields 26 and above take two bytes, so the tag counts as 2 here instead of 1.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(First1MinCandleDate);
      }
      if (first1DayCandleDate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(First1DayCandleDate);
      }
      if (ForQualInvestorFlag != false) {
        // Two tag bytes and one value byte, so a true flag adds 3 bytes.
        size += 2 + 1;
      }
      if (WeekendFlag != false) {
        size += 2 + 1;
      }
      if (BlockedTcaFlag != false) {
        size += 2 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(InstrumentShort other) {
      // A null source is ignored rather than throwing.
      if (other == null) {
        return;
      }
      // Only non-default values overwrite. If other's Isin is empty, this instance keeps its own
      // Isin, so a merge can never reset a field to its default.
      if (other.Isin.Length != 0) {
        Isin = other.Isin;
      }
      if (other.Figi.Length != 0) {
        Figi = other.Figi;
      }
      if (other.Ticker.Length != 0) {
        Ticker = other.Ticker;
      }
      if (other.ClassCode.Length != 0) {
        ClassCode = other.ClassCode;
      }
      if (other.InstrumentType.Length != 0) {
        InstrumentType = other.InstrumentType;
      }
      if (other.Name.Length != 0) {
        Name = other.Name;
      }
      if (other.Uid.Length != 0) {
        Uid = other.Uid;
      }
      if (other.PositionUid.Length != 0) {
        PositionUid = other.PositionUid;
      }
      if (other.InstrumentKind != global::Tinkoff.InvestApi.V1.InstrumentType.Unspecified) {
        InstrumentKind = other.InstrumentKind;
      }
      // A false flag in other never clears a true flag here; only true is copied.
      if (other.ApiTradeAvailableFlag != false) {
        ApiTradeAvailableFlag = other.ApiTradeAvailableFlag;
      }
      if (other.ForIisFlag != false) {
        ForIisFlag = other.ForIisFlag;
      }
      if (other.first1MinCandleDate_ != null) {
        // The timestamp is merged into this instance's own Timestamp, which is created first if
        // absent, instead of taking other's reference.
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
      if (other.ForQualInvestorFlag != false) {
        ForQualInvestorFlag = other.ForQualInvestorFlag;
      }
      if (other.WeekendFlag != false) {
        WeekendFlag = other.WeekendFlag;
      }
      if (other.BlockedTcaFlag != false) {
        BlockedTcaFlag = other.BlockedTcaFlag;
      }
      // Unknown fields from both instances are combined.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // Reads tags until ReadTag returns 0 at the end of input. A field that appears twice ends
      // with its last string, flag or enum value, while a repeated timestamp merges into one
      // instance.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
            default:
              // Any tag not matched below is kept in the unknown set instead of being dropped.
              // This includes a known field number arriving with an unexpected wire type.
              _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
              break;
            case 10: {
              Isin = input.ReadString();
              break;
            }
            case 18: {
              Figi = input.ReadString();
              break;
            }
            case 26: {
              Ticker = input.ReadString();
              break;
            }
            case 34: {
              ClassCode = input.ReadString();
              break;
            }
            case 42: {
              InstrumentType = input.ReadString();
              break;
            }
            case 50: {
              Name = input.ReadString();
              break;
            }
            case 58: {
              Uid = input.ReadString();
              break;
            }
            case 66: {
              PositionUid = input.ReadString();
              break;
            }
            case 80: {
              // The C# enum cast does no range check, so a number outside the declared values is
              // stored as it is.
              InstrumentKind = (global::Tinkoff.InvestApi.V1.InstrumentType) input.ReadEnum();
              break;
            }
            case 88: {
              ApiTradeAvailableFlag = input.ReadBool();
              break;
            }
            case 96: {
              ForIisFlag = input.ReadBool();
              break;
            }
            // Case labels match the decoded tag value 210, not the two bytes 210 and 1 written on
            // the wire.
            case 210: {
              // The timestamp is created only if absent, so ReadMessage merges into any existing
              // one.
              if (first1MinCandleDate_ == null) {
                First1MinCandleDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
              }
              input.ReadMessage(First1MinCandleDate);
              break;
            }
            case 218: {
              if (first1DayCandleDate_ == null) {
                First1DayCandleDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
              }
              input.ReadMessage(First1DayCandleDate);
              break;
            }
            case 224: {
              // Decoded tag 224 is field 28 with wire type 0, read as a varint bool.
              ForQualInvestorFlag = input.ReadBool();
              break;
            }
            case 232: {
              WeekendFlag = input.ReadBool();
              break;
            }
            case 240: {
              BlockedTcaFlag = input.ReadBool();
              break;
            }
        }
      }
    }

    /// <summary>
    /// Factory behind Parser, so each parse starts from a new empty instance.
    /// </summary>
    private static readonly pb::MessageParser<InstrumentShort> _parser = new pb::MessageParser<InstrumentShort>(() => new InstrumentShort());
  }

}

#endregion Designer generated code

/*
 * Holds the share details of an asset as a protocol buffers message with fifteen fields: one enum,
 * one bool, five strings, five Quotation values and three Timestamp values. It converts the
 * message to and from the protobuf wire format. Each public property wraps a private field.
 * InternalWriteTo and CalculateSize both skip any field left at its default (Unspecified, empty
 * string, false or null), so the byte count CalculateSize reports matches what InternalWriteTo
 * emits. InternalMergeFrom reads tags until input ends, sends each to its field and keeps tags it
 * does not handle in _unknownFields, which the write, size, equality, hash, merge and clone paths
 * all carry along.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Tinkoff.InvestApi.V1 {

#region Messages
/// <summary>
///Акции
/// </summary>
public sealed class AssetShare : pb::IMessage<AssetShare>
    , pb::IBufferMessage
{
  /// <summary>
  /// The shared parser builds each new instance through the parameterless constructor, so parsing
  /// always starts from all-default fields.
  /// </summary>
  private static readonly pb::MessageParser<AssetShare> _parser = new pb::MessageParser<AssetShare>(() => new AssetShare());
  /// <summary>
  /// Holds fields whose tags this type does not handle, so they survive a read-then-write round
  /// trip; it stays null until the first such field is met.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  public static pb::MessageParser<AssetShare> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    // Looked up by position in the message types of the instruments file descriptor, so the index
    // has to stay in step with that descriptor's order.
    get { return global::Tinkoff.InvestApi.V1.InstrumentsReflection.Descriptor.MessageTypes[48]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public AssetShare() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public AssetShare(AssetShare other) : this() {
    // Message-valued fields are cloned so the copy shares no mutable sub-message with the source,
    // and a null sub-message stays null. Strings and the enum are assigned directly because they
    // cannot be changed in place.
    type_ = other.type_;
    issueSize_ = other.issueSize_ != null ? other.issueSize_.Clone() : null;
    nominal_ = other.nominal_ != null ? other.nominal_.Clone() : null;
    nominalCurrency_ = other.nominalCurrency_;
    primaryIndex_ = other.primaryIndex_;
    dividendRate_ = other.dividendRate_ != null ? other.dividendRate_.Clone() : null;
    preferredShareType_ = other.preferredShareType_;
    ipoDate_ = other.ipoDate_ != null ? other.ipoDate_.Clone() : null;
    registryDate_ = other.registryDate_ != null ? other.registryDate_.Clone() : null;
    divYieldFlag_ = other.divYieldFlag_;
    issueKind_ = other.issueKind_;
    placementDate_ = other.placementDate_ != null ? other.placementDate_.Clone() : null;
    represIsin_ = other.represIsin_;
    issueSizePlan_ = other.issueSizePlan_ != null ? other.issueSizePlan_.Clone() : null;
    totalFloat_ = other.totalFloat_ != null ? other.totalFloat_.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public AssetShare Clone() {
    // Deep copy, built through the copy constructor above.
    return new AssetShare(this);
  }

  /// <summary>Field number for the "type" field.</summary>
  public const int TypeFieldNumber = 1;
  /// <summary>
  /// Starts at Unspecified, the value the writer treats as absent and never puts on the wire.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.ShareType type_ = global::Tinkoff.InvestApi.V1.ShareType.Unspecified;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Tinkoff.InvestApi.V1.ShareType Type {
    get { return type_; }
    set {
      type_ = value;
    }
  }

  /// <summary>Field number for the "issue_size" field.</summary>
  public const int IssueSizeFieldNumber = 2;
  /// <summary>
  /// Null means absent: the field is then not written, sized or hashed. MergeFrom and parsing
  /// create an empty instance before merging into it.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.Quotation issueSize_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Tinkoff.InvestApi.V1.Quotation IssueSize {
    get { return issueSize_; }
    set {
      issueSize_ = value;
    }
  }

  /// <summary>Field number for the "nominal" field.</summary>
  public const int NominalFieldNumber = 3;
  private global::Tinkoff.InvestApi.V1.Quotation nominal_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Tinkoff.InvestApi.V1.Quotation Nominal {
    get { return nominal_; }
    set {
      nominal_ = value;
    }
  }

  /// <summary>Field number for the "nominal_currency" field.</summary>
  public const int NominalCurrencyFieldNumber = 4;
  private string nominalCurrency_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string NominalCurrency {
    get { return nominalCurrency_; }
    set {
      // CheckNotNull throws on null, so the empty string is the only absent value and the Length
      // checks elsewhere never meet null. The same rule holds for every string property here.
      nominalCurrency_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "primary_index" field.</summary>
  public const int PrimaryIndexFieldNumber = 5;
  private string primaryIndex_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string PrimaryIndex {
    get { return primaryIndex_; }
    set {
      primaryIndex_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "dividend_rate" field.</summary>
  public const int DividendRateFieldNumber = 6;
  private global::Tinkoff.InvestApi.V1.Quotation dividendRate_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Tinkoff.InvestApi.V1.Quotation DividendRate {
    get { return dividendRate_; }
    set {
      dividendRate_ = value;
    }
  }

  /// <summary>Field number for the "preferred_share_type" field.</summary>
  public const int PreferredShareTypeFieldNumber = 7;
  private string preferredShareType_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string PreferredShareType {
    get { return preferredShareType_; }
    set {
      preferredShareType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "ipo_date" field.</summary>
  public const int IpoDateFieldNumber = 8;
  /// <summary>
  /// Null means absent, as with the Quotation fields. A set Timestamp is written as a nested
  /// message.
  /// </summary>
  private global::Google.Protobuf.WellKnownTypes.Timestamp ipoDate_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Google.Protobuf.WellKnownTypes.Timestamp IpoDate {
    get { return ipoDate_; }
    set {
      ipoDate_ = value;
    }
  }

  /// <summary>Field number for the "registry_date" field.</summary>
  public const int RegistryDateFieldNumber = 9;
  private global::Google.Protobuf.WellKnownTypes.Timestamp registryDate_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Google.Protobuf.WellKnownTypes.Timestamp RegistryDate {
    get { return registryDate_; }
    set {
      registryDate_ = value;
    }
  }

  /// <summary>Field number for the "div_yield_flag" field.</summary>
  public const int DivYieldFlagFieldNumber = 10;
  /// <summary>
  /// False is treated as absent and never written, so a false flag and a missing one read back the
  /// same.
  /// </summary>
  private bool divYieldFlag_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool DivYieldFlag {
    get { return divYieldFlag_; }
    set {
      divYieldFlag_ = value;
    }
  }

  /// <summary>Field number for the "issue_kind" field.</summary>
  public const int IssueKindFieldNumber = 11;
  private string issueKind_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string IssueKind {
    get { return issueKind_; }
    set {
      issueKind_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "placement_date" field.</summary>
  public const int PlacementDateFieldNumber = 12;
  private global::Google.Protobuf.WellKnownTypes.Timestamp placementDate_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Google.Protobuf.WellKnownTypes.Timestamp PlacementDate {
    get { return placementDate_; }
    set {
      placementDate_ = value;
    }
  }

  /// <summary>Field number for the "repres_isin" field.</summary>
  public const int RepresIsinFieldNumber = 13;
  private string represIsin_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string RepresIsin {
    get { return represIsin_; }
    set {
      represIsin_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "issue_size_plan" field.</summary>
  public const int IssueSizePlanFieldNumber = 14;
  private global::Tinkoff.InvestApi.V1.Quotation issueSizePlan_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Tinkoff.InvestApi.V1.Quotation IssueSizePlan {
    get { return issueSizePlan_; }
    set {
      issueSizePlan_ = value;
    }
  }

  /// <summary>Field number for the "total_float" field.</summary>
  public const int TotalFloatFieldNumber = 15;
  private global::Tinkoff.InvestApi.V1.Quotation totalFloat_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Tinkoff.InvestApi.V1.Quotation TotalFloat {
    get { return totalFloat_; }
    set {
      totalFloat_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    // A null argument, or an object of another type, becomes null through the cast and so compares
    // unequal.
    return Equals(other as AssetShare);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(AssetShare other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (Type != other.Type) return false;
    // Sub-messages go through object.Equals, so two nulls match, a null against a set value does
    // not, and two set values compare by their own Equals.
    if (!object.Equals(IssueSize, other.IssueSize)) return false;
    if (!object.Equals(Nominal, other.Nominal)) return false;
    // String != compares by ordinal value, not by reference.
    if (NominalCurrency != other.NominalCurrency) return false;
    if (PrimaryIndex != other.PrimaryIndex) return false;
    if (!object.Equals(DividendRate, other.DividendRate)) return false;
    if (PreferredShareType != other.PreferredShareType) return false;
    if (!object.Equals(IpoDate, other.IpoDate)) return false;
    if (!object.Equals(RegistryDate, other.RegistryDate)) return false;
    if (DivYieldFlag != other.DivYieldFlag) return false;
    if (IssueKind != other.IssueKind) return false;
    if (!object.Equals(PlacementDate, other.PlacementDate)) return false;
    if (RepresIsin != other.RepresIsin) return false;
    if (!object.Equals(IssueSizePlan, other.IssueSizePlan)) return false;
    if (!object.Equals(TotalFloat, other.TotalFloat)) return false;
    // Unknown fields count too, so two messages with the same known fields but different
    // unrecognised data are unequal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // XORs in the hashes of only the non-default fields, starting from 1. For example, a message
    // with every field at its default and no unknown fields hashes to exactly 1.
    int hash = 1;
    if (Type != global::Tinkoff.InvestApi.V1.ShareType.Unspecified) hash ^= Type.GetHashCode();
    if (issueSize_ != null) hash ^= IssueSize.GetHashCode();
    if (nominal_ != null) hash ^= Nominal.GetHashCode();
    if (NominalCurrency.Length != 0) hash ^= NominalCurrency.GetHashCode();
    if (PrimaryIndex.Length != 0) hash ^= PrimaryIndex.GetHashCode();
    if (dividendRate_ != null) hash ^= DividendRate.GetHashCode();
    if (PreferredShareType.Length != 0) hash ^= PreferredShareType.GetHashCode();
    if (ipoDate_ != null) hash ^= IpoDate.GetHashCode();
    if (registryDate_ != null) hash ^= RegistryDate.GetHashCode();
    if (DivYieldFlag != false) hash ^= DivYieldFlag.GetHashCode();
    if (IssueKind.Length != 0) hash ^= IssueKind.GetHashCode();
    if (placementDate_ != null) hash ^= PlacementDate.GetHashCode();
    if (RepresIsin.Length != 0) hash ^= RepresIsin.GetHashCode();
    if (issueSizePlan_ != null) hash ^= IssueSizePlan.GetHashCode();
    if (totalFloat_ != null) hash ^= TotalFloat.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    // Renders the message as JSON for debugging; this is not the wire form.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    // Passes the message to the stream, which performs the writing through InternalWriteTo below.
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Each raw tag is (field number << 3) | wire type. For Type, field 1 with varint wire type 0
    // gives 8.
    if (Type != global::Tinkoff.InvestApi.V1.ShareType.Unspecified) {
      output.WriteRawTag(8);
      output.WriteEnum((int) Type);
    }
    if (issueSize_ != null) {
      // Field 2 with length-delimited wire type 2 gives (2 << 3) | 2 = 18. WriteMessage puts the
      // sub-message length before its bytes.
      output.WriteRawTag(18);
      output.WriteMessage(IssueSize);
    }
    if (nominal_ != null) {
      output.WriteRawTag(26);
      output.WriteMessage(Nominal);
    }
    if (NominalCurrency.Length != 0) {
      output.WriteRawTag(34);
      output.WriteString(NominalCurrency);
    }
    if (PrimaryIndex.Length != 0) {
      output.WriteRawTag(42);
      output.WriteString(PrimaryIndex);
    }
    if (dividendRate_ != null) {
      output.WriteRawTag(50);
      output.WriteMessage(DividendRate);
    }
    if (PreferredShareType.Length != 0) {
      output.WriteRawTag(58);
      output.WriteString(PreferredShareType);
    }
    if (ipoDate_ != null) {
      output.WriteRawTag(66);
      output.WriteMessage(IpoDate);
    }
    if (registryDate_ != null) {
      output.WriteRawTag(74);
      output.WriteMessage(RegistryDate);
    }
    if (DivYieldFlag != false) {
      // Field 10 as a varint gives (10 << 3) | 0 = 80.
      output.WriteRawTag(80);
      output.WriteBool(DivYieldFlag);
    }
    if (IssueKind.Length != 0) {
      output.WriteRawTag(90);
      output.WriteString(IssueKind);
    }
    if (placementDate_ != null) {
      output.WriteRawTag(98);
      output.WriteMessage(PlacementDate);
    }
    if (RepresIsin.Length != 0) {
      output.WriteRawTag(106);
      output.WriteString(RepresIsin);
    }
    if (issueSizePlan_ != null) {
      output.WriteRawTag(114);
      output.WriteMessage(IssueSizePlan);
    }
    if (totalFloat_ != null) {
      // Field 15 gives (15 << 3) | 2 = 122, still below 128, so every tag in this message fits in
      // one byte.
      output.WriteRawTag(122);
      output.WriteMessage(TotalFloat);
    }
    if (_unknownFields != null) {
      // Unknown fields are written last, after all known fields, which go in field-number order.
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    // Follows InternalWriteTo field by field. Each leading 1 is the one-byte tag, since every tag
    // here is under 128.
    int size = 0;
    if (Type != global::Tinkoff.InvestApi.V1.ShareType.Unspecified) {
      // ComputeEnumSize gives the varint length of the enum's integer value, so larger values cost
      // more bytes.
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Type);
    }
    if (issueSize_ != null) {
      // ComputeMessageSize counts the length prefix plus the sub-message's own size.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(IssueSize);
    }
    if (nominal_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Nominal);
    }
    if (NominalCurrency.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(NominalCurrency);
    }
    if (PrimaryIndex.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(PrimaryIndex);
    }
    if (dividendRate_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(DividendRate);
    }
    if (PreferredShareType.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(PreferredShareType);
    }
    if (ipoDate_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(IpoDate);
    }
    if (registryDate_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(RegistryDate);
    }
    if (DivYieldFlag != false) {
      // One tag byte plus one byte for the bool varint, which is always 1 once this branch is
      // taken.
      size += 1 + 1;
    }
    if (IssueKind.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(IssueKind);
    }
    if (placementDate_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(PlacementDate);
    }
    if (RepresIsin.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(RepresIsin);
    }
    if (issueSizePlan_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(IssueSizePlan);
    }
    if (totalFloat_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(TotalFloat);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(AssetShare other) {
    // A null source leaves this message unchanged.
    if (other == null) {
      return;
    }
    // Scalars and strings are copied only when the source holds a non-default value, so a merge
    // can set a field but never clear it.
    if (other.Type != global::Tinkoff.InvestApi.V1.ShareType.Unspecified) {
      Type = other.Type;
    }
    // A set sub-message is merged into ours rather than replacing it, with an empty one created
    // first if ours is null. Fields set in ours but unset in the source keep their values.
    if (other.issueSize_ != null) {
      if (issueSize_ == null) {
        IssueSize = new global::Tinkoff.InvestApi.V1.Quotation();
      }
      IssueSize.MergeFrom(other.IssueSize);
    }
    if (other.nominal_ != null) {
      if (nominal_ == null) {
        Nominal = new global::Tinkoff.InvestApi.V1.Quotation();
      }
      Nominal.MergeFrom(other.Nominal);
    }
    if (other.NominalCurrency.Length != 0) {
      NominalCurrency = other.NominalCurrency;
    }
    if (other.PrimaryIndex.Length != 0) {
      PrimaryIndex = other.PrimaryIndex;
    }
    if (other.dividendRate_ != null) {
      if (dividendRate_ == null) {
        DividendRate = new global::Tinkoff.InvestApi.V1.Quotation();
      }
      DividendRate.MergeFrom(other.DividendRate);
    }
    if (other.PreferredShareType.Length != 0) {
      PreferredShareType = other.PreferredShareType;
    }
    if (other.ipoDate_ != null) {
      if (ipoDate_ == null) {
        IpoDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
      }
      IpoDate.MergeFrom(other.IpoDate);
    }
    if (other.registryDate_ != null) {
      if (registryDate_ == null) {
        RegistryDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
      }
      RegistryDate.MergeFrom(other.RegistryDate);
    }
    if (other.DivYieldFlag != false) {
      DivYieldFlag = other.DivYieldFlag;
    }
    if (other.IssueKind.Length != 0) {
      IssueKind = other.IssueKind;
    }
    if (other.placementDate_ != null) {
      if (placementDate_ == null) {
        PlacementDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
      }
      PlacementDate.MergeFrom(other.PlacementDate);
    }
    if (other.RepresIsin.Length != 0) {
      RepresIsin = other.RepresIsin;
    }
    if (other.issueSizePlan_ != null) {
      if (issueSizePlan_ == null) {
        IssueSizePlan = new global::Tinkoff.InvestApi.V1.Quotation();
      }
      IssueSizePlan.MergeFrom(other.IssueSizePlan);
    }
    if (other.totalFloat_ != null) {
      if (totalFloat_ == null) {
        TotalFloat = new global::Tinkoff.InvestApi.V1.Quotation();
      }
      TotalFloat.MergeFrom(other.TotalFloat);
    }
    // Unknown fields from both sides are combined rather than replaced.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    // Passes the message to the stream, which performs the reading through InternalMergeFrom
    // below.
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of input, which ends the loop. Existing values are not cleared
    // first, so reading merges into what the message already holds.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag not listed below, including a known field number sent with an unexpected
            // wire type, is kept in _unknownFields instead of being dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // The enum is read as a raw integer and cast, so numbers outside ShareType's named
            // values are kept as they are.
            Type = (global::Tinkoff.InvestApi.V1.ShareType) input.ReadEnum();
            break;
          }
          case 18: {
            if (issueSize_ == null) {
              IssueSize = new global::Tinkoff.InvestApi.V1.Quotation();
            }
            // If issue_size appears more than once, later occurrences merge into the same instance
            // instead of replacing it. The other message-valued cases behave the same way.
            input.ReadMessage(IssueSize);
            break;
          }
          case 26: {
            if (nominal_ == null) {
              Nominal = new global::Tinkoff.InvestApi.V1.Quotation();
            }
            input.ReadMessage(Nominal);
            break;
          }
          case 34: {
            // When a string field repeats, the last value read wins.
            NominalCurrency = input.ReadString();
            break;
          }
          case 42: {
            PrimaryIndex = input.ReadString();
            break;
          }
          case 50: {
            if (dividendRate_ == null) {
              DividendRate = new global::Tinkoff.InvestApi.V1.Quotation();
            }
            input.ReadMessage(DividendRate);
            break;
          }
          case 58: {
            PreferredShareType = input.ReadString();
            break;
          }
          case 66: {
            if (ipoDate_ == null) {
              IpoDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(IpoDate);
            break;
          }
          case 74: {
            if (registryDate_ == null) {
              RegistryDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(RegistryDate);
            break;
          }
          case 80: {
            // Tag 80 is field 10 as a varint, matching the write side.
            DivYieldFlag = input.ReadBool();
            break;
          }
          case 90: {
            IssueKind = input.ReadString();
            break;
          }
          case 98: {
            if (placementDate_ == null) {
              PlacementDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(PlacementDate);
            break;
          }
          case 106: {
            RepresIsin = input.ReadString();
            break;
          }
          case 114: {
            if (issueSizePlan_ == null) {
              IssueSizePlan = new global::Tinkoff.InvestApi.V1.Quotation();
            }
            input.ReadMessage(IssueSizePlan);
            break;
          }
          case 122: {
            if (totalFloat_ == null) {
              TotalFloat = new global::Tinkoff.InvestApi.V1.Quotation();
            }
            // Tag 122 is field 15, length-delimited, matching the tag InternalWriteTo emits.
            input.ReadMessage(TotalFloat);
            break;
          }
      }
    }
  }

}

#endregion

}

#endregion Designer generated code

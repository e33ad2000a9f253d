#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Tinkoff.InvestApi.V1 {

#region Messages
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public sealed class GetCandlesRequest : pb::IMessage<GetCandlesRequest>
#if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
    , pb::IBufferMessage
#endif
{
  private static readonly pb::MessageParser<GetCandlesRequest> _parser = new pb::MessageParser<GetCandlesRequest>(() => new GetCandlesRequest());
  private pb::UnknownFieldSet _unknownFields;
  private int _hasBits0;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<GetCandlesRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::Tinkoff.InvestApi.V1.MarketdataReflection.Descriptor.MessageTypes[28]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public GetCandlesRequest() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public GetCandlesRequest(GetCandlesRequest other) : this() {
    _hasBits0 = other._hasBits0;
    figi_ = other.figi_;
    from_ = other.from_ != null ? other.from_.Clone() : null;
    to_ = other.to_ != null ? other.to_.Clone() : null;
    interval_ = other.interval_;
    instrumentId_ = other.instrumentId_;
    candleSourceType_ = other.candleSourceType_;
    limit_ = other.limit_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public GetCandlesRequest Clone() {
    return new GetCandlesRequest(this);
  }

  /// <summary>Field number for the "figi" field.</summary>
  public const int FigiFieldNumber = 1;
  private readonly static string FigiDefaultValue = "";

  private string figi_;
  /// <summary>
  ///FIGI-идентификатор инструмента.
  ///Этот параметр является устаревшим. Используйте параметр instrument_id.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.ObsoleteAttribute]
  public string Figi {
    get { return figi_ ?? FigiDefaultValue; }
    set {
      figi_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }
  /// <summary>Gets whether the "figi" field is set</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.ObsoleteAttribute]
  public bool HasFigi {
    get { return figi_ != null; }
  }
  /// <summary>Clears the value of the "figi" field</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.ObsoleteAttribute]
  public void ClearFigi() {
    figi_ = null;
  }

  /// <summary>Field number for the "from" field.</summary>
  public const int FromFieldNumber = 2;
  private global::Google.Protobuf.WellKnownTypes.Timestamp from_;
  /// <summary>
  ///Начало запрашиваемого периода в часовом поясе UTC.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Google.Protobuf.WellKnownTypes.Timestamp From {
    get { return from_; }
    set {
      from_ = value;
    }
  }

  /// <summary>Field number for the "to" field.</summary>
  public const int ToFieldNumber = 3;
  private global::Google.Protobuf.WellKnownTypes.Timestamp to_;
  /// <summary>
  ///Окончание запрашиваемого периода в часовом поясе UTC.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Google.Protobuf.WellKnownTypes.Timestamp To {
    get { return to_; }
    set {
      to_ = value;
    }
  }

  /// <summary>Field number for the "interval" field.</summary>
  public const int IntervalFieldNumber = 4;
  private global::Tinkoff.InvestApi.V1.CandleInterval interval_ = global::Tinkoff.InvestApi.V1.CandleInterval.Unspecified;
  /// <summary>
  ///Интервал запрошенных свечей.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.CandleInterval Interval {
    get { return interval_; }
    set {
      interval_ = value;
    }
  }

  /// <summary>Field number for the "instrument_id" field.</summary>
  public const int InstrumentIdFieldNumber = 5;
  private readonly static string InstrumentIdDefaultValue = "";

  private string instrumentId_;
  /// <summary>
  ///Идентификатор инструмента. Принимает значения: figi/ticker/uid.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string InstrumentId {
    get { return instrumentId_ ?? InstrumentIdDefaultValue; }
    set {
      instrumentId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }
  /// <summary>Gets whether the "instrument_id" field is set</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool HasInstrumentId {
    get { return instrumentId_ != null; }
  }
  /// <summary>Clears the value of the "instrument_id" field</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void ClearInstrumentId() {
    instrumentId_ = null;
  }

  /// <summary>Field number for the "candle_source_type" field.</summary>
  public const int CandleSourceTypeFieldNumber = 7;
  private readonly static global::Tinkoff.InvestApi.V1.GetCandlesRequest.Types.CandleSource CandleSourceTypeDefaultValue = global::Tinkoff.InvestApi.V1.GetCandlesRequest.Types.CandleSource.Unspecified;

  private global::Tinkoff.InvestApi.V1.GetCandlesRequest.Types.CandleSource candleSourceType_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.GetCandlesRequest.Types.CandleSource CandleSourceType {
    get { if ((_hasBits0 & 1) != 0) { return candleSourceType_; } else { return CandleSourceTypeDefaultValue; } }
    set {
      _hasBits0 |= 1;
      candleSourceType_ = value;
    }
  }
  /// <summary>Gets whether the "candle_source_type" field is set</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool HasCandleSourceType {
    get { return (_hasBits0 & 1) != 0; }
  }
  /// <summary>Clears the value of the "candle_source_type" field</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void ClearCandleSourceType() {
    _hasBits0 &= ~1;
  }

  /// <summary>Field number for the "limit" field.</summary>
  public const int LimitFieldNumber = 10;
  private readonly static int LimitDefaultValue = 0;

  private int limit_;
  /// <summary>
  ///Количество запрашиваемых свечей.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int Limit {
    get { if ((_hasBits0 & 2) != 0) { return limit_; } else { return LimitDefaultValue; } }
    set {
      _hasBits0 |= 2;
      limit_ = value;
    }
  }
  /// <summary>Gets whether the "limit" field is set</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool HasLimit {
    get { return (_hasBits0 & 2) != 0; }
  }
  /// <summary>Clears the value of the "limit" field</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void ClearLimit() {
    _hasBits0 &= ~2;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as GetCandlesRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(GetCandlesRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (Figi != other.Figi) return false;
    if (!object.Equals(From, other.From)) return false;
    if (!object.Equals(To, other.To)) return false;
    if (Interval != other.Interval) return false;
    if (InstrumentId != other.InstrumentId) return false;
    if (CandleSourceType != other.CandleSourceType) return false;
    if (Limit != other.Limit) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    if (HasFigi) hash ^= Figi.GetHashCode();
    if (from_ != null) hash ^= From.GetHashCode();
    if (to_ != null) hash ^= To.GetHashCode();
    if (Interval != global::Tinkoff.InvestApi.V1.CandleInterval.Unspecified) hash ^= Interval.GetHashCode();
    if (HasInstrumentId) hash ^= InstrumentId.GetHashCode();
    if (HasCandleSourceType) hash ^= CandleSourceType.GetHashCode();
    if (HasLimit) hash ^= Limit.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    if (HasFigi) {
      output.WriteRawTag(10);
      output.WriteString(Figi);
    }
    if (from_ != null) {
      output.WriteRawTag(18);
      output.WriteMessage(From);
    }
    if (to_ != null) {
      output.WriteRawTag(26);
      output.WriteMessage(To);
    }
    if (Interval != global::Tinkoff.InvestApi.V1.CandleInterval.Unspecified) {
      output.WriteRawTag(32);
      output.WriteEnum((int) Interval);
    }
    if (HasInstrumentId) {
      output.WriteRawTag(42);
      output.WriteString(InstrumentId);
    }
    if (HasCandleSourceType) {
      output.WriteRawTag(56);
      output.WriteEnum((int) CandleSourceType);
    }
    if (HasLimit) {
      output.WriteRawTag(80);
      output.WriteInt32(Limit);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (HasFigi) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Figi);
    }
    if (from_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(From);
    }
    if (to_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(To);
    }
    if (Interval != global::Tinkoff.InvestApi.V1.CandleInterval.Unspecified) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Interval);
    }
    if (HasInstrumentId) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(InstrumentId);
    }
    if (HasCandleSourceType) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) CandleSourceType);
    }
    if (HasLimit) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(Limit);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(GetCandlesRequest other) {
    if (other == null) {
      return;
    }
    if (other.HasFigi) {
      Figi = other.Figi;
    }
    if (other.from_ != null) {
      if (from_ == null) {
        From = new global::Google.Protobuf.WellKnownTypes.Timestamp();
      }
      From.MergeFrom(other.From);
    }
    if (other.to_ != null) {
      if (to_ == null) {
        To = new global::Google.Protobuf.WellKnownTypes.Timestamp();
      }
      To.MergeFrom(other.To);
    }
    if (other.Interval != global::Tinkoff.InvestApi.V1.CandleInterval.Unspecified) {
      Interval = other.Interval;
    }
    if (other.HasInstrumentId) {
      InstrumentId = other.InstrumentId;
    }
    if (other.HasCandleSourceType) {
      CandleSourceType = other.CandleSourceType;
    }
    if (other.HasLimit) {
      Limit = other.Limit;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          Figi = input.ReadString();
          break;
        }
        case 18: {
          if (from_ == null) {
            From = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          input.ReadMessage(From);
          break;
        }
        case 26: {
          if (to_ == null) {
            To = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          input.ReadMessage(To);
          break;
        }
        case 32: {
          Interval = (global::Tinkoff.InvestApi.V1.CandleInterval) input.ReadEnum();
          break;
        }
        case 42: {
          InstrumentId = input.ReadString();
          break;
        }
        case 56: {
          CandleSourceType = (global::Tinkoff.InvestApi.V1.GetCandlesRequest.Types.CandleSource) input.ReadEnum();
          break;
        }
        case 80: {
          Limit = input.ReadInt32();
          break;
        }
      }
    }
  }

  #region Nested types
  /// <summary>Container for nested types declared in the GetCandlesRequest message type.</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static class Types {
    public enum CandleSource {
      [pbr::OriginalName("CANDLE_SOURCE_UNSPECIFIED")] Unspecified = 0,
      [pbr::OriginalName("CANDLE_SOURCE_EXCHANGE")] Exchange = 1,
      [pbr::OriginalName("CANDLE_SOURCE_INCLUDE_WEEKEND")] IncludeWeekend = 3,
    }

  }
  #endregion

}

[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public sealed class GetCandlesResponse : pb::IMessage<GetCandlesResponse>
#if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
    , pb::IBufferMessage
#endif
{
  private static readonly pb::MessageParser<GetCandlesResponse> _parser = new pb::MessageParser<GetCandlesResponse>(() => new GetCandlesResponse());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<GetCandlesResponse> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::Tinkoff.InvestApi.V1.MarketdataReflection.Descriptor.MessageTypes[29]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public GetCandlesResponse() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public GetCandlesResponse(GetCandlesResponse other) : this() {
    candles_ = other.candles_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public GetCandlesResponse Clone() {
    return new GetCandlesResponse(this);
  }

  /// <summary>Field number for the "candles" field.</summary>
  public const int CandlesFieldNumber = 1;
  private static readonly pb::FieldCodec<global::Tinkoff.InvestApi.V1.HistoricCandle> _repeated_candles_codec
      = pb::FieldCodec.ForMessage(10, global::Tinkoff.InvestApi.V1.HistoricCandle.Parser);
  private readonly pbc::RepeatedField<global::Tinkoff.InvestApi.V1.HistoricCandle> candles_ = new pbc::RepeatedField<global::Tinkoff.InvestApi.V1.HistoricCandle>();
  /// <summary>
  ///Массив свечей за запрошенный период.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public pbc::RepeatedField<global::Tinkoff.InvestApi.V1.HistoricCandle> Candles {
    get { return candles_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as GetCandlesResponse);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(GetCandlesResponse other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if(!candles_.Equals(other.candles_)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    hash ^= candles_.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    candles_.WriteTo(ref output, _repeated_candles_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    size += candles_.CalculateSize(_repeated_candles_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(GetCandlesResponse other) {
    if (other == null) {
      return;
    }
    candles_.Add(other.candles_);
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          candles_.AddEntriesFrom(ref input, _repeated_candles_codec);
          break;
        }
      }
    }
  }

}

#endregion

}

#endregion Designer generated code

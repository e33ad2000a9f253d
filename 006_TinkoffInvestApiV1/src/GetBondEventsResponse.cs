/*
 * Holds an in-memory form of a bond-events reply and converts it to and from the protobuf binary
 * wire format. GetBondEventsResponse wraps one repeated list of BondEvent entries. Each BondEvent
 * is a flat record of strings, ints, an enum and nested Timestamp, Quotation and MoneyValue
 * messages. Reading goes from MergeFrom(CodedInputStream) or Parser through ReadRawMessage into
 * InternalMergeFrom, which dispatches on each wire tag. Writing goes from WriteTo through
 * WriteRawMessage into InternalWriteTo, and CalculateSize must predict exactly the bytes
 * InternalWriteTo emits. Tags the code does not recognise are kept in _unknownFields, so they
 * survive a read, copy, merge and write round trip.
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
/// Outer reply message whose only known field is the repeated Events list. Any other field found on
/// the wire is not dropped; it is held in _unknownFields and written back after the events.
/// </summary>
public sealed class GetBondEventsResponse : pb::IMessage<GetBondEventsResponse>
    , pb::IBufferMessage
{
  /// <summary>
  /// Shared parser whose factory creates a fresh empty instance for each parse, so parsed results
  /// never share state with each other.
  /// </summary>
  private static readonly pb::MessageParser<GetBondEventsResponse> _parser = new pb::MessageParser<GetBondEventsResponse>(() => new GetBondEventsResponse());
  /// <summary>
  /// Stays null until a parse or merge meets a tag that no case handles. Every reader of this field
  /// checks for null first.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<GetBondEventsResponse> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Looks the descriptor up by position in the message list of InstrumentsReflection, so the
    // index has to match the order of that list.
    get { return global::Tinkoff.InvestApi.V1.InstrumentsReflection.Descriptor.MessageTypes[12]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  /// <summary>
  /// Codec for list elements, built with the full wire tag 10. That value is (field number 1
  /// &lt;&lt; 3) | wire type 2 (length-delimited), so each event is written as its own
  /// length-prefixed sub-message.
  /// </summary>
  private static readonly pb::FieldCodec<global::Tinkoff.InvestApi.V1.GetBondEventsResponse.Types.BondEvent> _repeated_events_codec
      = pb::FieldCodec.ForMessage(10, global::Tinkoff.InvestApi.V1.GetBondEventsResponse.Types.BondEvent.Parser);
  /// <summary>
  /// Marked readonly so the public getter always returns the same list object. The copy constructor
  /// is still allowed to replace it, because a readonly field may be assigned inside a constructor.
  /// </summary>
  private readonly pbc::RepeatedField<global::Tinkoff.InvestApi.V1.GetBondEventsResponse.Types.BondEvent> events_ = new pbc::RepeatedField<global::Tinkoff.InvestApi.V1.GetBondEventsResponse.Types.BondEvent>();

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public GetBondEventsResponse() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public GetBondEventsResponse(GetBondEventsResponse other) : this() {
    // Clones the list and the unknown-field set rather than sharing them, so a later change to the
    // copy does not show up in the source.
    events_ = other.events_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public GetBondEventsResponse Clone() {
    // Delegates to the copy constructor, so the copy is the same deep copy made there.
    return new GetBondEventsResponse(this);
  }

  /// <summary>Field number for the "events" field.</summary>
  public const int EventsFieldNumber = 1;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public pbc::RepeatedField<global::Tinkoff.InvestApi.V1.GetBondEventsResponse.Types.BondEvent> Events {
    // Exposes no setter, so callers fill or clear the live list in place with Add, Clear and
    // similar calls; the list can never be swapped out or set to null.
    get { return events_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    // A non-GetBondEventsResponse argument becomes null through the as cast, so the typed overload
    // then returns false.
    return Equals(other as GetBondEventsResponse);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(GetBondEventsResponse other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // RepeatedField equality compares element by element in order, so two replies holding the same
    // events in a different order are not equal.
    if(!events_.Equals(other.events_)) return false;
    // Static object.Equals treats two null unknown-field sets as equal. It treats a null set and
    // an empty non-null set as unequal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    // Starts from 1 and XORs in each part, skipping a null unknown-field set, so equal messages
    // always produce the same hash.
    int hash = 1;
    hash ^= events_.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    // Returns the diagnostic JSON rendering of the message rather than the binary form.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    // Hands off to the buffer-based path, which calls InternalWriteTo below.
    output.WriteRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // The codec writes tag 10 and a length prefix before each event. An empty list writes nothing,
    // and unknown fields always come after the known ones.
    events_.WriteTo(ref output, _repeated_events_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    // Must agree with InternalWriteTo byte for byte, because callers use this size for length
    // prefixes. For example, one event whose own size is 5 adds 1 tag byte, 1 length byte and 5
    // body bytes, for 7.
    size += events_.CalculateSize(_repeated_events_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(GetBondEventsResponse other) {
    // A null source is a no-op rather than an error.
    if (other == null) {
      return;
    }
    // Appends the other message's events after the existing ones. Nothing is deduplicated, so
    // merging the same reply twice doubles the list.
    events_.Add(other.events_);
    // Combines both unknown-field sets; the result may stay null if neither side has any.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    // Enters the ref-struct parse path, which ends in InternalMergeFrom below. Fields already
    // present are merged into, not reset.
    input.ReadRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 once the input or the current length limit is used up, which ends the
    // loop.
    while ((tag = input.ReadTag()) != 0)
    {
      switch(tag) {
        default:
          // Any tag not handled below, including field 1 sent with the wrong wire type, is copied
          // into the unknown-field set so it can be written back unchanged.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        // Each occurrence of tag 10 appends the events it carries, so the list grows across
        // repeated tags and across repeated MergeFrom calls.
        case 10: {
          events_.AddEntriesFrom(ref input, _repeated_events_codec);
          break;
        }
      }
    }
  }

  #region Nested types
  /// <summary>Container for nested types declared in the GetBondEventsResponse message type.</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static class Types {
    /// <summary>
    /// One event record. Scalar fields do not track presence: an empty string, a 0 or Unspecified
    /// means not set and is never written. A null message field means absent, which is distinct
    /// from a set but empty message.
    /// </summary>
    public sealed class BondEvent : pb::IMessage<BondEvent>
        , pb::IBufferMessage
    {
      private static readonly pb::MessageParser<BondEvent> _parser = new pb::MessageParser<BondEvent>(() => new BondEvent());
      private pb::UnknownFieldSet _unknownFields;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public static pb::MessageParser<BondEvent> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public static pbr::MessageDescriptor Descriptor {
        // Takes the first nested type of the outer descriptor, so it depends on BondEvent being
        // declared first inside it.
        get { return global::Tinkoff.InvestApi.V1.GetBondEventsResponse.Descriptor.NestedTypes[0]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public BondEvent() {
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public BondEvent(BondEvent other) : this() {
        // Strings, ints and the enum are copied by value. Strings are immutable, so sharing them
        // between copies is harmless.
        instrumentId_ = other.instrumentId_;
        eventNumber_ = other.eventNumber_;
        // Nested messages are cloned only when present, so null stays null and a present value is
        // not shared between the two objects.
        eventDate_ = other.eventDate_ != null ? other.eventDate_.Clone() : null;
        eventType_ = other.eventType_;
        eventTotalVol_ = other.eventTotalVol_ != null ? other.eventTotalVol_.Clone() : null;
        fixDate_ = other.fixDate_ != null ? other.fixDate_.Clone() : null;
        rateDate_ = other.rateDate_ != null ? other.rateDate_.Clone() : null;
        defaultDate_ = other.defaultDate_ != null ? other.defaultDate_.Clone() : null;
        realPayDate_ = other.realPayDate_ != null ? other.realPayDate_.Clone() : null;
        payDate_ = other.payDate_ != null ? other.payDate_.Clone() : null;
        payOneBond_ = other.payOneBond_ != null ? other.payOneBond_.Clone() : null;
        moneyFlowVal_ = other.moneyFlowVal_ != null ? other.moneyFlowVal_.Clone() : null;
        execution_ = other.execution_;
        operationType_ = other.operationType_;
        value_ = other.value_ != null ? other.value_.Clone() : null;
        note_ = other.note_;
        convertToFinToolId_ = other.convertToFinToolId_;
        couponStartDate_ = other.couponStartDate_ != null ? other.couponStartDate_.Clone() : null;
        couponEndDate_ = other.couponEndDate_ != null ? other.couponEndDate_.Clone() : null;
        couponPeriod_ = other.couponPeriod_;
        couponInterestRate_ = other.couponInterestRate_ != null ? other.couponInterestRate_.Clone() : null;
        // Clones the unknown fields as well, so a copy writes the same extra bytes as its source.
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public BondEvent Clone() {
        return new BondEvent(this);
      }

      /// <summary>Field number for the "instrument_id" field.</summary>
      public const int InstrumentIdFieldNumber = 2;
      /// <summary>
      /// Starts as the empty string, never null, so the .Length checks in the hashing, writing and
      /// merging code can run without a null test.
      /// </summary>
      private string instrumentId_ = "";
      /// <summary>
      ///Уникальный идентификатор инструмента
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public string InstrumentId {
        get { return instrumentId_; }
        set {
          // CheckNotNull throws ArgumentNullException for null, which keeps the never-null rule
          // for this field. Assigning "" is how a caller clears it.
          instrumentId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
      }

      /// <summary>Field number for the "event_number" field.</summary>
      public const int EventNumberFieldNumber = 3;
      /// <summary>
      /// Zero counts as unset, so an event number of 0 is neither written nor carried over by
      /// MergeFrom.
      /// </summary>
      private int eventNumber_;
      /// <summary>
      ///Порядковый номер события
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int EventNumber {
        get { return eventNumber_; }
        set {
          eventNumber_ = value;
        }
      }

      /// <summary>Field number for the "event_date" field.</summary>
      public const int EventDateFieldNumber = 4;
      /// <summary>
      /// Null means the date was not sent. The setter takes null, so assigning null removes the
      /// field from the output.
      /// </summary>
      private global::Google.Protobuf.WellKnownTypes.Timestamp eventDate_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Google.Protobuf.WellKnownTypes.Timestamp EventDate {
        get { return eventDate_; }
        set {
          eventDate_ = value;
        }
      }

      /// <summary>Field number for the "event_type" field.</summary>
      public const int EventTypeFieldNumber = 5;
      /// <summary>
      /// Starts at Unspecified. That value is treated as unset and is not written, so a reply whose
      /// type is Unspecified decodes with the same value.
      /// </summary>
      private global::Tinkoff.InvestApi.V1.GetBondEventsRequest.Types.EventType eventType_ = global::Tinkoff.InvestApi.V1.GetBondEventsRequest.Types.EventType.Unspecified;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Tinkoff.InvestApi.V1.GetBondEventsRequest.Types.EventType EventType {
        get { return eventType_; }
        set {
          eventType_ = value;
        }
      }

      /// <summary>Field number for the "event_total_vol" field.</summary>
      public const int EventTotalVolFieldNumber = 6;
      /// <summary>
      /// Plain reference field. The setter stores the caller's instance without copying it, so
      /// later changes to that Quotation are seen here.
      /// </summary>
      private global::Tinkoff.InvestApi.V1.Quotation eventTotalVol_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Tinkoff.InvestApi.V1.Quotation EventTotalVol {
        get { return eventTotalVol_; }
        set {
          eventTotalVol_ = value;
        }
      }

      /// <summary>Field number for the "fix_date" field.</summary>
      public const int FixDateFieldNumber = 7;
      private global::Google.Protobuf.WellKnownTypes.Timestamp fixDate_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Google.Protobuf.WellKnownTypes.Timestamp FixDate {
        get { return fixDate_; }
        set {
          fixDate_ = value;
        }
      }

      /// <summary>Field number for the "rate_date" field.</summary>
      public const int RateDateFieldNumber = 8;
      private global::Google.Protobuf.WellKnownTypes.Timestamp rateDate_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Google.Protobuf.WellKnownTypes.Timestamp RateDate {
        get { return rateDate_; }
        set {
          rateDate_ = value;
        }
      }

      /// <summary>Field number for the "default_date" field.</summary>
      public const int DefaultDateFieldNumber = 9;
      private global::Google.Protobuf.WellKnownTypes.Timestamp defaultDate_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Google.Protobuf.WellKnownTypes.Timestamp DefaultDate {
        get { return defaultDate_; }
        set {
          defaultDate_ = value;
        }
      }

      /// <summary>Field number for the "real_pay_date" field.</summary>
      public const int RealPayDateFieldNumber = 10;
      private global::Google.Protobuf.WellKnownTypes.Timestamp realPayDate_;
      /// <summary>
      ///Фактическая дата выплаты
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Google.Protobuf.WellKnownTypes.Timestamp RealPayDate {
        get { return realPayDate_; }
        set {
          realPayDate_ = value;
        }
      }

      /// <summary>Field number for the "pay_date" field.</summary>
      public const int PayDateFieldNumber = 11;
      private global::Google.Protobuf.WellKnownTypes.Timestamp payDate_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Google.Protobuf.WellKnownTypes.Timestamp PayDate {
        get { return payDate_; }
        set {
          payDate_ = value;
        }
      }

      /// <summary>Field number for the "pay_one_bond" field.</summary>
      public const int PayOneBondFieldNumber = 12;
      /// <summary>
      /// Like the other message fields, this stores the given MoneyValue reference directly, and
      /// null means absent.
      /// </summary>
      private global::Tinkoff.InvestApi.V1.MoneyValue payOneBond_;
      /// <summary>
      ///Средства к выплате на 1 облигацию
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Tinkoff.InvestApi.V1.MoneyValue PayOneBond {
        get { return payOneBond_; }
        set {
          payOneBond_ = value;
        }
      }

      /// <summary>Field number for the "money_flow_val" field.</summary>
      public const int MoneyFlowValFieldNumber = 13;
      private global::Tinkoff.InvestApi.V1.MoneyValue moneyFlowVal_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Tinkoff.InvestApi.V1.MoneyValue MoneyFlowVal {
        get { return moneyFlowVal_; }
        set {
          moneyFlowVal_ = value;
        }
      }

      /// <summary>Field number for the "execution" field.</summary>
      public const int ExecutionFieldNumber = 14;
      /// <summary>
      /// Same never-null rule as InstrumentId: null throws, and "" means not set.
      /// </summary>
      private string execution_ = "";
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public string Execution {
        get { return execution_; }
        set {
          execution_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
      }

      /// <summary>Field number for the "operation_type" field.</summary>
      public const int OperationTypeFieldNumber = 15;
      private string operationType_ = "";
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public string OperationType {
        get { return operationType_; }
        set {
          operationType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
      }

      /// <summary>Field number for the "value" field.</summary>
      public const int ValueFieldNumber = 16;
      /// <summary>
      /// Its field number is 16, which is past 15, so its tag needs two varint bytes on the wire
      /// (see the writer and size code).
      /// </summary>
      private global::Tinkoff.InvestApi.V1.Quotation value_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Tinkoff.InvestApi.V1.Quotation Value {
        get { return value_; }
        set {
          value_ = value;
        }
      }

      /// <summary>Field number for the "note" field.</summary>
      public const int NoteFieldNumber = 17;
      private string note_ = "";
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public string Note {
        get { return note_; }
        set {
          note_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
      }

      /// <summary>Field number for the "convert_to_fin_tool_id" field.</summary>
      public const int ConvertToFinToolIdFieldNumber = 18;
      private string convertToFinToolId_ = "";
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public string ConvertToFinToolId {
        get { return convertToFinToolId_; }
        set {
          convertToFinToolId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
      }

      /// <summary>Field number for the "coupon_start_date" field.</summary>
      public const int CouponStartDateFieldNumber = 19;
      private global::Google.Protobuf.WellKnownTypes.Timestamp couponStartDate_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Google.Protobuf.WellKnownTypes.Timestamp CouponStartDate {
        get { return couponStartDate_; }
        set {
          couponStartDate_ = value;
        }
      }

      /// <summary>Field number for the "coupon_end_date" field.</summary>
      public const int CouponEndDateFieldNumber = 20;
      private global::Google.Protobuf.WellKnownTypes.Timestamp couponEndDate_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Google.Protobuf.WellKnownTypes.Timestamp CouponEndDate {
        get { return couponEndDate_; }
        set {
          couponEndDate_ = value;
        }
      }

      /// <summary>Field number for the "coupon_period" field.</summary>
      public const int CouponPeriodFieldNumber = 21;
      /// <summary>
      /// Written as a plain varint; 0 counts as unset and is skipped.
      /// </summary>
      private int couponPeriod_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int CouponPeriod {
        get { return couponPeriod_; }
        set {
          couponPeriod_ = value;
        }
      }

      /// <summary>Field number for the "coupon_interest_rate" field.</summary>
      public const int CouponInterestRateFieldNumber = 22;
      /// <summary>
      /// Field 22. With a field number past 15, its tag also takes two bytes.
      /// </summary>
      private global::Tinkoff.InvestApi.V1.Quotation couponInterestRate_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Tinkoff.InvestApi.V1.Quotation CouponInterestRate {
        get { return couponInterestRate_; }
        set {
          couponInterestRate_ = value;
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override bool Equals(object other) {
        return Equals(other as BondEvent);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public bool Equals(BondEvent other) {
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        // Strings are compared by value with !=, which is ordinal in C#, so only exactly equal
        // text matches.
        if (InstrumentId != other.InstrumentId) return false;
        if (EventNumber != other.EventNumber) return false;
        // object.Equals is true when both sides are null, false when only one is, and otherwise
        // calls the message's own Equals. An unset date and a set but zeroed Timestamp therefore
        // differ.
        if (!object.Equals(EventDate, other.EventDate)) return false;
        if (EventType != other.EventType) return false;
        if (!object.Equals(EventTotalVol, other.EventTotalVol)) return false;
        if (!object.Equals(FixDate, other.FixDate)) return false;
        if (!object.Equals(RateDate, other.RateDate)) return false;
        if (!object.Equals(DefaultDate, other.DefaultDate)) return false;
        if (!object.Equals(RealPayDate, other.RealPayDate)) return false;
        if (!object.Equals(PayDate, other.PayDate)) return false;
        if (!object.Equals(PayOneBond, other.PayOneBond)) return false;
        if (!object.Equals(MoneyFlowVal, other.MoneyFlowVal)) return false;
        if (Execution != other.Execution) return false;
        if (OperationType != other.OperationType) return false;
        if (!object.Equals(Value, other.Value)) return false;
        if (Note != other.Note) return false;
        if (ConvertToFinToolId != other.ConvertToFinToolId) return false;
        if (!object.Equals(CouponStartDate, other.CouponStartDate)) return false;
        if (!object.Equals(CouponEndDate, other.CouponEndDate)) return false;
        if (CouponPeriod != other.CouponPeriod) return false;
        if (!object.Equals(CouponInterestRate, other.CouponInterestRate)) return false;
        // Unknown fields count toward equality, so two events with the same known fields but
        // different extra bytes are unequal.
        return Equals(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override int GetHashCode() {
        // XORs in only the fields that differ from their defaults, so all-default events share one
        // hash. Equal events still hash alike, because Equals treats defaults the same way.
        int hash = 1;
        // The string hash depends on the runtime and may differ between processes, so this value
        // should not be stored or sent anywhere.
        if (InstrumentId.Length != 0) hash ^= InstrumentId.GetHashCode();
        if (EventNumber != 0) hash ^= EventNumber.GetHashCode();
        // Tests the backing field rather than the property, though both read the same reference.
        if (eventDate_ != null) hash ^= EventDate.GetHashCode();
        if (EventType != global::Tinkoff.InvestApi.V1.GetBondEventsRequest.Types.EventType.Unspecified) hash ^= EventType.GetHashCode();
        if (eventTotalVol_ != null) hash ^= EventTotalVol.GetHashCode();
        if (fixDate_ != null) hash ^= FixDate.GetHashCode();
        if (rateDate_ != null) hash ^= RateDate.GetHashCode();
        if (defaultDate_ != null) hash ^= DefaultDate.GetHashCode();
        if (realPayDate_ != null) hash ^= RealPayDate.GetHashCode();
        if (payDate_ != null) hash ^= PayDate.GetHashCode();
        if (payOneBond_ != null) hash ^= PayOneBond.GetHashCode();
        if (moneyFlowVal_ != null) hash ^= MoneyFlowVal.GetHashCode();
        if (Execution.Length != 0) hash ^= Execution.GetHashCode();
        if (OperationType.Length != 0) hash ^= OperationType.GetHashCode();
        if (value_ != null) hash ^= Value.GetHashCode();
        if (Note.Length != 0) hash ^= Note.GetHashCode();
        if (ConvertToFinToolId.Length != 0) hash ^= ConvertToFinToolId.GetHashCode();
        if (couponStartDate_ != null) hash ^= CouponStartDate.GetHashCode();
        if (couponEndDate_ != null) hash ^= CouponEndDate.GetHashCode();
        if (CouponPeriod != 0) hash ^= CouponPeriod.GetHashCode();
        if (couponInterestRate_ != null) hash ^= CouponInterestRate.GetHashCode();
        if (_unknownFields != null) {
          hash ^= _unknownFields.GetHashCode();
        }
        return hash;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override string ToString() {
        return pb::JsonFormatter.ToDiagnosticString(this);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void WriteTo(pb::CodedOutputStream output) {
        output.WriteRawMessage(this);
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
        // Every field is guarded by the same default test used in CalculateSize; if the two ever
        // disagree, length prefixes computed from the size will be wrong.
        if (InstrumentId.Length != 0) {
          // 18 is (field 2 << 3) | 2; WriteString then adds the length prefix and the UTF-8 bytes.
          output.WriteRawTag(18);
          output.WriteString(InstrumentId);
        }
        if (EventNumber != 0) {
          // 24 is (3 << 3) | 0, the varint wire type. A negative event number is sign-extended to
          // 10 bytes.
          output.WriteRawTag(24);
          output.WriteInt32(EventNumber);
        }
        if (eventDate_ != null) {
          // 34 is (4 << 3) | 2. WriteMessage writes the sub-message's size followed by its body.
          output.WriteRawTag(34);
          output.WriteMessage(EventDate);
        }
        if (EventType != global::Tinkoff.InvestApi.V1.GetBondEventsRequest.Types.EventType.Unspecified) {
          // 40 is (5 << 3) | 0. The enum is written as its integer value, so a numeric value
          // outside the named members is still written unchanged.
          output.WriteRawTag(40);
          output.WriteEnum((int) EventType);
        }
        if (eventTotalVol_ != null) {
          output.WriteRawTag(50);
          output.WriteMessage(EventTotalVol);
        }
        if (fixDate_ != null) {
          output.WriteRawTag(58);
          output.WriteMessage(FixDate);
        }
        if (rateDate_ != null) {
          output.WriteRawTag(66);
          output.WriteMessage(RateDate);
        }
        if (defaultDate_ != null) {
          output.WriteRawTag(74);
          output.WriteMessage(DefaultDate);
        }
        if (realPayDate_ != null) {
          output.WriteRawTag(82);
          output.WriteMessage(RealPayDate);
        }
        if (payDate_ != null) {
          output.WriteRawTag(90);
          output.WriteMessage(PayDate);
        }
        if (payOneBond_ != null) {
          output.WriteRawTag(98);
          output.WriteMessage(PayOneBond);
        }
        if (moneyFlowVal_ != null) {
          output.WriteRawTag(106);
          output.WriteMessage(MoneyFlowVal);
        }
        if (Execution.Length != 0) {
          output.WriteRawTag(114);
          output.WriteString(Execution);
        }
        if (OperationType.Length != 0) {
          output.WriteRawTag(122);
          output.WriteString(OperationType);
        }
        if (value_ != null) {
          // Tag 130 = (16 << 3) | 2 does not fit in 7 bits, so it is written as a varint: low bits
          // 2 with the continuation bit set give 130, then 130 >> 7 gives 1.
          output.WriteRawTag(130, 1);
          output.WriteMessage(Value);
        }
        if (Note.Length != 0) {
          output.WriteRawTag(138, 1);
          output.WriteString(Note);
        }
        if (ConvertToFinToolId.Length != 0) {
          output.WriteRawTag(146, 1);
          output.WriteString(ConvertToFinToolId);
        }
        if (couponStartDate_ != null) {
          output.WriteRawTag(154, 1);
          output.WriteMessage(CouponStartDate);
        }
        if (couponEndDate_ != null) {
          output.WriteRawTag(162, 1);
          output.WriteMessage(CouponEndDate);
        }
        if (CouponPeriod != 0) {
          // 168 = (21 << 3) | 0, split the same way into bytes 168 and 1.
          output.WriteRawTag(168, 1);
          output.WriteInt32(CouponPeriod);
        }
        if (couponInterestRate_ != null) {
          // 178 = (22 << 3) | 2, written as bytes 178 and 1.
          output.WriteRawTag(178, 1);
          output.WriteMessage(CouponInterestRate);
        }
        // Unknown fields are written last, after every known field, whatever their original
        // position in the input.
        if (_unknownFields != null) {
          _unknownFields.WriteTo(ref output);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int CalculateSize() {
        // Adds, for each field that InternalWriteTo would write, its tag size plus the size of its
        // encoded value.
        int size = 0;
        if (InstrumentId.Length != 0) {
          // The 1 is the one-byte tag. ComputeStringSize already counts the length prefix, so "AB"
          // gives 1 + (1 + 2) = 4.
          size += 1 + pb::CodedOutputStream.ComputeStringSize(InstrumentId);
        }
        if (EventNumber != 0) {
          // A positive number such as 5 costs 1 + 1 = 2 bytes; a negative one costs 1 + 10 = 11.
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(EventNumber);
        }
        if (eventDate_ != null) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(EventDate);
        }
        if (EventType != global::Tinkoff.InvestApi.V1.GetBondEventsRequest.Types.EventType.Unspecified) {
          size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) EventType);
        }
        if (eventTotalVol_ != null) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(EventTotalVol);
        }
        if (fixDate_ != null) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(FixDate);
        }
        if (rateDate_ != null) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(RateDate);
        }
        if (defaultDate_ != null) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(DefaultDate);
        }
        if (realPayDate_ != null) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(RealPayDate);
        }
        if (payDate_ != null) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(PayDate);
        }
        if (payOneBond_ != null) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(PayOneBond);
        }
        if (moneyFlowVal_ != null) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(MoneyFlowVal);
        }
        if (Execution.Length != 0) {
          size += 1 + pb::CodedOutputStream.ComputeStringSize(Execution);
        }
        if (OperationType.Length != 0) {
          size += 1 + pb::CodedOutputStream.ComputeStringSize(OperationType);
        }
        if (value_ != null) {
          // From field 16 on, the tag takes two bytes, matching the two-byte WriteRawTag calls in
          // InternalWriteTo.
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(Value);
        }
        if (Note.Length != 0) {
          size += 2 + pb::CodedOutputStream.ComputeStringSize(Note);
        }
        if (ConvertToFinToolId.Length != 0) {
          size += 2 + pb::CodedOutputStream.ComputeStringSize(ConvertToFinToolId);
        }
        if (couponStartDate_ != null) {
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(CouponStartDate);
        }
        if (couponEndDate_ != null) {
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(CouponEndDate);
        }
        if (CouponPeriod != 0) {
          size += 2 + pb::CodedOutputStream.ComputeInt32Size(CouponPeriod);
        }
        if (couponInterestRate_ != null) {
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(CouponInterestRate);
        }
        if (_unknownFields != null) {
          // Adds the exact byte size of the preserved unknown fields, since InternalWriteTo writes
          // them as well.
          size += _unknownFields.CalculateSize();
        }
        return size;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void MergeFrom(BondEvent other) {
        // A null source is ignored.
        if (other == null) {
          return;
        }
        // Scalars are copied only when the source holds a non-default value. Merging in an empty
        // string or 0 therefore cannot clear a value already set here.
        if (other.InstrumentId.Length != 0) {
          InstrumentId = other.InstrumentId;
        }
        if (other.EventNumber != 0) {
          EventNumber = other.EventNumber;
        }
        // If this side has no date yet, an empty Timestamp is created first and the source's date
        // is merged into it. This side never holds the source's instance, so later edits to the
        // source do not leak in.
        if (other.eventDate_ != null) {
          if (eventDate_ == null) {
            EventDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          EventDate.MergeFrom(other.EventDate);
        }
        // Unspecified in the source leaves the current type untouched; any other value replaces
        // it.
        if (other.EventType != global::Tinkoff.InvestApi.V1.GetBondEventsRequest.Types.EventType.Unspecified) {
          EventType = other.EventType;
        }
        // When both sides hold a Quotation, the values are merged field by field through
        // Quotation.MergeFrom, not replaced wholesale.
        if (other.eventTotalVol_ != null) {
          if (eventTotalVol_ == null) {
            EventTotalVol = new global::Tinkoff.InvestApi.V1.Quotation();
          }
          EventTotalVol.MergeFrom(other.EventTotalVol);
        }
        if (other.fixDate_ != null) {
          if (fixDate_ == null) {
            FixDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          FixDate.MergeFrom(other.FixDate);
        }
        if (other.rateDate_ != null) {
          if (rateDate_ == null) {
            RateDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          RateDate.MergeFrom(other.RateDate);
        }
        if (other.defaultDate_ != null) {
          if (defaultDate_ == null) {
            DefaultDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          DefaultDate.MergeFrom(other.DefaultDate);
        }
        if (other.realPayDate_ != null) {
          if (realPayDate_ == null) {
            RealPayDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          RealPayDate.MergeFrom(other.RealPayDate);
        }
        if (other.payDate_ != null) {
          if (payDate_ == null) {
            PayDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          PayDate.MergeFrom(other.PayDate);
        }
        // The same create-then-merge step as the other message fields, applied to MoneyValue.
        if (other.payOneBond_ != null) {
          if (payOneBond_ == null) {
            PayOneBond = new global::Tinkoff.InvestApi.V1.MoneyValue();
          }
          PayOneBond.MergeFrom(other.PayOneBond);
        }
        if (other.moneyFlowVal_ != null) {
          if (moneyFlowVal_ == null) {
            MoneyFlowVal = new global::Tinkoff.InvestApi.V1.MoneyValue();
          }
          MoneyFlowVal.MergeFrom(other.MoneyFlowVal);
        }
        if (other.Execution.Length != 0) {
          Execution = other.Execution;
        }
        if (other.OperationType.Length != 0) {
          OperationType = other.OperationType;
        }
        if (other.value_ != null) {
          if (value_ == null) {
            Value = new global::Tinkoff.InvestApi.V1.Quotation();
          }
          Value.MergeFrom(other.Value);
        }
        if (other.Note.Length != 0) {
          Note = other.Note;
        }
        if (other.ConvertToFinToolId.Length != 0) {
          ConvertToFinToolId = other.ConvertToFinToolId;
        }
        if (other.couponStartDate_ != null) {
          if (couponStartDate_ == null) {
            CouponStartDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          CouponStartDate.MergeFrom(other.CouponStartDate);
        }
        if (other.couponEndDate_ != null) {
          if (couponEndDate_ == null) {
            CouponEndDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          CouponEndDate.MergeFrom(other.CouponEndDate);
        }
        // A coupon period of 0 in the source is ignored, the same as any other default scalar.
        if (other.CouponPeriod != 0) {
          CouponPeriod = other.CouponPeriod;
        }
        if (other.couponInterestRate_ != null) {
          if (couponInterestRate_ == null) {
            CouponInterestRate = new global::Tinkoff.InvestApi.V1.Quotation();
          }
          CouponInterestRate.MergeFrom(other.CouponInterestRate);
        }
        // Unknown fields from both sides are combined rather than replaced.
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void MergeFrom(pb::CodedInputStream input) {
        // Decodes the stream into this instance. Fields already present stay unless the stream
        // overrides them.
        input.ReadRawMessage(this);
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
        uint tag;
        // Reads tags until ReadTag returns 0, which marks the end of this message's bytes.
        while ((tag = input.ReadTag()) != 0)
        {
          switch(tag) {
            default:
              // Any tag without a case below is kept for re-serialisation, including a known field
              // number sent with an unexpected wire type.
              _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
              break;
            // Each occurrence overwrites the last, so when a field is repeated on the wire the
            // final value wins.
            case 18: {
              InstrumentId = input.ReadString();
              break;
            }
            case 24: {
              EventNumber = input.ReadInt32();
              break;
            }
            case 34: {
              // An existing date is reused, so a second occurrence of tag 34 is merged into the
              // first rather than replacing it.
              if (eventDate_ == null) {
                EventDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
              }
              input.ReadMessage(EventDate);
              break;
            }
            case 40: {
              // The integer read is cast straight to the enum. A value with no named member is
              // kept as that number and not rejected.
              EventType = (global::Tinkoff.InvestApi.V1.GetBondEventsRequest.Types.EventType) input.ReadEnum();
              break;
            }
            case 50: {
              if (eventTotalVol_ == null) {
                EventTotalVol = new global::Tinkoff.InvestApi.V1.Quotation();
              }
              input.ReadMessage(EventTotalVol);
              break;
            }
            case 58: {
              if (fixDate_ == null) {
                FixDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
              }
              input.ReadMessage(FixDate);
              break;
            }
            case 66: {
              if (rateDate_ == null) {
                RateDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
              }
              input.ReadMessage(RateDate);
              break;
            }
            case 74: {
              if (defaultDate_ == null) {
                DefaultDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
              }
              input.ReadMessage(DefaultDate);
              break;
            }
            case 82: {
              if (realPayDate_ == null) {
                RealPayDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
              }
              input.ReadMessage(RealPayDate);
              break;
            }
            case 90: {
              if (payDate_ == null) {
                PayDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
              }
              input.ReadMessage(PayDate);
              break;
            }
            case 98: {
              if (payOneBond_ == null) {
                PayOneBond = new global::Tinkoff.InvestApi.V1.MoneyValue();
              }
              input.ReadMessage(PayOneBond);
              break;
            }
            case 106: {
              if (moneyFlowVal_ == null) {
                MoneyFlowVal = new global::Tinkoff.InvestApi.V1.MoneyValue();
              }
              input.ReadMessage(MoneyFlowVal);
              break;
            }
            case 114: {
              Execution = input.ReadString();
              break;
            }
            case 122: {
              OperationType = input.ReadString();
              break;
            }
            // ReadTag returns the whole decoded varint, so this case matches the value 130 even
            // though it arrived as two bytes, 130 and 1.
            case 130: {
              if (value_ == null) {
                Value = new global::Tinkoff.InvestApi.V1.Quotation();
              }
              input.ReadMessage(Value);
              break;
            }
            case 138: {
              Note = input.ReadString();
              break;
            }
            case 146: {
              ConvertToFinToolId = input.ReadString();
              break;
            }
            case 154: {
              if (couponStartDate_ == null) {
                CouponStartDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
              }
              input.ReadMessage(CouponStartDate);
              break;
            }
            case 162: {
              if (couponEndDate_ == null) {
                CouponEndDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
              }
              input.ReadMessage(CouponEndDate);
              break;
            }
            // Matches the decoded tag 168, which is field 21 as a varint.
            case 168: {
              CouponPeriod = input.ReadInt32();
              break;
            }
            // Matches tag 178, which is field 22 as a length-delimited message. Like the other
            // message cases, it merges into an existing value if one is already present.
            case 178: {
              if (couponInterestRate_ == null) {
                CouponInterestRate = new global::Tinkoff.InvestApi.V1.Quotation();
              }
              input.ReadMessage(CouponInterestRate);
              break;
            }
          }
        }
      }

    }

  }
  #endregion

}

#endregion

}

#endregion Designer generated code

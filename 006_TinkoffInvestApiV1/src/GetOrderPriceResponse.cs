/*
 * Holds the result of an order-cost calculation as a protobuf message. It carries six optional
 * MoneyValue amounts (total and initial order amount, executed commission, ExecutedCommissionRub,
 * service and deal commission), a requested lot count, and at most one instrument-specific extra:
 * bond data (AciValue, NominalConversionRate) or future data (InitialMargin). The outer class and
 * its two nested message types follow the same cycle. InternalMergeFrom reads wire tags into
 * fields, InternalWriteTo emits present fields in field-number order, and CalculateSize must
 * predict exactly those bytes; MergeFrom(other), Clone, Equals and GetHashCode all work over the
 * same field set. The oneof is stored as one object slot plus a case enum that always change
 * together. Tags the parser does not match are kept in _unknownFields and written back out.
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
/// Ответ на запрос расчёта стоимости заявки.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public sealed partial class GetOrderPriceResponse : pb::IMessage<GetOrderPriceResponse>
    , pb::IBufferMessage
{
  /// <summary>
  /// Backs the static Parser; its factory gives the library a fresh empty instance for each parse,
  /// so parsing through Parser never merges into an existing object the way
  /// MergeFrom(CodedInputStream) does.
  /// </summary>
  private static readonly pb::MessageParser<GetOrderPriceResponse> _parser = new pb::MessageParser<GetOrderPriceResponse>(() => new GetOrderPriceResponse());
  /// <summary>
  /// Stays null until a tag this class does not match is read or merged in. WriteTo, CalculateSize,
  /// Equals and GetHashCode all null-check it, and it is always written after every known field.
  /// </summary>
  private pb::UnknownFieldSet? _unknownFields;

  /// <summary>
  /// Entry point for parsing bytes into a new instance, served by the single shared _parser.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<GetOrderPriceResponse> Parser { get { return _parser; } }

  /// <summary>
  /// Reflection-based code, such as the JsonFormatter used by ToString, reads field names and types
  /// from this descriptor.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Looks the descriptor up at fixed position 19 in the orders reflection descriptor's message
    // list, so the result depends on that list's order.
    get { return global::Tinkoff.InvestApi.V1.OrdersReflection.Descriptor.MessageTypes[19]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    // Lets code that holds only an IMessage reach the same static descriptor.
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public GetOrderPriceResponse() {
    // OnConstruction is a partial method: an implementing declaration in another part of this
    // partial class can run setup here, and with none C# removes the call.
    OnConstruction();
  }

  partial void OnConstruction();

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public GetOrderPriceResponse(GetOrderPriceResponse other) : this() {
    // The copy constructor chains to this(), so OnConstruction also runs for copies. Each message
    // field calls Clone when present and stays null when absent, so an absent field in the source
    // does not become an empty message in the copy, which would change serialization and equality.
    totalOrderAmount_ = other.totalOrderAmount_ != null ? other.totalOrderAmount_.Clone() : null;
    initialOrderAmount_ = other.initialOrderAmount_ != null ? other.initialOrderAmount_.Clone() : null;
    // LotsRequested is a long value and is assigned directly.
    lotsRequested_ = other.lotsRequested_;
    executedCommission_ = other.executedCommission_ != null ? other.executedCommission_.Clone() : null;
    executedCommissionRub_ = other.executedCommissionRub_ != null ? other.executedCommissionRub_.Clone() : null;
    serviceCommission_ = other.serviceCommission_ != null ? other.serviceCommission_.Clone() : null;
    dealCommission_ = other.dealCommission_ != null ? other.dealCommission_.Clone() : null;
    // The oneof is copied through the public setters so that the slot and the case are set
    // together. When the source case is None, no branch runs and the copy keeps the None from the
    // field initializer.
    switch (other.InstrumentExtraCase) {
      case InstrumentExtraOneofCase.ExtraBond:
        ExtraBond = other.ExtraBond.Clone();
        break;
      case InstrumentExtraOneofCase.ExtraFuture:
        ExtraFuture = other.ExtraFuture.Clone();
        break;
    }

    // Unknown fields are carried over because Equals compares them; without this a clone of a
    // message with unrecognised data would not equal its source.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public GetOrderPriceResponse Clone() {
    // Delegates to the copy constructor, so Clone() and new GetOrderPriceResponse(x) give the same
    // result.
    return new GetOrderPriceResponse(this);
  }

  /// <summary>Field number for the "total_order_amount" field.</summary>
  public const int TotalOrderAmountFieldNumber = 1;
  /// <summary>
  /// Null means the field is absent. Every presence check in the class tests this backing field
  /// rather than the value. So a present but empty MoneyValue is still written: tag 10 plus a zero
  /// length byte, 2 bytes in all.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.MoneyValue? totalOrderAmount_;
  /// <summary>
  ///Предварительная общая стоимость заявки.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.MoneyValue? TotalOrderAmount {
    get { return totalOrderAmount_; }
    // No validation. Assigning null removes the field from output, equality and hash; assigning an
    // instance stores that reference.
    set {
      totalOrderAmount_ = value;
    }
  }

  /// <summary>Field number for the "initial_order_amount" field.</summary>
  public const int InitialOrderAmountFieldNumber = 5;
  /// <summary>
  /// Field number 5 although it is declared second; serialization orders by number, so it is
  /// written after LotsRequested (field 3).
  /// </summary>
  private global::Tinkoff.InvestApi.V1.MoneyValue? initialOrderAmount_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.MoneyValue? InitialOrderAmount {
    get { return initialOrderAmount_; }
    set {
      initialOrderAmount_ = value;
    }
  }

  /// <summary>Field number for the "lots_requested" field.</summary>
  public const int LotsRequestedFieldNumber = 3;
  /// <summary>
  /// A proto3 scalar with no presence flag. Zero is both the default and "not set", so 0 is never
  /// written and cannot be told apart from absent after a round trip. The type also allows negative
  /// values, which are encoded as ten-byte varints.
  /// </summary>
  private long lotsRequested_;
  /// <summary>
  ///Запрошенное количество лотов.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public long LotsRequested {
    get { return lotsRequested_; }
    set {
      lotsRequested_ = value;
    }
  }

  /// <summary>Field number for the "executed_commission" field.</summary>
  public const int ExecutedCommissionFieldNumber = 7;
  /// <summary>
  /// Field 7; follows the same null-means-absent rule as the other MoneyValue fields in copy,
  /// merge, equality, hashing and size.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.MoneyValue? executedCommission_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.MoneyValue? ExecutedCommission {
    get { return executedCommission_; }
    set {
      executedCommission_ = value;
    }
  }

  /// <summary>Field number for the "executed_commission_rub" field.</summary>
  public const int ExecutedCommissionRubFieldNumber = 8;
  /// <summary>
  /// Field 8, handled identically to ExecutedCommission in every method here.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.MoneyValue? executedCommissionRub_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.MoneyValue? ExecutedCommissionRub {
    get { return executedCommissionRub_; }
    set {
      executedCommissionRub_ = value;
    }
  }

  /// <summary>Field number for the "service_commission" field.</summary>
  public const int ServiceCommissionFieldNumber = 9;
  /// <summary>
  /// Field 9, same presence and merge rules as the other MoneyValue fields.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.MoneyValue? serviceCommission_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.MoneyValue? ServiceCommission {
    get { return serviceCommission_; }
    set {
      serviceCommission_ = value;
    }
  }

  /// <summary>Field number for the "deal_commission" field.</summary>
  public const int DealCommissionFieldNumber = 10;
  /// <summary>
  /// Field 10, the last plain field before the oneof members at 12 and 13.
  /// </summary>
  private global::Tinkoff.InvestApi.V1.MoneyValue? dealCommission_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.MoneyValue? DealCommission {
    get { return dealCommission_; }
    set {
      dealCommission_ = value;
    }
  }

  /// <summary>Field number for the "extra_bond" field.</summary>
  public const int ExtraBondFieldNumber = 12;
  /// <summary>
  /// Reads through the shared oneof slot. The getter returns null unless the case is ExtraBond, so
  /// it never casts an ExtraFuture. Setting a non-null value replaces whatever the slot held,
  /// including an ExtraFuture, and sets the case to ExtraBond. Setting null clears the slot and
  /// sets the case to None even if the slot held an ExtraFuture.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.GetOrderPriceResponse.Types.ExtraBond? ExtraBond {
    get { return instrumentExtraCase_ == InstrumentExtraOneofCase.ExtraBond ? (global::Tinkoff.InvestApi.V1.GetOrderPriceResponse.Types.ExtraBond?) instrumentExtra_ : null; }
    set {
      // Slot and case are updated back to back; the getters, writer and size code all trust the
      // case, so both must change together.
      instrumentExtra_ = value;
      instrumentExtraCase_ = value == null ? InstrumentExtraOneofCase.None : InstrumentExtraOneofCase.ExtraBond;
    }
  }

  /// <summary>Field number for the "extra_future" field.</summary>
  public const int ExtraFutureFieldNumber = 13;
  /// <summary>
  /// Mirrors ExtraBond for field 13 on the same slot. Assigning here drops any held ExtraBond, and
  /// assigning null clears the slot whichever member it held.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Tinkoff.InvestApi.V1.GetOrderPriceResponse.Types.ExtraFuture? ExtraFuture {
    get { return instrumentExtraCase_ == InstrumentExtraOneofCase.ExtraFuture ? (global::Tinkoff.InvestApi.V1.GetOrderPriceResponse.Types.ExtraFuture?) instrumentExtra_ : null; }
    set {
      instrumentExtra_ = value;
      instrumentExtraCase_ = value == null ? InstrumentExtraOneofCase.None : InstrumentExtraOneofCase.ExtraFuture;
    }
  }

  /// <summary>
  /// Single untyped slot for the oneof. Its contents mean something only together with
  /// instrumentExtraCase_, which both getters check before casting.
  /// </summary>
  private object? instrumentExtra_;
  /// <summary>Enum of possible cases for the "instrument_extra" oneof.</summary>
  public enum InstrumentExtraOneofCase {
    /// <summary>
    /// Case values equal the members' field numbers, so (int)InstrumentExtraCase is the field
    /// number of the set member, or 0 when none is set. GetHashCode mixes in this number.
    /// </summary>
    None = 0,
    ExtraBond = 12,
    ExtraFuture = 13,
  }
  /// <summary>
  /// Starts at None, so a new instance has no oneof member. Only the two setters and
  /// ClearInstrumentExtra assign it; the copy constructor and both merge paths go through the
  /// setters.
  /// </summary>
  private InstrumentExtraOneofCase instrumentExtraCase_ = InstrumentExtraOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public InstrumentExtraOneofCase InstrumentExtraCase {
    get { return instrumentExtraCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void ClearInstrumentExtra() {
    // Resets both halves of the oneof in one call. Afterwards ExtraBond and ExtraFuture both read
    // null and neither is serialized.
    instrumentExtraCase_ = InstrumentExtraOneofCase.None;
    instrumentExtra_ = null;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object? other) {
    // A null or non-matching argument becomes null through "as" and reaches the null check of the
    // typed overload, which returns false.
    return Equals(other as GetOrderPriceResponse);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(GetOrderPriceResponse? other) {
    // Null gives false and the same reference gives true without comparing fields. Otherwise
    // fields are compared with object.Equals, which treats two nulls as equal and otherwise relies
    // on each field type's own Equals.
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (!object.Equals(TotalOrderAmount, other.TotalOrderAmount)) return false;
    if (!object.Equals(InitialOrderAmount, other.InitialOrderAmount)) return false;
    if (LotsRequested != other.LotsRequested) return false;
    if (!object.Equals(ExecutedCommission, other.ExecutedCommission)) return false;
    if (!object.Equals(ExecutedCommissionRub, other.ExecutedCommissionRub)) return false;
    if (!object.Equals(ServiceCommission, other.ServiceCommission)) return false;
    if (!object.Equals(DealCommission, other.DealCommission)) return false;
    // The oneof members are compared through their getters, so each side reads null for the member
    // it does not hold.
    if (!object.Equals(ExtraBond, other.ExtraBond)) return false;
    if (!object.Equals(ExtraFuture, other.ExtraFuture)) return false;
    if (InstrumentExtraCase != other.InstrumentExtraCase) return false;
    // Unknown fields count toward equality: two messages with identical known fields but different
    // unrecognised data are not equal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    // Starts at 1 and XORs in the hash of each present field. Nulls and a zero LotsRequested are
    // skipped exactly as serialization skips them, so equal instances hash alike. An all-default
    // instance hashes to 1; with only LotsRequested = 5 set, the result is 1 ^ 5L.GetHashCode() =
    // 1 ^ 5 = 4.
    int hash = 1;
    if (totalOrderAmount_ != null) hash ^= TotalOrderAmount.GetHashCode();
    if (initialOrderAmount_ != null) hash ^= InitialOrderAmount.GetHashCode();
    if (LotsRequested != 0L) hash ^= LotsRequested.GetHashCode();
    if (executedCommission_ != null) hash ^= ExecutedCommission.GetHashCode();
    if (executedCommissionRub_ != null) hash ^= ExecutedCommissionRub.GetHashCode();
    if (serviceCommission_ != null) hash ^= ServiceCommission.GetHashCode();
    if (dealCommission_ != null) hash ^= DealCommission.GetHashCode();
    if (instrumentExtraCase_ == InstrumentExtraOneofCase.ExtraBond) hash ^= ExtraBond.GetHashCode();
    if (instrumentExtraCase_ == InstrumentExtraOneofCase.ExtraFuture) hash ^= ExtraFuture.GetHashCode();
    // The case number is mixed in as well: ExtraBond adds 12 and ExtraFuture 13 on top of the
    // member's own hash, and None adds 0.
    hash ^= (int) instrumentExtraCase_;
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    // Gives a JSON rendering built from the descriptor, meant for logs and debugging rather than
    // as a wire format.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    // Passes to the buffer-based write path, which ends in IBufferMessage.InternalWriteTo below.
    // CalculateSize must count exactly what that method writes.
    output.WriteRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Writes present fields in ascending field-number order (1, 3, 5, 7, 8, 9, 10, then 12 or 13),
    // each as a one-byte tag followed by its value. A tag is the field number shifted left three
    // bits plus the wire type: 2 for length-delimited messages, 0 for varints. Field 1 gives 1*8+2
    // = 10, and field 3 gives 3*8+0 = 24.
    if (totalOrderAmount_ != null) {
      output.WriteRawTag(10);
      output.WriteMessage(TotalOrderAmount);
    }
    if (LotsRequested != 0L) {
      output.WriteRawTag(24);
      // Tag 24 uses the varint wire type, so the long is written with no length prefix.
      output.WriteInt64(LotsRequested);
    }
    if (initialOrderAmount_ != null) {
      // Field 5, length-delimited: 5*8+2 = 42.
      output.WriteRawTag(42);
      output.WriteMessage(InitialOrderAmount);
    }
    if (executedCommission_ != null) {
      output.WriteRawTag(58);
      output.WriteMessage(ExecutedCommission);
    }
    if (executedCommissionRub_ != null) {
      // Fields 8, 9 and 10 give tags 66, 74 and 82 by the same rule.
      output.WriteRawTag(66);
      output.WriteMessage(ExecutedCommissionRub);
    }
    if (serviceCommission_ != null) {
      output.WriteRawTag(74);
      output.WriteMessage(ServiceCommission);
    }
    if (dealCommission_ != null) {
      output.WriteRawTag(82);
      output.WriteMessage(DealCommission);
    }
    // Only the member named by the case is written, so at most one of tags 98 (12*8+2) and 106
    // (13*8+2) appears.
    if (instrumentExtraCase_ == InstrumentExtraOneofCase.ExtraBond) {
      output.WriteRawTag(98);
      output.WriteMessage(ExtraBond);
    }
    if (instrumentExtraCase_ == InstrumentExtraOneofCase.ExtraFuture) {
      output.WriteRawTag(106);
      output.WriteMessage(ExtraFuture);
    }
    if (_unknownFields != null) {
      // Unknown fields go last, as the raw tag and value pairs kept from parsing or merging.
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    // Mirrors InternalWriteTo field for field. Each present field costs 1 tag byte, because every
    // tag here is below 128 and fits in one varint byte, plus its value size; ComputeMessageSize
    // includes the length prefix. Example: LotsRequested = 5 alone gives 1 + 1 = 2 bytes, and an
    // empty TotalOrderAmount adds 1 + 1 more. The summing order differs from the writing order,
    // which does not change the total.
    int size = 0;
    if (totalOrderAmount_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(TotalOrderAmount);
    }
    if (initialOrderAmount_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(InitialOrderAmount);
    }
    if (LotsRequested != 0L) {
      // A negative count is sign-extended and takes 10 varint bytes, so tag plus value is 11
      // bytes.
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(LotsRequested);
    }
    if (executedCommission_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExecutedCommission);
    }
    if (executedCommissionRub_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExecutedCommissionRub);
    }
    if (serviceCommission_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ServiceCommission);
    }
    if (dealCommission_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(DealCommission);
    }
    // Gated on the case exactly as in InternalWriteTo, so the unset member never adds bytes.
    if (instrumentExtraCase_ == InstrumentExtraOneofCase.ExtraBond) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExtraBond);
    }
    if (instrumentExtraCase_ == InstrumentExtraOneofCase.ExtraFuture) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExtraFuture);
    }
    if (_unknownFields != null) {
      // Adds the exact byte count that _unknownFields.WriteTo emits at the end of InternalWriteTo.
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(GetOrderPriceResponse other) {
    // A null source is ignored. Present message fields in other are merged into this one, creating
    // an empty target first when this side is absent. A field set here but absent in other is
    // kept, not cleared.
    if (other == null) {
      return;
    }
    if (other.totalOrderAmount_ != null) {
      if (totalOrderAmount_ == null) {
        TotalOrderAmount = new global::Tinkoff.InvestApi.V1.MoneyValue();
      }
      TotalOrderAmount.MergeFrom(other.TotalOrderAmount);
    }
    if (other.initialOrderAmount_ != null) {
      if (initialOrderAmount_ == null) {
        InitialOrderAmount = new global::Tinkoff.InvestApi.V1.MoneyValue();
      }
      InitialOrderAmount.MergeFrom(other.InitialOrderAmount);
    }
    if (other.LotsRequested != 0L) {
      // A zero LotsRequested in other counts as unset and cannot overwrite a nonzero value here;
      // any nonzero value replaces it.
      LotsRequested = other.LotsRequested;
    }
    if (other.executedCommission_ != null) {
      if (executedCommission_ == null) {
        ExecutedCommission = new global::Tinkoff.InvestApi.V1.MoneyValue();
      }
      ExecutedCommission.MergeFrom(other.ExecutedCommission);
    }
    if (other.executedCommissionRub_ != null) {
      if (executedCommissionRub_ == null) {
        ExecutedCommissionRub = new global::Tinkoff.InvestApi.V1.MoneyValue();
      }
      ExecutedCommissionRub.MergeFrom(other.ExecutedCommissionRub);
    }
    if (other.serviceCommission_ != null) {
      if (serviceCommission_ == null) {
        ServiceCommission = new global::Tinkoff.InvestApi.V1.MoneyValue();
      }
      ServiceCommission.MergeFrom(other.ServiceCommission);
    }
    if (other.dealCommission_ != null) {
      if (dealCommission_ == null) {
        DealCommission = new global::Tinkoff.InvestApi.V1.MoneyValue();
      }
      DealCommission.MergeFrom(other.DealCommission);
    }
    // The oneof merge follows other's case. If this holds the other member, the getter for other's
    // member reads null here, so a new empty instance is assigned through the setter, discarding
    // what this held. If both hold the same member, it is merged field by field. A None case in
    // other leaves this side unchanged.
    switch (other.InstrumentExtraCase) {
      case InstrumentExtraOneofCase.ExtraBond:
        if (ExtraBond == null) {
          ExtraBond = new global::Tinkoff.InvestApi.V1.GetOrderPriceResponse.Types.ExtraBond();
        }
        ExtraBond.MergeFrom(other.ExtraBond);
        break;
      case InstrumentExtraOneofCase.ExtraFuture:
        if (ExtraFuture == null) {
          ExtraFuture = new global::Tinkoff.InvestApi.V1.GetOrderPriceResponse.Types.ExtraFuture();
        }
        ExtraFuture.MergeFrom(other.ExtraFuture);
        break;
    }

    // Unknown fields from other are added to this one's set.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    // Buffer-based reading ends in InternalMergeFrom below; reading into an existing instance
    // merges into it rather than resetting it.
    input.ReadRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // Reads tags until ReadTag returns 0 at the end of input, and dispatches on the full tag,
    // meaning field number and wire type together. A known field number arriving with another wire
    // type, such as field 1 as varint tag 8, matches no case and is kept as an unknown field.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Unmatched tags are stored, not dropped, so InternalWriteTo writes them back and Equals
          // compares them.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          // An existing TotalOrderAmount is read into, so repeated occurrences of tag 10 merge
          // their contents rather than the last one replacing the others. The other MoneyValue
          // cases below behave the same way.
          if (totalOrderAmount_ == null) {
            TotalOrderAmount = new global::Tinkoff.InvestApi.V1.MoneyValue();
          }
          input.ReadMessage(TotalOrderAmount);
          break;
        }
        case 24: {
          // For the scalar, a later occurrence of tag 24 overwrites an earlier one.
          LotsRequested = input.ReadInt64();
          break;
        }
        case 42: {
          if (initialOrderAmount_ == null) {
            InitialOrderAmount = new global::Tinkoff.InvestApi.V1.MoneyValue();
          }
          input.ReadMessage(InitialOrderAmount);
          break;
        }
        case 58: {
          if (executedCommission_ == null) {
            ExecutedCommission = new global::Tinkoff.InvestApi.V1.MoneyValue();
          }
          input.ReadMessage(ExecutedCommission);
          break;
        }
        case 66: {
          if (executedCommissionRub_ == null) {
            ExecutedCommissionRub = new global::Tinkoff.InvestApi.V1.MoneyValue();
          }
          input.ReadMessage(ExecutedCommissionRub);
          break;
        }
        case 74: {
          if (serviceCommission_ == null) {
            ServiceCommission = new global::Tinkoff.InvestApi.V1.MoneyValue();
          }
          input.ReadMessage(ServiceCommission);
          break;
        }
        case 82: {
          if (dealCommission_ == null) {
            DealCommission = new global::Tinkoff.InvestApi.V1.MoneyValue();
          }
          input.ReadMessage(DealCommission);
          break;
        }
        case 98: {
          // A fresh builder is used for the oneof. When ExtraBond is already the set member, its
          // contents are merged in first, so repeated tag 98 merges. When ExtraFuture was set, the
          // builder starts empty and the setter's assignment replaces the future.
          global::Tinkoff.InvestApi.V1.GetOrderPriceResponse.Types.ExtraBond? subBuilder = new global::Tinkoff.InvestApi.V1.GetOrderPriceResponse.Types.ExtraBond();
          if (instrumentExtraCase_ == InstrumentExtraOneofCase.ExtraBond) {
            subBuilder.MergeFrom(ExtraBond);
          }
          input.ReadMessage(subBuilder);
          ExtraBond = subBuilder;
          break;
        }
        case 106: {
          // Same pattern for tag 106; a held ExtraBond is discarded when the setter assigns the
          // builder.
          global::Tinkoff.InvestApi.V1.GetOrderPriceResponse.Types.ExtraFuture? subBuilder = new global::Tinkoff.InvestApi.V1.GetOrderPriceResponse.Types.ExtraFuture();
          if (instrumentExtraCase_ == InstrumentExtraOneofCase.ExtraFuture) {
            subBuilder.MergeFrom(ExtraFuture);
          }
          input.ReadMessage(subBuilder);
          ExtraFuture = subBuilder;
          break;
        }
      }
    }
  }

  #region Nested types
  /// <summary>Container for nested types declared in the GetOrderPriceResponse message type.</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static partial class Types {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public sealed partial class ExtraBond : pb::IMessage<ExtraBond>
        , pb::IBufferMessage
    {
      /// <summary>
      /// Same message pattern as the outer class, reduced to two fields: AciValue, a MoneyValue at
      /// field 2, and NominalConversionRate, a Quotation at field 3.
      /// </summary>
      private static readonly pb::MessageParser<ExtraBond> _parser = new pb::MessageParser<ExtraBond>(() => new ExtraBond());
      private pb::UnknownFieldSet? _unknownFields;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public static pb::MessageParser<ExtraBond> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public static pbr::MessageDescriptor Descriptor {
        // Found at position 0 among the outer descriptor's nested types, so it depends on that
        // ordering; ExtraFuture uses position 1.
        get { return global::Tinkoff.InvestApi.V1.GetOrderPriceResponse.Descriptor.NestedTypes[0]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public ExtraBond() {
        // Same partial-method hook as the outer constructor; the call is removed when no
        // implementation exists.
        OnConstruction();
      }

      partial void OnConstruction();

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public ExtraBond(ExtraBond other) : this() {
        // Calls Clone on each present member and leaves absent ones null, then carries unknown
        // fields over so Equals holds against the source.
        aciValue_ = other.aciValue_ != null ? other.aciValue_.Clone() : null;
        nominalConversionRate_ = other.nominalConversionRate_ != null ? other.nominalConversionRate_.Clone() : null;
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public ExtraBond Clone() {
        return new ExtraBond(this);
      }

      /// <summary>Field number for the "aci_value" field.</summary>
      public const int AciValueFieldNumber = 2;
      /// <summary>
      /// Null means absent. This message has no scalar fields, so each of its fields has explicit
      /// presence, unlike LotsRequested in the outer message.
      /// </summary>
      private global::Tinkoff.InvestApi.V1.MoneyValue? aciValue_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Tinkoff.InvestApi.V1.MoneyValue? AciValue {
        get { return aciValue_; }
        set {
          aciValue_ = value;
        }
      }

      /// <summary>Field number for the "nominal_conversion_rate" field.</summary>
      public const int NominalConversionRateFieldNumber = 3;
      /// <summary>
      /// Field 3, typed as Quotation rather than MoneyValue, and written with tag 26.
      /// </summary>
      private global::Tinkoff.InvestApi.V1.Quotation? nominalConversionRate_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Tinkoff.InvestApi.V1.Quotation? NominalConversionRate {
        get { return nominalConversionRate_; }
        set {
          nominalConversionRate_ = value;
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override bool Equals(object? other) {
        // A null or non-ExtraBond argument becomes null and makes the typed overload return false.
        return Equals(other as ExtraBond);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public bool Equals(ExtraBond? other) {
        // Same rules as the outer Equals: a reference check, then field-wise object.Equals, then
        // unknown fields.
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        if (!object.Equals(AciValue, other.AciValue)) return false;
        if (!object.Equals(NominalConversionRate, other.NominalConversionRate)) return false;
        return Equals(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override int GetHashCode() {
        // The hash stays 1 when no field and no unknown data is present, and each present field is
        // XORed in.
        int hash = 1;
        if (aciValue_ != null) hash ^= AciValue.GetHashCode();
        if (nominalConversionRate_ != null) hash ^= NominalConversionRate.GetHashCode();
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
        // Passes to the buffer path ending in InternalWriteTo below, which CalculateSize must
        // match byte for byte.
        output.WriteRawMessage(this);
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
        // Field 2 gives 2*8+2 = 18 and field 3 gives 3*8+2 = 26; both are length-delimited
        // messages written in field order.
        if (aciValue_ != null) {
          output.WriteRawTag(18);
          output.WriteMessage(AciValue);
        }
        if (nominalConversionRate_ != null) {
          output.WriteRawTag(26);
          output.WriteMessage(NominalConversionRate);
        }
        if (_unknownFields != null) {
          _unknownFields.WriteTo(ref output);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int CalculateSize() {
        // One tag byte plus a length-prefixed body for each present field, plus any unknown data.
        int size = 0;
        if (aciValue_ != null) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(AciValue);
        }
        if (nominalConversionRate_ != null) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(NominalConversionRate);
        }
        if (_unknownFields != null) {
          size += _unknownFields.CalculateSize();
        }
        return size;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void MergeFrom(ExtraBond other) {
        // A null source is ignored. Present fields in other merge into existing ones or into new
        // empty instances; absent fields leave this side unchanged.
        if (other == null) {
          return;
        }
        if (other.aciValue_ != null) {
          if (aciValue_ == null) {
            AciValue = new global::Tinkoff.InvestApi.V1.MoneyValue();
          }
          AciValue.MergeFrom(other.AciValue);
        }
        if (other.nominalConversionRate_ != null) {
          if (nominalConversionRate_ == null) {
            NominalConversionRate = new global::Tinkoff.InvestApi.V1.Quotation();
          }
          NominalConversionRate.MergeFrom(other.NominalConversionRate);
        }
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void MergeFrom(pb::CodedInputStream input) {
        // Reads into this instance, so fields already set are kept or merged rather than reset.
        input.ReadRawMessage(this);
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
        uint tag;
        // Tags 18 and 26 are the only ones matched. Any other tag, including field 2 with a wire
        // type other than length-delimited, goes into _unknownFields.
        while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
            default:
              _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
              break;
            case 18: {
              // Reading into an existing AciValue merges repeated occurrences of tag 18;
              // NominalConversionRate below works the same way.
              if (aciValue_ == null) {
                AciValue = new global::Tinkoff.InvestApi.V1.MoneyValue();
              }
              input.ReadMessage(AciValue);
              break;
            }
            case 26: {
              if (nominalConversionRate_ == null) {
                NominalConversionRate = new global::Tinkoff.InvestApi.V1.Quotation();
              }
              input.ReadMessage(NominalConversionRate);
              break;
            }
          }
        }
      }

    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public sealed partial class ExtraFuture : pb::IMessage<ExtraFuture>
        , pb::IBufferMessage
    {
      /// <summary>
      /// One-field message: InitialMargin, a MoneyValue at field 2, with its own parser,
      /// unknown-field set and serialization.
      /// </summary>
      private static readonly pb::MessageParser<ExtraFuture> _parser = new pb::MessageParser<ExtraFuture>(() => new ExtraFuture());
      private pb::UnknownFieldSet? _unknownFields;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public static pb::MessageParser<ExtraFuture> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public static pbr::MessageDescriptor Descriptor {
        // Position 1 among the outer descriptor's nested types, after ExtraBond at 0.
        get { return global::Tinkoff.InvestApi.V1.GetOrderPriceResponse.Descriptor.NestedTypes[1]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public ExtraFuture() {
        // Same partial-method hook as the other constructors.
        OnConstruction();
      }

      partial void OnConstruction();

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public ExtraFuture(ExtraFuture other) : this() {
        // Calls Clone on InitialMargin when present, then carries unknown fields over so the copy
        // compares equal to its source.
        initialMargin_ = other.initialMargin_ != null ? other.initialMargin_.Clone() : null;
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public ExtraFuture Clone() {
        return new ExtraFuture(this);
      }

      /// <summary>Field number for the "initial_margin" field.</summary>
      public const int InitialMarginFieldNumber = 2;
      /// <summary>
      /// Null means absent; there is no default value to skip, only presence.
      /// </summary>
      private global::Tinkoff.InvestApi.V1.MoneyValue? initialMargin_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Tinkoff.InvestApi.V1.MoneyValue? InitialMargin {
        get { return initialMargin_; }
        set {
          initialMargin_ = value;
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override bool Equals(object? other) {
        // A null or non-ExtraFuture argument becomes null and yields false in the typed overload.
        return Equals(other as ExtraFuture);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public bool Equals(ExtraFuture? other) {
        // Reference checks first, then InitialMargin by value, then unknown fields.
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        if (!object.Equals(InitialMargin, other.InitialMargin)) return false;
        return Equals(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override int GetHashCode() {
        // An empty instance hashes to 1; a present InitialMargin and unknown data are XORed in.
        int hash = 1;
        if (initialMargin_ != null) hash ^= InitialMargin.GetHashCode();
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
        if (initialMargin_ != null) {
          // Field 2 gives tag 2*8+2 = 18, the same tag ExtraBond uses for AciValue, since field
          // numbers are scoped to each message.
          output.WriteRawTag(18);
          output.WriteMessage(InitialMargin);
        }
        if (_unknownFields != null) {
          _unknownFields.WriteTo(ref output);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int CalculateSize() {
        int size = 0;
        // Tag byte plus the length-prefixed InitialMargin when present, plus unknown data.
        if (initialMargin_ != null) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(InitialMargin);
        }
        if (_unknownFields != null) {
          size += _unknownFields.CalculateSize();
        }
        return size;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void MergeFrom(ExtraFuture other) {
        if (other == null) {
          return;
        }
        // An absent InitialMargin in other leaves this side untouched; a present one is merged
        // into an existing or new empty instance.
        if (other.initialMargin_ != null) {
          if (initialMargin_ == null) {
            InitialMargin = new global::Tinkoff.InvestApi.V1.MoneyValue();
          }
          InitialMargin.MergeFrom(other.InitialMargin);
        }
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void MergeFrom(pb::CodedInputStream input) {
        input.ReadRawMessage(this);
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
        uint tag;
        // Loops until ReadTag returns 0; only tag 18 is matched, and everything else is kept as
        // unknown data.
        while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
            default:
              _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
              break;
            case 18: {
              // Reading into an existing InitialMargin merges repeated occurrences of tag 18
              // rather than replacing them.
              if (initialMargin_ == null) {
                InitialMargin = new global::Tinkoff.InvestApi.V1.MoneyValue();
              }
              input.ReadMessage(InitialMargin);
              break;
            }
          }
        }
      }

    }

  }
  #endregion

}

#endregion Messages

}

#endregion Designer generated code

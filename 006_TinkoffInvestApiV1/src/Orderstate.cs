/*
 * Defines the protobuf message sent on an order-state stream, along with the nested order-state
 * record and its cancellation-cause and marker enums. OrderStateStreamResponse holds at most one
 * of three payloads at a time (an order state, a ping or a subscription response) in one object
 * slot, and a case value records which type is in that slot. OrderState carries the per-order
 * fields; the request key and the two enum fields that need explicit presence track it through
 * null or has-bits. Parsing enters through MergeFrom(CodedInputStream), which hands off to
 * InternalMergeFrom to dispatch on wire tags. Writing enters through WriteTo, which reaches
 * InternalWriteTo, and CalculateSize must count exactly the bytes that InternalWriteTo emits.
 * Fields these types do not recognise are kept in an unknown-field set and written back out, so a
 * parse-then-write round trip keeps them.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Tinkoff.InvestApi.V1 {

  /// <summary>
  /// Streaming response stream. Statuses, pings, and order state messages are transmitted.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  public sealed partial class OrderStateStreamResponse : pb::IMessage<OrderStateStreamResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One static parser is shared by every caller, and its factory produces an empty instance.
    /// Parser exposes it, so bytes or streams can be parsed into a new OrderStateStreamResponse
    /// without constructing one first.
    /// </summary>
    private static readonly pb::MessageParser<OrderStateStreamResponse> _parser = new pb::MessageParser<OrderStateStreamResponse>(() => new OrderStateStreamResponse());
    /// <summary>
    /// Collects fields read from input whose tags match none of the cases in InternalMergeFrom. It
    /// stays null until the first such field arrives, and the hash, write and size paths all test
    /// it for null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// The static Parser is the entry point for reading this message from a byte source.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public static pb::MessageParser<OrderStateStreamResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 22 selects this message from the descriptor list of the Orders reflection class. The
      // index has to stay aligned with that list's order, because reflection-based tools read
      // fields through this descriptor, including the JSON formatter used by ToString.
      get { return global::Tinkoff.InvestApi.V1.OrdersReflection.Descriptor.MessageTypes[22]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // Through this explicit interface member, code that only holds an IMessage reaches the same
      // static descriptor.
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public OrderStateStreamResponse() {
      // Under C# partial-method rules this call does nothing unless some part of the partial class
      // supplies a body for OnConstruction.
      OnConstruction();
    }

    /// <summary>
    /// The copy constructor chains through this(), so any body given to this hook also runs for
    /// copies, before the copied values are assigned.
    /// </summary>
    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public OrderStateStreamResponse(OrderStateStreamResponse other) : this() {
      // Only the active oneof case is copied, and it is copied through that member's Clone. When
      // PayloadCase is None no branch matches and the copy stays empty. For the order state, Clone
      // goes through OrderState's copy constructor, so edits to the copy's order state do not
      // reach the source.
      switch (other.PayloadCase) {
        case PayloadOneofCase.OrderState:
          OrderState = other.OrderState.Clone();
          break;
        case PayloadOneofCase.Ping:
          Ping = other.Ping.Clone();
          break;
        case PayloadOneofCase.Subscription:
          Subscription = other.Subscription.Clone();
          break;
      }

      // Unknown fields are copied as well, so a cloned message still writes back anything it could
      // not interpret.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public OrderStateStreamResponse Clone() {
      // Clone is just the copy constructor applied to this instance, so it inherits that
      // constructor's per-case copying.
      return new OrderStateStreamResponse(this);
    }

    /// <summary>Field number for the "order_state" field.</summary>
    public const int OrderStateFieldNumber = 1;
    /// <summary>
    /// OrderState is one of three views onto the shared payload_ slot. Only the member named by
    /// payloadCase_ returns a value; the other two read as null.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public global::Tinkoff.InvestApi.V1.OrderStateStreamResponse.Types.OrderState OrderState {
      // The case is checked before the cast, so reading OrderState while a ping is held returns
      // null rather than throwing an invalid-cast error.
      get { return payloadCase_ == PayloadOneofCase.OrderState ? (global::Tinkoff.InvestApi.V1.OrderStateStreamResponse.Types.OrderState) payload_ : null; }
      set {
        // Assigning any member replaces whatever payload was held. Assigning null to any of the
        // three clears the whole oneof, even when a different member was active. For example, with
        // a ping held, setting OrderState = null leaves payload_ null and PayloadCase None, so the
        // ping is gone.
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.OrderState;
      }
    }

    /// <summary>Field number for the "ping" field.</summary>
    public const int PingFieldNumber = 2;
    /// <summary>
    /// Same slot and same rules as OrderState; a non-null assignment switches PayloadCase to Ping
    /// and discards any order state or subscription.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public global::Tinkoff.InvestApi.V1.Ping Ping {
      // Returns null unless the slot currently holds a ping.
      get { return payloadCase_ == PayloadOneofCase.Ping ? (global::Tinkoff.InvestApi.V1.Ping) payload_ : null; }
      set {
        payload_ = value;
        // A null value resets the case to None even if the slot held another member before this
        // call.
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Ping;
      }
    }

    /// <summary>Field number for the "subscription" field.</summary>
    public const int SubscriptionFieldNumber = 3;
    /// <summary>
    /// Same slot and same rules as the other two members; a non-null assignment makes Subscription
    /// the active case.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public global::Tinkoff.InvestApi.V1.SubscriptionResponse Subscription {
      // Returns null unless PayloadCase is Subscription.
      get { return payloadCase_ == PayloadOneofCase.Subscription ? (global::Tinkoff.InvestApi.V1.SubscriptionResponse) payload_ : null; }
      set {
        payload_ = value;
        // As in the other setters, null clears the oneof entirely rather than only this member.
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Subscription;
      }
    }

    /// <summary>
    /// One slot shared by all three payload members. payloadCase_ records which type it holds, and
    /// every getter casts only after checking that case.
    /// </summary>
    private object payload_;
    /// <summary>Enum of possible cases for the "payload" oneof.</summary>
    public enum PayloadOneofCase {
      /// <summary>
      /// None is the zero value, so a freshly built message reports no payload until one of the
      /// setters or the parser assigns one.
      /// </summary>
      None = 0,
      /// <summary>
      /// Each case number equals the field number of its member (1, 2 and 3), the same numbers
      /// whose shifted forms appear as tags 10, 18 and 26 in the read and write code.
      /// </summary>
      OrderState = 1,
      Ping = 2,
      Subscription = 3,
    }
    /// <summary>
    /// Starts as None. It changes only through the three setters and ClearPayload, and the parser
    /// and merge code also go through those setters.
    /// </summary>
    private PayloadOneofCase payloadCase_;
    /// <summary>
    /// Lets callers switch on the active member instead of probing each getter for null.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public PayloadOneofCase PayloadCase {
      // The value is read straight from the field; no payload inspection is involved.
      get { return payloadCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public void ClearPayload() {
      // The case and the slot are reset together, so the getters cannot see a stale object paired
      // with a live case.
      payloadCase_ = PayloadOneofCase.None;
      payload_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public override bool Equals(object other) {
      // The as cast yields null for a non-matching type or a null argument, and the typed overload
      // then reports them as unequal.
      return Equals(other as OrderStateStreamResponse);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public bool Equals(OrderStateStreamResponse other) {
      // A null argument is never equal to an existing instance.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      // Same reference short-circuits before any field comparison.
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Inactive members read as null on both sides, and object.Equals treats two nulls as equal.
      // As a result only the active member is compared by content, through that member's own
      // Equals.
      if (!object.Equals(OrderState, other.OrderState)) return false;
      if (!object.Equals(Ping, other.Ping)) return false;
      if (!object.Equals(Subscription, other.Subscription)) return false;
      // The case numbers must also match.
      if (PayloadCase != other.PayloadCase) return false;
      // Unknown fields take part in equality, so two messages with the same payload but different
      // unrecognised fields are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public override int GetHashCode() {
      // Starts at 1 and XORs in the active member's hash and then the case number. With no payload
      // and no unknown fields the result is 1 ^ 0 = 1. With a ping whose hash is h, it is 1 ^ h ^
      // 2.
      int hash = 1;
      if (payloadCase_ == PayloadOneofCase.OrderState) hash ^= OrderState.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Ping) hash ^= Ping.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Subscription) hash ^= Subscription.GetHashCode();
      hash ^= (int) payloadCase_;
      // Unknown fields only contribute when at least one was stored during parsing or merging.
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public override string ToString() {
      // ToDiagnosticString renders the message as JSON text for logs and debugging. It relies on
      // the descriptor above to find field names.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage hands this message to the output stream's buffer writer, which then calls
      // InternalWriteTo below.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Each tag is the field number shifted left three bits, ORed with wire type 2
      // (length-delimited): 1<<3|2 = 10, 2<<3|2 = 18, 3<<3|2 = 26. Because payloadCase_ holds one
      // value, at most one of these three branches writes anything.
      if (payloadCase_ == PayloadOneofCase.OrderState) {
        output.WriteRawTag(10);
        output.WriteMessage(OrderState);
      }
      if (payloadCase_ == PayloadOneofCase.Ping) {
        output.WriteRawTag(18);
        output.WriteMessage(Ping);
      }
      if (payloadCase_ == PayloadOneofCase.Subscription) {
        output.WriteRawTag(26);
        output.WriteMessage(Subscription);
      }
      // Unrecognised fields go out after the known payload, in the order they were collected.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public int CalculateSize() {
      // Mirrors InternalWriteTo branch for branch and must count the same bytes it writes. Each
      // payload costs one tag byte, because field numbers below 16 fit their tag in a single
      // varint byte, plus the length-prefixed sub-message size. An empty message has size 0.
      int size = 0;
      if (payloadCase_ == PayloadOneofCase.OrderState) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(OrderState);
      }
      if (payloadCase_ == PayloadOneofCase.Ping) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Ping);
      }
      if (payloadCase_ == PayloadOneofCase.Subscription) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Subscription);
      }
      // Adds the bytes that InternalWriteTo emits for unknown fields, keeping the two totals
      // equal.
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public void MergeFrom(OrderStateStreamResponse other) {
      // A null source is ignored rather than throwing.
      if (other == null) {
        return;
      }
      // Merges into the member that matches other's case. If this instance already holds that kind
      // of payload, it is merged field by field; otherwise the getter returns null, and assigning
      // a new empty instance switches the case first. For example, if this holds a ping and other
      // holds an order state, OrderState reads null, a new OrderState replaces the ping, and it
      // then takes other's fields. When other has no payload, the current payload is left alone.
      switch (other.PayloadCase) {
        case PayloadOneofCase.OrderState:
          if (OrderState == null) {
            OrderState = new global::Tinkoff.InvestApi.V1.OrderStateStreamResponse.Types.OrderState();
          }
          OrderState.MergeFrom(other.OrderState);
          break;
        case PayloadOneofCase.Ping:
          if (Ping == null) {
            Ping = new global::Tinkoff.InvestApi.V1.Ping();
          }
          Ping.MergeFrom(other.Ping);
          break;
        case PayloadOneofCase.Subscription:
          if (Subscription == null) {
            Subscription = new global::Tinkoff.InvestApi.V1.SubscriptionResponse();
          }
          Subscription.MergeFrom(other.Subscription);
          break;
      }

      // Unknown fields from both sides are combined into this instance's set.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage drives InternalMergeFrom. Values already present and not overwritten by the
      // input remain, so parsing into a fresh instance is how to get only the input's content.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 once the current message or input is exhausted, which ends the loop.
      // Tags other than 10, 18 and 26 are kept as unknown fields rather than rejected, so input
      // carrying extra fields still parses.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // A new builder is read and then assigned, so the assignment switches the case. When
            // the same case was already active, the old value is merged into the builder first, so
            // a second occurrence of field 1 combines with the first instead of replacing it.
            // Fields set in the later occurrence win, and unset ones keep the earlier values.
            global::Tinkoff.InvestApi.V1.OrderStateStreamResponse.Types.OrderState subBuilder = new global::Tinkoff.InvestApi.V1.OrderStateStreamResponse.Types.OrderState();
            if (payloadCase_ == PayloadOneofCase.OrderState) {
              subBuilder.MergeFrom(OrderState);
            }
            input.ReadMessage(subBuilder);
            OrderState = subBuilder;
            break;
          }
          case 18: {
            // Same pattern as tag 10: reuse a prior ping's content only if the ping case was
            // already active, otherwise start empty.
            global::Tinkoff.InvestApi.V1.Ping subBuilder = new global::Tinkoff.InvestApi.V1.Ping();
            if (payloadCase_ == PayloadOneofCase.Ping) {
              subBuilder.MergeFrom(Ping);
            }
            input.ReadMessage(subBuilder);
            Ping = subBuilder;
            break;
          }
          case 26: {
            // Same pattern again for the subscription response; assigning it at the end displaces
            // any order state or ping read earlier in the same input.
            global::Tinkoff.InvestApi.V1.SubscriptionResponse subBuilder = new global::Tinkoff.InvestApi.V1.SubscriptionResponse();
            if (payloadCase_ == PayloadOneofCase.Subscription) {
              subBuilder.MergeFrom(Subscription);
            }
            input.ReadMessage(subBuilder);
            Subscription = subBuilder;
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the OrderStateStreamResponse message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public static partial class Types {
      /// <summary>
      /// Reason for order cancellation
      /// </summary>
      public enum StatusCauseInfo {
        /// <summary>
        /// Value not specified
        /// </summary>
        [pbr::OriginalName("CAUSE_UNSPECIFIED")] CauseUnspecified = 0,
        /// <summary>
        /// Cancelled by client
        /// </summary>
        [pbr::OriginalName("CAUSE_CANCELLED_BY_CLIENT")] CauseCancelledByClient = 15,
        /// <summary>
        /// Canceled by exchange due to exchange conditions
        /// </summary>
        [pbr::OriginalName("CAUSE_CANCELLED_BY_EXCHANGE")] CauseCancelledByExchange = 1,
        /// <summary>
        /// Canceled due to insufficient position
        /// </summary>
        [pbr::OriginalName("CAUSE_CANCELLED_NOT_ENOUGH_POSITION")] CauseCancelledNotEnoughPosition = 2,
        /// <summary>
        /// Canceled due to client block
        /// </summary>
        [pbr::OriginalName("CAUSE_CANCELLED_BY_CLIENT_BLOCK")] CauseCancelledByClientBlock = 3,
        /// <summary>
        /// Rejected by broker
        /// </summary>
        [pbr::OriginalName("CAUSE_REJECTED_BY_BROKER")] CauseRejectedByBroker = 4,
        /// <summary>
        /// Rejected by exchange
        /// </summary>
        [pbr::OriginalName("CAUSE_REJECTED_BY_EXCHANGE")] CauseRejectedByExchange = 5,
        /// <summary>
        /// Canceled by broker
        /// </summary>
        [pbr::OriginalName("CAUSE_CANCELLED_BY_BROKER")] CauseCancelledByBroker = 6,
      }

      /// <summary>
      /// Possible values of order markers
      /// </summary>
      public enum MarkerType {
        /// <summary>
        /// Marker is unknown
        /// </summary>
        [pbr::OriginalName("MARKER_UNKNOWN")] MarkerUnknown = 0,
        /// <summary>
        /// Broker
        /// </summary>
        [pbr::OriginalName("MARKER_BROKER")] MarkerBroker = 1,
        /// <summary>
        /// Chat
        /// </summary>
        [pbr::OriginalName("MARKER_CHAT")] MarkerChat = 2,
        /// <summary>
        /// Paper
        /// </summary>
        [pbr::OriginalName("MARKER_PAPER")] MarkerPaper = 3,
        /// <summary>
        /// Margin
        /// </summary>
        [pbr::OriginalName("MARKER_MARGIN")] MarkerMargin = 4,
        /// <summary>
        /// TKBNM
        /// </summary>
        [pbr::OriginalName("MARKER_TKBNM")] MarkerTkbnm = 5,
        /// <summary>
        /// Short
        /// </summary>
        [pbr::OriginalName("MARKER_SHORT")] MarkerShort = 6,
        /// <summary>
        /// SPECMM
        /// </summary>
        [pbr::OriginalName("MARKER_SPECMM")] MarkerSpecmm = 7,
        /// <summary>
        /// PO
        /// </summary>
        [pbr::OriginalName("MARKER_PO")] MarkerPo = 8,
      }

      /// <summary>
      /// Detailed information about the order.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
      public sealed partial class OrderState : pb::IMessage<OrderState>
          , pb::IBufferMessage
      {
        /// <summary>
        /// Shared parser for the nested order record; its factory yields an empty OrderState.
        /// </summary>
        private static readonly pb::MessageParser<OrderState> _parser = new pb::MessageParser<OrderState>(() => new OrderState());
        /// <summary>
        /// Holds fields on the wire that this record does not read; null until one appears.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Presence bits for the two enum fields with explicit presence. Bit value 1 marks
        /// status_info as set and bit value 2 marks marker. The copy constructor copies both bits
        /// together, and HasStatusInfo and HasMarker test them.
        /// </summary>
        private int _hasBits0;

        /// <summary>
        /// Entry point for parsing a standalone order record.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public static pb::MessageParser<OrderState> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public static pbr::MessageDescriptor Descriptor {
          // Found as the first nested type of the outer message's descriptor, so it depends on
          // that declaration order.
          get { return global::Tinkoff.InvestApi.V1.OrderStateStreamResponse.Descriptor.NestedTypes[0]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          // Gives IMessage-typed callers the same static descriptor.
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public OrderState() {
          // Runs the partial hook, which does nothing unless some part of the class gives it a
          // body.
          OnConstruction();
        }

        partial void OnConstruction();

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public OrderState(OrderState other) : this() {
          // Copying _hasBits0 together with the raw enum values keeps whether StatusInfo and
          // Marker are set. Strings are shared by reference, and because .NET strings cannot
          // change, this does not link the two objects.
          _hasBits0 = other._hasBits0;
          orderId_ = other.orderId_;
          orderRequestId_ = other.orderRequestId_;
          clientCode_ = other.clientCode_;
          // Timestamp and MoneyValue members are cloned only when present, so a null member stays
          // null and keeps reading as unset.
          createdAt_ = other.createdAt_ != null ? other.createdAt_.Clone() : null;
          executionReportStatus_ = other.executionReportStatus_;
          statusInfo_ = other.statusInfo_;
          ticker_ = other.ticker_;
          classCode_ = other.classCode_;
          lotSize_ = other.lotSize_;
          direction_ = other.direction_;
          timeInForce_ = other.timeInForce_;
          orderType_ = other.orderType_;
          accountId_ = other.accountId_;
          initialOrderPrice_ = other.initialOrderPrice_ != null ? other.initialOrderPrice_.Clone() : null;
          orderPrice_ = other.orderPrice_ != null ? other.orderPrice_.Clone() : null;
          amount_ = other.amount_ != null ? other.amount_.Clone() : null;
          executedOrderPrice_ = other.executedOrderPrice_ != null ? other.executedOrderPrice_.Clone() : null;
          currency_ = other.currency_;
          lotsRequested_ = other.lotsRequested_;
          lotsExecuted_ = other.lotsExecuted_;
          lotsLeft_ = other.lotsLeft_;
          lotsCancelled_ = other.lotsCancelled_;
          marker_ = other.marker_;
          // trades_ is readonly and built by its initializer, so it is never null here and can be
          // cloned without a check.
          trades_ = other.trades_.Clone();
          completionTime_ = other.completionTime_ != null ? other.completionTime_.Clone() : null;
          exchange_ = other.exchange_;
          instrumentUid_ = other.instrumentUid_;
          // Unknown fields are copied too, so the clone writes the same unrecognised bytes as the
          // source.
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public OrderState Clone() {
          // Delegates to the copy constructor, so presence bits, cloned sub-messages and the trade
          // list all carry over.
          return new OrderState(this);
        }

        /// <summary>Field number for the "order_id" field.</summary>
        public const int OrderIdFieldNumber = 1;
        /// <summary>
        /// An empty string counts as unset: the writer skips it, so setting "" and leaving the
        /// field alone produce the same bytes. The setter's CheckNotNull throws
        /// ArgumentNullException on null.
        /// </summary>
        private string orderId_ = "";
        /// <summary>
        /// Order ID.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public string OrderId {
          get { return orderId_; }
          set {
            orderId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "order_request_id" field.</summary>
        public const int OrderRequestIdFieldNumber = 2;
        /// <summary>
        /// The value returned while orderRequestId_ is null, that is while the field is absent.
        /// </summary>
        private readonly static string OrderRequestIdDefaultValue = "";

        /// <summary>
        /// Null means absent. Unlike OrderId, an empty string here counts as present and is
        /// written. For example, OrderRequestId = "" makes HasOrderRequestId true and adds tag 18
        /// with a zero length, 2 bytes in all.
        /// </summary>
        private string orderRequestId_;
        /// <summary>
        /// The client key for the order set by the client.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public string OrderRequestId {
          // The getter never returns null, so callers must use HasOrderRequestId to tell "absent"
          // from "empty".
          get { return orderRequestId_ ?? OrderRequestIdDefaultValue; }
          set {
            // Null cannot be used to clear this field; ClearOrderRequestId does that.
            orderRequestId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }
        /// <summary>Gets whether the "order_request_id" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public bool HasOrderRequestId {
          get { return orderRequestId_ != null; }
        }
        /// <summary>Clears the value of the "order_request_id" field</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public void ClearOrderRequestId() {
          // Afterwards the getter returns "" again and the field is left out of output, size, hash
          // and merge.
          orderRequestId_ = null;
        }

        /// <summary>Field number for the "client_code" field.</summary>
        public const int ClientCodeFieldNumber = 3;
        /// <summary>
        /// Implicit presence: "" is both the default and the unset state, and it is never written.
        /// </summary>
        private string clientCode_ = "";
        /// <summary>
        /// Client code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public string ClientCode {
          get { return clientCode_; }
          set {
            clientCode_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "created_at" field.</summary>
        public const int CreatedAtFieldNumber = 4;
        /// <summary>
        /// Null means not set. The write, size, hash and merge code test this field rather than the
        /// property.
        /// </summary>
        private global::Google.Protobuf.WellKnownTypes.Timestamp createdAt_;
        /// <summary>
        /// Order creation time.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public global::Google.Protobuf.WellKnownTypes.Timestamp CreatedAt {
          get { return createdAt_; }
          set {
            createdAt_ = value;
          }
        }

        /// <summary>Field number for the "execution_report_status" field.</summary>
        public const int ExecutionReportStatusFieldNumber = 5;
        /// <summary>
        /// Zero-valued Unspecified is the default. Like the other implicit-presence scalars it is
        /// not written while it equals that value, so after a round trip an explicit Unspecified
        /// cannot be told apart from an unset one.
        /// </summary>
        private global::Tinkoff.InvestApi.V1.OrderExecutionReportStatus executionReportStatus_ = global::Tinkoff.InvestApi.V1.OrderExecutionReportStatus.ExecutionReportStatusUnspecified;
        /// <summary>
        /// Execution status.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public global::Tinkoff.InvestApi.V1.OrderExecutionReportStatus ExecutionReportStatus {
          get { return executionReportStatus_; }
          set {
            executionReportStatus_ = value;
          }
        }

        /// <summary>Field number for the "status_info" field.</summary>
        public const int StatusInfoFieldNumber = 6;
        /// <summary>
        /// Returned whenever bit 1 of _hasBits0 is clear.
        /// </summary>
        private readonly static global::Tinkoff.InvestApi.V1.OrderStateStreamResponse.Types.StatusCauseInfo StatusInfoDefaultValue = global::Tinkoff.InvestApi.V1.OrderStateStreamResponse.Types.StatusCauseInfo.CauseUnspecified;

        /// <summary>
        /// Raw storage whose content is reported only while bit 1 is set. After StatusInfo =
        /// CauseRejectedByBroker and then ClearStatusInfo, this still holds 4, but the getter
        /// returns CauseUnspecified.
        /// </summary>
        private global::Tinkoff.InvestApi.V1.OrderStateStreamResponse.Types.StatusCauseInfo statusInfo_;
        /// <summary>
        /// Reason for order cancellation
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public global::Tinkoff.InvestApi.V1.OrderStateStreamResponse.Types.StatusCauseInfo StatusInfo {
          // The presence bit, not the stored value, decides which value comes back.
          get { if ((_hasBits0 & 1) != 0) { return statusInfo_; } else { return StatusInfoDefaultValue; } }
          set {
            // Any assignment sets bit 1, including CauseUnspecified, so that value will then be
            // written: tag 48 plus one varint byte for 0.
            _hasBits0 |= 1;
            statusInfo_ = value;
          }
        }
        /// <summary>Gets whether the "status_info" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public bool HasStatusInfo {
          // True after any assignment or any parsed tag 48, until ClearStatusInfo runs.
          get { return (_hasBits0 & 1) != 0; }
        }
        /// <summary>Clears the value of the "status_info" field</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public void ClearStatusInfo() {
          // Clears only the bit; statusInfo_ keeps its old contents, hidden behind the default.
          _hasBits0 &= ~1;
        }

        /// <summary>Field number for the "ticker" field.</summary>
        public const int TickerFieldNumber = 7;
        /// <summary>
        /// Like OrderId, "" means unset and null is rejected by the setter.
        /// </summary>
        private string ticker_ = "";
        /// <summary>
        /// Ticker.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public string Ticker {
          get { return ticker_; }
          set {
            ticker_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "class_code" field.</summary>
        public const int ClassCodeFieldNumber = 8;
        /// <summary>
        /// Same empty-means-unset rule as the other plain strings.
        /// </summary>
        private string classCode_ = "";
        /// <summary>
        /// Class code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public string ClassCode {
          get { return classCode_; }
          set {
            classCode_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "lot_size" field.</summary>
        public const int LotSizeFieldNumber = 9;
        /// <summary>
        /// LotSize 0 is the unset state and is skipped on output. A set value goes out with tag 72
        /// (9&lt;&lt;3|0, a varint).
        /// </summary>
        private int lotSize_;
        /// <summary>
        /// Lot size.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public int LotSize {
          get { return lotSize_; }
          set {
            lotSize_ = value;
          }
        }

        /// <summary>Field number for the "direction" field.</summary>
        public const int DirectionFieldNumber = 10;
        /// <summary>
        /// Defaults to the zero Unspecified member, which is never written.
        /// </summary>
        private global::Tinkoff.InvestApi.V1.OrderDirection direction_ = global::Tinkoff.InvestApi.V1.OrderDirection.Unspecified;
        /// <summary>
        /// Direction of operation (buy or sell).
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public global::Tinkoff.InvestApi.V1.OrderDirection Direction {
          get { return direction_; }
          set {
            direction_ = value;
          }
        }

        /// <summary>Field number for the "time_in_force" field.</summary>
        public const int TimeInForceFieldNumber = 11;
        /// <summary>
        /// Default is the zero member; a non-zero value is written under tag 88 (11&lt;&lt;3|0).
        /// </summary>
        private global::Tinkoff.InvestApi.V1.TimeInForceType timeInForce_ = global::Tinkoff.InvestApi.V1.TimeInForceType.TimeInForceUnspecified;
        /// <summary>
        /// Order lifetime type.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public global::Tinkoff.InvestApi.V1.TimeInForceType TimeInForce {
          get { return timeInForce_; }
          set {
            timeInForce_ = value;
          }
        }

        /// <summary>Field number for the "order_type" field.</summary>
        public const int OrderTypeFieldNumber = 12;
        /// <summary>
        /// Default is the zero member; a non-zero value is written under tag 96 (12&lt;&lt;3|0).
        /// </summary>
        private global::Tinkoff.InvestApi.V1.OrderType orderType_ = global::Tinkoff.InvestApi.V1.OrderType.Unspecified;
        /// <summary>
        /// Order type.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public global::Tinkoff.InvestApi.V1.OrderType OrderType {
          get { return orderType_; }
          set {
            orderType_ = value;
          }
        }

        /// <summary>Field number for the "account_id" field.</summary>
        public const int AccountIdFieldNumber = 13;
        /// <summary>
        /// Implicit presence string; tag 106 is 13&lt;&lt;3|2, the last single-byte tag in this
        /// record.
        /// </summary>
        private string accountId_ = "";
        /// <summary>
        /// Account ID.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public string AccountId {
          get { return accountId_; }
          set {
            accountId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "initial_order_price" field.</summary>
        public const int InitialOrderPriceFieldNumber = 22;
        /// <summary>
        /// Field 22 is the first field here whose tag needs two bytes, which is why its size term
        /// below adds 2 instead of 1.
        /// </summary>
        private global::Tinkoff.InvestApi.V1.MoneyValue initialOrderPrice_;
        /// <summary>
        /// Initial order value.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public global::Tinkoff.InvestApi.V1.MoneyValue InitialOrderPrice {
          get { return initialOrderPrice_; }
          set {
            initialOrderPrice_ = value;
          }
        }

        /// <summary>Field number for the "order_price" field.</summary>
        public const int OrderPriceFieldNumber = 23;
        /// <summary>
        /// Null means absent. A present value is written as a nested length-delimited message under
        /// field 23.
        /// </summary>
        private global::Tinkoff.InvestApi.V1.MoneyValue orderPrice_;
        /// <summary>
        /// Current order value.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public global::Tinkoff.InvestApi.V1.MoneyValue OrderPrice {
          get { return orderPrice_; }
          set {
            orderPrice_ = value;
          }
        }

        /// <summary>Field number for the "amount" field.</summary>
        public const int AmountFieldNumber = 24;
        /// <summary>
        /// Null means absent. Merging combines an existing value with the incoming one instead of
        /// replacing it.
        /// </summary>
        private global::Tinkoff.InvestApi.V1.MoneyValue amount_;
        /// <summary>
        /// Total order amount.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public global::Tinkoff.InvestApi.V1.MoneyValue Amount {
          get { return amount_; }
          set {
            amount_ = value;
          }
        }

        /// <summary>Field number for the "executed_order_price" field.</summary>
        public const int ExecutedOrderPriceFieldNumber = 25;
        /// <summary>
        /// Same presence and merge rules as the other MoneyValue fields.
        /// </summary>
        private global::Tinkoff.InvestApi.V1.MoneyValue executedOrderPrice_;
        /// <summary>
        /// Execution price of the current order.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public global::Tinkoff.InvestApi.V1.MoneyValue ExecutedOrderPrice {
          get { return executedOrderPrice_; }
          set {
            executedOrderPrice_ = value;
          }
        }

        /// <summary>Field number for the "currency" field.</summary>
        public const int CurrencyFieldNumber = 26;
        /// <summary>
        /// Implicit presence string under field 26, written with a two-byte tag.
        /// </summary>
        private string currency_ = "";
        /// <summary>
        /// Order currency.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public string Currency {
          get { return currency_; }
          set {
            currency_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "lots_requested" field.</summary>
        public const int LotsRequestedFieldNumber = 27;
        /// <summary>
        /// The lot counts are 64-bit and 0 means unset. They are written as plain varints, so a
        /// negative count would take ten bytes on the wire.
        /// </summary>
        private long lotsRequested_;
        /// <summary>
        /// Lots in the order.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public long LotsRequested {
          get { return lotsRequested_; }
          set {
            lotsRequested_ = value;
          }
        }

        /// <summary>Field number for the "lots_executed" field.</summary>
        public const int LotsExecutedFieldNumber = 28;
        /// <summary>
        /// Same zero-is-unset rule as LotsRequested.
        /// </summary>
        private long lotsExecuted_;
        /// <summary>
        /// Executed lots.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public long LotsExecuted {
          get { return lotsExecuted_; }
          set {
            lotsExecuted_ = value;
          }
        }

        /// <summary>Field number for the "lots_left" field.</summary>
        public const int LotsLeftFieldNumber = 29;
        /// <summary>
        /// Same zero-is-unset rule; merging never copies a 0 over an existing count.
        /// </summary>
        private long lotsLeft_;
        /// <summary>
        /// Unexecuted lots.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public long LotsLeft {
          get { return lotsLeft_; }
          set {
            lotsLeft_ = value;
          }
        }

        /// <summary>Field number for the "lots_cancelled" field.</summary>
        public const int LotsCancelledFieldNumber = 30;
        /// <summary>
        /// Same zero-is-unset rule.
        /// </summary>
        private long lotsCancelled_;
        /// <summary>
        /// Lots cancelled in current order.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public long LotsCancelled {
          get { return lotsCancelled_; }
          set {
            lotsCancelled_ = value;
          }
        }

        /// <summary>Field number for the "marker" field.</summary>
        public const int MarkerFieldNumber = 31;
        /// <summary>
        /// Returned while bit 2 of _hasBits0 is clear.
        /// </summary>
        private readonly static global::Tinkoff.InvestApi.V1.OrderStateStreamResponse.Types.MarkerType MarkerDefaultValue = global::Tinkoff.InvestApi.V1.OrderStateStreamResponse.Types.MarkerType.MarkerUnknown;

        /// <summary>
        /// Raw storage for the marker, reported only while bit 2 is set.
        /// </summary>
        private global::Tinkoff.InvestApi.V1.OrderStateStreamResponse.Types.MarkerType marker_;
        /// <summary>
        /// Order marker.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public global::Tinkoff.InvestApi.V1.OrderStateStreamResponse.Types.MarkerType Marker {
          // The presence bit decides between the stored value and MarkerUnknown.
          get { if ((_hasBits0 & 2) != 0) { return marker_; } else { return MarkerDefaultValue; } }
          set {
            // Setting any value, even MarkerUnknown, sets bit 2, so that value will be written
            // under field 31.
            _hasBits0 |= 2;
            marker_ = value;
          }
        }
        /// <summary>Gets whether the "marker" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public bool HasMarker {
          // True after an assignment or a parsed tag 248, until ClearMarker runs.
          get { return (_hasBits0 & 2) != 0; }
        }
        /// <summary>Clears the value of the "marker" field</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public void ClearMarker() {
          // Drops only the bit; marker_ keeps its previous contents.
          _hasBits0 &= ~2;
        }

        /// <summary>Field number for the "trades" field.</summary>
        public const int TradesFieldNumber = 33;
        /// <summary>
        /// Codec for the trade list. 266 is 33&lt;&lt;3|2, and each trade is written as its own
        /// tag-plus-length-plus-message record under that tag.
        /// </summary>
        private static readonly pb::FieldCodec<global::Tinkoff.InvestApi.V1.OrderTrade> _repeated_trades_codec
            = pb::FieldCodec.ForMessage(266, global::Tinkoff.InvestApi.V1.OrderTrade.Parser);
        /// <summary>
        /// Readonly and never null. There is no setter, so callers change the list in place.
        /// </summary>
        private readonly pbc::RepeatedField<global::Tinkoff.InvestApi.V1.OrderTrade> trades_ = new pbc::RepeatedField<global::Tinkoff.InvestApi.V1.OrderTrade>();
        /// <summary>
        /// List of completed trades.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public pbc::RepeatedField<global::Tinkoff.InvestApi.V1.OrderTrade> Trades {
          // Returns the live list, so additions through it alter this message directly.
          get { return trades_; }
        }

        /// <summary>Field number for the "completion_time" field.</summary>
        public const int CompletionTimeFieldNumber = 35;
        /// <summary>
        /// Null means absent; present values are written under field 35.
        /// </summary>
        private global::Google.Protobuf.WellKnownTypes.Timestamp completionTime_;
        /// <summary>
        /// Order completion time.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public global::Google.Protobuf.WellKnownTypes.Timestamp CompletionTime {
          get { return completionTime_; }
          set {
            completionTime_ = value;
          }
        }

        /// <summary>Field number for the "exchange" field.</summary>
        public const int ExchangeFieldNumber = 36;
        /// <summary>
        /// Implicit presence string under field 36.
        /// </summary>
        private string exchange_ = "";
        /// <summary>
        /// Exchange.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public string Exchange {
          get { return exchange_; }
          set {
            exchange_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "instrument_uid" field.</summary>
        public const int InstrumentUidFieldNumber = 41;
        /// <summary>
        /// Implicit presence string under field 41, the highest field number in this record.
        /// </summary>
        private string instrumentUid_ = "";
        /// <summary>
        /// Instrument Id.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public string InstrumentUid {
          get { return instrumentUid_; }
          set {
            instrumentUid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public override bool Equals(object other) {
          // A non-OrderState argument becomes null and compares unequal.
          return Equals(other as OrderState);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public bool Equals(OrderState other) {
          // Null is never equal to an existing record.
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // Each field is compared through its public getter. The message-typed fields use
          // object.Equals, which treats two nulls as equal and otherwise calls the member's own
          // Equals.
          if (OrderId != other.OrderId) return false;
          if (OrderRequestId != other.OrderRequestId) return false;
          if (ClientCode != other.ClientCode) return false;
          if (!object.Equals(CreatedAt, other.CreatedAt)) return false;
          if (ExecutionReportStatus != other.ExecutionReportStatus) return false;
          if (StatusInfo != other.StatusInfo) return false;
          if (Ticker != other.Ticker) return false;
          if (ClassCode != other.ClassCode) return false;
          if (LotSize != other.LotSize) return false;
          if (Direction != other.Direction) return false;
          if (TimeInForce != other.TimeInForce) return false;
          if (OrderType != other.OrderType) return false;
          if (AccountId != other.AccountId) return false;
          if (!object.Equals(InitialOrderPrice, other.InitialOrderPrice)) return false;
          if (!object.Equals(OrderPrice, other.OrderPrice)) return false;
          if (!object.Equals(Amount, other.Amount)) return false;
          if (!object.Equals(ExecutedOrderPrice, other.ExecutedOrderPrice)) return false;
          if (Currency != other.Currency) return false;
          if (LotsRequested != other.LotsRequested) return false;
          if (LotsExecuted != other.LotsExecuted) return false;
          if (LotsLeft != other.LotsLeft) return false;
          if (LotsCancelled != other.LotsCancelled) return false;
          if (Marker != other.Marker) return false;
          // List equality needs the same count and pairwise-equal trades in the same order.
          if(!trades_.Equals(other.trades_)) return false;
          if (!object.Equals(CompletionTime, other.CompletionTime)) return false;
          if (Exchange != other.Exchange) return false;
          if (InstrumentUid != other.InstrumentUid) return false;
          // Unrecognised fields must match as well.
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public override int GetHashCode() {
          // XOR of the hashes of the fields that would be written, starting from 1. The trade list
          // always contributes, even when it is empty.
          int hash = 1;
          if (OrderId.Length != 0) hash ^= OrderId.GetHashCode();
          if (HasOrderRequestId) hash ^= OrderRequestId.GetHashCode();
          if (ClientCode.Length != 0) hash ^= ClientCode.GetHashCode();
          if (createdAt_ != null) hash ^= CreatedAt.GetHashCode();
          if (ExecutionReportStatus != global::Tinkoff.InvestApi.V1.OrderExecutionReportStatus.ExecutionReportStatusUnspecified) hash ^= ExecutionReportStatus.GetHashCode();
          if (HasStatusInfo) hash ^= StatusInfo.GetHashCode();
          if (Ticker.Length != 0) hash ^= Ticker.GetHashCode();
          if (ClassCode.Length != 0) hash ^= ClassCode.GetHashCode();
          if (LotSize != 0) hash ^= LotSize.GetHashCode();
          if (Direction != global::Tinkoff.InvestApi.V1.OrderDirection.Unspecified) hash ^= Direction.GetHashCode();
          if (TimeInForce != global::Tinkoff.InvestApi.V1.TimeInForceType.TimeInForceUnspecified) hash ^= TimeInForce.GetHashCode();
          if (OrderType != global::Tinkoff.InvestApi.V1.OrderType.Unspecified) hash ^= OrderType.GetHashCode();
          if (AccountId.Length != 0) hash ^= AccountId.GetHashCode();
          if (initialOrderPrice_ != null) hash ^= InitialOrderPrice.GetHashCode();
          if (orderPrice_ != null) hash ^= OrderPrice.GetHashCode();
          if (amount_ != null) hash ^= Amount.GetHashCode();
          if (executedOrderPrice_ != null) hash ^= ExecutedOrderPrice.GetHashCode();
          if (Currency.Length != 0) hash ^= Currency.GetHashCode();
          if (LotsRequested != 0L) hash ^= LotsRequested.GetHashCode();
          if (LotsExecuted != 0L) hash ^= LotsExecuted.GetHashCode();
          if (LotsLeft != 0L) hash ^= LotsLeft.GetHashCode();
          if (LotsCancelled != 0L) hash ^= LotsCancelled.GetHashCode();
          if (HasMarker) hash ^= Marker.GetHashCode();
          hash ^= trades_.GetHashCode();
          if (completionTime_ != null) hash ^= CompletionTime.GetHashCode();
          if (Exchange.Length != 0) hash ^= Exchange.GetHashCode();
          if (InstrumentUid.Length != 0) hash ^= InstrumentUid.GetHashCode();
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public override string ToString() {
          // Renders JSON for diagnostics by walking the descriptor.
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
          // Hands off to InternalWriteTo through the stream's buffer writer.
          output.WriteRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          // Fields are written in ascending field-number order, each only when set. The
          // single-byte tags are the field number times 8 plus the wire type: 1<<3|2 = 10 for
          // OrderId.
          if (OrderId.Length != 0) {
            output.WriteRawTag(10);
            output.WriteString(OrderId);
          }
          if (HasOrderRequestId) {
            output.WriteRawTag(18);
            output.WriteString(OrderRequestId);
          }
          if (ClientCode.Length != 0) {
            output.WriteRawTag(26);
            output.WriteString(ClientCode);
          }
          if (createdAt_ != null) {
            output.WriteRawTag(34);
            output.WriteMessage(CreatedAt);
          }
          // Enums use wire type 0, so field 5 gets tag 40, and the value is written as the integer
          // it casts to.
          if (ExecutionReportStatus != global::Tinkoff.InvestApi.V1.OrderExecutionReportStatus.ExecutionReportStatusUnspecified) {
            output.WriteRawTag(40);
            output.WriteEnum((int) ExecutionReportStatus);
          }
          // Written whenever the presence bit is set, even for the zero cause.
          if (HasStatusInfo) {
            output.WriteRawTag(48);
            output.WriteEnum((int) StatusInfo);
          }
          if (Ticker.Length != 0) {
            output.WriteRawTag(58);
            output.WriteString(Ticker);
          }
          if (ClassCode.Length != 0) {
            output.WriteRawTag(66);
            output.WriteString(ClassCode);
          }
          if (LotSize != 0) {
            output.WriteRawTag(72);
            output.WriteInt32(LotSize);
          }
          if (Direction != global::Tinkoff.InvestApi.V1.OrderDirection.Unspecified) {
            output.WriteRawTag(80);
            output.WriteEnum((int) Direction);
          }
          if (TimeInForce != global::Tinkoff.InvestApi.V1.TimeInForceType.TimeInForceUnspecified) {
            output.WriteRawTag(88);
            output.WriteEnum((int) TimeInForce);
          }
          if (OrderType != global::Tinkoff.InvestApi.V1.OrderType.Unspecified) {
            output.WriteRawTag(96);
            output.WriteEnum((int) OrderType);
          }
          if (AccountId.Length != 0) {
            output.WriteRawTag(106);
            output.WriteString(AccountId);
          }
          if (initialOrderPrice_ != null) {
            // Field 22 gives the tag 22<<3|2 = 178, which exceeds 127 and so takes two varint
            // bytes. The low seven bits are 50, which with the continuation bit gives 178, and
            // 178>>7 = 1 gives the second byte.
            output.WriteRawTag(178, 1);
            output.WriteMessage(InitialOrderPrice);
          }
          if (orderPrice_ != null) {
            output.WriteRawTag(186, 1);
            output.WriteMessage(OrderPrice);
          }
          if (amount_ != null) {
            output.WriteRawTag(194, 1);
            output.WriteMessage(Amount);
          }
          if (executedOrderPrice_ != null) {
            output.WriteRawTag(202, 1);
            output.WriteMessage(ExecutedOrderPrice);
          }
          if (Currency.Length != 0) {
            output.WriteRawTag(210, 1);
            output.WriteString(Currency);
          }
          if (LotsRequested != 0L) {
            // 27<<3|0 = 216 encodes as the bytes 216 and 1; the following lot fields step by 8 in
            // the same way.
            output.WriteRawTag(216, 1);
            output.WriteInt64(LotsRequested);
          }
          if (LotsExecuted != 0L) {
            output.WriteRawTag(224, 1);
            output.WriteInt64(LotsExecuted);
          }
          if (LotsLeft != 0L) {
            output.WriteRawTag(232, 1);
            output.WriteInt64(LotsLeft);
          }
          if (LotsCancelled != 0L) {
            output.WriteRawTag(240, 1);
            output.WriteInt64(LotsCancelled);
          }
          if (HasMarker) {
            // 31<<3|0 = 248 encodes as the bytes 248 and 1.
            output.WriteRawTag(248, 1);
            output.WriteEnum((int) Marker);
          }
          // Writes every trade with the tag from the codec; an empty list writes nothing.
          trades_.WriteTo(ref output, _repeated_trades_codec);
          if (completionTime_ != null) {
            // 35<<3|2 = 282: the low seven bits 26 plus the continuation bit give 154, and 282>>7
            // = 2.
            output.WriteRawTag(154, 2);
            output.WriteMessage(CompletionTime);
          }
          if (Exchange.Length != 0) {
            // 36<<3|2 = 290, encoded as 162 and 2.
            output.WriteRawTag(162, 2);
            output.WriteString(Exchange);
          }
          if (InstrumentUid.Length != 0) {
            // 41<<3|2 = 330, encoded as 202 and 2.
            output.WriteRawTag(202, 2);
            output.WriteString(InstrumentUid);
          }
          // Unrecognised fields come last, after all known fields.
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public int CalculateSize() {
          // Mirrors InternalWriteTo condition for condition. Fields 1 to 13 add 1 tag byte and
          // later fields add 2. A string such as "ABCD" costs 1 + 1 + 4 = 6 bytes: the tag, the
          // length byte and the characters.
          int size = 0;
          if (OrderId.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(OrderId);
          }
          if (HasOrderRequestId) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(OrderRequestId);
          }
          if (ClientCode.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(ClientCode);
          }
          if (createdAt_ != null) {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(CreatedAt);
          }
          if (ExecutionReportStatus != global::Tinkoff.InvestApi.V1.OrderExecutionReportStatus.ExecutionReportStatusUnspecified) {
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ExecutionReportStatus);
          }
          if (HasStatusInfo) {
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) StatusInfo);
          }
          if (Ticker.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(Ticker);
          }
          if (ClassCode.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(ClassCode);
          }
          if (LotSize != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(LotSize);
          }
          if (Direction != global::Tinkoff.InvestApi.V1.OrderDirection.Unspecified) {
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Direction);
          }
          if (TimeInForce != global::Tinkoff.InvestApi.V1.TimeInForceType.TimeInForceUnspecified) {
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) TimeInForce);
          }
          if (OrderType != global::Tinkoff.InvestApi.V1.OrderType.Unspecified) {
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) OrderType);
          }
          if (AccountId.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(AccountId);
          }
          if (initialOrderPrice_ != null) {
            // From field 22 onward the tag takes two bytes, matching the byte pairs written above.
            size += 2 + pb::CodedOutputStream.ComputeMessageSize(InitialOrderPrice);
          }
          if (orderPrice_ != null) {
            size += 2 + pb::CodedOutputStream.ComputeMessageSize(OrderPrice);
          }
          if (amount_ != null) {
            size += 2 + pb::CodedOutputStream.ComputeMessageSize(Amount);
          }
          if (executedOrderPrice_ != null) {
            size += 2 + pb::CodedOutputStream.ComputeMessageSize(ExecutedOrderPrice);
          }
          if (Currency.Length != 0) {
            size += 2 + pb::CodedOutputStream.ComputeStringSize(Currency);
          }
          if (LotsRequested != 0L) {
            size += 2 + pb::CodedOutputStream.ComputeInt64Size(LotsRequested);
          }
          if (LotsExecuted != 0L) {
            size += 2 + pb::CodedOutputStream.ComputeInt64Size(LotsExecuted);
          }
          if (LotsLeft != 0L) {
            size += 2 + pb::CodedOutputStream.ComputeInt64Size(LotsLeft);
          }
          if (LotsCancelled != 0L) {
            size += 2 + pb::CodedOutputStream.ComputeInt64Size(LotsCancelled);
          }
          if (HasMarker) {
            size += 2 + pb::CodedOutputStream.ComputeEnumSize((int) Marker);
          }
          // Includes each element's tag and length prefix as well as the trade bodies.
          size += trades_.CalculateSize(_repeated_trades_codec);
          if (completionTime_ != null) {
            size += 2 + pb::CodedOutputStream.ComputeMessageSize(CompletionTime);
          }
          if (Exchange.Length != 0) {
            size += 2 + pb::CodedOutputStream.ComputeStringSize(Exchange);
          }
          if (InstrumentUid.Length != 0) {
            size += 2 + pb::CodedOutputStream.ComputeStringSize(InstrumentUid);
          }
          // Counts the same unknown bytes that InternalWriteTo writes last.
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public void MergeFrom(OrderState other) {
          // A null source leaves this record unchanged.
          if (other == null) {
            return;
          }
          // Scalars and plain strings overwrite only when other holds a non-default value, so a
          // merge cannot reset a field to 0 or "". If this has LotsLeft 5 and other has 0, the
          // result keeps 5.
          if (other.OrderId.Length != 0) {
            OrderId = other.OrderId;
          }
          // Presence-tracked fields copy whenever they are set in other, even when the value is ""
          // or the zero enum.
          if (other.HasOrderRequestId) {
            OrderRequestId = other.OrderRequestId;
          }
          if (other.ClientCode.Length != 0) {
            ClientCode = other.ClientCode;
          }
          // Sub-messages merge recursively instead of being replaced. An empty one is created
          // first if this side has none.
          if (other.createdAt_ != null) {
            if (createdAt_ == null) {
              CreatedAt = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            CreatedAt.MergeFrom(other.CreatedAt);
          }
          if (other.ExecutionReportStatus != global::Tinkoff.InvestApi.V1.OrderExecutionReportStatus.ExecutionReportStatusUnspecified) {
            ExecutionReportStatus = other.ExecutionReportStatus;
          }
          if (other.HasStatusInfo) {
            StatusInfo = other.StatusInfo;
          }
          if (other.Ticker.Length != 0) {
            Ticker = other.Ticker;
          }
          if (other.ClassCode.Length != 0) {
            ClassCode = other.ClassCode;
          }
          if (other.LotSize != 0) {
            LotSize = other.LotSize;
          }
          if (other.Direction != global::Tinkoff.InvestApi.V1.OrderDirection.Unspecified) {
            Direction = other.Direction;
          }
          if (other.TimeInForce != global::Tinkoff.InvestApi.V1.TimeInForceType.TimeInForceUnspecified) {
            TimeInForce = other.TimeInForce;
          }
          if (other.OrderType != global::Tinkoff.InvestApi.V1.OrderType.Unspecified) {
            OrderType = other.OrderType;
          }
          if (other.AccountId.Length != 0) {
            AccountId = other.AccountId;
          }
          // Combines the two price values through MoneyValue's own MergeFrom rather than taking
          // other's object.
          if (other.initialOrderPrice_ != null) {
            if (initialOrderPrice_ == null) {
              InitialOrderPrice = new global::Tinkoff.InvestApi.V1.MoneyValue();
            }
            InitialOrderPrice.MergeFrom(other.InitialOrderPrice);
          }
          if (other.orderPrice_ != null) {
            if (orderPrice_ == null) {
              OrderPrice = new global::Tinkoff.InvestApi.V1.MoneyValue();
            }
            OrderPrice.MergeFrom(other.OrderPrice);
          }
          if (other.amount_ != null) {
            if (amount_ == null) {
              Amount = new global::Tinkoff.InvestApi.V1.MoneyValue();
            }
            Amount.MergeFrom(other.Amount);
          }
          if (other.executedOrderPrice_ != null) {
            if (executedOrderPrice_ == null) {
              ExecutedOrderPrice = new global::Tinkoff.InvestApi.V1.MoneyValue();
            }
            ExecutedOrderPrice.MergeFrom(other.ExecutedOrderPrice);
          }
          if (other.Currency.Length != 0) {
            Currency = other.Currency;
          }
          if (other.LotsRequested != 0L) {
            LotsRequested = other.LotsRequested;
          }
          if (other.LotsExecuted != 0L) {
            LotsExecuted = other.LotsExecuted;
          }
          if (other.LotsLeft != 0L) {
            LotsLeft = other.LotsLeft;
          }
          if (other.LotsCancelled != 0L) {
            LotsCancelled = other.LotsCancelled;
          }
          if (other.HasMarker) {
            Marker = other.Marker;
          }
          // Trades are appended, not replaced: 2 existing plus 3 from other gives 5.
          trades_.Add(other.trades_);
          if (other.completionTime_ != null) {
            if (completionTime_ == null) {
              CompletionTime = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            CompletionTime.MergeFrom(other.CompletionTime);
          }
          if (other.Exchange.Length != 0) {
            Exchange = other.Exchange;
          }
          if (other.InstrumentUid.Length != 0) {
            InstrumentUid = other.InstrumentUid;
          }
          // Unknown fields from both records are combined.
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
          // Runs InternalMergeFrom over the input, on top of whatever this record already holds.
          input.ReadRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          // Reads tags until ReadTag returns 0 at the end of this record's bytes. Any tag not
          // listed is kept as an unknown field.
          while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 10: {
                // When a string or scalar field appears more than once, the last occurrence wins
                // because each read simply assigns.
                OrderId = input.ReadString();
                break;
              }
              case 18: {
                OrderRequestId = input.ReadString();
                break;
              }
              case 26: {
                ClientCode = input.ReadString();
                break;
              }
              case 34: {
                // Repeated occurrences of a message field merge into the existing instance instead
                // of replacing it.
                if (createdAt_ == null) {
                  CreatedAt = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                }
                input.ReadMessage(CreatedAt);
                break;
              }
              case 40: {
                // ReadEnum returns the raw integer. The cast keeps numbers outside the declared
                // members as they are, so they are written back unchanged.
                ExecutionReportStatus = (global::Tinkoff.InvestApi.V1.OrderExecutionReportStatus) input.ReadEnum();
                break;
              }
              case 48: {
                // Assigning through the property sets bit 1, so any status_info on the wire counts
                // as present, including 0.
                StatusInfo = (global::Tinkoff.InvestApi.V1.OrderStateStreamResponse.Types.StatusCauseInfo) input.ReadEnum();
                break;
              }
              case 58: {
                Ticker = input.ReadString();
                break;
              }
              case 66: {
                ClassCode = input.ReadString();
                break;
              }
              case 72: {
                // Read as a varint, matching WriteInt32 on output.
                LotSize = input.ReadInt32();
                break;
              }
              case 80: {
                Direction = (global::Tinkoff.InvestApi.V1.OrderDirection) input.ReadEnum();
                break;
              }
              case 88: {
                TimeInForce = (global::Tinkoff.InvestApi.V1.TimeInForceType) input.ReadEnum();
                break;
              }
              case 96: {
                OrderType = (global::Tinkoff.InvestApi.V1.OrderType) input.ReadEnum();
                break;
              }
              case 106: {
                AccountId = input.ReadString();
                break;
              }
              // ReadTag returns the fully decoded tag, 178 for field 22. That value equals the
              // first encoded byte here, although the writer emits the pair 178 and 1.
              case 178: {
                if (initialOrderPrice_ == null) {
                  InitialOrderPrice = new global::Tinkoff.InvestApi.V1.MoneyValue();
                }
                input.ReadMessage(InitialOrderPrice);
                break;
              }
              case 186: {
                if (orderPrice_ == null) {
                  OrderPrice = new global::Tinkoff.InvestApi.V1.MoneyValue();
                }
                input.ReadMessage(OrderPrice);
                break;
              }
              case 194: {
                if (amount_ == null) {
                  Amount = new global::Tinkoff.InvestApi.V1.MoneyValue();
                }
                input.ReadMessage(Amount);
                break;
              }
              case 202: {
                if (executedOrderPrice_ == null) {
                  ExecutedOrderPrice = new global::Tinkoff.InvestApi.V1.MoneyValue();
                }
                input.ReadMessage(ExecutedOrderPrice);
                break;
              }
              case 210: {
                Currency = input.ReadString();
                break;
              }
              case 216: {
                // Decoded tag 216 corresponds to field 27; the writer sends it as 216 and 1.
                LotsRequested = input.ReadInt64();
                break;
              }
              case 224: {
                LotsExecuted = input.ReadInt64();
                break;
              }
              case 232: {
                LotsLeft = input.ReadInt64();
                break;
              }
              case 240: {
                LotsCancelled = input.ReadInt64();
                break;
              }
              case 248: {
                // Sets bit 2 through the property, so a parsed marker always reads as present.
                Marker = (global::Tinkoff.InvestApi.V1.OrderStateStreamResponse.Types.MarkerType) input.ReadEnum();
                break;
              }
              case 266: {
                // 266 is the decoded tag for field 33. Entries read here are appended to any
                // trades already held.
                trades_.AddEntriesFrom(ref input, _repeated_trades_codec);
                break;
              }
              // 282 is the decoded tag for field 35; on the wire it appears as 154 and 2.
              case 282: {
                if (completionTime_ == null) {
                  CompletionTime = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                }
                input.ReadMessage(CompletionTime);
                break;
              }
              case 290: {
                // 290 is the decoded tag for field 36.
                Exchange = input.ReadString();
                break;
              }
              case 330: {
                // 330 is the decoded tag for field 41, the last field this record reads.
                InstrumentUid = input.ReadString();
                break;
              }
            }
          }
        }

      }
    }
    #endregion

  }

}

#endregion Designer generated code

/*
 * Holds one item of a market-data stream as a protobuf message whose payload is exactly one of
 * eleven sub-messages, ranging from subscription statuses to candles, trades, order books, trading
 * statuses, pings and last prices. Every typed property reads and writes the shared payload_ and
 * payloadCase_ pair, so setting one payload drops any other. Copying, equality, hashing, sizing,
 * writing and merging all branch on payloadCase_ and touch only the active payload plus any
 * preserved unknown fields. Parsing reads tagged fields until input ends, merging a repeated
 * occurrence of the active field and replacing the payload when a different field arrives.
 */
#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace Tinkoff.InvestApi.V1 {
  /// <summary>
  /// Sealed message type implementing both the generic message interface and the buffer interface;
  /// the buffer interface supplies the ref-context write and parse paths that WriteTo and
  /// MergeFrom(CodedInputStream) reach through the protobuf library.
  /// </summary>
  public sealed class MarketDataResponse : pb::IMessage<MarketDataResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One parser shared by all callers; its factory yields an empty instance, which parsing then
    /// fills through InternalMergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<MarketDataResponse> _parser = new pb::MessageParser<MarketDataResponse>(() => new MarketDataResponse());
    /// <summary>
    /// Holds fields read off the wire whose tags the parse switch does not handle, so they are
    /// written back out; stays null until the first such field appears.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// Each member's value equals the field number of the payload it names (Candle = 5, LastPrice =
    /// 11), so casting payloadCase_ to int in GetHashCode mixes in the field number; None = 0 means
    /// no payload is set.
    /// </summary>
    public enum PayloadOneofCase {
      None = 0,
      SubscribeCandlesResponse = 1,
      SubscribeOrderBookResponse = 2,
      SubscribeTradesResponse = 3,
      SubscribeInfoResponse = 4,
      Candle = 5,
      Trade = 6,
      Orderbook = 7,
      TradingStatus = 8,
      Ping = 9,
      SubscribeLastPriceResponse = 10,
      LastPrice = 11,
    }

    /// <summary>
    /// Shared parser for callers, e.g. Parser.ParseFrom on received bytes to get a filled message.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<MarketDataResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Picks this type's descriptor by its position in the reflection class's list of message
      // types, so the index has to follow the order of messages in that schema.
      get { return global::Tinkoff.InvestApi.V1.MarketdataReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Starts empty: payloadCase_ is None, payload_ is null and there are no unknown fields.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MarketDataResponse() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MarketDataResponse(MarketDataResponse other) : this() {
      // Deep copy: only the active payload is cloned, through its own Clone, and assigned through
      // its property, which also sets payloadCase_; when other holds None, no case matches and the
      // copy keeps an empty payload.
      switch (other.PayloadCase) {
        case PayloadOneofCase.SubscribeCandlesResponse:
          SubscribeCandlesResponse = other.SubscribeCandlesResponse.Clone();
          break;
        case PayloadOneofCase.SubscribeOrderBookResponse:
          SubscribeOrderBookResponse = other.SubscribeOrderBookResponse.Clone();
          break;
        case PayloadOneofCase.SubscribeTradesResponse:
          SubscribeTradesResponse = other.SubscribeTradesResponse.Clone();
          break;
        case PayloadOneofCase.SubscribeInfoResponse:
          SubscribeInfoResponse = other.SubscribeInfoResponse.Clone();
          break;
        case PayloadOneofCase.Candle:
          Candle = other.Candle.Clone();
          break;
        case PayloadOneofCase.Trade:
          Trade = other.Trade.Clone();
          break;
        case PayloadOneofCase.Orderbook:
          Orderbook = other.Orderbook.Clone();
          break;
        case PayloadOneofCase.TradingStatus:
          TradingStatus = other.TradingStatus.Clone();
          break;
        case PayloadOneofCase.Ping:
          Ping = other.Ping.Clone();
          break;
        case PayloadOneofCase.SubscribeLastPriceResponse:
          SubscribeLastPriceResponse = other.SubscribeLastPriceResponse.Clone();
          break;
        case PayloadOneofCase.LastPrice:
          LastPrice = other.LastPrice.Clone();
          break;
      }

      // Unknown fields are cloned as well, so the copy writes them back out just as the source
      // would.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MarketDataResponse Clone() {
      // Returns a deep copy built by the copy constructor above.
      return new MarketDataResponse(this);
    }

    /// <summary>Field number for the "subscribe_candles_response" field.</summary>
    public const int SubscribeCandlesResponseFieldNumber = 1;
    /// <summary>
    /// Подтверждение/отмена подписки на свечи.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Tinkoff.InvestApi.V1.SubscribeCandlesResponse SubscribeCandlesResponse {
      // Returns the payload only when this case is active; any other case yields null, which
      // Equals and MergeFrom rely on when they read the properties of inactive cases.
      get { return payloadCase_ == PayloadOneofCase.SubscribeCandlesResponse ? (global::Tinkoff.InvestApi.V1.SubscribeCandlesResponse) payload_ : null; }
      set {
        // Value and case are always stored together; assigning null clears the payload whatever
        // case was active, e.g. setting SubscribeCandlesResponse = null while a Trade is held
        // drops the Trade as well.
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.SubscribeCandlesResponse;
      }
    }

    /// <summary>Field number for the "subscribe_order_book_response" field.</summary>
    public const int SubscribeOrderBookResponseFieldNumber = 2;
    /// <summary>
    /// Статус подписки на стаканы.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Tinkoff.InvestApi.V1.SubscribeOrderBookResponse SubscribeOrderBookResponse {
      get { return payloadCase_ == PayloadOneofCase.SubscribeOrderBookResponse ? (global::Tinkoff.InvestApi.V1.SubscribeOrderBookResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.SubscribeOrderBookResponse;
      }
    }

    /// <summary>Field number for the "subscribe_trades_response" field.</summary>
    public const int SubscribeTradesResponseFieldNumber = 3;
    /// <summary>
    /// Статус подписки на обезличенные сделки.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Tinkoff.InvestApi.V1.SubscribeTradesResponse SubscribeTradesResponse {
      get { return payloadCase_ == PayloadOneofCase.SubscribeTradesResponse ? (global::Tinkoff.InvestApi.V1.SubscribeTradesResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.SubscribeTradesResponse;
      }
    }

    /// <summary>Field number for the "subscribe_info_response" field.</summary>
    public const int SubscribeInfoResponseFieldNumber = 4;
    /// <summary>
    /// Статус подписки на торговый статус
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Tinkoff.InvestApi.V1.SubscribeInfoResponse SubscribeInfoResponse {
      get { return payloadCase_ == PayloadOneofCase.SubscribeInfoResponse ? (global::Tinkoff.InvestApi.V1.SubscribeInfoResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.SubscribeInfoResponse;
      }
    }

    /// <summary>Field number for the "candle" field.</summary>
    public const int CandleFieldNumber = 5;
    /// <summary>
    /// Свеча.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Tinkoff.InvestApi.V1.Candle Candle {
      get { return payloadCase_ == PayloadOneofCase.Candle ? (global::Tinkoff.InvestApi.V1.Candle) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Candle;
      }
    }

    /// <summary>Field number for the "trade" field.</summary>
    public const int TradeFieldNumber = 6;
    /// <summary>
    /// Сделка.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Tinkoff.InvestApi.V1.Trade Trade {
      get { return payloadCase_ == PayloadOneofCase.Trade ? (global::Tinkoff.InvestApi.V1.Trade) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Trade;
      }
    }

    /// <summary>Field number for the "orderbook" field.</summary>
    public const int OrderbookFieldNumber = 7;
    /// <summary>
    /// Стакан.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Tinkoff.InvestApi.V1.OrderBook Orderbook {
      get { return payloadCase_ == PayloadOneofCase.Orderbook ? (global::Tinkoff.InvestApi.V1.OrderBook) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Orderbook;
      }
    }

    /// <summary>Field number for the "trading_status" field.</summary>
    public const int TradingStatusFieldNumber = 8;
    /// <summary>
    /// Торговый статус.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Tinkoff.InvestApi.V1.TradingStatus TradingStatus {
      get { return payloadCase_ == PayloadOneofCase.TradingStatus ? (global::Tinkoff.InvestApi.V1.TradingStatus) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.TradingStatus;
      }
    }

    /// <summary>Field number for the "ping" field.</summary>
    public const int PingFieldNumber = 9;
    /// <summary>
    /// Проверка активности стрима
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Tinkoff.InvestApi.V1.Ping Ping {
      get { return payloadCase_ == PayloadOneofCase.Ping ? (global::Tinkoff.InvestApi.V1.Ping) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Ping;
      }
    }

    /// <summary>Field number for the "subscribe_last_price_response" field.</summary>
    public const int SubscribeLastPriceResponseFieldNumber = 10;
    /// <summary>
    /// Статус подписки на цены последний сделок.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Tinkoff.InvestApi.V1.SubscribeLastPriceResponse SubscribeLastPriceResponse {
      get { return payloadCase_ == PayloadOneofCase.SubscribeLastPriceResponse ? (global::Tinkoff.InvestApi.V1.SubscribeLastPriceResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.SubscribeLastPriceResponse;
      }
    }

    /// <summary>Field number for the "last_price" field.</summary>
    public const int LastPriceFieldNumber = 11;
    /// <summary>
    /// Последняя цена инструмента.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Tinkoff.InvestApi.V1.LastPrice LastPrice {
      get { return payloadCase_ == PayloadOneofCase.LastPrice ? (global::Tinkoff.InvestApi.V1.LastPrice) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.LastPrice;
      }
    }

    /// <summary>
    /// One slot shared by all eleven payload properties, paired with payloadCase_, which tells how
    /// to cast it; through the setters and ClearPayload the case is None exactly when the slot is
    /// null.
    /// </summary>
    private object payload_;
    /// <summary>Enum of possible cases for the "payload" oneof.</summary>
    private PayloadOneofCase payloadCase_ = PayloadOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PayloadOneofCase PayloadCase {
      // Callers should switch on this before reading a payload property, since every inactive
      // property returns null.
      get { return payloadCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearPayload() {
      // Resets both halves of the pair, so the link between payloadCase_ and payload_ still holds
      // afterwards.
      payloadCase_ = PayloadOneofCase.None;
      payload_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // An argument of another type becomes null through the as cast and so compares unequal.
      return Equals(other as MarketDataResponse);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(MarketDataResponse other) {
      // A null argument is never equal, and the same reference is equal before any field is
      // compared.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Each comparison pairs properties that are null unless their case is active, so the
      // messages pass these checks only when the same case holds equal payloads or both hold none;
      // e.g. a Candle against a Trade fails here on Candle versus null.
      if (!object.Equals(SubscribeCandlesResponse, other.SubscribeCandlesResponse)) return false;
      if (!object.Equals(SubscribeOrderBookResponse, other.SubscribeOrderBookResponse)) return false;
      if (!object.Equals(SubscribeTradesResponse, other.SubscribeTradesResponse)) return false;
      if (!object.Equals(SubscribeInfoResponse, other.SubscribeInfoResponse)) return false;
      if (!object.Equals(Candle, other.Candle)) return false;
      if (!object.Equals(Trade, other.Trade)) return false;
      if (!object.Equals(Orderbook, other.Orderbook)) return false;
      if (!object.Equals(TradingStatus, other.TradingStatus)) return false;
      if (!object.Equals(Ping, other.Ping)) return false;
      if (!object.Equals(SubscribeLastPriceResponse, other.SubscribeLastPriceResponse)) return false;
      if (!object.Equals(LastPrice, other.LastPrice)) return false;
      // The payload case is compared explicitly as well, before the unknown fields.
      if (PayloadCase != other.PayloadCase) return false;
      // Unknown fields take part too, so two messages with identical payloads but different
      // preserved unknown fields are unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in the active payload's hash and then the case number; e.g. a Ping
      // whose own hash is h gives 1 ^ h ^ 9, and an empty message with no unknown fields gives 1 ^
      // 0 = 1.
      int hash = 1;
      if (payloadCase_ == PayloadOneofCase.SubscribeCandlesResponse) hash ^= SubscribeCandlesResponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.SubscribeOrderBookResponse) hash ^= SubscribeOrderBookResponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.SubscribeTradesResponse) hash ^= SubscribeTradesResponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.SubscribeInfoResponse) hash ^= SubscribeInfoResponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Candle) hash ^= Candle.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Trade) hash ^= Trade.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Orderbook) hash ^= Orderbook.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.TradingStatus) hash ^= TradingStatus.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Ping) hash ^= Ping.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.SubscribeLastPriceResponse) hash ^= SubscribeLastPriceResponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.LastPrice) hash ^= LastPrice.GetHashCode();
      // Mixing in the case number lets payloads with equal hashes under different cases still hash
      // apart.
      hash ^= (int) payloadCase_;
      // Unknown fields enter the hash only when any were read, in line with their part in Equals.
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Renders a JSON diagnostic form through the protobuf library's formatter, suited to logs
      // rather than to wire exchange.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Hands the stream to the library, which then calls InternalWriteTo below with a write
      // context.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // At most one payload branch fires because payloadCase_ holds one value; each writes a tag,
      // then the length-prefixed sub-message.
      if (payloadCase_ == PayloadOneofCase.SubscribeCandlesResponse) {
        // Each tag is the field number shifted left three bits, with wire type 2
        // (length-delimited) in the low bits: field 1 gives 1 << 3 | 2 = 10, and field 11 gives 88
        // | 2 = 90, the same values the parse switch matches.
        output.WriteRawTag(10);
        output.WriteMessage(SubscribeCandlesResponse);
      }
      if (payloadCase_ == PayloadOneofCase.SubscribeOrderBookResponse) {
        output.WriteRawTag(18);
        output.WriteMessage(SubscribeOrderBookResponse);
      }
      if (payloadCase_ == PayloadOneofCase.SubscribeTradesResponse) {
        output.WriteRawTag(26);
        output.WriteMessage(SubscribeTradesResponse);
      }
      if (payloadCase_ == PayloadOneofCase.SubscribeInfoResponse) {
        output.WriteRawTag(34);
        output.WriteMessage(SubscribeInfoResponse);
      }
      if (payloadCase_ == PayloadOneofCase.Candle) {
        output.WriteRawTag(42);
        output.WriteMessage(Candle);
      }
      if (payloadCase_ == PayloadOneofCase.Trade) {
        output.WriteRawTag(50);
        output.WriteMessage(Trade);
      }
      if (payloadCase_ == PayloadOneofCase.Orderbook) {
        output.WriteRawTag(58);
        output.WriteMessage(Orderbook);
      }
      if (payloadCase_ == PayloadOneofCase.TradingStatus) {
        output.WriteRawTag(66);
        output.WriteMessage(TradingStatus);
      }
      if (payloadCase_ == PayloadOneofCase.Ping) {
        output.WriteRawTag(74);
        output.WriteMessage(Ping);
      }
      if (payloadCase_ == PayloadOneofCase.SubscribeLastPriceResponse) {
        output.WriteRawTag(82);
        output.WriteMessage(SubscribeLastPriceResponse);
      }
      if (payloadCase_ == PayloadOneofCase.LastPrice) {
        output.WriteRawTag(90);
        output.WriteMessage(LastPrice);
      }
      // Unknown fields are written last, after the payload, in the form they were read.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Has to agree byte for byte with InternalWriteTo, since this size becomes the length prefix
      // when the message is nested in another one.
      int size = 0;
      if (payloadCase_ == PayloadOneofCase.SubscribeCandlesResponse) {
        // One byte for the tag, because every tag here (10 to 90) is below 128 and fits in one
        // varint byte, plus the sub-message's length prefix and body from ComputeMessageSize.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SubscribeCandlesResponse);
      }
      if (payloadCase_ == PayloadOneofCase.SubscribeOrderBookResponse) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SubscribeOrderBookResponse);
      }
      if (payloadCase_ == PayloadOneofCase.SubscribeTradesResponse) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SubscribeTradesResponse);
      }
      if (payloadCase_ == PayloadOneofCase.SubscribeInfoResponse) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SubscribeInfoResponse);
      }
      if (payloadCase_ == PayloadOneofCase.Candle) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Candle);
      }
      if (payloadCase_ == PayloadOneofCase.Trade) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Trade);
      }
      if (payloadCase_ == PayloadOneofCase.Orderbook) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Orderbook);
      }
      if (payloadCase_ == PayloadOneofCase.TradingStatus) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(TradingStatus);
      }
      if (payloadCase_ == PayloadOneofCase.Ping) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Ping);
      }
      if (payloadCase_ == PayloadOneofCase.SubscribeLastPriceResponse) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SubscribeLastPriceResponse);
      }
      if (payloadCase_ == PayloadOneofCase.LastPrice) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(LastPrice);
      }
      // Unknown fields add their own encoded size, matching what InternalWriteTo emits for them.
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(MarketDataResponse other) {
      // Merging null leaves this message unchanged.
      if (other == null) {
        return;
      }
      // When other's case matches this one, its payload is merged field by field into the existing
      // one; when it differs, the property read returns null, so a fresh instance is assigned,
      // which switches the case and discards the old payload. With None, only the unknown fields
      // are merged.
      switch (other.PayloadCase) {
        case PayloadOneofCase.SubscribeCandlesResponse:
          // Null here means either no payload or a different active case; both lead to a new empty
          // instance that replaces whatever was held.
          if (SubscribeCandlesResponse == null) {
            SubscribeCandlesResponse = new global::Tinkoff.InvestApi.V1.SubscribeCandlesResponse();
          }
          // The other side is non-null here because the switch selected its active case.
          SubscribeCandlesResponse.MergeFrom(other.SubscribeCandlesResponse);
          break;
        case PayloadOneofCase.SubscribeOrderBookResponse:
          if (SubscribeOrderBookResponse == null) {
            SubscribeOrderBookResponse = new global::Tinkoff.InvestApi.V1.SubscribeOrderBookResponse();
          }
          SubscribeOrderBookResponse.MergeFrom(other.SubscribeOrderBookResponse);
          break;
        case PayloadOneofCase.SubscribeTradesResponse:
          if (SubscribeTradesResponse == null) {
            SubscribeTradesResponse = new global::Tinkoff.InvestApi.V1.SubscribeTradesResponse();
          }
          SubscribeTradesResponse.MergeFrom(other.SubscribeTradesResponse);
          break;
        case PayloadOneofCase.SubscribeInfoResponse:
          if (SubscribeInfoResponse == null) {
            SubscribeInfoResponse = new global::Tinkoff.InvestApi.V1.SubscribeInfoResponse();
          }
          SubscribeInfoResponse.MergeFrom(other.SubscribeInfoResponse);
          break;
        case PayloadOneofCase.Candle:
          if (Candle == null) {
            Candle = new global::Tinkoff.InvestApi.V1.Candle();
          }
          Candle.MergeFrom(other.Candle);
          break;
        case PayloadOneofCase.Trade:
          if (Trade == null) {
            Trade = new global::Tinkoff.InvestApi.V1.Trade();
          }
          Trade.MergeFrom(other.Trade);
          break;
        case PayloadOneofCase.Orderbook:
          if (Orderbook == null) {
            Orderbook = new global::Tinkoff.InvestApi.V1.OrderBook();
          }
          Orderbook.MergeFrom(other.Orderbook);
          break;
        case PayloadOneofCase.TradingStatus:
          if (TradingStatus == null) {
            TradingStatus = new global::Tinkoff.InvestApi.V1.TradingStatus();
          }
          TradingStatus.MergeFrom(other.TradingStatus);
          break;
        case PayloadOneofCase.Ping:
          if (Ping == null) {
            Ping = new global::Tinkoff.InvestApi.V1.Ping();
          }
          Ping.MergeFrom(other.Ping);
          break;
        case PayloadOneofCase.SubscribeLastPriceResponse:
          if (SubscribeLastPriceResponse == null) {
            SubscribeLastPriceResponse = new global::Tinkoff.InvestApi.V1.SubscribeLastPriceResponse();
          }
          SubscribeLastPriceResponse.MergeFrom(other.SubscribeLastPriceResponse);
          break;
        case PayloadOneofCase.LastPrice:
          if (LastPrice == null) {
            LastPrice = new global::Tinkoff.InvestApi.V1.LastPrice();
          }
          LastPrice.MergeFrom(other.LastPrice);
          break;
      }

      // Unknown fields of other are merged into this message's set, which may have been null
      // before.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Delegates to the library, which drives InternalMergeFrom below with a parse context;
      // existing content is merged into, not cleared first.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // Reads tags until ReadTag returns 0, which marks the end of the input or of the current
      // length-limited nested message.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag not listed, including a known field number with an unexpected wire type, is
            // kept in the unknown field set rather than rejected.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // Each case starts from a new sub-message; if the same field is already active, its
          // current content is merged in first so that a repeated occurrence on the wire extends
          // it. Otherwise the payload of another case is dropped when the setter runs.
          case 10: {
            global::Tinkoff.InvestApi.V1.SubscribeCandlesResponse subBuilder = new global::Tinkoff.InvestApi.V1.SubscribeCandlesResponse();
            if (payloadCase_ == PayloadOneofCase.SubscribeCandlesResponse) {
              subBuilder.MergeFrom(SubscribeCandlesResponse);
            }
            // Reads the length-prefixed body into subBuilder, laying wire values over any content
            // merged in just before.
            input.ReadMessage(subBuilder);
            // Assigning through the property sets payloadCase_, so whichever payload field appears
            // last in the stream decides the final case.
            SubscribeCandlesResponse = subBuilder;
            break;
          }
          case 18: {
            global::Tinkoff.InvestApi.V1.SubscribeOrderBookResponse subBuilder = new global::Tinkoff.InvestApi.V1.SubscribeOrderBookResponse();
            if (payloadCase_ == PayloadOneofCase.SubscribeOrderBookResponse) {
              subBuilder.MergeFrom(SubscribeOrderBookResponse);
            }
            input.ReadMessage(subBuilder);
            SubscribeOrderBookResponse = subBuilder;
            break;
          }
          case 26: {
            global::Tinkoff.InvestApi.V1.SubscribeTradesResponse subBuilder = new global::Tinkoff.InvestApi.V1.SubscribeTradesResponse();
            if (payloadCase_ == PayloadOneofCase.SubscribeTradesResponse) {
              subBuilder.MergeFrom(SubscribeTradesResponse);
            }
            input.ReadMessage(subBuilder);
            SubscribeTradesResponse = subBuilder;
            break;
          }
          case 34: {
            global::Tinkoff.InvestApi.V1.SubscribeInfoResponse subBuilder = new global::Tinkoff.InvestApi.V1.SubscribeInfoResponse();
            if (payloadCase_ == PayloadOneofCase.SubscribeInfoResponse) {
              subBuilder.MergeFrom(SubscribeInfoResponse);
            }
            input.ReadMessage(subBuilder);
            SubscribeInfoResponse = subBuilder;
            break;
          }
          case 42: {
            global::Tinkoff.InvestApi.V1.Candle subBuilder = new global::Tinkoff.InvestApi.V1.Candle();
            if (payloadCase_ == PayloadOneofCase.Candle) {
              subBuilder.MergeFrom(Candle);
            }
            input.ReadMessage(subBuilder);
            Candle = subBuilder;
            break;
          }
          case 50: {
            global::Tinkoff.InvestApi.V1.Trade subBuilder = new global::Tinkoff.InvestApi.V1.Trade();
            if (payloadCase_ == PayloadOneofCase.Trade) {
              subBuilder.MergeFrom(Trade);
            }
            input.ReadMessage(subBuilder);
            Trade = subBuilder;
            break;
          }
          case 58: {
            global::Tinkoff.InvestApi.V1.OrderBook subBuilder = new global::Tinkoff.InvestApi.V1.OrderBook();
            if (payloadCase_ == PayloadOneofCase.Orderbook) {
              subBuilder.MergeFrom(Orderbook);
            }
            input.ReadMessage(subBuilder);
            Orderbook = subBuilder;
            break;
          }
          case 66: {
            global::Tinkoff.InvestApi.V1.TradingStatus subBuilder = new global::Tinkoff.InvestApi.V1.TradingStatus();
            if (payloadCase_ == PayloadOneofCase.TradingStatus) {
              subBuilder.MergeFrom(TradingStatus);
            }
            input.ReadMessage(subBuilder);
            TradingStatus = subBuilder;
            break;
          }
          case 74: {
            global::Tinkoff.InvestApi.V1.Ping subBuilder = new global::Tinkoff.InvestApi.V1.Ping();
            if (payloadCase_ == PayloadOneofCase.Ping) {
              subBuilder.MergeFrom(Ping);
            }
            input.ReadMessage(subBuilder);
            Ping = subBuilder;
            break;
          }
          case 82: {
            global::Tinkoff.InvestApi.V1.SubscribeLastPriceResponse subBuilder = new global::Tinkoff.InvestApi.V1.SubscribeLastPriceResponse();
            if (payloadCase_ == PayloadOneofCase.SubscribeLastPriceResponse) {
              subBuilder.MergeFrom(SubscribeLastPriceResponse);
            }
            input.ReadMessage(subBuilder);
            SubscribeLastPriceResponse = subBuilder;
            break;
          }
          // Last field number, 11, tagged 90; it follows the same merge-or-replace pattern as the
          // cases above.
          case 90: {
            global::Tinkoff.InvestApi.V1.LastPrice subBuilder = new global::Tinkoff.InvestApi.V1.LastPrice();
            if (payloadCase_ == PayloadOneofCase.LastPrice) {
              subBuilder.MergeFrom(LastPrice);
            }
            input.ReadMessage(subBuilder);
            LastPrice = subBuilder;
            break;
          }
        }
      }
    }

  }

}

#endregion

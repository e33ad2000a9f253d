#pragma warning disable 0414, 1591

#region Designer generated code

using grpc = global::Grpc.Core;
using pb = global::Google.Protobuf;

namespace Tinkoff.InvestApi.V1 
{
  public sealed class TradesStreamRequest : pb::IMessage<TradesStreamRequest>
  #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      , pb::IBufferMessage
  #endif
  {
      private static readonly pb::MessageParser<TradesStreamRequest> _parser = new pb::MessageParser<TradesStreamRequest>(() => new TradesStreamRequest());
      private pb::UnknownFieldSet _unknownFields;

      public static pb::MessageParser<TradesStreamRequest> Parser {
          get {
          return _parser;
      }
      }

      public static pb::Reflection.MessageDescriptor Descriptor {
          get {
          return global::Tinkoff.InvestApi.V1.OrdersReflection.Descriptor.MessageTypes[0];
      }
      }

      pb::Reflection.MessageDescriptor pb::IMessage.Descriptor {
          get {
              return Descriptor;
          }
      }

      private readonly pb::Collections.RepeatedField<string> accounts_ = new pb::Collections.RepeatedField<string>();

      public TradesStreamRequest() {
      }

      public TradesStreamRequest Clone() {
          return new TradesStreamRequest(this);
      }

      public const int AccountsFieldNumber = 1;

      public pb::Collections.RepeatedField<string> Accounts {
          get {
          return accounts_;
      }
      }

      public TradesStreamRequest(TradesStreamRequest other) : this() {
          accounts_ = other.accounts_.Clone();
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
      }

      public override bool Equals(object other) {
          return Equals(other as TradesStreamRequest);
      }

      public bool Equals(TradesStreamRequest other) {
          if (ReferenceEquals(other, null)) {
              return false;
          }

          if (ReferenceEquals(other, this)) {
              return true;
          }

          if(!accounts_.Equals(other.accounts_)) return false;
      return Equals(_unknownFields, other._unknownFields);
  }

      public override int GetHashCode() {
          int hash = 1;
          hash ^= accounts_.GetHashCode();
          if (_unknownFields != null) {
              hash ^= _unknownFields.GetHashCode();
          }

          return hash;
      }

      public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
      }

      public void WriteTo(pb::CodedOutputStream output) {
          output.WriteRawMessage(this);
      }

      void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          accounts_.WriteTo(ref output, _repeated_accounts_codec);
          if (_unknownFields != null) {
              _unknownFields.WriteTo(ref output);
          }
      }

      public int CalculateSize() {
          int size = 0;
          size += accounts_.CalculateSize(_repeated_accounts_codec);
          if (_unknownFields != null) {
              size += _unknownFields.CalculateSize();
          }

          return size;
      }

      public void MergeFrom(TradesStreamRequest other) {
          if (other == null) {
          return;
      }

          accounts_.Add(other.accounts_);
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
      }

      public void MergeFrom(pb::CodedInputStream input) {
          input.ReadRawMessage(this);
      }

      void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
              switch(tag) {
                  default:
                      _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                      break;
                  case 10: {
                      accounts_.AddEntriesFrom(ref input, _repeated_accounts_codec);
                      break;
                  }
              }
          }
      }

      private static readonly pb::FieldCodec<string> _repeated_accounts_codec = pb::FieldCodec.ForString(10);
  }

  public sealed class TradesStreamResponse : pb::IMessage<TradesStreamResponse>
  #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      , pb::IBufferMessage
  #endif
  {
      private static readonly pb::MessageParser<TradesStreamResponse> _parser = new pb::MessageParser<TradesStreamResponse>(() => new TradesStreamResponse());
      private pb::UnknownFieldSet _unknownFields;

      public static pb::MessageParser<TradesStreamResponse> Parser {
          get {
          return _parser;
      }
      }

      public static pb::Reflection.MessageDescriptor Descriptor {
          get {
          return global::Tinkoff.InvestApi.V1.OrdersReflection.Descriptor.MessageTypes[1];
      }
      }

      pb::Reflection.MessageDescriptor pb::IMessage.Descriptor {
          get {
              return Descriptor;
          }
      }

      public TradesStreamResponse() {
      }

      public TradesStreamResponse Clone() {
          return new TradesStreamResponse(this);
      }

      public const int OrderTradesFieldNumber = 1;

      public OrderTrades OrderTrades {
          get {
              return payloadCase_ == PayloadOneofCase.OrderTrades ? (OrderTrades) payload_ : null;
          }
          set {
              payload_ = value;
              payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.OrderTrades;
          }
      }

      public const int PingFieldNumber = 2;

      public Ping Ping {
          get {
              return payloadCase_ == PayloadOneofCase.Ping ? (Ping) payload_ : null;
          }
          set {
              payload_ = value;
              payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Ping;
          }
      }

      public const int SubscriptionFieldNumber = 3;

      public SubscriptionResponse Subscription {
          get {
              return payloadCase_ == PayloadOneofCase.Subscription ? (SubscriptionResponse) payload_ : null;
          }
          set {
              payload_ = value;
              payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Subscription;
          }
      }

      private object payload_;

      public enum PayloadOneofCase {
          None = 0,
          OrderTrades = 1,
          Ping = 2,
          Subscription = 3,
      }

      private PayloadOneofCase payloadCase_;

      public PayloadOneofCase PayloadCase {
          get {
          return payloadCase_;
      }
      }

      public void ClearPayload() {
          payloadCase_ = PayloadOneofCase.None;
          payload_ = null;
      }

      public TradesStreamResponse(TradesStreamResponse other) : this() {
          switch (other.PayloadCase) {
            case PayloadOneofCase.OrderTrades:
              OrderTrades = other.OrderTrades.Clone();
              break;
            case PayloadOneofCase.Ping:
              Ping = other.Ping.Clone();
              break;
            case PayloadOneofCase.Subscription:
              Subscription = other.Subscription.Clone();
              break;
          }

          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
      }

      public override bool Equals(object other) {
          return Equals(other as TradesStreamResponse);
      }

      public bool Equals(TradesStreamResponse other) {
          if (ReferenceEquals(other, null)) {
              return false;
          }

          if (ReferenceEquals(other, this)) {
              return true;
          }

          if (!object.Equals(OrderTrades, other.OrderTrades)) return false;
          if (!object.Equals(Ping, other.Ping)) return false;
          if (!object.Equals(Subscription, other.Subscription)) return false;
          if (PayloadCase != other.PayloadCase) return false;
      return Equals(_unknownFields, other._unknownFields);
  }

      public override int GetHashCode() {
          int hash = 1;
          if (payloadCase_ == PayloadOneofCase.OrderTrades) hash ^= OrderTrades.GetHashCode();
          if (payloadCase_ == PayloadOneofCase.Ping) hash ^= Ping.GetHashCode();
          if (payloadCase_ == PayloadOneofCase.Subscription) hash ^= Subscription.GetHashCode();
          hash ^= (int) payloadCase_;
          if (_unknownFields != null) {
              hash ^= _unknownFields.GetHashCode();
          }

          return hash;
      }

      public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
      }

      public void WriteTo(pb::CodedOutputStream output) {
          output.WriteRawMessage(this);
      }

      void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          if (payloadCase_ == PayloadOneofCase.OrderTrades) {
              output.WriteRawTag(10);
              output.WriteMessage(OrderTrades);
          }
          if (payloadCase_ == PayloadOneofCase.Ping) {
              output.WriteRawTag(18);
              output.WriteMessage(Ping);
          }
          if (payloadCase_ == PayloadOneofCase.Subscription) {
              output.WriteRawTag(26);
              output.WriteMessage(Subscription);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
      }

      public int CalculateSize() {
          int size = 0;
          if (payloadCase_ == PayloadOneofCase.OrderTrades) {
              size += 1 + pb::CodedOutputStream.ComputeMessageSize(OrderTrades);
          }
          if (payloadCase_ == PayloadOneofCase.Ping) {
              size += 1 + pb::CodedOutputStream.ComputeMessageSize(Ping);
          }
          if (payloadCase_ == PayloadOneofCase.Subscription) {
              size += 1 + pb::CodedOutputStream.ComputeMessageSize(Subscription);
          }
          if (_unknownFields != null) {
              size += _unknownFields.CalculateSize();
          }

          return size;
      }

      public void MergeFrom(TradesStreamResponse other) {
          if (other == null) {
          return;
      }

          switch (other.PayloadCase) {
              case PayloadOneofCase.OrderTrades:
                  if (OrderTrades == null) {
                      OrderTrades = new OrderTrades();
                  }
                  OrderTrades.MergeFrom(other.OrderTrades);
                  break;
              case PayloadOneofCase.Ping:
                  if (Ping == null) {
                      Ping = new Ping();
                  }
                  Ping.MergeFrom(other.Ping);
                  break;
              case PayloadOneofCase.Subscription:
                  if (Subscription == null) {
                      Subscription = new SubscriptionResponse();
                  }
                  Subscription.MergeFrom(other.Subscription);
                  break;
          }

          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
      }

      public void MergeFrom(pb::CodedInputStream input) {
          input.ReadRawMessage(this);
      }

      void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
              switch(tag) {
                  default:
                      _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                      break;
                  case 10: {
                      OrderTrades subBuilder = new OrderTrades();
                      if (payloadCase_ == PayloadOneofCase.OrderTrades) {
                          subBuilder.MergeFrom(OrderTrades);
                      }
                      input.ReadMessage(subBuilder);
                      OrderTrades = subBuilder;
                      break;
                  }
                  case 18: {
                      Ping subBuilder = new Ping();
                      if (payloadCase_ == PayloadOneofCase.Ping) {
                          subBuilder.MergeFrom(Ping);
                      }
                      input.ReadMessage(subBuilder);
                      Ping = subBuilder;
                      break;
                  }
                  case 26: {
                      SubscriptionResponse subBuilder = new SubscriptionResponse();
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
  }

}

#endregion

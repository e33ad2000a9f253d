using Google.Protobuf;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;

namespace Tinkoff.InvestApi.V1
{
    public sealed class CurrencyResponse : IMessage<CurrencyResponse>, IBufferMessage
    {
        private static readonly MessageParser<CurrencyResponse> _parser = new MessageParser<CurrencyResponse>(() => new CurrencyResponse());
        private UnknownFieldSet _unknownFields;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<CurrencyResponse> Parser { get { return _parser; } }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static Google.Protobuf.Reflection.MessageDescriptor Descriptor
        {
            get { return global::Tinkoff.InvestApi.V1.InstrumentsReflection.Descriptor.MessageTypes[14]; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        Google.Protobuf.Reflection.MessageDescriptor IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public CurrencyResponse()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public CurrencyResponse(CurrencyResponse other) : this()
        {
            Instrument = other.instrument_ != null ? other.Instrument.Clone() : null;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public CurrencyResponse Clone()
        {
            return new CurrencyResponse(this);
        }

        /// <summary>Field number for the "instrument" field.</summary>
        public const int InstrumentFieldNumber = 1;
        private Currency instrument_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public Currency Instrument
        {
            get { return instrument_; }
            set
            {
                instrument_ = value;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as CurrencyResponse);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(CurrencyResponse other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (!object.Equals(Instrument, other.Instrument)) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (instrument_ != null) hash ^= Instrument.GetHashCode();
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (instrument_ != null)
            {
                output.WriteRawTag(10);
                output.WriteMessage(Instrument);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (instrument_ != null)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(Instrument);
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(CurrencyResponse other)
        {
            if (other == null)
            {
                return;
            }
            if (other.instrument_ != null) {
                if (instrument_ == null) {
                    Instrument = new Currency();
                }
                Instrument.MergeFrom(other.Instrument);
            }
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 10:
                    {
                        if (instrument_ == null) {
                            Instrument = new Currency();
                        }
                        input.ReadMessage(Instrument);
                        break;
                    }
                }
            }
        }
    }
}

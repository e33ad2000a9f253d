using Google.Protobuf;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;

namespace Tinkoff.InvestApi.V1
{
    public sealed class Coupon : IMessage<Coupon>, IBufferMessage
    {
        private static readonly MessageParser<Coupon> _parser = new MessageParser<Coupon>(() => new Coupon());
        private UnknownFieldSet _unknownFields;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<Coupon> Parser { get { return _parser; } }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static Google.Protobuf.Reflection.MessageDescriptor Descriptor
        {
            get { return global::Tinkoff.InvestApi.V1.InstrumentsReflection.Descriptor.MessageTypes[13]; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        Google.Protobuf.Reflection.MessageDescriptor IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public Coupon()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public Coupon(Coupon other) : this()
        {
            figi_ = other.figi_;
            couponDate_ = other.couponDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null ? other.couponDate_.Clone() : (global::Google.Protobuf.WellKnownTypes.Timestamp)null;
            couponNumber_ = other.couponNumber_;
            fixDate_ = other.fixDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null ? other.fixDate_.Clone() : (global::Google.Protobuf.WellKnownTypes.Timestamp)null;
            payOneBond_ = other.payOneBond_ != null ? other.payOneBond_.Clone() : null;
            couponType_ = other.couponType_;
            couponStartDate_ = other.couponStartDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null ? other.couponStartDate_.Clone() : (global::Google.Protobuf.WellKnownTypes.Timestamp)null;
            couponEndDate_ = other.couponEndDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null ? other.couponEndDate_.Clone() : (global::Google.Protobuf.WellKnownTypes.Timestamp)null;
            couponPeriod_ = other.couponPeriod_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public Coupon Clone()
        {
            return new Coupon(this);
        }

        /// <summary>Field number for the "figi" field.</summary>
        public const int FigiFieldNumber = 1;
        private string figi_ = "";

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string Figi
        {
            get { return figi_; }
            set
            {
                figi_ = ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "coupon_date" field.</summary>
        public const int CouponDateFieldNumber = 2;
        private global::Google.Protobuf.WellKnownTypes.Timestamp couponDate_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public global::Google.Protobuf.WellKnownTypes.Timestamp CouponDate
        {
            get { return couponDate_; }
            set
            {
                couponDate_ = value;
            }
        }

        /// <summary>Field number for the "coupon_number" field.</summary>
        public const int CouponNumberFieldNumber = 3;
        private long couponNumber_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public long CouponNumber
        {
            get { return couponNumber_; }
            set
            {
                couponNumber_ = value;
            }
        }

        /// <summary>Field number for the "fix_date" field.</summary>
        public const int FixDateFieldNumber = 4;
        private global::Google.Protobuf.WellKnownTypes.Timestamp fixDate_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public global::Google.Protobuf.WellKnownTypes.Timestamp FixDate
        {
            get { return fixDate_; }
            set
            {
                fixDate_ = value;
            }
        }

        /// <summary>Field number for the "pay_one_bond" field.</summary>
        public const int PayOneBondFieldNumber = 5;
        private MoneyValue payOneBond_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public MoneyValue PayOneBond
        {
            get { return payOneBond_; }
            set {
                payOneBond_ = value;
            }
        }

        /// <summary>Field number for the "coupon_type" field.</summary>
        public const int CouponTypeFieldNumber = 6;
        private CouponType couponType_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public CouponType CouponType
        {
            get { return couponType_; }
            set
            {
                couponType_ = value;
            }
        }

        /// <summary>Field number for the "coupon_start_date" field.</summary>
        public const int CouponStartDateFieldNumber = 7;
        private global::Google.Protobuf.WellKnownTypes.Timestamp couponStartDate_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public global::Google.Protobuf.WellKnownTypes.Timestamp CouponStartDate
        {
            get { return couponStartDate_; }
            set
            {
                couponStartDate_ = value;
            }
        }

        /// <summary>Field number for the "coupon_end_date" field.</summary>
        public const int CouponEndDateFieldNumber = 8;
        private global::Google.Protobuf.WellKnownTypes.Timestamp couponEndDate_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public global::Google.Protobuf.WellKnownTypes.Timestamp CouponEndDate
        {
            get { return couponEndDate_; }
            set
            {
                couponEndDate_ = value;
            }
        }

        /// <summary>Field number for the "coupon_period" field.</summary>
        public const int CouponPeriodFieldNumber = 9;
        private int couponPeriod_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int CouponPeriod
        {
            get { return couponPeriod_; }
            set
            {
                couponPeriod_ = value;
            }
        }


        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as Coupon);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(Coupon other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (Figi != other.Figi) return false;
            if (!object.Equals(CouponDate, other.CouponDate)) return false;
            if (CouponNumber != other.CouponNumber) return false;
            if (!object.Equals(FixDate, other.FixDate)) return false;
            if (!object.Equals(PayOneBond, other.PayOneBond)) return false;
            if (CouponType != other.CouponType) return false;
            if (!object.Equals(CouponStartDate, other.CouponStartDate)) return false;
            if (!object.Equals(CouponEndDate, other.CouponEndDate)) return false;
            if (CouponPeriod != other.CouponPeriod) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (Figi.Length != 0) hash ^= Figi.GetHashCode();
            if (couponDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null) hash ^= CouponDate.GetHashCode();
            if (CouponNumber != 0L) hash ^= CouponNumber.GetHashCode();
            if (fixDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null) hash ^= FixDate.GetHashCode();
            if (payOneBond_ != null) hash ^= PayOneBond.GetHashCode();
            if (CouponType != 0) hash ^= CouponType.GetHashCode();
            if (couponStartDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null) hash ^= CouponStartDate.GetHashCode();
            if (couponEndDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null) hash ^= CouponEndDate.GetHashCode();
            if (CouponPeriod != 0) hash ^= CouponPeriod.GetHashCode();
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
            if (Figi.Length != 0)
            {
                output.WriteRawTag(10);
                output.WriteString(Figi);
            }
            if (couponDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
            {
                output.WriteRawTag(18);
                output.WriteMessage(CouponDate);
            }
            if (CouponNumber != 0L)
            {
                output.WriteRawTag(24);
                output.WriteInt64(CouponNumber);
            }
            if (fixDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
            {
                output.WriteRawTag(34);
                output.WriteMessage(FixDate);
            }
            if (payOneBond_ != null)
            {
                output.WriteRawTag(42);
                output.WriteMessage(PayOneBond);
            }
            if (CouponType != 0)
            {
                output.WriteRawTag(48);
                output.WriteEnum((int)CouponType);
            }
            if (couponStartDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
            {
                output.WriteRawTag(58);
                output.WriteMessage(CouponStartDate);
            }
            if (couponEndDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
            {
                output.WriteRawTag(66);
                output.WriteMessage(CouponEndDate);
            }
            if (CouponPeriod != 0)
            {
                output.WriteRawTag(72);
                output.WriteInt32(CouponPeriod);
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
            if (Figi.Length != 0)
            {
                size += 1 + CodedOutputStream.ComputeStringSize(Figi);
            }
            if (couponDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(CouponDate);
            }
            if (CouponNumber != 0L)
            {
                size += 1 + CodedOutputStream.ComputeInt64Size(CouponNumber);
            }
            if (fixDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(FixDate);
            }
            if (payOneBond_ != null)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(PayOneBond);
            }
            if (CouponType != 0)
            {
                size += 1 + CodedOutputStream.ComputeEnumSize((int)CouponType);
            }
            if (couponStartDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(CouponStartDate);
            }
            if (couponEndDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(CouponEndDate);
            }
            if (CouponPeriod != 0)
            {
                size += 1 + CodedOutputStream.ComputeInt32Size(CouponPeriod);
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(Coupon other)
        {
            if (other == null)
            {
                return;
            }
            if (other.Figi.Length != 0)
            {
                Figi = other.Figi;
            }
            if (other.couponDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
            {
                if (couponDate_ == (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
                {
                    CouponDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                }
                CouponDate.MergeFrom(other.CouponDate);
            }
            if (other.CouponNumber != 0L)
            {
                CouponNumber = other.CouponNumber;
            }
            if (other.fixDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
            {
                if (fixDate_ == (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
                {
                    FixDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                }
                FixDate.MergeFrom(other.FixDate);
            }
            if (other.payOneBond_ != null) {
                if (payOneBond_ == null) {
                    PayOneBond = new MoneyValue();
                }
                PayOneBond.MergeFrom(other.PayOneBond);
            }
            if (other.CouponType != 0)
            {
                CouponType = other.CouponType;
            }
            if (other.couponStartDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
            {
                if (couponStartDate_ == (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
                {
                    CouponStartDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                }
                CouponStartDate.MergeFrom(other.CouponStartDate);
            }
            if (other.couponEndDate_ != (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
            {
                if (couponEndDate_ == (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
                {
                    CouponEndDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                }
                CouponEndDate.MergeFrom(other.CouponEndDate);
            }
            if (other.CouponPeriod != 0)
            {
                CouponPeriod = other.CouponPeriod;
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
                        Figi = input.ReadString();
                        break;
                    }
                    case 18:
                    {
                        if (couponDate_ == (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
                        {
                            CouponDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                        }
                        input.ReadMessage(CouponDate);
                        break;
                    }
                    case 24:
                    {
                        CouponNumber = input.ReadInt64();
                        break;
                    }
                    case 34:
                    {
                        if (fixDate_ == (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
                        {
                            FixDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                        }
                        input.ReadMessage(FixDate);
                        break;
                    }
                    case 42:
                    {
                        if (payOneBond_ == null) {
                            PayOneBond = new MoneyValue();
                        }
                        input.ReadMessage(PayOneBond);
                        break;
                    }
                    case 48:
                    {
                        CouponType = (CouponType) input.ReadEnum();
                        break;
                    }
                    case 58:
                    {
                        if (couponStartDate_ == (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
                        {
                            CouponStartDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                        }
                        input.ReadMessage(CouponStartDate);
                        break;
                    }
                    case 66:
                    {
                        if (couponEndDate_ == (global::Google.Protobuf.WellKnownTypes.Timestamp)null)
                        {
                            CouponEndDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                        }
                        input.ReadMessage(CouponEndDate);
                        break;
                    }
                    case 72:
                    {
                        CouponPeriod = input.ReadInt32();
                        break;
                    }
                }
            }
        }
    }
}

/*
 * Carries 21 fields as one protobuf message and converts it to and from the protobuf binary wire
 * format: five Quotation sub-messages, three Timestamps, five strings, one int32 count and seven
 * flags. Values live in private fields behind properties. WriteTo and CalculateSize walk the same
 * fields in field-number order and skip any field at its default (null sub-message, empty string,
 * zero or false), so the two must stay in step for the written bytes to match the computed size.
 * Parsing enters through Parser or MergeFrom(CodedInputStream) and reaches InternalMergeFrom,
 * which dispatches on each wire tag. Tags the class does not know are kept in _unknownFields and
 * carried through cloning, equality, hashing and writing.
 */
using pb = global::Google.Protobuf;

namespace Tinkoff.InvestApi.V1
{
    #region Messages

    /// <summary>
    /// Implementing IBufferMessage lets the protobuf runtime call InternalWriteTo and
    /// InternalMergeFrom directly with span-based contexts, instead of going through the stream
    /// overloads.
    /// </summary>
    public sealed class AssetBond : global::Google.Protobuf.IMessage<AssetBond>, global::Google.Protobuf.IMessage, global::System.IEquatable<AssetBond>, global::Google.Protobuf.IDeepCloneable<AssetBond>, global::Google.Protobuf.IBufferMessage
    {
        /// <summary>
        /// Holds every field read from input whose tag matches no case in InternalMergeFrom. It
        /// stays null until such a field appears, so most code checks for null before touching it.
        /// Keeping these bytes means a message parsed and then written again still carries fields
        /// this class cannot interpret.
        /// </summary>
        global::Google.Protobuf.UnknownFieldSet _unknownFields;
        /// <summary>Field number for the "current_nominal" field.</summary>
        public const int CurrentNominalFieldNumber = 1;

        /// <summary>
        /// A null reference means the field is absent: it is then neither written, sized nor
        /// hashed, and MergeFrom leaves the target's value alone.
        /// </summary>
        private global::Tinkoff.InvestApi.V1.Quotation currentNominal_;

        /// <summary>Field number for the "borrow_name" field.</summary>
        public const int BorrowNameFieldNumber = 2;

        /// <summary>Field number for the "issue_size" field.</summary>
        public const int IssueSizeFieldNumber = 3;

        private global::Tinkoff.InvestApi.V1.Quotation issueSize_;

        /// <summary>Field number for the "nominal" field.</summary>
        public const int NominalFieldNumber = 4;

        private global::Tinkoff.InvestApi.V1.Quotation nominal_;

        /// <summary>Field number for the "nominal_currency" field.</summary>
        public const int NominalCurrencyFieldNumber = 5;

        /// <summary>Field number for the "issue_kind" field.</summary>
        public const int IssueKindFieldNumber = 6;

        /// <summary>Field number for the "interest_kind" field.</summary>
        public const int InterestKindFieldNumber = 7;

        /// <summary>Field number for the "coupon_quantity_per_year" field.</summary>
        public const int CouponQuantityPerYearFieldNumber = 8;
        /// <summary>
        /// Stored as a signed int32 and written as a varint. Zero is treated as absent, and under
        /// protobuf varint rules a negative value takes ten bytes on the wire.
        /// </summary>
        private int couponQuantityPerYear_;

        /// <summary>Field number for the "indexed_nominal_flag" field.</summary>
        public const int IndexedNominalFlagFieldNumber = 9;
        /// <summary>
        /// Each bool flag defaults to false. Only a true value is written, so a false flag and a
        /// missing flag look the same after a round trip.
        /// </summary>
        private bool indexedNominalFlag_;

        /// <summary>Field number for the "subordinated_flag" field.</summary>
        public const int SubordinatedFlagFieldNumber = 10;
        private bool subordinatedFlag_;

        /// <summary>Field number for the "collateral_flag" field.</summary>
        public const int CollateralFlagFieldNumber = 11;
        private bool collateralFlag_;

        /// <summary>Field number for the "tax_free_flag" field.</summary>
        public const int TaxFreeFlagFieldNumber = 12;
        private bool taxFreeFlag_;

        /// <summary>Field number for the "amortization_flag" field.</summary>
        public const int AmortizationFlagFieldNumber = 13;
        private bool amortizationFlag_;

        /// <summary>Field number for the "floating_coupon_flag" field.</summary>
        public const int FloatingCouponFlagFieldNumber = 14;
        private bool floatingCouponFlag_;

        /// <summary>Field number for the "perpetual_flag" field.</summary>
        public const int PerpetualFlagFieldNumber = 15;
        private bool perpetualFlag_;

        /// <summary>Field number for the "maturity_date" field.</summary>
        public const int MaturityDateFieldNumber = 16;
        /// <summary>
        /// The three Timestamp fields follow the same null-means-absent rule as the Quotation
        /// fields. Their field numbers are 16 and above, so their tags need two bytes.
        /// </summary>
        private global::Google.Protobuf.WellKnownTypes.Timestamp maturityDate_;

        /// <summary>Field number for the "return_condition" field.</summary>
        public const int ReturnConditionFieldNumber = 17;

        /// <summary>Field number for the "state_reg_date" field.</summary>
        public const int StateRegDateFieldNumber = 18;
        private global::Google.Protobuf.WellKnownTypes.Timestamp stateRegDate_;

        /// <summary>Field number for the "placement_date" field.</summary>
        public const int PlacementDateFieldNumber = 19;
        private global::Google.Protobuf.WellKnownTypes.Timestamp placementDate_;

        /// <summary>Field number for the "placement_price" field.</summary>
        public const int PlacementPriceFieldNumber = 20;
        private global::Tinkoff.InvestApi.V1.Quotation placementPrice_;

        /// <summary>Field number for the "issue_size_plan" field.</summary>
        public const int IssueSizePlanFieldNumber = 21;
        private global::Tinkoff.InvestApi.V1.Quotation issueSizePlan_;

        /// <summary>
        /// Shared static parser. Each parse gets a fresh instance from the factory given to _parser
        /// at the bottom of the class.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static global::Google.Protobuf.MessageParser<AssetBond> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor
        {
            // Picks the entry at this position in the reflection descriptor's message list, so
            // that entry must describe this message for reflection and JSON formatting to match
            // the fields here.
            get { return global::Tinkoff.InvestApi.V1.InstrumentsReflection.Descriptor.MessageTypes[49]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        global::Google.Protobuf.Reflection.MessageDescriptor global::Google.Protobuf.IMessage.Descriptor
        {
            // The explicit IMessage implementation hands back the same static descriptor, so
            // instance and static access agree.
            get { return Descriptor; }
        }

        /// <summary>
        /// String fields start as non-null values, so the Length checks in hashing, writing, sizing
        /// and merging never dereference null. The setters keep this true by rejecting null.
        /// </summary>
        private string borrowName_ = "";
        private string nominalCurrency_ = "";
        private string issueKind_ = "";
        private string interestKind_ = "";
        private string returnCondition_ = "";

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public AssetBond() { }

        /// <summary>
        /// Deep copy: each non-null sub-message is cloned, so changes to the copy's Quotation or
        /// Timestamp objects do not reach the source. Strings and value fields are simply assigned.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public AssetBond(AssetBond other) : this() {
            currentNominal_ = other.currentNominal_ != null ? other.currentNominal_.Clone() : null;
            borrowName_ = other.borrowName_;
            issueSize_ = other.issueSize_ != null ? other.issueSize_.Clone() : null;
            nominal_ = other.nominal_ != null ? other.nominal_.Clone() : null;
            nominalCurrency_ = other.nominalCurrency_;
            issueKind_ = other.issueKind_;
            interestKind_ = other.interestKind_;
            couponQuantityPerYear_ = other.couponQuantityPerYear_;
            indexedNominalFlag_ = other.indexedNominalFlag_;
            subordinatedFlag_ = other.subordinatedFlag_;
            collateralFlag_ = other.collateralFlag_;
            taxFreeFlag_ = other.taxFreeFlag_;
            amortizationFlag_ = other.amortizationFlag_;
            floatingCouponFlag_ = other.floatingCouponFlag_;
            perpetualFlag_ = other.perpetualFlag_;
            maturityDate_ = other.maturityDate_ != null ? other.maturityDate_.Clone() : null;
            returnCondition_ = other.returnCondition_;
            stateRegDate_ = other.stateRegDate_ != null ? other.stateRegDate_.Clone() : null;
            placementDate_ = other.placementDate_ != null ? other.placementDate_.Clone() : null;
            placementPrice_ = other.placementPrice_ != null ? other.placementPrice_.Clone() : null;
            issueSizePlan_ = other.issueSizePlan_ != null ? other.issueSizePlan_.Clone() : null;
            // The unknown-field set is cloned too, so appending unknown fields to the copy later
            // cannot alter the source's set.
            _unknownFields = global::Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public AssetBond Clone()
        {
            // Delegates to the copy constructor, so Clone is as deep as that constructor.
            return new AssetBond(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::Tinkoff.InvestApi.V1.Quotation CurrentNominal
        {
            get { return currentNominal_; }
            // No null check here: assigning null clears the field, so it is dropped from output
            // and from the hash. A non-null value is stored by reference, and later edits to that
            // object show up in this message.
            set
            {
                currentNominal_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string BorrowName
        {
            get { return borrowName_; }
            set
            {
                // CheckNotNull throws ArgumentNullException for null. To clear the field, assign
                // an empty string instead; it is then skipped on write just as a missing field
                // would be.
                borrowName_ = global::Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::Tinkoff.InvestApi.V1.Quotation IssueSize
        {
            get { return issueSize_; }
            set
            {
                issueSize_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::Tinkoff.InvestApi.V1.Quotation Nominal
        {
            get { return nominal_; }
            set
            {
                nominal_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string NominalCurrency
        {
            get { return nominalCurrency_; }
            set
            {
                nominalCurrency_ = global::Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string IssueKind
        {
            get { return issueKind_; }
            set
            {
                issueKind_ = global::Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string InterestKind
        {
            get { return interestKind_; }
            set
            {
                interestKind_ = global::Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CouponQuantityPerYear
        {
            // Any int is accepted without a range check. Only zero is special, because zero is
            // omitted from the output.
            get { return couponQuantityPerYear_; }
            set
            {
                couponQuantityPerYear_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool IndexedNominalFlag
        {
            get { return indexedNominalFlag_; }
            set
            {
                indexedNominalFlag_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool SubordinatedFlag
        {
            get { return subordinatedFlag_; }
            set
            {
                subordinatedFlag_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool CollateralFlag
        {
            get { return collateralFlag_; }
            set
            {
                collateralFlag_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool TaxFreeFlag
        {
            get { return taxFreeFlag_; }
            set
            {
                taxFreeFlag_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool AmortizationFlag
        {
            get { return amortizationFlag_; }
            set
            {
                amortizationFlag_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool FloatingCouponFlag
        {
            get { return floatingCouponFlag_; }
            set
            {
                floatingCouponFlag_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool PerpetualFlag
        {
            get { return perpetualFlag_; }
            set
            {
                perpetualFlag_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::Google.Protobuf.WellKnownTypes.Timestamp MaturityDate
        {
            get { return maturityDate_; }
            set
            {
                // The given Timestamp instance is kept, not copied. Call Clone first if the caller
                // will keep changing it.
                maturityDate_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string ReturnCondition
        {
            get { return returnCondition_; }
            set
            {
                returnCondition_ = global::Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::Google.Protobuf.WellKnownTypes.Timestamp StateRegDate
        {
            get { return stateRegDate_; }
            set
            {
                stateRegDate_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::Google.Protobuf.WellKnownTypes.Timestamp PlacementDate
        {
            get { return placementDate_; }
            set
            {
                placementDate_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::Tinkoff.InvestApi.V1.Quotation PlacementPrice
        {
            get { return placementPrice_; }
            set
            {
                placementPrice_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::Tinkoff.InvestApi.V1.Quotation IssueSizePlan
        {
            get { return issueSizePlan_; }
            set
            {
                issueSizePlan_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            // The `as` cast yields null for a non-AssetBond argument, and the typed Equals then
            // returns false.
            return Equals(other as AssetBond);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(AssetBond other)
        {
            // A null argument is never equal, even to a message whose fields are all at their
            // defaults.
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            // Same instance short-circuits to true without comparing all 21 fields.
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            // object.Equals handles a null on either side: two nulls are equal, and one null
            // against a set sub-message is not. Otherwise the Quotation's own value equality
            // decides.
            if (!object.Equals(CurrentNominal, other.CurrentNominal)) return false;
            if (BorrowName != other.BorrowName) return false;
            if (!object.Equals(IssueSize, other.IssueSize)) return false;
            if (!object.Equals(Nominal, other.Nominal)) return false;
            if (NominalCurrency != other.NominalCurrency) return false;
            if (IssueKind != other.IssueKind) return false;
            if (InterestKind != other.InterestKind) return false;
            if (CouponQuantityPerYear != other.CouponQuantityPerYear) return false;
            if (IndexedNominalFlag != other.IndexedNominalFlag) return false;
            if (SubordinatedFlag != other.SubordinatedFlag) return false;
            if (CollateralFlag != other.CollateralFlag) return false;
            if (TaxFreeFlag != other.TaxFreeFlag) return false;
            if (AmortizationFlag != other.AmortizationFlag) return false;
            if (FloatingCouponFlag != other.FloatingCouponFlag) return false;
            if (PerpetualFlag != other.PerpetualFlag) return false;
            if (!object.Equals(MaturityDate, other.MaturityDate)) return false;
            if (ReturnCondition != other.ReturnCondition) return false;
            if (!object.Equals(StateRegDate, other.StateRegDate)) return false;
            if (!object.Equals(PlacementDate, other.PlacementDate)) return false;
            if (!object.Equals(PlacementPrice, other.PlacementPrice)) return false;
            if (!object.Equals(IssueSizePlan, other.IssueSizePlan)) return false;
            // Unknown fields take part in equality, so two messages with identical known fields
            // but different unrecognized data compare unequal.
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            // Hashes are combined by XOR, and fields at their default are skipped. A
            // default-valued field then leaves the hash unchanged, matching how Equals treats
            // equal defaults.
            int hash = 1;
            if (currentNominal_ != null) hash ^= CurrentNominal.GetHashCode();
            // Example: BorrowName "" adds nothing, while any non-empty name XORs in its string
            // hash. Empty and missing names therefore hash alike.
            if (BorrowName.Length != 0) hash ^= BorrowName.GetHashCode();
            if (issueSize_ != null) hash ^= IssueSize.GetHashCode();
            if (nominal_ != null) hash ^= Nominal.GetHashCode();
            if (NominalCurrency.Length != 0) hash ^= NominalCurrency.GetHashCode();
            if (IssueKind.Length != 0) hash ^= IssueKind.GetHashCode();
            if (InterestKind.Length != 0) hash ^= InterestKind.GetHashCode();
            if (CouponQuantityPerYear != 0) hash ^= CouponQuantityPerYear.GetHashCode();
            if (IndexedNominalFlag != false) hash ^= IndexedNominalFlag.GetHashCode();
            if (SubordinatedFlag != false) hash ^= SubordinatedFlag.GetHashCode();
            if (CollateralFlag != false) hash ^= CollateralFlag.GetHashCode();
            if (TaxFreeFlag != false) hash ^= TaxFreeFlag.GetHashCode();
            if (AmortizationFlag != false) hash ^= AmortizationFlag.GetHashCode();
            if (FloatingCouponFlag != false) hash ^= FloatingCouponFlag.GetHashCode();
            if (PerpetualFlag != false) hash ^= PerpetualFlag.GetHashCode();
            if (maturityDate_ != null) hash ^= MaturityDate.GetHashCode();
            if (ReturnCondition.Length != 0) hash ^= ReturnCondition.GetHashCode();
            if (stateRegDate_ != null) hash ^= StateRegDate.GetHashCode();
            if (placementDate_ != null) hash ^= PlacementDate.GetHashCode();
            if (placementPrice_ != null) hash ^= PlacementPrice.GetHashCode();
            if (issueSizePlan_ != null) hash ^= IssueSizePlan.GetHashCode();
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString()
        {
            // Formats the message as JSON through the library's diagnostic formatter. This is
            // meant for logs and debugging rather than as a stable interchange format.
            return global::Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(pb::CodedOutputStream output)
        {
            // WriteRawMessage routes into InternalWriteTo below, which performs the actual
            // field-by-field encoding.
            output.WriteRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output)
        {
            // Each tag byte is (field number << 3) | wire type. For field 1 as a length-delimited
            // message that is (1 << 3) | 2 = 10, which InternalMergeFrom matches in its case 10.
            if (currentNominal_ != null) {
                output.WriteRawTag(10);
                output.WriteMessage(CurrentNominal);
            }
            if (BorrowName.Length != 0) {
                // Field 2, a length-delimited string: (2 << 3) | 2 = 18. WriteString emits the
                // UTF-8 length and then the bytes.
                output.WriteRawTag(18);
                output.WriteString(BorrowName);
            }
            if (issueSize_ != null) {
                output.WriteRawTag(26);
                output.WriteMessage(IssueSize);
            }
            if (nominal_ != null) {
                output.WriteRawTag(34);
                output.WriteMessage(Nominal);
            }
            if (NominalCurrency.Length != 0) {
                output.WriteRawTag(42);
                output.WriteString(NominalCurrency);
            }
            if (IssueKind.Length != 0) {
                output.WriteRawTag(50);
                output.WriteString(IssueKind);
            }
            if (InterestKind.Length != 0) {
                output.WriteRawTag(58);
                output.WriteString(InterestKind);
            }
            if (CouponQuantityPerYear != 0) {
                // Field 8 uses wire type 0 (varint): (8 << 3) | 0 = 64.
                output.WriteRawTag(64);
                output.WriteInt32(CouponQuantityPerYear);
            }
            if (IndexedNominalFlag != false) {
                // Field 9 as a varint: (9 << 3) | 0 = 72. WriteBool emits a single byte 1, since
                // only true reaches this line.
                output.WriteRawTag(72);
                output.WriteBool(IndexedNominalFlag);
            }
            if (SubordinatedFlag != false) {
                output.WriteRawTag(80);
                output.WriteBool(SubordinatedFlag);
            }
            if (CollateralFlag != false) {
                output.WriteRawTag(88);
                output.WriteBool(CollateralFlag);
            }
            if (TaxFreeFlag != false) {
                output.WriteRawTag(96);
                output.WriteBool(TaxFreeFlag);
            }
            if (AmortizationFlag != false) {
                output.WriteRawTag(104);
                output.WriteBool(AmortizationFlag);
            }
            if (FloatingCouponFlag != false) {
                output.WriteRawTag(112);
                output.WriteBool(FloatingCouponFlag);
            }
            if (PerpetualFlag != false) {
                output.WriteRawTag(120);
                output.WriteBool(PerpetualFlag);
            }
            if (maturityDate_ != null) {
                // Field 16 gives tag (16 << 3) | 2 = 130, which does not fit in seven bits. As a
                // varint it becomes 0x82 followed by 0x01, the two bytes written here; the reader
                // decodes them back to 130.
                output.WriteRawTag(130, 1);
                output.WriteMessage(MaturityDate);
            }
            if (ReturnCondition.Length != 0) {
                output.WriteRawTag(138, 1);
                output.WriteString(ReturnCondition);
            }
            if (stateRegDate_ != null) {
                output.WriteRawTag(146, 1);
                output.WriteMessage(StateRegDate);
            }
            if (placementDate_ != null) {
                output.WriteRawTag(154, 1);
                output.WriteMessage(PlacementDate);
            }
            if (placementPrice_ != null) {
                output.WriteRawTag(162, 1);
                output.WriteMessage(PlacementPrice);
            }
            if (issueSizePlan_ != null) {
                // Field 21: (21 << 3) | 2 = 170, varint-encoded as 170 and 1, like the other
                // two-byte tags.
                output.WriteRawTag(170, 1);
                output.WriteMessage(IssueSizePlan);
            }
            // Unknown fields are written last, after all known fields, regardless of where they
            // appeared in the input.
            if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            // Must mirror InternalWriteTo exactly. Writers use this total for length prefixes of
            // nested messages, so a field sized here but written differently would corrupt the
            // surrounding output.
            int size = 0;
            if (currentNominal_ != null) {
                // One tag byte plus the sub-message size. ComputeMessageSize includes the length
                // prefix, so an empty Quotation still costs 1 + 1 = 2 bytes.
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(CurrentNominal);
            }
            if (BorrowName.Length != 0) {
                // Example: BorrowName "abc" is 1 tag byte, 1 length byte and 3 UTF-8 bytes, 5 in
                // all.
                size += 1 + pb::CodedOutputStream.ComputeStringSize(BorrowName);
            }
            if (issueSize_ != null) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(IssueSize);
            }
            if (nominal_ != null) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(Nominal);
            }
            if (NominalCurrency.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(NominalCurrency);
            }
            if (IssueKind.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(IssueKind);
            }
            if (InterestKind.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(InterestKind);
            }
            if (CouponQuantityPerYear != 0) {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(CouponQuantityPerYear);
            }
            if (IndexedNominalFlag != false) {
                // A true bool costs one tag byte plus one value byte.
                size += 1 + 1;
            }
            if (SubordinatedFlag != false) {
                size += 1 + 1;
            }
            if (CollateralFlag != false) {
                size += 1 + 1;
            }
            if (TaxFreeFlag != false) {
                size += 1 + 1;
            }
            if (AmortizationFlag != false) {
                size += 1 + 1;
            }
            if (FloatingCouponFlag != false) {
                size += 1 + 1;
            }
            if (PerpetualFlag != false) {
                size += 1 + 1;
            }
            if (maturityDate_ != null) {
                // Fields 16 to 21 carry two-byte tags (see InternalWriteTo), hence 2 instead of 1.
                size += 2 + pb::CodedOutputStream.ComputeMessageSize(MaturityDate);
            }
            if (ReturnCondition.Length != 0) {
                size += 2 + pb::CodedOutputStream.ComputeStringSize(ReturnCondition);
            }
            if (stateRegDate_ != null) {
                size += 2 + pb::CodedOutputStream.ComputeMessageSize(StateRegDate);
            }
            if (placementDate_ != null) {
                size += 2 + pb::CodedOutputStream.ComputeMessageSize(PlacementDate);
            }
            if (placementPrice_ != null) {
                size += 2 + pb::CodedOutputStream.ComputeMessageSize(PlacementPrice);
            }
            if (issueSizePlan_ != null) {
                size += 2 + pb::CodedOutputStream.ComputeMessageSize(IssueSizePlan);
            }
            if (_unknownFields != null) {
                // The unknown-field set reports its own encoded size, matching what its WriteTo
                // appends.
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(AssetBond other)
        {
            // Merging from null is a no-op rather than an error.
            if (other == null) {
                return;
            }
            if (other.currentNominal_ != null) {
                // If this side has no sub-message, an empty one is created first and then filled
                // by MergeFrom. The values are merged field by field rather than sharing other's
                // instance, so the two messages stay independent.
                if (currentNominal_ == null) {
                    CurrentNominal = new global::Tinkoff.InvestApi.V1.Quotation();
                }
                CurrentNominal.MergeFrom(other.CurrentNominal);
            }
            // Only non-default values overwrite. Merging a message whose BorrowName is empty keeps
            // this message's existing name.
            if (other.BorrowName.Length != 0) {
                BorrowName = other.BorrowName;
            }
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
            if (other.IssueKind.Length != 0) {
                IssueKind = other.IssueKind;
            }
            if (other.InterestKind.Length != 0) {
                InterestKind = other.InterestKind;
            }
            if (other.CouponQuantityPerYear != 0) {
                CouponQuantityPerYear = other.CouponQuantityPerYear;
            }
            // Because false is never copied, a merge can set a flag to true but never clear it.
            // For example, true here merged with false from other stays true.
            if (other.IndexedNominalFlag != false) {
                IndexedNominalFlag = other.IndexedNominalFlag;
            }
            if (other.SubordinatedFlag != false) {
                SubordinatedFlag = other.SubordinatedFlag;
            }
            if (other.CollateralFlag != false) {
                CollateralFlag = other.CollateralFlag;
            }
            if (other.TaxFreeFlag != false) {
                TaxFreeFlag = other.TaxFreeFlag;
            }
            if (other.AmortizationFlag != false) {
                AmortizationFlag = other.AmortizationFlag;
            }
            if (other.FloatingCouponFlag != false) {
                FloatingCouponFlag = other.FloatingCouponFlag;
            }
            if (other.PerpetualFlag != false) {
                PerpetualFlag = other.PerpetualFlag;
            }
            if (other.maturityDate_ != null) {
                if (maturityDate_ == null) {
                    MaturityDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                }
                MaturityDate.MergeFrom(other.MaturityDate);
            }
            if (other.ReturnCondition.Length != 0) {
                ReturnCondition = other.ReturnCondition;
            }
            if (other.stateRegDate_ != null) {
                if (stateRegDate_ == null) {
                    StateRegDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                }
                StateRegDate.MergeFrom(other.StateRegDate);
            }
            if (other.placementDate_ != null) {
                if (placementDate_ == null) {
                    PlacementDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                }
                PlacementDate.MergeFrom(other.PlacementDate);
            }
            if (other.placementPrice_ != null) {
                if (placementPrice_ == null) {
                    PlacementPrice = new global::Tinkoff.InvestApi.V1.Quotation();
                }
                PlacementPrice.MergeFrom(other.PlacementPrice);
            }
            if (other.issueSizePlan_ != null) {
                if (issueSizePlan_ == null) {
                    IssueSizePlan = new global::Tinkoff.InvestApi.V1.Quotation();
                }
                IssueSizePlan.MergeFrom(other.IssueSizePlan);
            }
            // Appends other's unknown fields to this one's; the helper also handles null on either
            // side.
            _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(pb::CodedInputStream input)
        {
            // ReadRawMessage feeds the stream into InternalMergeFrom. Existing values are merged
            // into, not reset, so parse into a new instance for a clean result.
            input.ReadRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input)
        {
            uint tag;
            // ReadTag returns 0 at the end of the input (or of the current length-limited
            // sub-message), which ends the loop.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    default:
                        // Any tag not listed below, including a known field number arriving with
                        // an unexpected wire type, is stored as an unknown field instead of
                        // failing the parse.
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 10:
                        {
                            // If the same message field appears more than once, the later
                            // occurrence merges into the existing instance instead of replacing
                            // it, following the protobuf merge rule.
                            if (currentNominal_ == null)
                            {
                                CurrentNominal = new global::Tinkoff.InvestApi.V1.Quotation();
                            }
                            input.ReadMessage(CurrentNominal);
                            break;
                        }
                    case 18:
                        {
                            // Scalar and string fields simply take the latest value read, so a
                            // repeated tag means the last one wins.
                            BorrowName = input.ReadString();
                            break;
                        }
                    case 26:
                        {
                            if (issueSize_ == null)
                            {
                                IssueSize = new global::Tinkoff.InvestApi.V1.Quotation();
                            }
                            input.ReadMessage(IssueSize);
                            break;
                        }
                    case 34:
                        {
                            if (nominal_ == null)
                            {
                                Nominal = new global::Tinkoff.InvestApi.V1.Quotation();
                            }
                            input.ReadMessage(Nominal);
                            break;
                        }
                    case 42:
                        {
                            NominalCurrency = input.ReadString();
                            break;
                        }
                    case 50:
                        {
                            IssueKind = input.ReadString();
                            break;
                        }
                    case 58:
                        {
                            InterestKind = input.ReadString();
                            break;
                        }
                    case 64:
                        {
                            // Reads a varint and keeps it as a 32-bit int.
                            CouponQuantityPerYear = input.ReadInt32();
                            break;
                        }
                    case 72:
                        {
                            IndexedNominalFlag = input.ReadBool();
                            break;
                        }
                    case 80:
                        {
                            SubordinatedFlag = input.ReadBool();
                            break;
                        }
                    case 88:
                        {
                            CollateralFlag = input.ReadBool();
                            break;
                        }
                    case 96:
                        {
                            TaxFreeFlag = input.ReadBool();
                            break;
                        }
                    case 104:
                        {
                            AmortizationFlag = input.ReadBool();
                            break;
                        }
                    case 112:
                        {
                            FloatingCouponFlag = input.ReadBool();
                            break;
                        }
                    case 120:
                        {
                            PerpetualFlag = input.ReadBool();
                            break;
                        }
                    // ReadTag has already decoded the two bytes 0x82 0x01 into the single value
                    // 130, so the case label uses the decoded tag, not the raw bytes.
                    case 130:
                        {
                            if (maturityDate_ == null)
                            {
                                MaturityDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                            }
                            input.ReadMessage(MaturityDate);
                            break;
                        }
                    case 138:
                        {
                            ReturnCondition = input.ReadString();
                            break;
                        }
                    case 146:
                        {
                            if (stateRegDate_ == null)
                            {
                                StateRegDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                            }
                            input.ReadMessage(StateRegDate);
                            break;
                        }
                    case 154:
                        {
                            if (placementDate_ == null)
                            {
                                PlacementDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                            }
                            input.ReadMessage(PlacementDate);
                            break;
                        }
                    case 162:
                        {
                            if (placementPrice_ == null)
                            {
                                PlacementPrice = new global::Tinkoff.InvestApi.V1.Quotation();
                            }
                            input.ReadMessage(PlacementPrice);
                            break;
                        }
                    case 170:
                        {
                            if (issueSizePlan_ == null)
                            {
                                IssueSizePlan = new global::Tinkoff.InvestApi.V1.Quotation();
                            }
                            input.ReadMessage(IssueSizePlan);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// The factory lambda gives the parser a new, empty AssetBond for each message it parses.
        /// </summary>
        private static readonly global::Google.Protobuf.MessageParser<AssetBond> _parser = new global::Google.Protobuf.MessageParser<AssetBond>(() => new AssetBond());
    }
}
#endregion Messages

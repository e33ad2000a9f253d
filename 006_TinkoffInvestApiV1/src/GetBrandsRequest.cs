/*
 * Holds a request with one optional paging sub-message and moves it to and from the protobuf wire
 * format. Writing goes from WriteTo through the library's raw writer into InternalWriteTo. Reading
 * goes from MergeFrom(CodedInputStream) into InternalMergeFrom, which fills Paging and keeps any
 * unrecognised field in _unknownFields so a later write emits it again. Equality, hashing, cloning
 * and merging all treat a null Paging as not set, and they also include the unknown fields.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Tinkoff.InvestApi.V1 {

  /// <summary>Запрос списка брендов.</summary>
  public sealed class GetBrandsRequest : pb::IMessage<GetBrandsRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Wire fields whose tags this type does not handle. The field stays null until one is read,
    /// and it is then copied, compared, hashed, sized and written along with Paging.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    public static pb::MessageParser<GetBrandsRequest> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Returns the descriptor at a fixed position in the shared message list, so the index is
      // tied to the order in which messages are declared there.
      get { return global::Tinkoff.InvestApi.V1.InstrumentsReflection.Descriptor.MessageTypes[71]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public GetBrandsRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public GetBrandsRequest(GetBrandsRequest other) : this() {
      // Deep copy: the page is cloned rather than shared, so editing the copy's Paging leaves the
      // original untouched.
      paging_ = other.paging_ != null ? other.paging_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public GetBrandsRequest Clone() {
      return new GetBrandsRequest(this);
    }

    /// <summary>Field number for the "paging" field.</summary>
    public const int PagingFieldNumber = 1;
    private global::Tinkoff.InvestApi.V1.Page paging_;
    /// <summary>
    /// Настройки постраничной навигации.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Tinkoff.InvestApi.V1.Page Paging {
      get { return paging_; }
      set {
        paging_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as GetBrandsRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(GetBrandsRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // object.Equals counts two null pages as equal and exactly one null page as a difference,
      // and otherwise defers to Page's own equality.
      if (!object.Equals(Paging, other.Paging)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only set values, so an instance with no page and no unknown fields
      // hashes to 1.
      int hash = 1;
      if (paging_ != null) hash ^= Paging.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (paging_ != null) {
        // Tag 10 is field 1 with wire type 2 (length-delimited): (1 << 3) | 2 = 10.
        output.WriteRawTag(10);
        output.WriteMessage(Paging);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (paging_ != null) {
        // One tag byte plus the length-prefixed size of the page. This must agree byte for byte
        // with InternalWriteTo, because the size becomes the length prefix when the message is
        // nested.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Paging);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(GetBrandsRequest other) {
      if (other == null) {
        return;
      }
      if (other.paging_ != null) {
        // A new Page is created only when none exists, so values already on this page survive
        // unless other's page overrides them.
        if (paging_ == null) {
          Paging = new global::Tinkoff.InvestApi.V1.Page();
        }
        Paging.MergeFrom(other.Paging);
      }
      // Unknown fields from both instances are combined rather than replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
            default:
              _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
              break;
            // If paging appears twice in the input, the second occurrence merges into the existing
            // Page instead of replacing it.
            case 10: {
              if (paging_ == null) {
                Paging = new global::Tinkoff.InvestApi.V1.Page();
              }
              input.ReadMessage(Paging);
              break;
            }
        }
      }
    }

    /// <summary>
    /// Factory behind Parser, so each parse starts from a new empty instance.
    /// </summary>
    private static readonly pb::MessageParser<GetBrandsRequest> _parser = new pb::MessageParser<GetBrandsRequest>(() => new GetBrandsRequest());
  }

}

#endregion Designer generated code

// Stand-in for the generated protobuf code of the Tinkoff Invest API: a per-message field table drives the wire format, equality and cloning of the hand-written messages.
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;

namespace Tinkoff.InvestApi.V1;

/// <summary>
/// Gives each message parsing, writing, size, equality, hashing and cloning from its field table,
/// matching incoming tags against the table and keeping unmatched fields as unknown fields.
/// </summary>
public abstract class StubMessage<T> : IMessage<T>, IBufferMessage where T : StubMessage<T>, new()
{
    public static MessageParser<T> Parser { get; } = new(() => new T());

    private UnknownFieldSet _unknownFields;

    /// <summary>The fields this stand-in message carries, by field number.</summary>
    protected virtual Field[] Fields => Array.Empty<Field>();

    /// <summary>No descriptor is shipped for the stand-in messages.</summary>
    MessageDescriptor IMessage.Descriptor => throw new NotSupportedException($"{typeof(T).Name}: the stand-in messages carry no descriptor");

    public void MergeFrom(T message) => MessageExtensions.MergeFrom(this, message.ToByteArray());

    public void MergeFrom(CodedInputStream input) => input.ReadRawMessage(this);

    public void WriteTo(CodedOutputStream output) => output.WriteRawMessage(this);

    public int CalculateSize() => Fields.Sum(f => f.Size((T)this)) + (_unknownFields?.CalculateSize() ?? 0);

    void IBufferMessage.InternalMergeFrom(ref ParseContext input)
    {
        uint tag;
        while ((tag = input.ReadTag()) != 0)
        {
            var field = Fields.FirstOrDefault(f => f.Tag == tag);
            if (field is null)
                _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            else
                field.Read((T)this, ref input);
        }
    }

    void IBufferMessage.InternalWriteTo(ref WriteContext output)
    {
        foreach (var field in Fields)
            field.Write((T)this, ref output);
        _unknownFields?.WriteTo(ref output);
    }

    public T Clone() => Parser.ParseFrom(this.ToByteArray());

    public bool Equals(T other) => other is not null && (ReferenceEquals(this, other)
        || Fields.All(f => f.Same((T)this, other)) && Equals(_unknownFields, other._unknownFields));

    public override bool Equals(object other) => Equals(other as T);

    /// <summary>
    /// ToString is not overridden, so a message prints its type name rather than the JSON that
    /// generated protobuf classes produce.
    /// </summary>
    public override int GetHashCode() => Fields.Aggregate(1, (h, f) => h * 31 + f.Hash((T)this)) ^ (_unknownFields?.GetHashCode() ?? 0);

    protected abstract class Field
    {
        public uint Tag;
        public abstract int Size(T m);
        public abstract void Read(T m, ref ParseContext input);
        public abstract void Write(T m, ref WriteContext output);
        public abstract bool Same(T a, T b);
        public abstract int Hash(T m);
    }

    private sealed class One<V>(FieldCodec<V> codec, Func<T, V> get, Action<T, V> set) : Field
    {
        private static readonly V Default = typeof(V) == typeof(string) ? (V)(object)"" : default;
        public One<V> Init(uint tag) { Tag = tag; return this; }
        private bool IsSet(T m) => !EqualityComparer<V>.Default.Equals(get(m), Default);
        public override int Size(T m) => IsSet(m) ? codec.CalculateSizeWithTag(get(m)) : 0;
        public override void Read(T m, ref ParseContext input) => set(m, codec.Read(ref input));
        public override void Write(T m, ref WriteContext output) { if (IsSet(m)) codec.WriteTagAndValue(ref output, get(m)); }
        public override bool Same(T a, T b) => Equals(get(a), get(b));
        public override int Hash(T m) => get(m)?.GetHashCode() ?? 0;
    }

    private sealed class Many<V>(FieldCodec<V> codec, Func<T, RepeatedField<V>> get) : Field
    {
        public Many<V> Init(uint tag) { Tag = tag; return this; }
        public override int Size(T m) => get(m).CalculateSize(codec);
        public override void Read(T m, ref ParseContext input) => get(m).AddEntriesFrom(ref input, codec);
        public override void Write(T m, ref WriteContext output) => get(m).WriteTo(ref output, codec);
        public override bool Same(T a, T b) => get(a).Equals(get(b));
        public override int Hash(T m) => get(m).GetHashCode();
    }

    private static uint Varint(int n) => WireFormat.MakeTag(n, WireFormat.WireType.Varint);
    private static uint Delimited(int n) => WireFormat.MakeTag(n, WireFormat.WireType.LengthDelimited);

    protected static Field Str(int n, Func<T, string> get, Action<T, string> set) => new One<string>(FieldCodec.ForString(Delimited(n)), get, set).Init(Delimited(n));
    protected static Field I64(int n, Func<T, long> get, Action<T, long> set) => new One<long>(FieldCodec.ForInt64(Varint(n)), get, set).Init(Varint(n));
    protected static Field I32(int n, Func<T, int> get, Action<T, int> set) => new One<int>(FieldCodec.ForInt32(Varint(n)), get, set).Init(Varint(n));
    protected static Field Bool(int n, Func<T, bool> get, Action<T, bool> set) => new One<bool>(FieldCodec.ForBool(Varint(n)), get, set).Init(Varint(n));

    protected static Field En<E>(int n, Func<T, E> get, Action<T, E> set) where E : struct, System.Enum
        => new One<E>(FieldCodec.ForEnum(Varint(n), e => (int)(object)e, i => (E)(object)i), get, set).Init(Varint(n));

    protected static Field Msg<M>(int n, Func<T, M> get, Action<T, M> set) where M : class, IMessage<M>, new()
        => new One<M>(FieldCodec.ForMessage(Delimited(n), new MessageParser<M>(() => new M())), get, set).Init(Delimited(n));

    protected static Field Strs(int n, Func<T, RepeatedField<string>> get) => new Many<string>(FieldCodec.ForString(Delimited(n)), get).Init(Delimited(n));

    protected static Field Msgs<M>(int n, Func<T, RepeatedField<M>> get) where M : class, IMessage<M>, new()
        => new Many<M>(FieldCodec.ForMessage(Delimited(n), new MessageParser<M>(() => new M())), get).Init(Delimited(n));
}

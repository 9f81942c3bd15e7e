// Stand-in for the MsgPack library (namespace MsgPack: MsgPackReader, MsgPackWriter, BoxingPacker)
// that WSNet uses for its WebSocket frames and lobby replies. It really reads and writes MessagePack,
// handing the byte-level work to the served MessagePack package's MessagePackReader/MessagePackWriter.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MessagePack;

namespace MsgPack
{
    /// <summary>
    /// Reads one token a Read(): a scalar with its value, or the header of an array or map (its
    /// Length), whose elements follow as the next tokens. Strings and binaries come whole.
    /// </summary>
    public class MsgPackReader
    {
        private readonly byte[] data;
        private int pos;
        private bool unsignedInt;

        public MsgPackReader(Stream stream)
        {
            MemoryStream rest = new MemoryStream();
            stream.CopyTo(rest);
            data = rest.ToArray();
        }

        public MsgPackReader(byte[] bytes)
        {
            data = bytes;
        }

        public MessagePackType Type { get; private set; }
        public uint Length { get; private set; }
        public bool ValueBoolean { get; private set; }
        public ulong ValueUnsigned64 { get; private set; }
        public long ValueSigned64 { get; private set; }
        public float ValueFloat { get; private set; }
        public double ValueDouble { get; private set; }
        public byte[] ValueRaw { get; private set; }
        public bool IsSinglePrecision { get; private set; }

        public uint ValueUnsigned { get { return (uint)ValueUnsigned64; } }
        public int ValueSigned { get { return (int)ValueSigned64; } }

        /// <summary>Steps to the next token; false when no data is left.</summary>
        public bool Read()
        {
            if (pos >= data.Length)
            {
                return false;
            }
            MessagePackReader r = new MessagePackReader(new ReadOnlyMemory<byte>(data, pos, data.Length - pos));
            byte code = data[pos];
            Type = r.NextMessagePackType;
            ValueRaw = null;
            Length = 0;
            switch (Type)
            {
                case MessagePackType.Nil:
                    r.ReadNil();
                    break;
                case MessagePackType.Boolean:
                    ValueBoolean = r.ReadBoolean();
                    break;
                case MessagePackType.Integer:
                    // positive fixint and uint8..uint64 are unsigned; the rest signed.
                    unsignedInt = code <= 0x7f || (code >= 0xcc && code <= 0xcf);
                    if (unsignedInt)
                    {
                        ValueUnsigned64 = r.ReadUInt64();
                        ValueSigned64 = unchecked((long)ValueUnsigned64);
                    }
                    else
                    {
                        ValueSigned64 = r.ReadInt64();
                        ValueUnsigned64 = unchecked((ulong)ValueSigned64);
                    }
                    break;
                case MessagePackType.Float:
                    IsSinglePrecision = code == 0xca;
                    ValueDouble = r.ReadDouble();
                    ValueFloat = (float)ValueDouble;
                    break;
                case MessagePackType.String:
                {
                    ReadOnlySequence<byte>? s = r.ReadStringSequence();
                    ValueRaw = s.HasValue ? s.Value.ToArray() : new byte[0];
                    Length = (uint)ValueRaw.Length;
                    break;
                }
                case MessagePackType.Binary:
                {
                    ReadOnlySequence<byte>? b = r.ReadBytes();
                    ValueRaw = b.HasValue ? b.Value.ToArray() : new byte[0];
                    Length = (uint)ValueRaw.Length;
                    break;
                }
                case MessagePackType.Array:
                    Length = (uint)r.ReadArrayHeader();
                    break;
                case MessagePackType.Map:
                    Length = (uint)r.ReadMapHeader();
                    break;
                case MessagePackType.Extension:
                {
                    ExtensionResult ext = r.ReadExtensionFormat();
                    ValueRaw = ext.Data.ToArray();
                    Length = (uint)ValueRaw.Length;
                    break;
                }
                default:
                    throw new FormatException("Unknown MessagePack code " + code);
            }
            pos += (int)r.Consumed;
            return true;
        }

        public bool IsNil() { return Type == MessagePackType.Nil; }
        public bool IsBoolean() { return Type == MessagePackType.Boolean; }
        public bool IsUnsigned() { return Type == MessagePackType.Integer && (unsignedInt || ValueSigned64 >= 0) && ValueUnsigned64 <= uint.MaxValue; }
        public bool IsUnsigned64() { return Type == MessagePackType.Integer && (unsignedInt || ValueSigned64 >= 0); }
        public bool IsSigned() { return Type == MessagePackType.Integer && ValueSigned64 >= int.MinValue && ValueSigned64 <= int.MaxValue && !(unsignedInt && ValueUnsigned64 > int.MaxValue); }
        public bool IsSigned64() { return Type == MessagePackType.Integer && !(unsignedInt && ValueUnsigned64 > long.MaxValue); }
        public bool IsFloat() { return Type == MessagePackType.Float; }
        public bool IsRaw() { return Type == MessagePackType.String || Type == MessagePackType.Binary; }
        public bool IsString() { return Type == MessagePackType.String; }
        public bool IsArray() { return Type == MessagePackType.Array; }
        public bool IsMap() { return Type == MessagePackType.Map; }

        /// <summary>The current string (or binary) token as UTF-8 text.</summary>
        public string ReadRawString()
        {
            return ValueRaw == null ? null : Encoding.UTF8.GetString(ValueRaw);
        }
    }

    /// <summary>Writes MessagePack values to a stream, one value (or header) a call.</summary>
    public class MsgPackWriter
    {
        private readonly Stream stream;

        public MsgPackWriter(Stream stream)
        {
            this.stream = stream;
        }

        private delegate void WriteAction(ref MessagePackWriter w);

        private void Emit(WriteAction action)
        {
            ArrayBufferWriter<byte> buffer = new ArrayBufferWriter<byte>();
            MessagePackWriter w = new MessagePackWriter(buffer);
            action(ref w);
            w.Flush();
            ReadOnlySpan<byte> bytes = buffer.WrittenSpan;
            stream.Write(bytes.ToArray(), 0, bytes.Length);
        }

        public void WriteNil() { Emit((ref MessagePackWriter w) => w.WriteNil()); }
        public void Write(bool x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
        public void Write(byte x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
        public void Write(sbyte x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
        public void Write(short x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
        public void Write(ushort x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
        public void Write(int x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
        public void Write(uint x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
        public void Write(long x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
        public void Write(ulong x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
        public void Write(float x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
        public void Write(double x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
        public void Write(string x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
        public void Write(byte[] x) { Emit((ref MessagePackWriter w) => w.Write(x)); }
        public void WriteArrayHeader(int count) { Emit((ref MessagePackWriter w) => w.WriteArrayHeader(count)); }
        public void WriteMapHeader(int count) { Emit((ref MessagePackWriter w) => w.WriteMapHeader(count)); }
    }

    /// <summary>
    /// Packs plain .NET values (numbers, bool, string, byte[], arrays and lists, dictionaries) and
    /// unpacks them boxed: integers as long (ulong when they don't fit), maps as Photon
    /// Hashtables, arrays as object[], strings as string, binaries as byte[].
    /// </summary>
    public class BoxingPacker
    {
        public byte[] Pack(object o)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                Pack(new MsgPackWriter(ms), o);
                return ms.ToArray();
            }
        }

        public void Pack(Stream stream, object o)
        {
            Pack(new MsgPackWriter(stream), o);
        }

        public void Pack(MsgPackWriter w, object o)
        {
            if (o == null) { w.WriteNil(); return; }
            if (o is bool) { w.Write((bool)o); return; }
            if (o is byte) { w.Write((byte)o); return; }
            if (o is sbyte) { w.Write((sbyte)o); return; }
            if (o is short) { w.Write((short)o); return; }
            if (o is ushort) { w.Write((ushort)o); return; }
            if (o is int) { w.Write((int)o); return; }
            if (o is uint) { w.Write((uint)o); return; }
            if (o is long) { w.Write((long)o); return; }
            if (o is ulong) { w.Write((ulong)o); return; }
            if (o is float) { w.Write((float)o); return; }
            if (o is double) { w.Write((double)o); return; }
            if (o is char) { w.Write((ushort)(char)o); return; }
            if (o is Enum) { w.Write(Convert.ToInt64(o)); return; }
            string s = o as string;
            if (s != null) { w.Write(s); return; }
            byte[] bytes = o as byte[];
            if (bytes != null) { w.Write(bytes); return; }
            IDictionary dict = o as IDictionary;
            if (dict != null)
            {
                w.WriteMapHeader(dict.Count);
                foreach (DictionaryEntry e in dict)
                {
                    Pack(w, e.Key);
                    Pack(w, e.Value);
                }
                return;
            }
            ICollection list = o as ICollection;
            if (list != null)
            {
                w.WriteArrayHeader(list.Count);
                foreach (object item in list) Pack(w, item);
                return;
            }
            throw new ArgumentException("Cannot pack " + o.GetType());
        }

        public object Unpack(byte[] bytes)
        {
            MsgPackReader r = new MsgPackReader(bytes);
            return r.Read() ? UnpackCurrent(r) : null;
        }

        public object Unpack(Stream stream)
        {
            MsgPackReader r = new MsgPackReader(stream);
            return r.Read() ? UnpackCurrent(r) : null;
        }

        /// <summary>Reads the next whole value from the reader.</summary>
        public object Unpack(MsgPackReader r)
        {
            if (!r.Read()) throw new FormatException("Unexpected end of MessagePack data");
            return UnpackCurrent(r);
        }

        /// <summary>Boxes the token the reader stands on, reading the elements that follow it.</summary>
        public object UnpackCurrent(MsgPackReader r)
        {
            switch (r.Type)
            {
                case MessagePackType.Nil:
                    return null;
                case MessagePackType.Boolean:
                    return r.ValueBoolean;
                case MessagePackType.Integer:
                    if (r.IsSigned64()) return r.ValueSigned64;
                    return r.ValueUnsigned64;
                case MessagePackType.Float:
                    if (r.IsSinglePrecision) return r.ValueFloat;
                    return r.ValueDouble;
                case MessagePackType.String:
                    return r.ReadRawString();
                case MessagePackType.Binary:
                case MessagePackType.Extension:
                    return r.ValueRaw;
                case MessagePackType.Array:
                {
                    object[] array = new object[r.Length];
                    for (int i = 0; i < array.Length; i++) array[i] = Unpack(r);
                    return array;
                }
                case MessagePackType.Map:
                {
                    uint n = r.Length;
                    ExitGames.Client.Photon.Hashtable map = new ExitGames.Client.Photon.Hashtable((int)n);
                    for (uint i = 0; i < n; i++)
                    {
                        object key = Unpack(r);
                        map[key] = Unpack(r);
                    }
                    return map;
                }
            }
            throw new FormatException("Unknown MessagePack type " + r.Type);
        }
    }
}

namespace MsgPack
{
    /// <summary>The kind of a WSNet protocol message: the first value of each message on the wire.</summary>
    public enum MessageType : byte
    {
        Request = 1,
        Response = 2,
        Event = 3,
        Status = 4,
        Timestamp = 5,
        Reconnected = 6,
        Authenticated = 7,
    }
}

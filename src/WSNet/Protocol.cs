/*
 * Converts values to and from a tagged binary form. Serialize writes a one-byte type tag and then
 * the value with numbers in big-endian order, and Deserialize reads that first tag and rebuilds
 * the value, recursing through object arrays, typed arrays and dictionaries. Custom classes are
 * added through RegisterType, which fills two lookup tables shared by the writer and the reader,
 * so a class must be registered before any value of it is written or read. Strings, arrays and
 * dictionaries carry a 16-bit count, and byte arrays carry a 32-bit one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace WSNet
{
    /// <summary>
    /// Writes the object's body into outStream and returns its length in bytes, which Write uses
    /// both as the length prefix and as the number of bytes it copies.
    /// </summary>
    public delegate short SerializeStreamMethod(MemoryStream outStream, object customObject);

    /// <summary>
    /// Receives a stream holding only this value's body bytes, together with their count.
    /// </summary>
    public delegate object DeserializeStreamMethod(MemoryStream inStream, short length);

    /// <summary>
    /// Photon's binary value format, in which custom room and player property values travel and
    /// are stored by the server: a one-byte type tag, then the value in big-endian order. Custom
    /// classes are registered with a one-byte code and their own stream methods.
    /// </summary>
    public static class Protocol
    {
        /// <summary>
        /// One registered class: its type, the one-byte code written after TagCustom, and its pair
        /// of stream methods.
        /// </summary>
        private class CustomType
        {
            public Type Type;
            public byte Code;
            public SerializeStreamMethod Serialize;
            public DeserializeStreamMethod Deserialize;
        }

        /// <summary>
        /// byType serves the writer and byCode the reader; RegisterType fills both under the same
        /// lock, so they hold the same entries.
        /// </summary>
        private static readonly Dictionary<Type, CustomType> byType = new Dictionary<Type, CustomType>();
        private static readonly Dictionary<byte, CustomType> byCode = new Dictionary<byte, CustomType>();

        private const byte TagNull = 42;        // '*'
        private const byte TagBool = 111;       // 'o'
        private const byte TagByte = 98;        // 'b'
        private const byte TagShort = 107;      // 'k'
        private const byte TagInt = 105;        // 'i'
        private const byte TagLong = 108;       // 'l'
        private const byte TagFloat = 102;      // 'f'
        private const byte TagDouble = 100;     // 'd'
        private const byte TagString = 115;     // 's'
        private const byte TagByteArray = 120;  // 'x'
        private const byte TagArray = 121;      // 'y' (typed array)
        private const byte TagObjectArray = 122;// 'z'
        private const byte TagHashtable = 104;  // 'h'
        private const byte TagCustom = 99;      // 'c'

        /// <summary>False when the type or the code is already taken.</summary>
        public static bool RegisterType(Type customType, byte code, SerializeStreamMethod serializeMethod, DeserializeStreamMethod constructor)
        {
            // This lock on byType guards both tables, and the lookups in Write, TagOf and
            // ReadCustom take it as well.
            lock (byType)
            {
                // A repeated type or code is refused instead of overwritten, so a code keeps the
                // class it was first given.
                if (byType.ContainsKey(customType) || byCode.ContainsKey(code))
                {
                    return false;
                }
                CustomType ct = new CustomType { Type = customType, Code = code, Serialize = serializeMethod, Deserialize = constructor };
                byType[customType] = ct;
                byCode[code] = ct;
                return true;
            }
        }

        public static byte[] Serialize(object obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // The top-level value always gets its tag, because Deserialize reads the first
                // byte as a tag.
                Write(ms, obj, true);
                return ms.ToArray();
            }
        }

        public static object Deserialize(byte[] serializedData)
        {
            using (MemoryStream ms = new MemoryStream(serializedData))
            {
                // A boxed int 5 serializes as 105, 0, 0, 0, 5, and this reads 105 and then the
                // four bytes. Empty input gives ReadByte's -1, which becomes 255, an unknown tag
                // that throws FormatException.
                return Read(ms, (byte)ms.ReadByte());
            }
        }

        /// <summary>
        /// withTag is false only for the items of a typed array, whose element tag is written once
        /// in the array header.
        /// </summary>
        private static void Write(MemoryStream ms, object value, bool withTag)
        {
            if (value == null)
            {
                if (withTag) ms.WriteByte(TagNull);
                return;
            }
            Type type = value.GetType();
            // TagOf throws ArgumentException for an unsupported type before any byte of this value
            // is written.
            if (withTag) ms.WriteByte(TagOf(type));
            if (value is bool) { ms.WriteByte((bool)value ? (byte)1 : (byte)0); return; }
            if (value is byte) { ms.WriteByte((byte)value); return; }
            // BitConverter gives host byte order, and WriteBig reverses it on little-endian hosts
            // so each number goes out big-endian.
            if (value is short) { WriteBig(ms, BitConverter.GetBytes((short)value)); return; }
            if (value is int) { WriteBig(ms, BitConverter.GetBytes((int)value)); return; }
            if (value is long) { WriteBig(ms, BitConverter.GetBytes((long)value)); return; }
            if (value is float) { WriteBig(ms, BitConverter.GetBytes((float)value)); return; }
            if (value is double) { WriteBig(ms, BitConverter.GetBytes((double)value)); return; }
            string s = value as string;
            if (s != null)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(s);
                // The prefix counts UTF-8 bytes rather than characters, so "é" is written with
                // length 2.
                WriteBig(ms, BitConverter.GetBytes((short)bytes.Length));
                ms.Write(bytes, 0, bytes.Length);
                return;
            }
            byte[] raw = value as byte[];
            if (raw != null)
            {
                WriteBig(ms, BitConverter.GetBytes(raw.Length));
                ms.Write(raw, 0, raw.Length);
                return;
            }
            // This exact object[] test comes before IsArray so that object arrays keep a tag on
            // each item. Arrays such as int[] or string[] take the typed path below.
            if (type == typeof(object[]))
            {
                object[] items = (object[])value;
                WriteBig(ms, BitConverter.GetBytes((short)items.Length));
                foreach (object item in items) Write(ms, item, true);
                return;
            }
            if (type.IsArray)
            {
                Array items = (Array)value;
                WriteBig(ms, BitConverter.GetBytes((short)items.Length));
                // A typed array is written as its count, one element tag, and then untagged items.
                // For example, int[] {1, 2} becomes 121, 0, 2, 105, 0, 0, 0, 1, 0, 0, 0, 2.
                ms.WriteByte(TagOf(type.GetElementType()));
                // The custom code is written once here, since the untagged items below carry none.
                if (byType.ContainsKey(type.GetElementType())) ms.WriteByte(byType[type.GetElementType()].Code);
                foreach (object item in items) Write(ms, item, false);
                return;
            }
            // Any IDictionary is written as a count followed by tagged key and value pairs, and
            // Read gives it back as a Hashtable whatever its original class.
            System.Collections.IDictionary dict = value as System.Collections.IDictionary;
            if (dict != null)
            {
                WriteBig(ms, BitConverter.GetBytes((short)dict.Count));
                foreach (System.Collections.DictionaryEntry e in dict)
                {
                    Write(ms, e.Key, true);
                    Write(ms, e.Value, true);
                }
                return;
            }
            CustomType ct;
            // Reaching this point means the type is none of the built-in ones, so for a registered
            // class the tag just written is TagCustom.
            lock (byType) byType.TryGetValue(type, out ct);
            if (ct == null)
            {
                throw new ArgumentException("Protocol cannot serialize " + type);
            }
            if (withTag) ms.WriteByte(ct.Code);
            MemoryStream body = new MemoryStream();
            // The body is built in its own stream because its length has to be written before it.
            short length = ct.Serialize(body, value);
            WriteBig(ms, BitConverter.GetBytes(length));
            ms.Write(body.ToArray(), 0, length);
        }

        /// <summary>
        /// byte[] and object[] are tested before IsArray, and registered classes come last, so a
        /// registration cannot replace a built-in tag.
        /// </summary>
        private static byte TagOf(Type type)
        {
            if (type == typeof(bool)) return TagBool;
            if (type == typeof(byte)) return TagByte;
            if (type == typeof(short)) return TagShort;
            if (type == typeof(int)) return TagInt;
            if (type == typeof(long)) return TagLong;
            if (type == typeof(float)) return TagFloat;
            if (type == typeof(double)) return TagDouble;
            if (type == typeof(string)) return TagString;
            if (type == typeof(byte[])) return TagByteArray;
            if (type == typeof(object[])) return TagObjectArray;
            if (type.IsArray) return TagArray;
            if (typeof(System.Collections.IDictionary).IsAssignableFrom(type)) return TagHashtable;
            lock (byType)
            {
                if (byType.ContainsKey(type)) return TagCustom;
            }
            throw new ArgumentException("Protocol cannot serialize " + type);
        }

        /// <summary>
        /// Gives Array.CreateInstance the element type for a typed array's element tag, and a
        /// custom tag resolves through byCode.
        /// </summary>
        private static Type TypeOf(byte tag, byte customCode)
        {
            switch (tag)
            {
                case TagBool: return typeof(bool);
                case TagByte: return typeof(byte);
                case TagShort: return typeof(short);
                case TagInt: return typeof(int);
                case TagLong: return typeof(long);
                case TagFloat: return typeof(float);
                case TagDouble: return typeof(double);
                case TagString: return typeof(string);
                case TagByteArray: return typeof(byte[]);
                case TagHashtable: return typeof(Hashtable);
                case TagObjectArray: return typeof(object[]);
                // The byCode indexer throws KeyNotFoundException when the code is not registered.
                case TagCustom: return byCode[customCode].Type;
            }
            throw new FormatException("Protocol: unknown type tag " + tag);
        }

        /// <summary>
        /// The caller has already consumed the tag, and this reads only the body that the tag
        /// describes.
        /// </summary>
        private static object Read(MemoryStream ms, byte tag)
        {
            switch (tag)
            {
                case TagNull: return null;
                case TagBool: return ms.ReadByte() != 0;
                case TagByte: return (byte)ms.ReadByte();
                case TagShort: return BitConverter.ToInt16(ReadBig(ms, 2), 0);
                case TagInt: return BitConverter.ToInt32(ReadBig(ms, 4), 0);
                case TagLong: return BitConverter.ToInt64(ReadBig(ms, 8), 0);
                case TagFloat: return BitConverter.ToSingle(ReadBig(ms, 4), 0);
                case TagDouble: return BitConverter.ToDouble(ReadBig(ms, 8), 0);
                case TagString:
                {
                    // The count is in UTF-8 bytes, and ReadExact throws EndOfStreamException when
                    // fewer bytes remain.
                    short n = BitConverter.ToInt16(ReadBig(ms, 2), 0);
                    return Encoding.UTF8.GetString(ReadExact(ms, n));
                }
                case TagByteArray:
                {
                    int n = BitConverter.ToInt32(ReadBig(ms, 4), 0);
                    return ReadExact(ms, n);
                }
                case TagObjectArray:
                {
                    short n = BitConverter.ToInt16(ReadBig(ms, 2), 0);
                    object[] items = new object[n];
                    for (int i = 0; i < n; i++) items[i] = Read(ms, (byte)ms.ReadByte());
                    return items;
                }
                case TagArray:
                {
                    short n = BitConverter.ToInt16(ReadBig(ms, 2), 0);
                    byte elementTag = (byte)ms.ReadByte();
                    // A custom code follows the element tag only when that tag is TagCustom, which
                    // matches the header that Write produces.
                    byte customCode = elementTag == TagCustom ? (byte)ms.ReadByte() : (byte)0;
                    Array items = Array.CreateInstance(TypeOf(elementTag, customCode), n);
                    for (int i = 0; i < n; i++)
                    {
                        // The items carry no tags, so custom items go straight to ReadCustom with
                        // the header's code, and the others go to Read with the shared element
                        // tag.
                        items.SetValue(elementTag == TagCustom ? ReadCustom(ms, customCode) : Read(ms, elementTag), i);
                    }
                    return items;
                }
                case TagHashtable:
                {
                    short n = BitConverter.ToInt16(ReadBig(ms, 2), 0);
                    Hashtable h = new Hashtable(n);
                    for (int i = 0; i < n; i++)
                    {
                        object key = Read(ms, (byte)ms.ReadByte());
                        // Keys keep their decoded types, so a short key stays a short, and a
                        // repeated key keeps the last value read.
                        h[key] = Read(ms, (byte)ms.ReadByte());
                    }
                    return h;
                }
                case TagCustom:
                    return ReadCustom(ms, (byte)ms.ReadByte());
            }
            throw new FormatException("Protocol: unknown type tag " + tag);
        }

        private static object ReadCustom(MemoryStream ms, byte code)
        {
            CustomType ct;
            lock (byType) byCode.TryGetValue(code, out ct);
            if (ct == null)
            {
                throw new FormatException("Protocol: unregistered custom type " + code);
            }
            // The deserializer gets a stream over just this body, so it cannot read into the bytes
            // that follow.
            short length = BitConverter.ToInt16(ReadBig(ms, 2), 0);
            MemoryStream body = new MemoryStream(ReadExact(ms, length));
            return ct.Deserialize(body, length);
        }

        private static void WriteBig(MemoryStream ms, byte[] bytes)
        {
            // Array.Reverse works in place, which is fine because each caller passes a fresh array
            // from BitConverter.GetBytes.
            if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
            ms.Write(bytes, 0, bytes.Length);
        }

        private static byte[] ReadBig(MemoryStream ms, int n)
        {
            byte[] bytes = ReadExact(ms, n);
            if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
            return bytes;
        }

        private static byte[] ReadExact(MemoryStream ms, int n)
        {
            byte[] bytes = new byte[n];
            int read = 0;
            // MemoryStream.Read may return fewer bytes than asked, so this loops until n bytes
            // arrive, and n of 0 returns an empty array.
            while (read < n)
            {
                int r = ms.Read(bytes, read, n - read);
                if (r <= 0) throw new EndOfStreamException("Protocol: data ends early");
                read += r;
            }
            return bytes;
        }
    }
}

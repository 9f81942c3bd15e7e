/*
 * Writes and reads primitive values, strings, nullable values, enums, IPhotonSerializable objects
 * and lists to a MemoryStream in a fixed layout. Integers are written big-endian byte by byte, and
 * floats and doubles are byte-swapped to big-endian on little-endian hosts. Reference-like items
 * (strings, objects, nullables, lists) start with a one-byte null flag. Strings and lists also
 * carry a two-byte count written with BitConverter in the host's byte order. Each Read method must
 * be called in the same order and with the same types as the matching Write calls, since the
 * stream holds no type tags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace Jalvezo.Common
{
    public static class PhotonSerializeUtil
    {
        /// <summary>
        /// An 8-byte scratch array shared by ReadSingle, ReadDouble, ReadString and the list
        /// readers. Each call overwrites it.
        /// </summary>
        static readonly byte[] buffer = new byte[8];
        public static void Write(MemoryStream ms, bool i)
        {
            ms.WriteByte((byte)(i ? 1 : 0));
        }

        public static void Write(MemoryStream ms, sbyte i)
        {
            ms.WriteByte((byte)i);
        }

        public static void Write(MemoryStream ms, byte i)
        {
            ms.WriteByte(i);
        }

        /// <summary>
        /// Most significant byte first: 0x1234 is written as 0x12, 0x34.
        /// </summary>
        public static void Write(MemoryStream ms, ushort i)
        {
            ms.WriteByte((byte)(i >> 8));
            ms.WriteByte((byte)i);
        }

        public static void Write(MemoryStream ms, short i)
        {
            // Signed values reuse the unsigned writer on the same bits, so -1 becomes 0xFF, 0xFF.
            Write(ms, (ushort)i);
        }

        public static void Write(MemoryStream ms, uint i)
        {
            ms.WriteByte((byte)(i >> 24));
            ms.WriteByte((byte)(i >> 16));
            ms.WriteByte((byte)(i >> 8));
            ms.WriteByte((byte)i);
        }

        public static void Write(MemoryStream ms, int i)
        {
            Write(ms, (uint)i);
        }

        public static void Write(MemoryStream ms, ulong i)
        {
            // The high 32 bits go first, keeping the whole 8 bytes big-endian.
            Write(ms, (uint)(i >> 32));
            Write(ms, (uint)i);
        }

        public static void Write(MemoryStream ms, long i)
        {
            Write(ms, (ulong)i);
        }

        public static void Write(MemoryStream ms, float s)
        {
            byte[] bytes = BitConverter.GetBytes(s);
            // BitConverter gives host order. Reversing on little-endian hosts makes the stream
            // big-endian, as the integer writers are.
            if (BitConverter.IsLittleEndian)
            {
                Swap(bytes, 4);
            }
            ms.Write(bytes, 0, 4);
        }

        public static void Write(MemoryStream ms, double d)
        {
            byte[] bytes = BitConverter.GetBytes(d);
            if (BitConverter.IsLittleEndian)
            {
                Swap(bytes, 8);
            }
            ms.Write(bytes, 0, 8);
        }

        public static void Write(MemoryStream ms, string target)
        {
            var isNull = (target == null);
            // The flag byte is 1 for null and 0 otherwise. Nothing else follows a null.
            Write(ms, isNull);
            if (isNull)
            {
                return;
            }
            // Encoding.Unicode is UTF-16 little-endian, two bytes per char. This is why the length
            // written is target.Length in chars and ReadString reads length * 2 bytes.
            byte[] bytes = Encoding.Unicode.GetBytes(target);
            // A two-byte count in host byte order, not through the big-endian writers. ReadString
            // reads it back the same way. Lengths above 32767 do not fit the short.
            byte[] length = BitConverter.GetBytes((short)target.Length);
            ms.Write(length, 0, length.Length);
            ms.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Writes the null flag, then lets the object append its own fields. ReadClass mirrors this
        /// with a new T.
        /// </summary>
        public static void Write(MemoryStream ms, IPhotonSerializable target)
        {
            var isNull = (target == null);
            Write(ms, isNull);
            if (!isNull)
            {
                target.Serialize(ms);
            }
        }

        /// <summary>
        /// Dispatches on the runtime type code. Enums report their underlying type's code, so they
        /// are written as that integer. Type codes not listed here (such as Char, Decimal or
        /// DateTime) write nothing.
        /// </summary>
        public static void Write(MemoryStream ms, IConvertible target)
        {
            switch (target.GetTypeCode())
            {
                case TypeCode.Boolean:
                    PhotonSerializeUtil.Write(ms, (bool)target);
                    break;
                case TypeCode.SByte:
                    PhotonSerializeUtil.Write(ms, (sbyte)target);
                    break;
                case TypeCode.Byte:
                    PhotonSerializeUtil.Write(ms, (byte)target);
                    break;
                case TypeCode.Int16:
                    PhotonSerializeUtil.Write(ms, (short)target);
                    break;
                case TypeCode.UInt16:
                    PhotonSerializeUtil.Write(ms, (ushort)target);
                    break;
                case TypeCode.Int32:
                    PhotonSerializeUtil.Write(ms, (int)target);
                    break;
                case TypeCode.UInt32:
                    PhotonSerializeUtil.Write(ms, (uint)target);
                    break;
                case TypeCode.Int64:
                    PhotonSerializeUtil.Write(ms, (long)target);
                    break;
                case TypeCode.UInt64:
                    PhotonSerializeUtil.Write(ms, (ulong)target);
                    break;
                case TypeCode.Single:
                    PhotonSerializeUtil.Write(ms, (float)target);
                    break;
                case TypeCode.Double:
                    PhotonSerializeUtil.Write(ms, (double)target);
                    break;
                case TypeCode.String:
                    PhotonSerializeUtil.Write(ms, (string)target);
                    break;
            }
        }

        public static void Write(MemoryStream ms, System.Collections.IDictionary dict)
        {
        }

        /// <summary>
        /// The flag byte comes first. The value then goes through the IConvertible overload, so an
        /// enum or number gets its natural size; ReadNullable reads it back for plain value types.
        /// </summary>
        public static void Write<T>(MemoryStream ms, T? target) where T : struct, IConvertible
        {
            var isNull = !target.HasValue;
            Write(ms, isNull);
            if (!isNull)
            {
                Write(ms, target.Value);
            }
        }

        public static void WriteClassList<T>(MemoryStream ms, IEnumerable<T> targets) where T : IPhotonSerializable
        {
            var isNull = (targets == null);
            Write(ms, isNull);
            if (isNull)
            {
                return;
            }
            // Count() walks the sequence once here and foreach walks it again, so the sequence
            // must give the same items both times. The count must fit in a short.
            byte[] length = BitConverter.GetBytes((short)targets.Count());
            ms.Write(length, 0, length.Length);
            // Each element carries its own null flag through the IPhotonSerializable overload.
            foreach (var target in targets)
            {
                Write(ms, target);
            }
        }

        public static void WriteValueList<T>(MemoryStream ms, IEnumerable<T> targets) where T : IConvertible
        {
            var isNull = (targets == null);
            Write(ms, isNull);
            if (isNull)
            {
                return;
            }
            byte[] length = BitConverter.GetBytes((short)targets.Count());
            ms.Write(length, 0, length.Length);
            foreach (var target in targets)
            {
                Write(ms, target);
            }
        }

        public static bool ReadBool(MemoryStream ms)
        {
            // Any nonzero byte reads as true. At the end of the stream ReadByte returns -1, which
            // also reads as false.
            return ms.ReadByte() > 0;
        }

        public static byte ReadByte(MemoryStream ms)
        {
            return (byte)ms.ReadByte();
        }

        public static sbyte ReadSByte(MemoryStream ms)
        {
            return (sbyte)ReadByte(ms);
        }

        public static ushort ReadUShort(MemoryStream ms)
        {
            // Rebuilds the value from big-endian bytes, matching Write(ushort): 0x12, 0x34 gives
            // 0x1234.
            ushort i = (ushort)(ms.ReadByte() << 8);
            i |= (ushort)ms.ReadByte();
            return i;
        }

        public static uint ReadUInt(MemoryStream ms)
        {
            uint i = (uint)(ms.ReadByte() << 24);
            i |= (uint)(ms.ReadByte() << 16);
            i |= (uint)(ms.ReadByte() << 8);
            i |= (uint)ms.ReadByte();
            return i;
        }

        public static ulong ReadULong(MemoryStream ms)
        {
            ulong i = (ulong)ms.ReadByte() << 56;
            i |= (ulong)ms.ReadByte() << 48;
            i |= (ulong)ms.ReadByte() << 40;
            i |= (ulong)ms.ReadByte() << 32;
            i |= (ulong)ms.ReadByte() << 24;
            i |= (ulong)ms.ReadByte() << 16;
            i |= (ulong)ms.ReadByte() << 8;
            i |= (ulong)ms.ReadByte();
            return i;
        }

        public static short ReadShort(MemoryStream ms)
        {
            return (short)ReadUShort(ms);
        }

        public static int ReadInt(MemoryStream ms)
        {
            return (int)ReadUInt(ms);
        }

        public static long ReadLong(MemoryStream ms)
        {
            return (long)ReadULong(ms);
        }

        public static float ReadSingle(MemoryStream ms)
        {
            byte[] bytes = buffer;
            // Fills the first four bytes of the shared buffer and reverses them on little-endian
            // hosts to undo the swap done when writing.
            ms.Read(bytes, 0, 4);
            if (BitConverter.IsLittleEndian)
            {
                Swap(bytes, 4);
            }
            return BitConverter.ToSingle(bytes, 0);
        }

        public static double ReadDouble(MemoryStream ms)
        {
            byte[] bytes = buffer;
            ms.Read(bytes, 0, 8);
            if (BitConverter.IsLittleEndian)
            {
                Swap(bytes, 8);
            }
            return BitConverter.ToDouble(bytes, 0);
        }

        public static string ReadString(MemoryStream ms)
        {
            var isNull = ReadBool(ms);
            if (isNull)
            {
                return null;
            }
            // The two-byte length is decoded in host order, matching the BitConverter bytes
            // written by Write(string).
            ms.Read(buffer, 0, 2);
            short length = BitConverter.ToInt16(buffer, 0);
            // Element size 2 is the UTF-16 code unit. A negative length, or more chars than the
            // bytes left, gives null after the flag and length have been consumed.
            if (!HasRemaining(ms, length, 2))
            {
                return null;
            }
            byte[] bytes = new byte[length * 2];
            ms.Read(bytes, 0, bytes.Length);
            return Encoding.Unicode.GetString(bytes);
        }

        /// <summary>
        /// The new() constraint lets the reader build an empty instance, which then fills itself
        /// from the stream.
        /// </summary>
        public static T ReadClass<T>(MemoryStream ms) where T : class, IPhotonSerializable, new ()
        {
            var isNull = ReadBool(ms);
            if (isNull)
            {
                return null;
            }
            var target = new T();
            target.Deserialize(ms);
            return target;
        }

		/// <summary>
		/// Type.GetTypeCode on an enum type gives its underlying type's code, so the matching
		/// reader consumes the same number of bytes that Write(IConvertible) produced.
		/// Enum.ToObject then converts the raw number to T.
		/// </summary>
		public static T ReadEnum<T>(MemoryStream ms) where T : IConvertible
		{
            var type = typeof(T);
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                    return (T)Enum.ToObject(type, ReadBool(ms));
                case TypeCode.SByte:
                    return (T)Enum.ToObject(type, ReadSByte(ms));
                case TypeCode.Byte:
                    return (T)Enum.ToObject(type, ReadByte(ms));
                case TypeCode.Int16:
                    return (T)Enum.ToObject(type, ReadShort(ms));
                case TypeCode.UInt16:
                    return (T)Enum.ToObject(type, ReadUShort(ms));
                case TypeCode.Int32:
                    return (T)Enum.ToObject(type, ReadInt(ms));
                case TypeCode.UInt32:
                    return (T)Enum.ToObject(type, ReadUInt(ms));
                case TypeCode.Int64:
                    return (T)Enum.ToObject(type, ReadLong(ms));
                case TypeCode.UInt64:
                    return (T)Enum.ToObject(type, ReadULong(ms));
                case TypeCode.Single:
                    return (T)Enum.ToObject(type, ReadSingle(ms));
                case TypeCode.Double:
                    return (T)Enum.ToObject(type, ReadDouble(ms));
                case TypeCode.String:
                    return (T)Enum.ToObject(type, ReadString(ms));
                default:
                    return (T)Enum.ToObject(type, 0);
            }
		}

		public static T ReadValue<T>(MemoryStream ms) where T : struct
		{
			var type = typeof (T);
			switch (Type.GetTypeCode(type))
			{
			case TypeCode.Boolean:
				// Boxing to ValueType and unboxing to T is needed because a generic T cannot be
				// cast directly from bool or another concrete type.
				return (T)(ValueType)ReadBool(ms);
			case TypeCode.SByte:
				return (T)(ValueType)ReadSByte(ms);
			case TypeCode.Byte:
				return (T)(ValueType)ReadByte(ms);
			case TypeCode.Int16:
				return (T)(ValueType)ReadShort(ms);
			case TypeCode.UInt16:
				return (T)(ValueType)ReadUShort(ms);
			case TypeCode.Int32:
				return (T)(ValueType)ReadInt(ms);
			case TypeCode.UInt32:
				return (T)(ValueType)ReadUInt(ms);
			case TypeCode.Int64:
				return (T)(ValueType)ReadLong(ms);
			case TypeCode.UInt64:
				return (T)(ValueType)ReadULong(ms);
			case TypeCode.Single:
				return (T)(ValueType)ReadSingle(ms);
			case TypeCode.Double:
				return (T)(ValueType)ReadDouble(ms);
			case TypeCode.String:
				return (T)(object)ReadString(ms);
            default:
				return (T)(ValueType)0;
			}
		}

		/// <summary>
		/// Mirrors Write&lt;T&gt;(T?): the flag byte first, then the bare value only when it is not
		/// null.
		/// </summary>
		public static T? ReadNullable<T>(MemoryStream ms) where T : struct
		{
			var isNull = ReadBool (ms);
			if (isNull)
			{
				return null;
			}
			return ReadValue<T> (ms);
		}
                    
		public static IDictionary ReadDictionary(MemoryStream ms)
		{
			return null;
		}

		public static List<T> ReadClassList<T>(MemoryStream ms) where T : class, IPhotonSerializable, new ()
		{
            var isNull = ReadBool(ms);
            if (isNull)
            {
                return null;
            }
			// The count is read in host byte order, as the list writers emit it.
			ms.Read (buffer, 0, 2);
			var count = BitConverter.ToInt16 (buffer, 0);
			// Every element takes at least one byte (its null flag), so element size 1 is a lower
			// bound. A negative count, or more elements than bytes left, gives null.
			if (!HasRemaining (ms, count, 1))
			{
				return null;
			}
			// The count is also the starting capacity of the list.
			var results = new List<T> (count);
			for (short i = 0; i < count; i++)
			{
				results.Add (ReadClass<T> (ms));
			}
			return results;
		}

		public static List<T> ReadEnumList<T>(MemoryStream ms) where T : IConvertible
		{
            var isNull = ReadBool(ms);
            if (isNull)
            {
                return null;
            }
            ms.Read(buffer, 0, 2);
            var count = BitConverter.ToInt16(buffer, 0);
            // The smallest element (bool, byte) takes one byte, so this is a lower-bound check and
            // wider elements are not fully checked.
            if (!HasRemaining(ms, count, 1))
            {
                return null;
            }
            var results = new List<T>(count);
            for (short i = 0; i < count; i++)
            {
                results.Add(ReadEnum<T>(ms));
            }
            return results;
		}

		public static List<T> ReadValueList<T>(MemoryStream ms) where T : struct
		{
            var isNull = ReadBool(ms);
            if (isNull)
            {
                return null;
            }
            ms.Read(buffer, 0, 2);
            var count = BitConverter.ToInt16(buffer, 0);
            if (!HasRemaining(ms, count, 1))
            {
                return null;
            }
            var results = new List<T>(count);
            for (short i = 0; i < count; i++)
            {
                results.Add(ReadValue<T>(ms));
            }
            return results;
		}

        /// <summary>
        /// Widening to long keeps count * elementSize from overflowing. For example, a count of 3
        /// with element size 2 needs at least 6 bytes between Position and Length.
        /// </summary>
        static bool HasRemaining(MemoryStream ms, int count, int elementSize)
        {
            return count >= 0 && (long)count * elementSize <= ms.Length - ms.Position;
        }

        /// <summary>
        /// Reverses the first len bytes in place. For len 4, bytes 0 and 3 trade places, then 1 and
        /// 2. For an odd len, the middle byte stays.
        /// </summary>
        static void Swap(byte[] bs, int len)
        {
            for (int i = 0; i < len / 2; i++)
            {
                byte tmp = bs[len - i - 1];
                bs[len - i - 1] = bs[i];
                bs[i] = tmp;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using MsgPack;

namespace WSNet
{
    /// <summary>
    /// Reads the typed fields of a WSNet message from a MsgPackReader, one value a call.
    /// </summary>
    internal static class MsgpackUtil
    {
        private static readonly BoxingPacker packer = new BoxingPacker();

        public static uint UnpackUnsigned(MsgPackReader r)
        {
            if (!r.Read() || !r.IsUnsigned())
            {
                throw new FormatException("Bad format: unsigned integer expected, got " + r.Type);
            }
            return r.ValueUnsigned;
        }

        /// <summary>A nil reads as null.</summary>
        public static string UnpackString(MsgPackReader r)
        {
            if (!r.Read())
            {
                throw new FormatException("Bad format: string expected at end of data");
            }
            if (r.IsNil())
            {
                return null;
            }
            if (!r.IsRaw())
            {
                throw new FormatException("Bad format: string expected, got " + r.Type);
            }
            return r.ReadRawString();
        }

        /// <summary>
        /// A map from byte codes to boxed values (maps inside it become Hashtables, arrays
        /// object[]); a nil reads as null.
        /// </summary>
        public static Dictionary<byte, object> UnpackByteMap(MsgPackReader r)
        {
            if (!r.Read())
            {
                throw new FormatException("Bad format: map expected at end of data");
            }
            if (r.IsNil())
            {
                return null;
            }
            if (!r.IsMap())
            {
                throw new FormatException("Bad format: map expected, got " + r.Type);
            }
            uint n = r.Length;
            Dictionary<byte, object> map = new Dictionary<byte, object>((int)n);
            for (uint i = 0; i < n; i++)
            {
                byte key = (byte)UnpackUnsigned(r);
                map[key] = packer.Unpack(r);
            }
            return map;
        }
    }
}

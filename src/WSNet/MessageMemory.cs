using System.Collections.Generic;
using System.IO;

namespace WSNet
{
    /// <summary>
    /// Keeps the last `capacity` payloads sent, numbered from 1, so that after a reconnect the ones
    /// the server missed can be sent again.
    /// </summary>
    internal class MessageMemory
    {
        private readonly int capacity;
        private readonly LinkedList<byte[]> kept = new LinkedList<byte[]>();
        private uint lastIndex;

        public MessageMemory(int capacity)
        {
            this.capacity = capacity;
        }

        /// <summary>Index of the latest payload pushed; 0 before any.</summary>
        public uint LastIndex
        {
            get { return lastIndex; }
        }

        /// <summary>The index the next pushed payload gets.</summary>
        public uint NextIndex
        {
            get { return lastIndex + 1; }
        }

        private uint FirstIndex
        {
            get { return lastIndex - (uint)kept.Count + 1; }
        }

        public void Push(byte[] data)
        {
            kept.AddLast(data);
            lastIndex++;
            if (kept.Count > capacity)
            {
                kept.RemoveFirst();
            }
        }

        /// <summary>
        /// Writes the payloads from index `from` to LastIndex, in order; false when some of them are
        /// no longer kept (or `from` lies past the last).
        /// </summary>
        public bool CopyTo(Stream stream, uint from)
        {
            if (from > lastIndex || kept.Count == 0 || from < FirstIndex)
            {
                return false;
            }
            uint index = FirstIndex;
            foreach (byte[] data in kept)
            {
                if (index >= from)
                {
                    stream.Write(data, 0, data.Length);
                }
                index++;
            }
            return true;
        }

        public void Clear()
        {
            kept.Clear();
            lastIndex = 0;
        }
    }
}

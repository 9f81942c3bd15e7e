using System.Collections.Generic;

namespace WSNet
{
    /// <summary>
    /// Thread-safe FIFO of incoming messages: socket and HTTP threads enqueue, the game's thread
    /// dequeues from DispatchIncomingCommands.
    /// </summary>
    internal class MessageQueue
    {
        private readonly Queue<Message> queue = new Queue<Message>();

        public int Count
        {
            get { lock (queue) return queue.Count; }
        }

        public void Enqueue(Message msg)
        {
            lock (queue) queue.Enqueue(msg);
        }

        /// <summary>Null when empty.</summary>
        public Message Dequeue()
        {
            lock (queue) return queue.Count > 0 ? queue.Dequeue() : null;
        }

        public void Clear()
        {
            lock (queue) queue.Clear();
        }
    }
}

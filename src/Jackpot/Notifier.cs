using System;
using System.Collections.Generic;

namespace Jackpot
{
	/// <summary>
	/// The listener list shared by BindableObject and BindableList: delivers an event to each
	/// listener in bind order, and keeps to the BindableRules for changes made by a listener.
	/// </summary>
	internal class Notifier<TArgs> where TArgs : EventArgs
	{
		private readonly List<EventHandler<TArgs>> handlers = new List<EventHandler<TArgs>>();
		private readonly Queue<TArgs> pending = new Queue<TArgs>();
		private readonly bool allowCallStackChanging;
		private bool notifying;

		public Notifier(bool allowCallStackChanging)
		{
			this.allowCallStackChanging = allowCallStackChanging;
		}

		public void Bind(EventHandler<TArgs> handler)
		{
			if (handler != null)
			{
				handlers.Add(handler);
			}
		}

		public void BindOnce(EventHandler<TArgs> handler)
		{
			if (handler != null && !handlers.Contains(handler))
			{
				handlers.Add(handler);
			}
		}

		public void Unbind(EventHandler<TArgs> handler)
		{
			handlers.Remove(handler);
		}

		public bool IsBinding(EventHandler<TArgs> handler)
		{
			return handlers.Contains(handler);
		}

		public void Notify(object sender, TArgs args)
		{
			if (notifying && !allowCallStackChanging)
			{
				pending.Enqueue(args);
				return;
			}
			bool outer = !notifying;
			notifying = true;
			try
			{
				Deliver(sender, args);
				if (outer)
				{
					while (pending.Count > 0)
					{
						Deliver(sender, pending.Dequeue());
					}
				}
			}
			finally
			{
				if (outer)
				{
					notifying = false;
					pending.Clear();
				}
			}
		}

		private void Deliver(object sender, TArgs args)
		{
			// A copy, so listeners may bind or unbind while being notified.
			foreach (var handler in handlers.ToArray())
			{
				handler(sender, args);
			}
		}
	}
}

using System;
using System.Collections.Generic;

namespace Jackpot
{
	/// <summary>
	/// A value that tells its listeners when it is replaced with a different value.
	/// </summary>
	public class BindableObject<T>
	{
		private readonly Notifier<PropertyChangedEventArgs<T>> notifier;
		private T value;

		public BindableObject() : this(default(T))
		{
		}

		public BindableObject(T value) : this(value, BindableRules.None)
		{
		}

		public BindableObject(T value, BindableRules rules)
		{
			this.value = value;
			notifier = new Notifier<PropertyChangedEventArgs<T>>((rules & BindableRules.AllowCallStackChanging) != 0);
		}

		/// <summary>
		/// Setting a value equal to the current one notifies nobody.
		/// </summary>
		public T Value
		{
			get { return value; }
			set
			{
				if (EqualityComparer<T>.Default.Equals(this.value, value))
				{
					return;
				}
				var old = this.value;
				this.value = value;
				notifier.Notify(this, new PropertyChangedEventArgs<T>(PropertyChangedEventKind.Update, old, value));
			}
		}

		public void Bind(EventHandler<PropertyChangedEventArgs<T>> handler)
		{
			notifier.Bind(handler);
		}

		/// <summary>
		/// Binds the handler unless it is bound already.
		/// </summary>
		public void BindOnce(EventHandler<PropertyChangedEventArgs<T>> handler)
		{
			notifier.BindOnce(handler);
		}

		public void Unbind(EventHandler<PropertyChangedEventArgs<T>> handler)
		{
			notifier.Unbind(handler);
		}

		public bool IsBinding(EventHandler<PropertyChangedEventArgs<T>> handler)
		{
			return notifier.IsBinding(handler);
		}

		/// <summary>
		/// Tells the listeners the value anew (Update), though it did not change.
		/// </summary>
		public void ForceUpdate()
		{
			notifier.Notify(this, new PropertyChangedEventArgs<T>(PropertyChangedEventKind.Update, value, value));
		}

		public override string ToString()
		{
			return value == null ? string.Empty : value.ToString();
		}
	}
}

/*
 * Carries one change of a bindable value: its kind, with the old and new values, fixed when made.
 */
using System;

namespace Jackpot
{
	public enum PropertyChangedEventKind
	{
		/// <summary>The value was replaced.</summary>
		Update,
	}

	public class PropertyChangedEventArgs<T> : EventArgs
	{
		/// <summary>
		/// Both values are stored as given, so listeners can compare them.
		/// </summary>
		public PropertyChangedEventArgs(PropertyChangedEventKind kind, T oldValue, T newValue)
		{
			Kind = kind;
			OldValue = oldValue;
			NewValue = newValue;
		}

		public PropertyChangedEventKind Kind { get; private set; }

		public T OldValue { get; private set; }

		public T NewValue { get; private set; }
	}
}

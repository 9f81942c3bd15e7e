using System;
using System.Collections.Generic;

namespace Jackpot
{
	public enum ListChangedEventKind
	{
		/// <summary>Items were appended; Indexes are their positions.</summary>
		Add,
		/// <summary>Items were removed; Indexes are the positions they had.</summary>
		Remove,
		/// <summary>Items were changed in place; Indexes are their positions.</summary>
		Update,
		/// <summary>The whole content was replaced; Indexes are all positions of the new content.</summary>
		Edit,
	}

	public class ListChangedEventArgs<T> : EventArgs
	{
		public ListChangedEventArgs(ListChangedEventKind kind, IList<int> indexes, IList<T> oldValue, IList<T> newValue)
		{
			Kind = kind;
			Indexes = indexes;
			OldValue = oldValue;
			NewValue = newValue;
		}

		public ListChangedEventKind Kind { get; private set; }

		/// <summary>The positions the change touched.</summary>
		public IList<int> Indexes { get; private set; }

		/// <summary>The items before the change (the removed or replaced ones).</summary>
		public IList<T> OldValue { get; private set; }

		/// <summary>The items after the change (the added, updated or new ones).</summary>
		public IList<T> NewValue { get; private set; }

		public bool KindIsAnyOf(params ListChangedEventKind[] kinds)
		{
			return Array.IndexOf(kinds, Kind) >= 0;
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Jackpot
{
	/// <summary>
	/// A list that tells its listeners what changed: Add, Remove, Update (items changed in place)
	/// or Edit (the whole content replaced). Listeners get the list itself as sender.
	/// </summary>
	public class BindableList<T> : IList<T>
	{
		private readonly Notifier<ListChangedEventArgs<T>> notifier;
		private readonly List<T> items;

		public BindableList() : this(false)
		{
		}

		/// <param name="allowCallStackChanging">as BindableRules.AllowCallStackChanging</param>
		public BindableList(bool allowCallStackChanging)
		{
			items = new List<T>();
			notifier = new Notifier<ListChangedEventArgs<T>>(allowCallStackChanging);
		}

		public BindableList(IEnumerable<T> items) : this(false)
		{
			if (items != null)
			{
				this.items.AddRange(items);
			}
		}

		public int Count { get { return items.Count; } }

		public T this[int index]
		{
			get { return items[index]; }
			set
			{
				var old = items[index];
				items[index] = value;
				Notify(ListChangedEventKind.Update, new[] { index }, new[] { old }, new[] { value });
			}
		}

		public void Bind(EventHandler<ListChangedEventArgs<T>> handler)
		{
			notifier.Bind(handler);
		}

		/// <summary>
		/// Binds the handler unless it is bound already.
		/// </summary>
		public void BindOnce(EventHandler<ListChangedEventArgs<T>> handler)
		{
			notifier.BindOnce(handler);
		}

		public void Unbind(EventHandler<ListChangedEventArgs<T>> handler)
		{
			notifier.Unbind(handler);
		}

		public bool IsBinding(EventHandler<ListChangedEventArgs<T>> handler)
		{
			return notifier.IsBinding(handler);
		}

		/// <summary>
		/// Tells the listeners the content anew (Edit), though nothing changed.
		/// </summary>
		public void ForceUpdate()
		{
			var all = items.ToArray();
			Notify(ListChangedEventKind.Edit, Enumerable.Range(0, all.Length).ToArray(), all, all);
		}

		/// <summary>
		/// Replaces the whole content (Edit).
		/// </summary>
		public void Edit(IEnumerable<T> newItems)
		{
			var old = items.ToArray();
			var added = newItems == null ? new T[0] : newItems.ToArray();
			items.Clear();
			items.AddRange(added);
			Notify(ListChangedEventKind.Edit, Enumerable.Range(0, added.Length).ToArray(), old, added);
		}

		public void Clear()
		{
			Edit(null);
		}

		public void Add(T item)
		{
			items.Add(item);
			Notify(ListChangedEventKind.Add, new[] { items.Count - 1 }, new T[0], new[] { item });
		}

		public void Insert(int index, T item)
		{
			items.Insert(index, item);
			Notify(ListChangedEventKind.Add, new[] { index }, new T[0], new[] { item });
		}

		public bool Remove(T item)
		{
			int index = items.IndexOf(item);
			if (index < 0)
			{
				return false;
			}
			RemoveAt(index);
			return true;
		}

		public void RemoveAt(int index)
		{
			var old = items[index];
			items.RemoveAt(index);
			Notify(ListChangedEventKind.Remove, new[] { index }, new[] { old }, new T[0]);
		}

		/// <summary>
		/// Removes every item that matches; one Remove event with the positions they had.
		/// </summary>
		public int RemoveAll(Predicate<T> match)
		{
			var indexes = new List<int>();
			var removed = new List<T>();
			for (int i = 0; i < items.Count; i++)
			{
				if (match(items[i]))
				{
					indexes.Add(i);
					removed.Add(items[i]);
				}
			}
			if (indexes.Count == 0)
			{
				return 0;
			}
			items.RemoveAll(match);
			Notify(ListChangedEventKind.Remove, indexes.ToArray(), removed.ToArray(), new T[0]);
			return indexes.Count;
		}

		/// <summary>
		/// Runs update on every item that matches; one Update event with their positions.
		/// </summary>
		public void Update(Predicate<T> match, Action<T> update)
		{
			var indexes = new List<int>();
			for (int i = 0; i < items.Count; i++)
			{
				if (match(items[i]))
				{
					update(items[i]);
					indexes.Add(i);
				}
			}
			if (indexes.Count > 0)
			{
				NotifyUpdate(indexes);
			}
		}

		/// <summary>
		/// Runs update on every item; one Update event with all positions.
		/// </summary>
		public void UpdateAll(Action<T> update)
		{
			Update(item => true, update);
		}

		public int IndexOf(T item)
		{
			return items.IndexOf(item);
		}

		public bool Contains(T item)
		{
			return items.Contains(item);
		}

		public T Find(Predicate<T> match)
		{
			return items.Find(match);
		}

		public int FindIndex(Predicate<T> match)
		{
			return items.FindIndex(match);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			items.CopyTo(array, arrayIndex);
		}

		bool ICollection<T>.IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// A copy of the content.
		/// </summary>
		public List<T> AsList()
		{
			return new List<T>(items);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private void NotifyUpdate(List<int> indexes)
		{
			var values = indexes.Select(i => items[i]).ToArray();
			Notify(ListChangedEventKind.Update, indexes.ToArray(), values, values);
		}

		private void Notify(ListChangedEventKind kind, int[] indexes, T[] oldValue, T[] newValue)
		{
			notifier.Notify(this, new ListChangedEventArgs<T>(kind, indexes, oldValue, newValue));
		}
	}
}

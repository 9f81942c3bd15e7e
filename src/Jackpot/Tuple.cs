/*
 * Provides tuples of one, two, three and five items that compare by their contents. Each Tuple
 * class exposes its items as a fresh object array through ITupleItems and hands equality, hashing,
 * ordering and text to the shared TupleItems helpers, so the four arities behave alike. The public
 * Equals, GetHashCode and CompareTo use the default object comparers, while the structural
 * interface methods accept any comparer.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Jackpot
{
	/// <summary>
	/// Tuples of the arities the game uses: equal when their items are equal, ordered by their
	/// items from the first on (so they serve as sort keys and dictionary keys).
	/// </summary>
	public static class Tuple
	{
		/// <summary>
		/// Factory methods infer the type arguments from the items, e.g. Tuple.Create(1, "a") gives
		/// a Tuple&lt;int, string&gt;.
		/// </summary>
		public static Tuple<T1> Create<T1>(T1 item1)
		{
			return new Tuple<T1>(item1);
		}

		public static Tuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2)
		{
			return new Tuple<T1, T2>(item1, item2);
		}

		public static Tuple<T1, T2, T3> Create<T1, T2, T3>(T1 item1, T2 item2, T3 item3)
		{
			return new Tuple<T1, T2, T3>(item1, item2, item3);
		}

		public static Tuple<T1, T2, T3, T4, T5> Create<T1, T2, T3, T4, T5>(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5)
		{
			return new Tuple<T1, T2, T3, T4, T5>(item1, item2, item3, item4, item5);
		}
	}

	internal static class TupleItems
	{
		/// <summary>
		/// Compares item by item and returns the first nonzero result, so (1, "b") against (1, "a")
		/// is decided by the second item. A null other counts as smaller, so it sorts first, and
		/// any non-tuple throws.
		/// </summary>
		public static int Compare(object[] mine, object other, System.Collections.IComparer comparer)
		{
			var that = other as ITupleItems;
			if (that == null)
			{
				if (other == null)
				{
					return 1;
				}
				throw new ArgumentException("not a tuple of the same type", "other");
			}
			var theirs = that.Items;
			for (int i = 0; i < mine.Length; i++)
			{
				int c = comparer.Compare(mine[i], theirs[i]);
				if (c != 0)
				{
					return c;
				}
			}
			return 0;
		}

		public static bool Equals(object[] mine, object other, System.Collections.IEqualityComparer comparer)
		{
			var that = other as ITupleItems;
			// Requires the same runtime type, so a Tuple<object> holding 1 never equals a
			// Tuple<int> holding 1, even though the items match.
			if (that == null || that.GetType() != other.GetType())
			{
				return false;
			}
			var theirs = that.Items;
			for (int i = 0; i < mine.Length; i++)
			{
				if (!comparer.Equals(mine[i], theirs[i]))
				{
					return false;
				}
			}
			return true;
		}

		public static int GetHashCode(object[] mine, System.Collections.IEqualityComparer comparer)
		{
			// Starts at 17 and folds in each item as hash * 31 + itemHash, with null items adding
			// 0. For one item that hashes to 5, the result is 17 * 31 + 5 = 532. Unchecked lets
			// large hashes wrap instead of throwing.
			int hash = 17;
			foreach (var item in mine)
			{
				hash = unchecked(hash * 31 + (item == null ? 0 : comparer.GetHashCode(item)));
			}
			return hash;
		}

		public static string ToString(object[] mine)
		{
			// Writes the items in parentheses, separated by a comma and a space, e.g. "(1, a)"; a
			// null item appends nothing, giving "(1, )".
			var builder = new StringBuilder("(");
			for (int i = 0; i < mine.Length; i++)
			{
				if (i > 0)
				{
					builder.Append(", ");
				}
				builder.Append(mine[i]);
			}
			return builder.Append(")").ToString();
		}
	}

	/// <summary>
	/// Lets the shared helpers read any arity's items as one object array without knowing its type
	/// arguments.
	/// </summary>
	internal interface ITupleItems
	{
		object[] Items { get; }
	}


	/// <summary>
	/// Holds one item; the members below delegate to TupleItems as the other arities do.
	/// </summary>
	public class Tuple<T1> : IStructuralEquatable, IStructuralComparable, IComparable, ITuple, ITupleItems
	{
		public Tuple(T1 item1)
		{
			Item1 = item1;
		}

		public T1 Item1 { get; private set; }

		int ITuple.Size { get { return 1; } }

		/// <summary>
		/// Builds a new array on each call and boxes value-type items.
		/// </summary>
		object[] ITupleItems.Items { get { return new object[] { Item1 }; } }

		public override bool Equals(object obj)
		{
			// Passes the default object equality comparer, so each item's own Equals decides.
			return ((IStructuralEquatable)this).Equals(obj, EqualityComparer<object>.Default);
		}

		public override int GetHashCode()
		{
			return ((IStructuralEquatable)this).GetHashCode(EqualityComparer<object>.Default);
		}

		/// <summary>
		/// Uses the default object comparer, which orders items through their IComparable
		/// implementations.
		/// </summary>
		public int CompareTo(object obj)
		{
			return ((IStructuralComparable)this).CompareTo(obj, Comparer<object>.Default);
		}

		bool IStructuralEquatable.Equals(object that, System.Collections.IEqualityComparer comparer)
		{
			return TupleItems.Equals(((ITupleItems)this).Items, that, comparer);
		}

		int IStructuralEquatable.GetHashCode(System.Collections.IEqualityComparer comparer)
		{
			return TupleItems.GetHashCode(((ITupleItems)this).Items, comparer);
		}

		int IStructuralComparable.CompareTo(object that, System.Collections.IComparer comparer)
		{
			return TupleItems.Compare(((ITupleItems)this).Items, that, comparer);
		}

		public override string ToString()
		{
			return TupleItems.ToString(((ITupleItems)this).Items);
		}
	}

	/// <summary>
	/// Two-item form: equal when both items are equal, ordered by Item1 and then Item2.
	/// </summary>
	public class Tuple<T1, T2> : IStructuralEquatable, IStructuralComparable, IComparable, ITuple, ITupleItems
	{
		public Tuple(T1 item1, T2 item2)
		{
			Item1 = item1;
			Item2 = item2;
		}

		public T1 Item1 { get; private set; }

		public T2 Item2 { get; private set; }

		int ITuple.Size { get { return 2; } }

		object[] ITupleItems.Items { get { return new object[] { Item1, Item2 }; } }

		public override bool Equals(object obj)
		{
			return ((IStructuralEquatable)this).Equals(obj, EqualityComparer<object>.Default);
		}

		public override int GetHashCode()
		{
			return ((IStructuralEquatable)this).GetHashCode(EqualityComparer<object>.Default);
		}

		public int CompareTo(object obj)
		{
			return ((IStructuralComparable)this).CompareTo(obj, Comparer<object>.Default);
		}

		bool IStructuralEquatable.Equals(object that, System.Collections.IEqualityComparer comparer)
		{
			return TupleItems.Equals(((ITupleItems)this).Items, that, comparer);
		}

		int IStructuralEquatable.GetHashCode(System.Collections.IEqualityComparer comparer)
		{
			return TupleItems.GetHashCode(((ITupleItems)this).Items, comparer);
		}

		int IStructuralComparable.CompareTo(object that, System.Collections.IComparer comparer)
		{
			return TupleItems.Compare(((ITupleItems)this).Items, that, comparer);
		}

		public override string ToString()
		{
			return TupleItems.ToString(((ITupleItems)this).Items);
		}
	}

	/// <summary>
	/// Three-item form, with the same behaviour over three items.
	/// </summary>
	public class Tuple<T1, T2, T3> : IStructuralEquatable, IStructuralComparable, IComparable, ITuple, ITupleItems
	{
		public Tuple(T1 item1, T2 item2, T3 item3)
		{
			Item1 = item1;
			Item2 = item2;
			Item3 = item3;
		}

		public T1 Item1 { get; private set; }

		public T2 Item2 { get; private set; }

		public T3 Item3 { get; private set; }

		int ITuple.Size { get { return 3; } }

		/// <summary>
		/// The item order here sets comparison priority: Item1 first, Item3 last.
		/// </summary>
		object[] ITupleItems.Items { get { return new object[] { Item1, Item2, Item3 }; } }

		public override bool Equals(object obj)
		{
			return ((IStructuralEquatable)this).Equals(obj, EqualityComparer<object>.Default);
		}

		public override int GetHashCode()
		{
			return ((IStructuralEquatable)this).GetHashCode(EqualityComparer<object>.Default);
		}

		public int CompareTo(object obj)
		{
			return ((IStructuralComparable)this).CompareTo(obj, Comparer<object>.Default);
		}

		bool IStructuralEquatable.Equals(object that, System.Collections.IEqualityComparer comparer)
		{
			return TupleItems.Equals(((ITupleItems)this).Items, that, comparer);
		}

		int IStructuralEquatable.GetHashCode(System.Collections.IEqualityComparer comparer)
		{
			return TupleItems.GetHashCode(((ITupleItems)this).Items, comparer);
		}

		int IStructuralComparable.CompareTo(object that, System.Collections.IComparer comparer)
		{
			return TupleItems.Compare(((ITupleItems)this).Items, that, comparer);
		}

		public override string ToString()
		{
			return TupleItems.ToString(((ITupleItems)this).Items);
		}
	}

	/// <summary>
	/// Five-item form, delegating like the others.
	/// </summary>
	public class Tuple<T1, T2, T3, T4, T5> : IStructuralEquatable, IStructuralComparable, IComparable, ITuple, ITupleItems
	{
		public Tuple(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5)
		{
			Item1 = item1;
			Item2 = item2;
			Item3 = item3;
			Item4 = item4;
			Item5 = item5;
		}

		public T1 Item1 { get; private set; }

		public T2 Item2 { get; private set; }

		public T3 Item3 { get; private set; }

		public T4 Item4 { get; private set; }

		public T5 Item5 { get; private set; }

		int ITuple.Size { get { return 5; } }

		/// <summary>
		/// All five items are boxed into a new array on each equality, hash, compare or text call.
		/// </summary>
		object[] ITupleItems.Items { get { return new object[] { Item1, Item2, Item3, Item4, Item5 }; } }

		public override bool Equals(object obj)
		{
			return ((IStructuralEquatable)this).Equals(obj, EqualityComparer<object>.Default);
		}

		public override int GetHashCode()
		{
			return ((IStructuralEquatable)this).GetHashCode(EqualityComparer<object>.Default);
		}

		public int CompareTo(object obj)
		{
			return ((IStructuralComparable)this).CompareTo(obj, Comparer<object>.Default);
		}

		bool IStructuralEquatable.Equals(object that, System.Collections.IEqualityComparer comparer)
		{
			return TupleItems.Equals(((ITupleItems)this).Items, that, comparer);
		}

		int IStructuralEquatable.GetHashCode(System.Collections.IEqualityComparer comparer)
		{
			return TupleItems.GetHashCode(((ITupleItems)this).Items, comparer);
		}

		int IStructuralComparable.CompareTo(object that, System.Collections.IComparer comparer)
		{
			// Compares the five items in order; a later item matters only when all earlier ones
			// are equal.
			return TupleItems.Compare(((ITupleItems)this).Items, that, comparer);
		}

		public override string ToString()
		{
			return TupleItems.ToString(((ITupleItems)this).Items);
		}
	}
}

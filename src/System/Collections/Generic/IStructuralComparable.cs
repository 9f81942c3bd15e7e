/*
 * Internal interface comparing an object with another through a supplied IComparer.
 */
using System.Collections;

namespace System.Collections.Generic
{
	internal interface IStructuralComparable
	{
		int CompareTo(object that, IComparer comparer);
	}
}

/*
 * Internal interface for equality and hashing through a supplied IEqualityComparer.
 */
using System.Collections;

namespace System.Collections.Generic
{
	internal interface IStructuralEquatable
	{
		bool Equals(object that, IEqualityComparer comparer);

		int GetHashCode(IEqualityComparer comparer);
	}
}

/*
 * Internal interface exposing a tuple's size and its string form.
 */
namespace System
{
	internal interface ITuple
	{
		int Size { get; }

		string ToString();
	}
}

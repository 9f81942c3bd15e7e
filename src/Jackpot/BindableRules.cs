using System;

namespace Jackpot
{
	/// <summary>
	/// How a bindable delivers a change made while its own listeners are running.
	/// By default (None) such a nested change is applied at once but its notification waits until
	/// the running notification has reached every listener, so listeners never run nested inside
	/// each other. AllowCallStackChanging delivers it at once, nested in the running listener.
	/// </summary>
	[Flags]
	public enum BindableRules
	{
		None = 0,
		AllowCallStackChanging = 1,
	}
}

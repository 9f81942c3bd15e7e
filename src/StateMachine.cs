using System;
using System.Collections.Generic;

/// <summary>
/// States keyed by T, each with optional enter, update and exit actions. SetState runs the old
/// state's exit and the new one's enter; Update runs the current state's update.
/// </summary>
public class StateMachine<T>
{
	private class State
	{
		public Action Enter;
		public Action Update;
		public Action Exit;
	}

	private readonly Dictionary<T, State> states = new Dictionary<T, State>();
	private State current;

	public T CurrentState { get; private set; }

	public void AddState(T state, Action enter = null, Action update = null, Action exit = null)
	{
		states[state] = new State { Enter = enter, Update = update, Exit = exit };
	}

	public void SetState(T state)
	{
		State next;
		if (!states.TryGetValue(state, out next)) {
			throw new ArgumentException("StateMachine: state not added: " + state);
		}
		State previous = current;
		current = next;
		CurrentState = state;
		if (previous != null && previous.Exit != null) {
			previous.Exit();
		}
		if (next.Enter != null) {
			next.Enter();
		}
	}

	public void Update()
	{
		if (current != null && current.Update != null) {
			current.Update();
		}
	}
}

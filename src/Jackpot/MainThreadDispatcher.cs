using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Jackpot
{
	/// <summary>
	/// Runs work on the main thread in the frame loop: Post may be called from any thread, and
	/// the dispatcher's Update runs what was posted on the next frame. An IEnumerator is started
	/// as a coroutine of the dispatcher.
	/// Initialize must be called once on the main thread (it creates the dispatcher's object).
	/// </summary>
	public class MainThreadDispatcher : MonoBehaviour
	{
		private static readonly object gate = new object();
		private static readonly Queue<Action> actions = new Queue<Action>();
		private static readonly Queue<IEnumerator> routines = new Queue<IEnumerator>();
		private static MainThreadDispatcher instance;

		public static bool IsInitialized
		{
			get { return instance != null; }
		}

		public static void Initialize()
		{
			if (instance != null)
			{
				return;
			}
			var go = new GameObject("MainThreadDispatcher");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<MainThreadDispatcher>();
		}

		public static void Post(Action action)
		{
			if (action == null)
			{
				return;
			}
			lock (gate)
			{
				actions.Enqueue(action);
			}
		}

		public static void Post(IEnumerator routine)
		{
			if (routine == null)
			{
				return;
			}
			lock (gate)
			{
				routines.Enqueue(routine);
			}
		}

		private void Update()
		{
			while (true)
			{
				Action action = null;
				IEnumerator routine = null;
				lock (gate)
				{
					if (actions.Count > 0)
					{
						action = actions.Dequeue();
					}
					else if (routines.Count > 0)
					{
						routine = routines.Dequeue();
					}
					else
					{
						break;
					}
				}
				try
				{
					if (action != null)
					{
						action();
					}
					else
					{
						StartCoroutine(routine);
					}
				}
				catch (Exception e)
				{
					Debug.LogError("MainThreadDispatcher: " + e);
				}
			}
		}

		private void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}
	}
}

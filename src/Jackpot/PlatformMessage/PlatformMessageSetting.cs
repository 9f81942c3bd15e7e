using UnityEngine;

namespace Jackpot.PlatformMessage
{
	/// <summary>
	/// Sets up the object the platform sends its messages to (by name, as SendMessage does).
	/// </summary>
	public static class PlatformMessageSetting
	{
		public const string ReceiverName = "PlatformMessageReceiver";

		/// <summary>
		/// Makes the receiving object with a T, kept across scenes; a second call keeps the first.
		/// </summary>
		public static T Init<T>() where T : MonoBehaviour
		{
			var existing = GameObject.Find(ReceiverName);
			if (existing != null && existing.GetComponent<T>() != null)
			{
				return existing.GetComponent<T>();
			}
			var go = new GameObject(ReceiverName);
			Object.DontDestroyOnLoad(go);
			return go.AddComponent<T>();
		}
	}
}

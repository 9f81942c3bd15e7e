using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets one touch at a time act within a group of inputs (e.g. the buttons, the puzzle board): a
/// handler takes the group's lock on press and releases it after; another handler's GetLock gets
/// null while the lock is held. A lock not released lapses after its wait time.
/// </summary>
public class InputValidater
{
	/// <summary>A group of inputs sharing one lock.</summary>
	public class Group
	{
		public static readonly Group ID_1 = new Group("ID_1");
		public static readonly Group Board = new Group("Board");

		public Group(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public override bool Equals(object obj)
		{
			var other = obj as Group;
			return other != null && other.Name == Name;
		}

		public override int GetHashCode()
		{
			return Name == null ? 0 : Name.GetHashCode();
		}
	}

	private static InputValidater instance;

	public static InputValidater Instance
	{
		get {
			if (instance == null) {
				instance = new InputValidater();
			}
			return instance;
		}
	}

	private readonly Dictionary<string, InputLockInfo> locks = new Dictionary<string, InputLockInfo>();

	/// <summary>
	/// The group's lock for instanceId, or null while another instance holds it. waitUnlockTime:
	/// seconds after which the lock lapses by itself.
	/// </summary>
	public InputLockInfo GetLock(int instanceId, float waitUnlockTime, Group group)
	{
		string key = group == null ? string.Empty : group.Name;
		float now = Time.time;
		InputLockInfo current;
		if (locks.TryGetValue(key, out current) && current.IsLocked && current.OwnerId != instanceId && now < current.ExpireTime) {
			return null;
		}
		var info = new InputLockInfo(instanceId, now + waitUnlockTime);
		locks[key] = info;
		return info;
	}
}

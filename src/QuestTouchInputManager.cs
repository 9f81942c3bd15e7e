/*
 * Lets one touch at a time hold an InputValidater lock for the quest screen, pairing PressDown and
 * PressUp by instance id.
 */
using UnityEngine;

public class QuestTouchInputManager
{
	private static readonly InputValidater.Group GroupId;

	private static readonly float WaitUnlockTime = 0.05f;

	private static QuestTouchInputManager instance;

	private InputLockInfo lockInfo;

	private int lockId;

	public static QuestTouchInputManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new QuestTouchInputManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Succeeds only when no lock is held and InputValidater grants one; the id is saved so Release
	/// can unlock it later.
	/// </summary>
	public bool PressDown(int instanceId)
	{
		if (lockInfo == null)
		{
			lockInfo = InputValidater.Instance.GetLock(instanceId, WaitUnlockTime, GroupId);
			if (lockInfo != null)
			{
				lockId = instanceId;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only an id the lock accepts clears it; a mismatched id leaves the lock held and returns
	/// false.
	/// </summary>
	public bool PressUp(int instanceId)
	{
		if (lockInfo != null && lockInfo.Unlock(instanceId))
		{
			lockInfo = null;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Any held lock is released with the saved id before the singleton is dropped.
	/// </summary>
	public static void Release()
	{
		if (!(instance == null))
		{
			if (instance.lockInfo != null)
			{
				instance.lockInfo.Unlock(instance.lockId);
			}
			instance = null;
		}
	}
}

/// <summary>
/// The input lock of one group, held by one touch handler (by instance id) until it unlocks it or
/// the lock's time runs out (InputValidater).
/// </summary>
public class InputLockInfo
{
	public InputLockInfo(int ownerId, float expireTime)
	{
		OwnerId = ownerId;
		ExpireTime = expireTime;
	}

	public int OwnerId { get; private set; }

	/// <summary>Time (UnityEngine.Time.time) after which the lock lapses if not unlocked.</summary>
	public float ExpireTime { get; private set; }

	public bool IsLocked { get; private set; } = true;

	/// <summary>Releases the lock if id holds it; false otherwise.</summary>
	public bool Unlock(int id)
	{
		if (!IsLocked || id != OwnerId) {
			return false;
		}
		IsLocked = false;
		return true;
	}
}

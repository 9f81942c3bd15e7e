using System.Linq;
using UnityEngine;
using Peldaria;

/// <summary>
/// The notice shown on clearing the last area that can be played for now, and the id of that
/// area (quest_area_lock_m), which caps the maps. A modal over the quest map; its close button goes back.
/// </summary>
public class QuestClearLimitController : ModalSceneController
{
	private class QuestAreaLockConnection : MasterConnection<QuestAreaLockMaster>
	{
		public QuestAreaLockMaster Get()
		{
			return Load().FirstOrDefault();
		}
	}

	[SerializeField]
	private UILabel updateLabel;

	[SerializeField]
	private UILabel nextAreaLabel;

	[SerializeField]
	private UILabel messageLabel;

	private static QuestAreaLockMaster GetLock()
	{
		using (var connection = new QuestAreaLockConnection())
		{
			return connection.Get();
		}
	}

	/// <summary>The last area that can be played; every area when no limit is set.</summary>
	public static int MaxPlayableAreaId
	{
		get
		{
			var master = GetLock();
			return master != null ? master.max_playable_area_id : int.MaxValue;
		}
	}

	protected override void OnStart()
	{
		var master = GetLock();
		if (master == null)
			return;
		updateLabel.text = master.NextUpdateDescription;
		nextAreaLabel.text = master.NextAreaDescription;
		messageLabel.text = master.NextAreaMessage;
	}

	public void OnClickClose()
	{
		CloseModal();
	}
}

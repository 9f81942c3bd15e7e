/*
 * Plays and stops a stage's background music and ambient sound through SoundManager events. Each
 * event name is built by prefixing Play_ or Stop_ to a track name that LoadBgm reads from the
 * stage master. When the normal and boss tracks are the same, isExistBossBgm turns false. The stop
 * and boss calls then skip, so that one track keeps playing through the boss phase until
 * StopBossBgm or the clear fanfare stops it.
 */
using Peldaria;
using static Jalvezo.Common.SoundEvents;

public class QuestSoundManager
{
	private static QuestSoundManager instance;

	private static readonly string PlayHeaderString = "Play_";

	private static readonly string StopHeaderString = "Stop_";

	private string normalBgm = string.Empty;

	private string ambient = string.Empty;

	private string bossBgm = string.Empty;

	/// <summary>
	/// Starts true and is only ever set false by LoadBgm, so it stays false for the rest of this
	/// instance's life.
	/// </summary>
	private bool isExistBossBgm = true;

	public static QuestSoundManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new QuestSoundManager();
			}
			return instance;
		}
	}

	public static void Release()
	{
		instance = null;
	}

	public void LoadBgm(int areaId, int stageId)
	{
		QuestStageModelMaster questStageModelMaster;
		using (QuestStageModelMasterConnection questStageModelMasterConnection = new QuestStageModelMasterConnection())
		{
			questStageModelMaster = questStageModelMasterConnection.GetByIds(areaId, stageId);
		}
		// If no master row exists, the track names keep their previous values.
		if (questStageModelMaster != null)
		{
			normalBgm = questStageModelMaster.normal_bgm;
			ambient = questStageModelMaster.ambient_sound;
			bossBgm = questStageModelMaster.boss_bgm;
			if (normalBgm.Equals(bossBgm))
			{
				isExistBossBgm = false;
			}
		}
	}

	public void PlayNormalBgm()
	{
		SoundManager.Instance.PostEvent(PlayHeaderString + normalBgm);
	}

	public void StopNormalBgm()
	{
		if (isExistBossBgm)
		{
			SoundManager.Instance.PostEvent(StopHeaderString + normalBgm);
		}
	}

	public void PlayAmbient()
	{
		SoundManager.Instance.PostEvent(PlayHeaderString + ambient);
	}

	public void StopAmbient()
	{
		if (isExistBossBgm)
		{
			SoundManager.Instance.PostEvent(StopHeaderString + ambient);
		}
	}

	public void PlayBossBgm()
	{
		if (isExistBossBgm)
		{
			SoundBankManager.UnloadQuestBgm();
			SoundManager.Instance.PostEvent(PlayHeaderString + bossBgm);
		}
	}

	public void StopBossBgm()
	{
		if (isExistBossBgm)
		{
			SoundManager.Instance.PostEvent(StopHeaderString + bossBgm);
		}
		else
		{
			// Without a separate boss track, the normal track was never stopped, so it is stopped
			// here instead.
			SoundManager.Instance.PostEvent(StopHeaderString + normalBgm);
		}
	}

	public void PlayClearBgm()
	{
		if (!isExistBossBgm)
		{
			SoundManager.Instance.PostEvent(StopHeaderString + ambient);
		}
		SoundManager.Instance.PostEvent(Se.Quest.Common.PlayWin);
		SoundManager.Instance.PostEvent(Bgm.Quest.PlayWin);
		// Clearing the singleton means the next Instance access builds a manager with default
		// track names and isExistBossBgm true, so LoadBgm must run again.
		instance = null;
	}
}

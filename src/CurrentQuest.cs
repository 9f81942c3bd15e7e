using Peldaria;

/// <summary>
/// The area, stage and difficulty the player is on in the quest maps. Kept in PlayerPrefs
/// (PrefKey.CURRENT_AREA_ID, CURRENT_STAGE_ID, CURRENT_DIFFICULTY), so the map opens where it was left.
/// </summary>
public class CurrentQuest
{
	private static CurrentQuest instance;

	public static CurrentQuest Instance
	{
		get
		{
			if (instance == null) {
				instance = new CurrentQuest();
			}
			return instance;
		}
	}

	public int AreaId
	{
		get { return PlayerPrefsUtil.GetInt(PrefKey.CURRENT_AREA_ID, 1); }
		set { PlayerPrefsUtil.SetInt(PrefKey.CURRENT_AREA_ID, value); PlayerPrefsUtil.Save(); }
	}

	public int StageId
	{
		get { return PlayerPrefsUtil.GetInt(PrefKey.CURRENT_STAGE_ID, 1); }
		set { PlayerPrefsUtil.SetInt(PrefKey.CURRENT_STAGE_ID, value); PlayerPrefsUtil.Save(); }
	}

	public DifficultyCode Difficulty
	{
		get { return (DifficultyCode)PlayerPrefsUtil.GetInt(PrefKey.CURRENT_DIFFICULTY, (int)DifficultyCode.normal); }
		set { PlayerPrefsUtil.SetInt(PrefKey.CURRENT_DIFFICULTY, (int)value); PlayerPrefsUtil.Save(); }
	}

	public void Update(int areaId, int stageId, DifficultyCode difficulty)
	{
		AreaId = areaId;
		StageId = stageId;
		Difficulty = difficulty;
	}
}

/*
 * Holds one boost type's per-level master rows and a current level. Each property looks up the row
 * for that level. CreateContents builds one content per dictionary entry, starting at level 0.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;
using UnityEngine;

public class QuestBoostContent
{
	private int currentLevel;
	private readonly List<QuestBoostMaster> masters;

	public QuestBoostContent(List<QuestBoostMaster> masters, int currentLevel)
	{
		this.masters = masters;
		// masters must be set first, because the setter's clamp reads MaxLevel from it.
		CurrentLevel = currentLevel;
	}

	private QuestBoostContent(List<QuestBoostMaster> masters)
	{
		this.masters = masters;
		CurrentLevel = 0;
	}

	/// <summary>
	/// First throws InvalidOperationException when no row has the current level, so level 0 needs
	/// its own row.
	/// </summary>
	public string Title { get { return masters.First(m => m.level == CurrentLevel).Title; } }
	public string Description { get { return masters.First(m => m.level == CurrentLevel).ContentDescription; } }
	public int CurrentLevel
	{
		get { return currentLevel; }
		// Clamped to 0 through MaxLevel. Example: with levels 0 to 3, setting 5 stores 3.
		set { currentLevel = Mathf.Clamp(value, 0, MaxLevel); }
	}

	/// <summary>
	/// Max throws on an empty masters list.
	/// </summary>
	public int MaxLevel { get { return masters.Select(m => m.level).Max(); } }
	public int ConsumeStone { get { return masters.First(m => m.level == CurrentLevel).stone; } }
	/// <summary>
	/// Taken from the first row only.
	/// </summary>
	public PassiveCharacterEffect Type { get { return masters.First().boost_type; } }
	public bool IsEnable { get { return CurrentLevel > 0; } }
	public bool IsMaxLv { get { return CurrentLevel == MaxLevel; } }

	public static List<QuestBoostContent> CreateContents(Dictionary<PassiveCharacterEffect, List<QuestBoostMaster>> mastersByType)
	{
		var contents = new List<QuestBoostContent>();

		foreach (var pair in mastersByType)
		{
			contents.Add(new QuestBoostContent(pair.Value));
		}
		return contents;
	}
}

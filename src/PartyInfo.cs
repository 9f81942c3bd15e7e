/*
 * Wraps one saved battle party and its characters into objects ready for display on the party
 * screen. The PartyInfo constructor builds one PartyCharacterInfo per character in list order,
 * marking the leader and recording each character's position. Other classes use the count
 * constants to wrap indices. PartyCharacterInfo copies names, job data, level, luck and accessory
 * from the character and builds the CharacterModelInfo that keys the 3D models.
 */
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class PartyInfo
{
	public PartyInfo(PersonBattleParty personBattleParty)
	{
		Setup(personBattleParty);
	}

	/// <summary>
	/// Fixed limits: 5 parties (indices 0 to 4) and 3 characters per party (indices 0 to 2).
	/// MaxCharacterCount drives slot wrapping and MaxCharacterIndex drives character-index
	/// wrapping.
	/// </summary>
	public static readonly int MaxPartyCount = 5;
	public static readonly int MaxPartyIndex = MaxPartyCount - 1;
	public static readonly int MaxCharacterCount = 3;
	public static readonly int MaxCharacterIndex = MaxCharacterCount - 1;

	/// <summary>
	/// パーティ情報
	/// </summary>
	public PersonBattleParty PersonBattleParty { get; private set; }
	/// <summary>
	/// パーティキャラクター情報
	/// </summary>
	public List<PartyCharacterInfo> CharacterInfoList { get; private set; }
	/// <summary>
	/// パーティ名
	/// </summary>
	public string Name { get; private set; }

	/// <summary>
	/// 初期化
	/// </summary>
	public void Setup(PersonBattleParty personBattleParty)
	{
		PersonBattleParty = personBattleParty;
		var party = PersonBattleParty;
		var characterInfoList = new List<PartyCharacterInfo>();
		for (var i = 0; i < party.characters.Count; i++)
		{
			var character = party.characters[i];
			// The leader is the character whose stack_id equals the party leader's. The loop index
			// becomes MyIndex, the fixed position used to compute the character's slot.
			var characterInfo = new PartyCharacterInfo(character, character.stack_id == personBattleParty.leader.stack_id, i);
			characterInfoList.Add(characterInfo);
		}
		CharacterInfoList = characterInfoList;
		// The displayed party name is the page number as text.
		Name = PersonBattleParty.page_id.ToString();
	}
}

/// <summary>
/// パーティキャラクター情報
/// </summary>
public class PartyCharacterInfo
{
	public PartyCharacterInfo(PartyCharacter partyCharacter, bool isLeader, int index)
	{
		// MyIndex is set here rather than in Setup, so calling Setup again keeps the position.
		MyIndex = index;
		Setup(partyCharacter, isLeader);
	}

	/// <summary>
	/// 情報本体
	/// </summary>
	public PartyCharacter PartyCharacter { get; private set; }
	/// <summary>
	/// JOB情報
	/// </summary>
	public Job Job { get; private set; }
	/// <summary>
	/// 名前
	/// </summary>
	public string Name { get; private set; }
	/// <summary>
	/// ジョブ名
	/// </summary>
	public string JobName { get; private set; }
	/// <summary>
	/// リーダー情報
	/// </summary>
	public bool IsLeader { get; private set; }
	/// <summary>
	/// レベル
	/// </summary>
	public string LvValue { get; private set; }
	/// <summary>
	/// レベルマック情報
	/// </summary>
	public bool IsLvMax { get; private set; }
	/// <summary>
	/// レアリティ
	/// </summary>
	public int Rarity { get; private set; }
	/// <summary>
	/// アクセサリ
	/// </summary>
	public PersonAccessory PersonAccesory { get; private set; }
	/// <summary>
	/// 運
	/// </summary>
	public string LuckValue { get; private set; }
	/// <summary>
	/// キャラクターモデル情報
	/// </summary>
	public CharacterModelInfo ModelInfo { get; private set; }
	/// <summary>
	/// 自分のポジションを管理するためのインデックス
	/// </summary>
	public int MyIndex { get; private set; }

	/// <summary>
	/// 初期化
	/// </summary>
	public void Setup(PartyCharacter partyCharacter, bool isLeader)
	{
		PartyCharacter = partyCharacter;
		var chara = PartyCharacter;
		Job = chara.JobInfo;
		Name = chara.CharacterInfo.master.Name;
		JobName = chara.JobInfo.JobModel.Name;
		IsLeader = isLeader;
		// Level and luck are stored as strings ready for labels.
		LvValue = chara.JobInfo.level.ToString();
		IsLvMax = chara.JobInfo.is_levelmax;
		Rarity = chara.JobInfo.master.rarity;
		PersonAccesory = chara.AccessoryInfo;
		LuckValue = chara.JobInfo.luck.ToString();
		// A new CharacterModelInfo is built on every Setup; the 3D controller matches it to its
		// own keys by equality, not by reference.
		ModelInfo = new CharacterModelInfo(chara);
	}
}

/*
 * Shows one party character's details at the top of the party screen: job icon and skills, name,
 * level, rarity, attack and HP with their difference from the job's base values, luck, accessory,
 * and leader and level-max marks. UpdateParty stores the party and redraws the selected slot.
 * UpdateCharacter reads everything from party.characters at the selected index. The OnClick
 * methods pass the selected character to handlers set by Init, whose defaults open modal scenes,
 * so Init must run before any tap. Tab buttons show either the status or the skill panel, never
 * both.
 */
using System;
using Peldaria;
using UnityEngine;

/// <summary>
/// 仮パーティ画面上部キャラ情報ビュー
/// </summary>
public class PartyCharacterStatusTabView : MonoBehaviour
{
	[SerializeField]
	[Space(10)]
	private GameObject StatusTab;
	[SerializeField]
	private GameObject SkillTab;
	[SerializeField]
	private JobSkillView jobSkillView;
	[SerializeField]
	private UISprite jobIcon;
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel levelLabel;
	[SerializeField]
	private RarityViewController rarityViewController;
	[SerializeField]
	private UILabel atkLabel;
	[SerializeField]
	private UILabel atkAddLabel;
	[SerializeField]
	private UILabel hpLabel;
	[SerializeField]
	private UILabel hpAddLabel;
	[SerializeField]
	private UILabel luckLabel;
	[SerializeField]
	private GameObject accessoryThumbnailContainer;
	[SerializeField]
	private GameObject accessoryNothingMessage;
	[SerializeField]
	private GameObject leaderMark;
	[SerializeField]
	private GameObject memberMark;
	[SerializeField]
	private UILabel numberingLabel;
	[SerializeField]
	private GameObject levelMaxMark;
	[SerializeField]
	private GameObject levelNotMaxMark;
	[SerializeField]
	private AccessoryThumbnailController thumbnail;

	/// <summary>
	/// 職業アイコン／剣
	/// </summary>
	private static readonly string IconSpriteNameSword = "com_icon_11";
	/// <summary>
	/// 職業アイコン／杖
	/// </summary>
	private static readonly string IconSpriteNameCane = "com_icon_12";
	/// <summary>
	/// 職業アイコン／弓
	/// </summary>
	private static readonly string IconSpriteNameBow = "com_icon_13";
	/// <summary>
	/// 順序表記
	/// </summary>
	private static readonly string[] NumberingText = new[] { string.Empty, "①", "②" };
	/// <summary>
	/// ステータス増分表記（加算）
	/// </summary>
	private static readonly string StatusUpFormatPlus = "(+{0})";
	/// <summary>
	/// ステータス増分表記（減算）
	/// </summary>
	private static readonly string StatusUpFormatMinus = "({0})";


	/// <summary>
	/// Depth given to the accessory thumbnail on every UpdateCharacter.
	/// </summary>
	public int ThumbnailDepth = 2;
	/// <summary>
	/// Zero-based party slot, derived from the party's page_id; passed to the accessory handler.
	/// </summary>
	private int partyIndex;
	/// <summary>
	/// Selected slot: indexes party.characters and NumberingText, with 0 as leader.
	/// </summary>
	private int charaIndex;

	private Action<PartyCharacter, int> onClickAcce;
	private Action<PartyCharacter, PersonBattleParty> onClickCharaChange;
	private Action<PartyCharacter, GameObject> onClickPowerup;
	private Action<PartyCharacter, PersonBattleParty> onClickJobChange;
	private PersonBattleParty party;
	/// <summary>
	/// Model from the last UpdateCharacter call, kept for the powerup handler and for redraws from
	/// UpdateParty.
	/// </summary>
	private GameObject model;

	/// <summary>
	/// Each null argument is replaced by a default that opens the matching modal scene; the
	/// character-change and job-change defaults set the party scene's cache flag when their scene
	/// calls back.
	/// </summary>
	public void Init(Action<PartyCharacter, int> onClickAcce = null, Action<PartyCharacter, PersonBattleParty> onClickCharaChange = null, Action<PartyCharacter, GameObject> onClickPowerup = null, Action<PartyCharacter, PersonBattleParty> onClickJobChange = null)
	{
		this.onClickAcce = onClickAcce ?? ((pc, pIndex) =>
		{
			var param = AccessoryEquipSceneController.CreateParams(pIndex, pc);
			SceneManager.OpenModalScene(SceneName.AccessoryEquip, param);
		});
		this.onClickCharaChange = onClickCharaChange ?? ((pc, pbp) =>
		{
			var param = PartyEditSceneController.CreateParams(pc.CharacterInfo, pbp, () =>
			{
				PartySceneController.SetApplicationCacheCharaChangeFlag(true);
			});
			SceneManager.OpenModalScene(SceneName.PartyEdit, param);
		});
		this.onClickPowerup = onClickPowerup ?? ((pc, model) =>
		{
			// A missing model is only logged; the powerup scene still opens with null.
			if (model == null)
			{
				Debug.LogWarning("Model is Null");
			}
			var param = PowerupSceneController.CreateParams(pc.CharacterInfo, pc.JobInfo, model);
			SceneManager.OpenModalScene(SceneName.Powerup, param);
		});
		this.onClickJobChange = onClickJobChange ?? ((pc, pbp) =>
		{
			var param = JobChangeSceneController.CreateParams(pbp, pc.CharacterInfo, typeof(PartySceneController), () =>
			{
				PartySceneController.SetApplicationCacheCharaChangeFlag(true);
			});
			SceneManager.OpenModalScene(SceneName.JobChange, param);
		});
	}

	/// <summary>
	/// 選択しているキャラクター
	/// </summary>
	private PartyCharacter PartyChara { get { return party.characters[charaIndex]; } }

	private void Awake()
	{
		// Starts disabled; nothing here needs per-frame updates, and the view changes only through
		// the Update and OnClick methods.
		enabled = false;
	}

	/// <summary>
	/// パーティ情報更新
	/// </summary>
	/// <param name="party"></param>
	public void UpdateParty(PersonBattleParty party)
	{
		// page_id counts from 1, so page 3 becomes index 2.
		partyIndex = party.page_id - 1;
		this.party = party;
		// Redraws with the stored slot and model, so switching party keeps the same slot selected.
		UpdateCharacter(charaIndex, model);
	}

	/// <summary>
	/// キャラクター情報更新
	/// </summary>
	/// <param name="charaIndex"></param>
	public void UpdateCharacter(int charaIndex, GameObject model = null)
	{
		// Before the first UpdateParty there is no party; the call logs an error and leaves the
		// view as it was.
		if (party == null)
		{
			Debug.LogError("party is null");
			return;
		}

		thumbnail.SetDepth(ThumbnailDepth);
		this.model = model;
		this.charaIndex = charaIndex;
		var job = PartyChara.JobInfo;
		jobSkillView.Setup(job);
		jobIcon.spriteName = GetIconSpriteName(job);
		nameLabel.text = job.JobModel.Name + "  " + PartyChara.CharacterInfo.master.Name;
		levelLabel.text = job.level.ToString();
		rarityViewController.SetRarity(job.master.rarity);
		atkLabel.text = PartyChara.Attack.ToString();
		// Difference = total attack minus job base. Negative values print their own minus sign, so
		// no plus is added: Attack 90 against base 100 shows "(-10)" in red, Attack 120 shows
		// "(+20)" and zero shows "(+0)", both yellow-green.
		var atkAssistFormat = (PartyChara.Attack - PartyChara.JobInfo.Atk) < 0 ? StatusUpFormatMinus : StatusUpFormatPlus;
		atkAddLabel.color = (PartyChara.Attack - PartyChara.JobInfo.Atk) < 0 ? Jalvezo.Common.Colors.Base.Red : Jalvezo.Common.Colors.Base.YellowGreen;
		atkAddLabel.text = string.Format(atkAssistFormat, PartyChara.Attack - PartyChara.JobInfo.Atk);
		hpLabel.text = PartyChara.MaxHp.ToString();
		// Same rule for HP: MaxHp 450 against base 500 shows "(-50)" in red.
		var hpAssistFormat = (PartyChara.MaxHp - PartyChara.JobInfo.Hp) < 0 ? StatusUpFormatMinus : StatusUpFormatPlus;
		hpAddLabel.color = (PartyChara.MaxHp - PartyChara.JobInfo.Hp) < 0 ? Jalvezo.Common.Colors.Base.Red : Jalvezo.Common.Colors.Base.YellowGreen;
		hpAddLabel.text = string.Format(hpAssistFormat, PartyChara.MaxHp - PartyChara.JobInfo.Hp);
		luckLabel.text = job.luck.ToString();
		// NumberingText has three entries, so charaIndex must be 0 to 2; the leader at 0 gets an
		// empty label.
		numberingLabel.text = NumberingText[charaIndex];
		SetAccessoryIcon(PartyChara.AccessoryInfo);
		SwitchLeaderMark(charaIndex == 0);
		SwitchLevelMark(job.is_levelmax);
	}
	/// <summary>
	/// サムネイルタップ時
	/// </summary>
	public void OnClickThumbnail()
	{
		onClickAcce(PartyChara, partyIndex);
	}

	/// <summary>
	/// キャラクター変更ボタンタップ時
	/// </summary>
	public void OnClickCharaChange()
	{
		onClickCharaChange(PartyChara, party);
	}

	/// <summary>
	/// パワーアップボタンタップ時
	/// </summary>
	public void OnClickPowerup()
	{
		onClickPowerup(PartyChara, model);
	}

	/// <summary>
	/// 転職ボタンタップ時
	/// </summary>
	public void OnClickJobChange()
	{
		onClickJobChange(PartyChara, party);
	}
	/// <summary>
	/// ステータスボタンタップ時
	/// </summary>
	public void OnClickStatusTab()
	{
		StatusTab.SetActive(true);
		SkillTab.SetActive(false);
	}
	/// <summary>
	/// スキルボタンタップ時
	/// </summary>
	public void OnClickSkillTab()
	{
		StatusTab.SetActive(false);
		SkillTab.SetActive(true);
	}

	/// <summary>
	/// 戦闘タイプアイコンのスプライト名を返す
	/// </summary>
	/// <param name="job"></param>
	/// <returns></returns>
	private string GetIconSpriteName(Job job)
	{
		switch (job.master.kind)
		{
			case JobKind.attacker:
				return IconSpriteNameSword;
			case JobKind.wizard:
				return IconSpriteNameCane;
			case JobKind.shooter:
				return IconSpriteNameBow;
		}
		// Any other kind falls back to the sword icon.
		return IconSpriteNameSword;
	}

	/// <summary>
	/// アクセサリのアイコン設定
	/// </summary>
	/// <param name="acceData"></param>
	private void SetAccessoryIcon(PersonAccessory acceData)
	{
		// Without an accessory the thumbnail is cleared and hidden and the empty message shown;
		// otherwise the reverse.
		if (acceData == null)
		{
			thumbnail.SetEmpty();
			accessoryNothingMessage.SetActive(true);
			thumbnail.gameObject.SetActive(false);
		}
		else
		{
			accessoryNothingMessage.SetActive(false);
			thumbnail.gameObject.SetActive(true);
			thumbnail.SetData(acceData);
		}
	}

	/// <summary>
	/// リーダーマークの表示切替
	/// </summary>
	/// <param name="isLeader"></param>
	private void SwitchLeaderMark(bool isLeader)
	{
		leaderMark.SetActive(isLeader);
		memberMark.SetActive(!isLeader);
	}

	/// <summary>
	/// レベルマーク切り替え
	/// </summary>
	/// <param name="isLvMax"></param>
	private void SwitchLevelMark(bool isLvMax)
	{
		levelMaxMark.SetActive(isLvMax);
		levelNotMaxMark.SetActive(!isLvMax);
	}
}

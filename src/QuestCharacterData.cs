/*
 * Builds a quest unit from one of three character sources, owned, party or multiplayer, and
 * derives its combat numbers. Each constructor copies the stack id, master and model, converts
 * integer bonus percentages into fractions, assigns job and accessory, then looks up the 2D image
 * name, which needs CharacterMaster and Job already set. Hp and Attack apply the master bonus to
 * the job's base stats; CalculateHp and CalculateAttack then add the fixed and rate modifiers from
 * the base class. SetData copies status effect turns and values from a UnitData snapshot.
 */
using UnityEngine;
using Jalvezo.Quest;
using Peldaria;

public class QuestCharacterData : QuestUnitData
{
	public QuestCharacterData() : base()
	{
	}

	public QuestCharacterData(PersonCharacter character) : base()
	{
		// StackId is set first because the PersonCharacter overload of SetJobAndAccessory may
		// search the current party by it.
		this.StackId = character.stack_id;
		this.CharacterMaster = character.master;
		this.CharacterModel = character.CharacterModel;
		SetMasterBonus(character.MasterBonusHpRate, character.MasterBonusAtkRate);
		this.PreRegistration = character.pre_registration;
		SetJobAndAccessory(character);
		SetCharacter2DImageName();
	}
	public QuestCharacterData(PartyCharacter character) : base()
	{
		this.StackId = character.stack_id;
		this.CharacterMaster = character.CharacterInfo.master;
		this.CharacterModel = character.CharacterInfo.CharacterModel;
		SetMasterBonus(character.CharacterInfo.MasterBonusHpRate, character.CharacterInfo.MasterBonusAtkRate);
		SetJobAndAccessory(character);
		SetCharacter2DImageName();
		this.PreRegistration = character.CharacterInfo.pre_registration;
	}

	public QuestCharacterData(MultiCharacter character) : base()
	{
		this.StackId = character.StackId;
		this.CharacterMaster = character.CharaMaster;
		this.CharacterModel = character.CharaMaster.CharacterModel;
		SetMasterBonus(character.MasterBonusHpRate, character.MasterBonusAtkRate);
		SetJobAndAccessory(character);
		SetCharacter2DImageName();
		this.PreRegistration = character.PreRegistration;
	}

	public int CharacterId
	{
		get
		{
			return this.CharacterMaster.id;
		}
	}

	public int JobId
	{
		get
		{
			return this.Job.master.id;
		}
	}

	public long AccessoryId
	{
		get
		{
			// 0 stands for no accessory equipped.
			return Accessory!=null?Accessory.id:0;
		}
	}

	/// <summary>
	/// パーティーキャラのstack_id
	/// </summary>
	public long StackId
	{
		get;
		protected set;
	}

	public CharacterMaster CharacterMaster
	{
		get;
		protected set;
	}

	public CharacterModelMaster CharacterModel
	{
		get;
		protected set;
	}

	/// <summary>
	/// ボーナス情報取得のためキャラマスタから分けている
	/// </summary>
	public Job Job
	{
		get;
		protected set;
	}

	public AutoSkillMaster AutoSkill
	{
		get
		{
			return Job.character_parameter.AutoSkill;
		}
	}

	public ActionSkillMaster ActionSkill
	{
		get
		{
			return Job.character_parameter.ActionSkill;
		}
	}

	public int ActionSkillTriggerCount
	{
		get
		{
			// The skill count boost lowers the trigger count: 5 with a boost of 1 gives 4.
			return ActionSkill.trigger_count - SkillCountBoost;
		}
	}

	/// <summary>
	/// ボーナス情報取得のためキャラマスタから分けている
	/// </summary>
	public float MasterBonusHpRate
	{
		get;
		private set;
	}

	/// <summary>
	/// ボーナス情報取得のためキャラマスタから分けている
	/// </summary>
	public float MasterBonusAtkRate
	{
		get;
		private set;
	}

	public PersonAccessory Accessory
	{
		get;
		protected set;
	}

	public int Hp
	{
		get
		{
			int baseValue = Job.Hp;
			// Job base 1000 with a 15% bonus (0.15) gives 1000 + Round(150) = 1150.
			return baseValue + (int)Mathf.Round(baseValue * MasterBonusHpRate);
		}
	}

	public int Attack
	{
		get
		{
			int baseValue = Job.Atk;
			return baseValue + (int)Mathf.Round(baseValue * MasterBonusAtkRate);
		}
	}

	public override float AttackRate
	{
		get
		{
			float fixRateValue = 100f;
			float burnAttackRate = 0f;
			if (IsAttackUpByBurnPanel && 0 < InvokeBurnPanelCount)
			{
				burnAttackRate = AttackUpByBurnPanel * InvokeBurnPanelCount;
			}
			// Scaling by 100 and back leaves a plain sum of passive, attack buff and burn rates:
			// 0.1 + 0.2 + 0.05*2 = 0.4.
			return (this.passiveAttackRate * fixRateValue + this.AttackBuffStatus.value * fixRateValue + burnAttackRate * fixRateValue) / fixRateValue;
		}
		set
		{
			this.passiveAttackRate = value;
		}
	}

	public bool PreRegistration
	{
		get;
		protected set;
	}

	public int Turn
	{
		get;
		set;
	}

	public bool IsEnableAutoSkill
	{
		get;
		set;
	}

	public string Character2DImageName
	{
		get;
		private set;
	}

	/// <summary>
	/// バーンパネルによる攻撃力アップ割合
	/// </summary>
	public float AttackUpByBurnPanel
	{
		get;
		set;
	}

	/// <summary>
	/// バーンパネルの効果を享受しているかどうか
	/// </summary>
	public bool IsAttackUpByBurnPanel
	{
		get
		{
			return 0f < AttackUpByBurnPanel;
		}
	}

	/// <summary>
	/// バーンパネルの効果が重なっている数
	/// </summary>
	public int InvokeBurnPanelCount
	{
		get;
		set;
	}

	public void SetData(UnitData data)
	{
		// Poison and seal values are copied as is, while the other statuses arrive as percentages
		// and are stored as fractions.
		PoisonStatus.turn = data.Poison.Turn;
		PoisonStatus.value = data.Poison.Value;
		SealStatus.turn = data.Seal.Turn;
		SealStatus.value = data.Seal.Value;

		AttackBuffStatus.turn = data.AttackBuff.Turn;
		AttackBuffStatus.value = data.AttackBuff.Value / 100f;

		DefenseBuffStatus.turn = data.DefenseBuff.Turn;
		DefenseBuffStatus.value = data.DefenseBuff.Value / 100f;

		ChainUpStatus.turn = data.ChainUp.Turn;
		ChainUpStatus.value = data.ChainUp.Value / 100f;

		ProtectAbnormalStatus.turn = data.ProtectAbnormal.Turn;
		ProtectAbnormalStatus.value = data.ProtectAbnormal.Value / 100f;

		HpRegenerationStatus.turn = data.HpRegeneration.Turn;
		HpRegenerationStatus.value = data.HpRegeneration.Value / 100f;

	}

	public void SetJobAndAccessory(PersonCharacter character)
	{
		// A character with no current job (id 0) takes job and accessory from the member of the
		// current party with the same StackId.
		if (character.current_job_m_id != 0)
		{
			Job = character.CurrentJob;
			Accessory = character.accessory;
		}
		else
		{
			PersonBattleParty currentPartyBattle = Jalvezo.Common.User.Instance.PersonInfo.CurrentParty;
			PartyCharacter currentPartyCharacter = currentPartyBattle.characters.Find((PartyCharacter chara) => { return chara.stack_id == this.StackId; });
			Job = currentPartyCharacter.JobInfo;
			Accessory = currentPartyCharacter.AccessoryInfo;
		}
	}

	public void SetJobAndAccessory(PartyCharacter character)
	{
		Job = character.JobInfo;
		Accessory = character.AccessoryInfo;
	}

	public void SetJobAndAccessory(MultiCharacter character)
	{
		Job = character.Job;
		Accessory = character.EquipAccessory;
	}

	public void SetMasterBonus(int hpRate, int atkRate)
	{
		// Integer percent to fraction: 15 becomes 0.15.
		MasterBonusHpRate = hpRate / 100f;
		MasterBonusAtkRate = atkRate / 100f;
	}

	public int CalculateHp()
	{
		var value = this.Hp;
		// Hp 1150 with fixed +50 and rate 0.1 gives Round(1150 + 50 + 115) = 1315.
		return (int)Mathf.Round(value + this.HpFixedValue + value * this.HpRate);
	}

	public int CalculateBuffHp()
	{
		// Only the added part, without the base Hp: with the same numbers, 50 + 115 = 165.
		return (int)Mathf.Round(this.HpFixedValue + this.Hp * this.HpRate);
	}

	public int CalculateAttack()
	{
		int value = this.Attack;
		float fixRateValue = 100f;
		// Attack 200, fixed 10 and AttackRate 0.4 give 20000 + 1000 + 8000 = 29000, which divided
		// by 100 rounds to 290.
		var result = value * fixRateValue + this.AttackFixedValue * fixRateValue + value * this.AttackRate * fixRateValue;
		return Mathf.RoundToInt(result / fixRateValue);
	}

	private void SetCharacter2DImageName()
	{
		using (CharacterJobModelMasterConnection con = new CharacterJobModelMasterConnection())
		{
			// When no model row exists for this character and job, Character2DImageName stays
			// null.
			var results = con.GetByIds(CharacterId, JobId);
			if (results != null)
			{
				Character2DImageName = results.whole_image;
			}
		}
	}

}

/*
 * Describes a party slot as three ids: character stack, job master and accessory. PartyCharacter
 * turns those ids into the owned character, accessory and job by searching User.Instance. As an
 * IUnit it produces Attack and MaxHp through a lazily created QuestCharacterData. Each stat read
 * re-applies job, accessory, master bonus and accessory effects before calculating.
 * PartyCharacterData is a separate holder filled with fixed stats and a random rarity.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Peldaria;
using Jalvezo.Common;
using Random = UnityEngine.Random;

/// <summary>
/// Every instance gets the same fixed base and total stats and the attacker kind, whatever
/// character is passed in.
/// </summary>
public class PartyCharacterData
{
	/// <summary>
	/// blank data constructor.
	/// </summary>
	public PartyCharacterData(PersonCharacter data)
	{
		CharacterStack = data;
		BaseHp = 300;
		BaseAttack = 100;

		TotalHp = 350;
		TotalAttack = 150;

		Race = Peldaria.JobKind.attacker;
		// UnityEngine's int Random.Range excludes the upper bound, so Rarity is 0 to 4.
		Rarity = Random.Range(0, 5);

	}

	public PersonCharacter CharacterStack { get; set; }
	public int BaseHp{ get; set; }
	public int BaseAttack{ get; set; }
	public int TotalHp{ get; set; }
	public int TotalAttack{ get; set; }
	public Peldaria.JobKind Race{ get; set; }
	public int Rarity{ get; set; }
}

namespace Peldaria
{
	[Serializable]
	public class PartyCharacter : IDLiteBase, IPhotonSerializable, IUnit {
		/// <summary>
		/// Created on the first read of UnitData, never in a constructor.
		/// </summary>
		private QuestCharacterData data = null;

		public long stack_id;
		public int job_m_id;
		public long accessory_id;

		public PartyCharacter() {
		}

		public PartyCharacter(long stack_id, int job_m_id, long accessory_id) {
			this.stack_id = stack_id;
			this.job_m_id = job_m_id;
			this.accessory_id = accessory_id;
		}

		public PartyCharacter(IDictionary dict) {
			stack_id = ParseLong(GetItem(dict, "stack_id"));
			job_m_id = ParseInt(GetItem(dict, "job_m_id"));
			accessory_id = ParseLong(GetItem(dict, "accessory_id"));
		}

		/// <summary>
		/// Returns null when no owned character has this stack_id. JobInfo, UpdateJob,
		/// UpdateParameter and ToMultiCharacter all dereference this result.
		/// </summary>
		public PersonCharacter CharacterInfo {
			get {
				return User.Instance.Characters.FirstOrDefault(chara => chara.stack_id == stack_id);
			}
		}

		public PersonAccessory AccessoryInfo {
			get {
				return User.Instance.Accessories.FirstOrDefault(accessory => accessory.id == accessory_id);
			}
		}

		public Job JobInfo {
			get {
				return CharacterInfo.jobs.FirstOrDefault(job => job.master.id == job_m_id);
			}
		}

		#region IUnit implementation
		public long StackId {
			get {
				return stack_id;
			}
		}

		public int JobId {
			get {
				return job_m_id;
			}
			private set {
				job_m_id = value;
			}
		}

		public long AccessoryId {
			get {
				return accessory_id;
			}
		}

		/// <summary>
		/// Every read recomputes the value through UpdateParameter, so reading Attack and MaxHp
		/// together rebuilds the effects twice.
		/// </summary>
		public int Attack {
			get {
				UpdateParameter ();
				return data.CalculateAttack();
			}
		}

		public int MaxHp {
			get {
				UpdateParameter ();
				return data.CalculateHp();
			}
		}

		/// <summary>
		/// Reading UnitData first guarantees data exists before it is used directly below. Effects
		/// are cleared before job, accessory and bonus are applied, so each calculation starts from
		/// an empty effect set.
		/// </summary>
		private void UpdateParameter()
		{
			this.UnitData.PassiveEffectManager.ClearEffects();
			data.SetJobAndAccessory (this);
			data.SetMasterBonus(CharacterInfo.MasterBonusHpRate, CharacterInfo.MasterBonusAtkRate);
			QuestCharacterAutoSkillCtrl.Instance.ReflectionAccessoryEffect(this);
		}
		/// <summary>
		/// When data is null, a QuestCharacterData and its passive effect manager are created. The
		/// inner UnitData reads then return the now non-null data instead of recursing.
		/// </summary>
		public QuestUnitData UnitData{
			get {
				if (data == null) {
					data = new QuestCharacterData(this);
					this.UnitData.PassiveEffectManager = new UnitPassiveEffectManager();
					this.UnitData.PassiveEffectManager.Init(this);
				}

				return data;
			}
		}
		#endregion

		/// <summary>
		/// Changes the job only if the character owns that Job object and its status is having;
		/// otherwise returns false and job_m_id keeps its old value.
		/// </summary>
		public bool UpdateJob(Job job)
		{
			if(CharacterInfo.jobs.Contains(job) && job.status == Peldaria.JobStatus.having)
			{
				this.JobId = job.master.id;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds a MultiCharacter from the current lookups. CharacterInfo is resolved several
		/// times, once per property that uses it.
		/// </summary>
		public MultiCharacter ToMultiCharacter() {
			return new MultiCharacter() {
				StackId = stack_id,
				CharaMaster = CharacterInfo.master,
				EquipAccessory = AccessoryInfo,
				MasterBonusHpRate = CharacterInfo.MasterBonusHpRate,
				MasterBonusAtkRate = CharacterInfo.MasterBonusAtkRate,
				Job = JobInfo,
				PreRegistration = CharacterInfo.pre_registration,
			};
		}

		public override string ToString() {
			return "PartyCharacter(stack_id=" + stack_id + ", job_m_id=" + job_m_id + ", accessory_id=" + accessory_id + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>( ){{"stack_id", stack_id}, {"job_m_id", job_m_id}, {"accessory_id", accessory_id}};
		}

		/// <summary>
		/// Field order here must match Deserialize: long, int, long.
		/// </summary>
		public void Serialize (MemoryStream ms) {
			PhotonSerializeUtil.Write(ms, stack_id);
			PhotonSerializeUtil.Write(ms, job_m_id);
			PhotonSerializeUtil.Write(ms, accessory_id);
		}

		public void Deserialize (MemoryStream ms) {
			stack_id = PhotonSerializeUtil.ReadLong(ms);
			job_m_id = PhotonSerializeUtil.ReadInt(ms);
			accessory_id = PhotonSerializeUtil.ReadLong(ms);
		}
	}
}

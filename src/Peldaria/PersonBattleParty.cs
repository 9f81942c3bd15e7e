/*
 * Models one of a player's battle parties: its id, page number, leader and member characters. Name
 * localizes a party label using page_id. The attack and HP totals sum stats over the characters
 * list. It converts to and from a dictionary and a Photon MemoryStream, and the leader and members
 * serialize through PartyCharacter.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Peldaria;
using Jalvezo.Common;

using UnityEngine;

namespace Peldaria {
	[Serializable]
	public class PersonBattleParty : IDLiteBase, IPhotonSerializable {
		/// <summary>
		/// Page id bounds exposed as constants; this class does not use them itself.
		/// </summary>
		public const int MinPageId = 1;
		public const int MaxPageId = 5;

		public long id;
		public int page_id;
		public PartyCharacter leader;

		public List<PartyCharacter> characters;

		public PersonBattleParty() {
		}

		public PersonBattleParty(long id, int page_id, PartyCharacter leader, List<PartyCharacter> characters)
		{
			this.id = id;
			this.page_id = page_id;
			this.leader = leader;
			this.characters = characters;
		}

		public PersonBattleParty(IDictionary dict) {
			id = ParseLong(GetItem(dict, "id"));
			page_id = ParseInt(GetItem(dict, "page_id"));
			leader = new PartyCharacter((IDictionary)GetItem(dict, "leader"));
			characters = GetList<PartyCharacter>(dict, "characters", o => new PartyCharacter((IDictionary)o));
		}

		/// <summary>
		/// page_id is passed to Localizer.Translate together with the party label key.
		/// </summary>
		public string Name {
			get {
				return Localizer.Translate(Jalvezo.Common.DictionaryKeys.Quest.Party, page_id);
			}
		}

		/// <summary>
		/// Only attacker, wizard and shooter jobs are counted, so a character of any other kind
		/// adds nothing. Each sum also triggers a fresh Attack calculation per character.
		/// </summary>
		public int AtkSumAll {
			get
			{
				return AtkSumAttacker + AtkSumWizard + AtkSumShooter;
			}
		}

		public int AtkSumAttacker {
			get
			{
				// Only the characters list is summed; the leader field is not read here. JobInfo
				// and its master must be non-null for every character.
				return characters.Where(c => c.JobInfo.master.kind == Peldaria.JobKind.attacker).Select(u => u.Attack).Sum();
			}
		}

		public int AtkSumWizard {
			get
			{
				return characters.Where(c => c.JobInfo.master.kind == Peldaria.JobKind.wizard).Select(u => u.Attack).Sum();
			}
		}

		public int AtkSumShooter {
			get
			{
				return characters.Where(c => c.JobInfo.master.kind == Peldaria.JobKind.shooter).Select(u => u.Attack).Sum();
			}
		}

		/// <summary>
		/// Sums MaxHp over every character regardless of job kind, recalculating each unit's
		/// parameters as it goes.
		/// </summary>
		public int HpSumAll {
			get
			{
				return characters.Select(u => u.MaxHp).Sum();
			}
		}

		public override string ToString() {
			return "PersonBattleParty(id=" + id + ", page_id=" + page_id + ", leader=" + leader + ", characters=" + characters + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>( ){{"id", id}, {"page_id", page_id}, {"leader", leader.Serialize()}, {"characters", SerializeList(characters)}};
		}

		/// <summary>
		/// The leader goes through Write and the members through WriteClassList, and Deserialize
		/// reads them back in the same order with ReadClass and ReadClassList.
		/// </summary>
		public void Serialize (MemoryStream ms) {
			PhotonSerializeUtil.Write(ms, id);
			PhotonSerializeUtil.Write(ms, page_id);
			PhotonSerializeUtil.Write(ms, leader);
			PhotonSerializeUtil.WriteClassList(ms, characters);
		}

		public void Deserialize (MemoryStream ms) {
			id = PhotonSerializeUtil.ReadLong(ms);
			page_id = PhotonSerializeUtil.ReadInt(ms);
			leader = PhotonSerializeUtil.ReadClass<PartyCharacter>(ms);
			characters = PhotonSerializeUtil.ReadClassList<PartyCharacter>(ms);
		}
	}
}

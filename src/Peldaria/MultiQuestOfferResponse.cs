/*
 * Holds the server's reply to a multiplayer quest offer: the stage, its enemy groups and an
 * invitation path. It can be built from a parsed dictionary, turned back into one with
 * Serialize(), or written to and read from a MemoryStream through PhotonSerializeUtil. The stream
 * methods must handle the fields in the same order: stage, enemy groups, path.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;
namespace Peldaria
{
	[Serializable]
	public class MultiQuestOfferResponse : IDLiteBase, IPhotonSerializable {
		public MultiQuestStage stage;
		public List<QuestEnemyGroupMaster> enemy_group_list;
		public string invitation_path;

		public MultiQuestOfferResponse() { }

		public MultiQuestOfferResponse(MultiQuestStage stage, List<QuestEnemyGroupMaster> enemy_group_list, string invitation_path)
		{
			this.stage = stage;
			this.enemy_group_list = enemy_group_list;
			this.invitation_path = invitation_path;
		}

		public MultiQuestOfferResponse(IDictionary dict) : base(dict) {
			stage = new MultiQuestStage((IDictionary)GetItem(dict, "stage"));
			enemy_group_list = GetList<QuestEnemyGroupMaster>(dict, "enemy_group_list", o => new QuestEnemyGroupMaster((IDictionary)o));
			invitation_path = ParseString(GetItem(dict, "invitation_path"));
		}

		/// <summary>
		/// The path is appended exactly as stored, so any slash between host and path must already
		/// be in invitation_path or ServerHost.
		/// </summary>
		public string InvitationUrl { get { return "http://" + APIConfig.ServerHost + invitation_path; } } 

		public override string ToString() {
			return "MultiQuestOfferResponse(" + "stage=" + stage + ", enemy_group_list=" + enemy_group_list + ", invitation_path=" + invitation_path + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>( ){
				{"stage", stage.Serialize()},
				{"enemy_group_list", SerializeList(enemy_group_list)},
				{"invitation_path", invitation_path}};
		}

		#region IPhotonSerializable implementation
		public void Serialize (MemoryStream ms)
		{
			PhotonSerializeUtil.Write (ms, stage);
			PhotonSerializeUtil.WriteClassList (ms, enemy_group_list);
			PhotonSerializeUtil.Write (ms, invitation_path);
		}

		/// <summary>
		/// Reads in the order Serialize(MemoryStream) writes. Changing one order without the other
		/// shifts every later field.
		/// </summary>
		public void Deserialize (MemoryStream ms)
		{
			stage = PhotonSerializeUtil.ReadClass<MultiQuestStage>(ms);
			enemy_group_list = PhotonSerializeUtil.ReadClassList<QuestEnemyGroupMaster> (ms);
			invitation_path = PhotonSerializeUtil.ReadString (ms);
		}
		#endregion
	}
}

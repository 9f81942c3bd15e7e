/*
 * Carries the stage start info and a session number. In dictionary form these are two keys; in
 * stream form the start info is followed by session_id as a long.
 */
namespace Peldaria {
	[System.Serializable]
	public class QuestStageStartResponse : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
		/// <summary>
		/// スタート情報
		/// </summary>
		public QuestStageStartInfo start_info;
		
		/// <summary>
		/// セッション番号
		/// </summary>
		public long session_id;

		public QuestStageStartResponse() {}
		public QuestStageStartResponse(QuestStageStartInfo start_info, long session_id) {
			this.start_info = start_info;
			this.session_id = session_id;
		}
		public QuestStageStartResponse(System.Collections.IDictionary dict) : base(dict) {
			start_info = new QuestStageStartInfo((System.Collections.IDictionary)GetItem(dict, "start_info"));
			session_id = ParseLong(GetItem(dict, "session_id"));
		}

		public override string ToString() {
			return "QuestStageStartResponse(start_info=" + start_info + ", session_id=" + session_id + ")";
		}

		/// <summary>
		/// Calls start_info.Serialize() directly, so start_info must be set before this runs.
		/// </summary>
		public override System.Collections.Generic.Dictionary<string, object> Serialize() {
			return new System.Collections.Generic.Dictionary<string, object> {
				{ "start_info", start_info.Serialize() },
				{ "session_id", session_id },
			};
		}
		
		public void Serialize(System.IO.MemoryStream ms) {
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, start_info);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, session_id);
		}
		
		/// <summary>
		/// Reads start_info before session_id, the order in which Serialize(MemoryStream) wrote
		/// them.
		/// </summary>
		public void Deserialize(System.IO.MemoryStream ms) {
			start_info = Jalvezo.Common.PhotonSerializeUtil.ReadClass<QuestStageStartInfo>(ms);
			session_id = Jalvezo.Common.PhotonSerializeUtil.ReadLong(ms);
		}
	}
}

/*
 * Holds a tree_id and a list of job ids, and converts them between three forms: field values, a
 * parsed dictionary, and a binary stream written and read through PhotonSerializeUtil.
 * Serialize(ms) and Deserialize(ms) must handle the fields in the same order, tree_id first and
 * then the list, or the stream is misread.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class ExternalJobTreeMaster : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
	public int tree_id;
	public List<int> job_m_id_list;

	public ExternalJobTreeMaster() {}
	public ExternalJobTreeMaster(int tree_id, List<int> job_m_id_list) {
		this.tree_id = tree_id;
		this.job_m_id_list = job_m_id_list;
	}
	public ExternalJobTreeMaster(IDictionary dict) {
		this.tree_id = ParseInt(GetItem(dict, "tree_id"));
		// GetList runs each raw element through ParseInt before it goes into job_m_id_list.
		this.job_m_id_list = GetList<int>(dict, "job_m_id_list", o => ParseInt(o));
	}

	public override string ToString() {
		return "ExternalJobTreeMaster(" +
			"tree_id=" + tree_id + ", " +
			"job_m_id_list=" + job_m_id_list + ")";
	}

	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>() {
			{ "tree_id", tree_id },
			{ "job_m_id_list", job_m_id_list }
		};
	}

	public void Serialize(MemoryStream ms) {
		PhotonSerializeUtil.Write(ms, tree_id);
		PhotonSerializeUtil.WriteValueList<int>(ms, job_m_id_list);
	}

	public void Deserialize(MemoryStream ms) {
		this.tree_id = PhotonSerializeUtil.ReadInt(ms);
		this.job_m_id_list = PhotonSerializeUtil.ReadValueList<int>(ms);
	}
}

}

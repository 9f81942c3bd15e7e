/*
 * Holds a list of QuestAreaProgress entries and converts it both ways: to and from a keyed
 * dictionary, and to and from a binary MemoryStream. In both forms, each element is converted by
 * QuestAreaProgress itself, and the list is the only value carried.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class QuestStatusResponse : IDLiteBase, IPhotonSerializable
	{
		public List<QuestAreaProgress> difficulty_progresses;

		public QuestStatusResponse()
		{
		}

		/// <summary>
		/// Stores the caller's list reference, not a copy, so later edits to that list by the
		/// caller also show up in this response.
		/// </summary>
		public QuestStatusResponse(List<QuestAreaProgress> difficulty_progresses)
		{
			this.difficulty_progresses = difficulty_progresses;
		}

		public QuestStatusResponse(IDictionary dict) : base(dict)
		{
			difficulty_progresses = GetList(dict, "difficulty_progresses", (object o) => new QuestAreaProgress((IDictionary)o));
		}

		public override string ToString()
		{
			return "QuestStatusResponse(difficulty_progresses=" + difficulty_progresses + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"difficulty_progresses",
					SerializeList(difficulty_progresses)
				}
			};
		}

		public void Serialize(System.IO.MemoryStream ms)
		{
			PhotonSerializeUtil.WriteClassList(ms, difficulty_progresses);
		}

		public void Deserialize(System.IO.MemoryStream ms)
		{
			difficulty_progresses = PhotonSerializeUtil.ReadClassList<QuestAreaProgress>(ms);
		}
	}
}

/*
 * Wraps one PersonQuestProgress and converts it to and from two forms: a dictionary keyed by
 * "progress", and a MemoryStream. The dictionary constructor reads back what Serialize() writes,
 * and Deserialize reads back what Serialize(MemoryStream) writes.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    [Serializable]
    public class QuestStageProgressResponse : IDLiteBase, IPhotonSerializable
    {
        public PersonQuestProgress progress;

        public QuestStageProgressResponse()
		{
		}

		public QuestStageProgressResponse(PersonQuestProgress progress)
        {
			this.progress = progress;
        }

        public QuestStageProgressResponse(IDictionary dict) : base(dict)
        {
			// Casts the "progress" entry to IDictionary and builds the progress object from it.
			this.progress = new PersonQuestProgress((IDictionary)GetItem(dict, "progress"));
        }

        public override string ToString()
        {
            return "QuestStageProgressResponse("
			    + "progress=" + this.progress
              + ")";
        }

        #region implemented abstract members of IDLiteBase

		public override Dictionary<string, object> Serialize()
		{
            Dictionary<string, object> dict = new Dictionary<string, object>();
			// Stores the nested dictionary of the progress object, which is the form the
			// dictionary constructor expects.
			dict ["progress"] = progress.Serialize();
            return dict;
		}

        #endregion

        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, (IPhotonSerializable)progress);
        }

        public void Deserialize(MemoryStream ms)
        {
            // Overwrites the current progress with the object read from the stream.
            this.progress = PhotonSerializeUtil.ReadClass<PersonQuestProgress>(ms);
        }
    }
}

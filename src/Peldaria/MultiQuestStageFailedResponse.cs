/*
 * Wraps a single PrivatePerson and converts it to and from a dictionary and a binary stream. The
 * person is built and serialized without null checks.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    [Serializable]
    public class MultiQuestStageFailedResponse : IDLiteBase, IPhotonSerializable
    {

        public PrivatePerson person;

        public MultiQuestStageFailedResponse() { }
        public MultiQuestStageFailedResponse(
            PrivatePerson person)
        {
            this.person = person;
        }
        /// <summary>
        /// The base constructor receives the dictionary before the person is read.
        /// </summary>
        public MultiQuestStageFailedResponse(IDictionary dict) : base(dict)
        {
            // person is built unconditionally, and Serialize() calls person.Serialize() directly,
            // so this response needs a non-null person in both directions.
            person = new PrivatePerson((IDictionary)GetItem(dict, "person"));
        }

        public override string ToString()
        {
            return "MultiQuestStageFailedResponse(" +
                "person=" + person +
                ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "person", person.Serialize() },
            };
        }

        public void Serialize(MemoryStream ms)
        {
            // The person's own stream layout is the whole of this type's layout, and
            // Deserialize(MemoryStream) reads it back as one class.
            PhotonSerializeUtil.Write(ms, person);
        }
        public void Deserialize(MemoryStream ms)
        {
            person = PhotonSerializeUtil.ReadClass<PrivatePerson>(ms);
        }
    }
}

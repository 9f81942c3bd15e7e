/*
 * Holds three strings, four ints, a further string, a further int, two bools, a final int and a
 * nested PrivatePerson, and converts all twelve fields to and from a dictionary and a binary
 * stream. The string fields go through ParseString rather than the nullable variant used in
 * MultiQuestStage. The nested person is built and serialized without a null check in both the
 * dictionary and the stream paths.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    [Serializable]
    public class Option : IDLiteBase, IPhotonSerializable
    {
        public string player_id;
        public string terminal_id;
        public string service_id;
        public int service_type;
        public int data_link_type;
        public int option_type;
        public string game_data;
        public int data_link_id;
        public bool to_be_isolated;
        public bool selected;
        public int updated;
        public PrivatePerson person;

        public Option() { }
        public Option(
            string player_id,
            string terminal_id,
            string service_id,
            int service_type,
            int data_link_type,
            int option_type,
            string game_data,
            int data_link_id,
            bool to_be_isolated,
            bool selected,
            int updated,
            PrivatePerson person)
        {
            this.player_id = player_id;
            this.terminal_id = terminal_id;
            this.service_id = service_id;
            this.service_type = service_type;
            this.data_link_type = data_link_type;
            this.option_type = option_type;
            this.game_data = game_data;
            this.data_link_id = data_link_id;
            this.to_be_isolated = to_be_isolated;
            this.selected = selected;
            this.updated = updated;
            this.person = person;
        }
        /// <summary>
        /// Unlike the response classes, this constructor does not pass dict to the base
        /// constructor. Every value is read by key, so the order of these lines does not matter
        /// here, unlike in the stream methods.
        /// </summary>
        public Option(IDictionary dict)
        {
            player_id = ParseString(GetItem(dict, "player_id"));
            terminal_id = ParseString(GetItem(dict, "terminal_id"));
            service_id = ParseString(GetItem(dict, "service_id"));
            service_type = ParseInt(GetItem(dict, "service_type"));
            data_link_type = ParseInt(GetItem(dict, "data_link_type"));
            option_type = ParseInt(GetItem(dict, "option_type"));
            game_data = ParseString(GetItem(dict, "game_data"));
            data_link_id = ParseInt(GetItem(dict, "data_link_id"));
            // Both bools go through ParseBool. In ToString they appear as True or False.
            to_be_isolated = ParseBool(GetItem(dict, "to_be_isolated"));
            selected = ParseBool(GetItem(dict, "selected"));
            updated = ParseInt(GetItem(dict, "updated"));
            // person is built unconditionally from the dictionary, and Serialize() calls
            // person.Serialize() directly, so a non-null person is required in both directions.
            person = new PrivatePerson((IDictionary)GetItem(dict, "person"));
        }

        public override string ToString()
        {
            return "Option(" +
                "player_id=" + player_id +
                ", terminal_id=" + terminal_id +
                ", service_id=" + service_id +
                ", service_type=" + service_type +
                ", data_link_type=" + data_link_type +
                ", option_type=" + option_type +
                ", game_data=" + game_data +
                ", data_link_id=" + data_link_id +
                ", to_be_isolated=" + to_be_isolated +
                ", selected=" + selected +
                ", updated=" + updated +
                ", person=" + person +
                ")";
        }

        /// <summary>
        /// The keys here match those read by the IDictionary constructor, so a dictionary from this
        /// method can be passed back into it.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "player_id", player_id },
                { "terminal_id", terminal_id },
                { "service_id", service_id },
                { "service_type", service_type },
                { "data_link_type", data_link_type },
                { "option_type", option_type },
                { "game_data", game_data },
                { "data_link_id", data_link_id },
                { "to_be_isolated", to_be_isolated },
                { "selected", selected },
                { "updated", updated },
                { "person", person.Serialize() },
            };
        }

        /// <summary>
        /// The twelve writes define the stream layout, with the nested person last. Runs of
        /// same-typed fields, such as the first three strings or the three ints after them, would
        /// not fail on a reorder. They would silently swap values.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, player_id);
            PhotonSerializeUtil.Write(ms, terminal_id);
            PhotonSerializeUtil.Write(ms, service_id);
            PhotonSerializeUtil.Write(ms, service_type);
            PhotonSerializeUtil.Write(ms, data_link_type);
            PhotonSerializeUtil.Write(ms, option_type);
            PhotonSerializeUtil.Write(ms, game_data);
            PhotonSerializeUtil.Write(ms, data_link_id);
            PhotonSerializeUtil.Write(ms, to_be_isolated);
            PhotonSerializeUtil.Write(ms, selected);
            PhotonSerializeUtil.Write(ms, updated);
            PhotonSerializeUtil.Write(ms, person);
        }
        /// <summary>
        /// Reads run strictly in the order Serialize(MemoryStream) writes. Adding a field means
        /// inserting a write and a read at matching positions, or every later field shifts.
        /// </summary>
        public void Deserialize(MemoryStream ms)
        {
            player_id = PhotonSerializeUtil.ReadString(ms);
            terminal_id = PhotonSerializeUtil.ReadString(ms);
            service_id = PhotonSerializeUtil.ReadString(ms);
            service_type = PhotonSerializeUtil.ReadInt(ms);
            data_link_type = PhotonSerializeUtil.ReadInt(ms);
            option_type = PhotonSerializeUtil.ReadInt(ms);
            game_data = PhotonSerializeUtil.ReadString(ms);
            data_link_id = PhotonSerializeUtil.ReadInt(ms);
            to_be_isolated = PhotonSerializeUtil.ReadBool(ms);
            selected = PhotonSerializeUtil.ReadBool(ms);
            updated = PhotonSerializeUtil.ReadInt(ms);
            // The person is read last because it was written last. Its own layout follows the
            // eleven scalar fields.
            person = PhotonSerializeUtil.ReadClass<PrivatePerson>(ms);
        }
    }
}

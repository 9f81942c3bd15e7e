/*
 * Holds one player's multiplayer data (person, two characters, party id) and turns it into and out
 * of a Photon hashtable under short fixed keys. Serialize writes only the entries that are set,
 * and the hashtable constructor reads them back.
 */
using System.Collections.Generic;
using Peldaria;

namespace Jalvezo.Common
{
    public class PhotonPlayerProperty
    {
        const string MultiPersonKey = "p";
        const string MultiChara1Key = "c1";
        const string MultiChara2Key = "c2";
        const string MultiPartyIdKey = "i";

        /// <summary>
        /// Nullable so Serialize can leave the party id out when it was never assigned. The PartyId
        /// getter still reports 0 in that case.
        /// </summary>
        long? partyId;

        public PhotonPlayerProperty(ExitGames.Client.Photon.Hashtable hashTable)
        {
            // An "as" cast gives null when an entry is missing or holds another type, so these
            // three can come back null.
            PersonInfo = hashTable[MultiPersonKey] as MultiPerson;
            Character1 = hashTable[MultiChara1Key] as MultiCharacter;
            Character2 = hashTable[MultiChara2Key] as MultiCharacter;
            // Unlike the entries above, this unboxing cast throws if the party id key is missing
            // or not boxed as a long. A hashtable from Serialize therefore needs the party id set
            // to be read back.
            PartyId = (long)hashTable[MultiPartyIdKey];
        }

        public PhotonPlayerProperty(MultiPerson personInfo, MultiCharacter chara1, MultiCharacter chara2, long partyId)
        {
            PersonInfo = personInfo;
            Character1 = chara1;
            Character2 = chara2;
            PartyId = partyId;
        }

        public PhotonPlayerProperty()
        {
        }

        public MultiPerson PersonInfo { get; set; }

        public MultiCharacter Character1 { get; set; }

        public MultiCharacter Character2 { get; set; }

        public long PartyId { get{ return partyId.GetValueOrDefault(); } set{ partyId = value; } }

        /// <summary>
        /// Always yields exactly two items, Character1 then Character2, including nulls.
        /// </summary>
        public IEnumerator<MultiCharacter> GetCharacterEnumerator()
        {
            yield return Character1;
            yield return Character2;
        }

        public ExitGames.Client.Photon.Hashtable Serialize()
        {
            var hashTable = new ExitGames.Client.Photon.Hashtable();

            if(PersonInfo != null)
            {
                hashTable.Add(MultiPersonKey, PersonInfo);
            }
            if (Character1 != null)
            {
                hashTable.Add(MultiChara1Key, Character1);
            }
            if (Character2 != null)
            {
                hashTable.Add(MultiChara2Key, Character2);
            }
            // A set party id is stored as a boxed long. The boxed nullable carries its value, not
            // the wrapper.
            if (partyId.HasValue)
            {
                hashTable.Add(MultiPartyIdKey, partyId);
            }

            return hashTable;
        }
    }
}

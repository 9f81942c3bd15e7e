using System.IO;
using Jalvezo.Common;

namespace Peldaria
{
	/// <summary>
	/// What other players in a multiplayer room see of a person (PrivatePerson.ToMultiPerson):
	/// id, level and comment, sent as a Photon player property.
	/// </summary>
	public class MultiPerson : IPhotonSerializable
	{
		public int Id { get; set; }
		public int Level { get; set; }
		public string Comment { get; set; }

		/// <summary>
		/// Order must match Deserialize.
		/// </summary>
		public void Serialize(MemoryStream ms)
		{
			PhotonSerializeUtil.Write(ms, this.Id);
			PhotonSerializeUtil.Write(ms, this.Level);
			PhotonSerializeUtil.Write(ms, this.Comment);
		}

		public void Deserialize(MemoryStream ms)
		{
			this.Id = PhotonSerializeUtil.ReadInt(ms);
			this.Level = PhotonSerializeUtil.ReadInt(ms);
			this.Comment = PhotonSerializeUtil.ReadString(ms);
		}
	}
}

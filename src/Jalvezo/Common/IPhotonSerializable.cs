/*
 * Contract for types that write themselves to, and read themselves from, a MemoryStream.
 */
namespace Jalvezo.Common {
	public interface IPhotonSerializable {
		void Serialize(System.IO.MemoryStream ms);
		void Deserialize(System.IO.MemoryStream ms);
	}
}

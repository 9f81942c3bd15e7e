/*
 * Describes an effect as an ActionOption type plus two ints, value1 and value2. type is stored as
 * an int in the dictionary, and on the stream it is converted through IConvertible and ReadEnum.
 * value1 and value2 pass through unchanged in every form.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class EnemyAttackEffect : IDLiteBase, IPhotonSerializable {
		
		public ActionOption type;
		public int value1;
		public int value2;

		public EnemyAttackEffect () {
		}
		
		public EnemyAttackEffect (ActionOption type, int value1, int value2){
			this.type = type;
			this.value1 = value1;
			this.value2 = value2;
		}
		
		/// <summary>
		/// This constructor skips base(dict), and the (ActionOption) cast accepts any parsed int,
		/// whether or not it is a defined member.
		/// </summary>
		public EnemyAttackEffect(IDictionary dict) {
			this.type = (ActionOption) ParseInt(GetItem(dict, "type"));
			this.value1 = ParseInt(GetItem(dict, "value1"));
			this.value2 = ParseInt(GetItem(dict, "value2"));
		}
		
		public override string ToString () {
    		return "EnemyAttackEffect(type=" + this.type + ", value1=" + this.value1 + ", value2=" + this.value2 + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{
				{"type", (int) this.type},
				{"value1", this.value1},
				{"value2", this.value2},
			};
		}

		/// <summary>
		/// Writes type, value1 and value2 in that order, and Deserialize reads the enum first and
		/// then the two ints.
		/// </summary>
		public void Serialize(MemoryStream ms) {
			PhotonSerializeUtil.Write(ms, (IConvertible) this.type);
			PhotonSerializeUtil.Write(ms, this.value1);
			PhotonSerializeUtil.Write(ms, this.value2);
		}

		public void Deserialize(MemoryStream ms) {
			this.type = PhotonSerializeUtil.ReadEnum<ActionOption>(ms);
			this.value1 = PhotonSerializeUtil.ReadInt(ms);
			this.value2 = PhotonSerializeUtil.ReadInt(ms);
		}
	}
}

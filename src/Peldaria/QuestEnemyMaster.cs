/*
 * Holds one quest enemy definition: its stats, one affinity value for each of three classes, and a
 * list of actions. It can be built from field values, from a keyed dictionary, or by Deserialize
 * reading a MemoryStream. It goes back out as a dictionary through Serialize() or as bytes through
 * Serialize(MemoryStream). Each pair has to agree: the keys must match between the dictionary
 * constructor and Serialize(), and the write order in Serialize(MemoryStream) must equal the read
 * order in Deserialize. Each action is converted by QuestEnemyAction's own constructor or
 * serializer.
 */
namespace Peldaria {
	[System.Serializable]
	public class QuestEnemyMaster : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
		/// <summary>
		/// クエストエネミーマスタID
		/// </summary>
		public long id;
		
		/// <summary>
		/// モデルID
		/// </summary>
		public int model_id;
		
		public int hp;
		
		/// <summary>
		/// エネミー攻撃力
		/// </summary>
		public int attack;
		
		public int defence;
		
		public int turn;
		
		/// <summary>
		/// 相性属性：Knight
		/// </summary>
		public QuestEnemyAttributeEfficient efficient_knight;
		
		/// <summary>
		/// 相性属性：Wizard
		/// </summary>
		public QuestEnemyAttributeEfficient efficient_wizard;
		
		/// <summary>
		/// 相性属性：Gunner
		/// </summary>
		public QuestEnemyAttributeEfficient efficient_gunner;
		
		/// <summary>
		/// 値:QuestEnemyAction
		/// </summary>
		public System.Collections.Generic.List<QuestEnemyAction> actions;

		public QuestEnemyMaster() {}
		public QuestEnemyMaster(long id, int model_id, int hp, int attack, int defence, int turn, QuestEnemyAttributeEfficient efficient_knight, QuestEnemyAttributeEfficient efficient_wizard, QuestEnemyAttributeEfficient efficient_gunner, System.Collections.Generic.List<QuestEnemyAction> actions) {
			this.id = id;
			this.model_id = model_id;
			this.hp = hp;
			this.attack = attack;
			this.defence = defence;
			this.turn = turn;
			this.efficient_knight = efficient_knight;
			this.efficient_wizard = efficient_wizard;
			this.efficient_gunner = efficient_gunner;
			this.actions = actions;
		}
		/// <summary>
		/// Reads each field by its key. The three affinity entries arrive as integers and are cast
		/// to QuestEnemyAttributeEfficient, so an entry holding 1 becomes the enum member whose
		/// underlying value is 1. Each element of the actions entry is cast to IDictionary and
		/// passed to QuestEnemyAction's constructor.
		/// </summary>
		public QuestEnemyMaster(System.Collections.IDictionary dict) {
			id = ParseLong(GetItem(dict, "id"));
			model_id = ParseInt(GetItem(dict, "model_id"));
			hp = ParseInt(GetItem(dict, "hp"));
			attack = ParseInt(GetItem(dict, "attack"));
			defence = ParseInt(GetItem(dict, "defence"));
			turn = ParseInt(GetItem(dict, "turn"));
			efficient_knight = (QuestEnemyAttributeEfficient)ParseInt(GetItem(dict, "efficient_knight"));
			efficient_wizard = (QuestEnemyAttributeEfficient)ParseInt(GetItem(dict, "efficient_wizard"));
			efficient_gunner = (QuestEnemyAttributeEfficient)ParseInt(GetItem(dict, "efficient_gunner"));
			actions = GetList<QuestEnemyAction>(dict, "actions", (object o) => new QuestEnemyAction((System.Collections.IDictionary)o));
		}

		/// <summary>
		/// In C# a null reference concatenates as empty text. actions is shown through
		/// List&lt;T&gt;.ToString, which gives the list's type name rather than its elements.
		/// </summary>
		public override string ToString() {
			return "QuestEnemyMaster(id=" + id + ", model_id=" + model_id + ", hp=" + hp + ", attack=" + attack + ", defence=" + defence + ", turn=" + turn + ", efficient_knight=" + efficient_knight + ", efficient_wizard=" + efficient_wizard + ", efficient_gunner=" + efficient_gunner + ", actions=" + actions + ")";
		}

		/// <summary>
		/// Writes the three affinities as int, the same form the dictionary constructor casts back
		/// from, so a dictionary built here can be passed to that constructor to rebuild the
		/// object.
		/// </summary>
		public override System.Collections.Generic.Dictionary<string, object> Serialize() {
			return new System.Collections.Generic.Dictionary<string, object> {
				{ "id", id },
				{ "model_id", model_id },
				{ "hp", hp },
				{ "attack", attack },
				{ "defence", defence },
				{ "turn", turn },
				{ "efficient_knight", (int)efficient_knight },
				{ "efficient_wizard", (int)efficient_wizard },
				{ "efficient_gunner", (int)efficient_gunner },
				{ "actions", SerializeList<QuestEnemyAction>(actions) },
			};
		}
		
		/// <summary>
		/// The stream carries no field names, so values are told apart only by their position: id
		/// first as a long, then five ints, three enums, then the action list. Deserialize reads in
		/// this exact order, so any change here must be made there too.
		/// </summary>
		public void Serialize(System.IO.MemoryStream ms) {
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, id);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, model_id);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, hp);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, attack);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, defence);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, turn);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, efficient_knight);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, efficient_wizard);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, efficient_gunner);
			Jalvezo.Common.PhotonSerializeUtil.WriteClassList(ms, actions);
		}
		
		/// <summary>
		/// Reads back in the order Serialize(MemoryStream) wrote; id is read as a long because it
		/// was written from a long field.
		/// </summary>
		public void Deserialize(System.IO.MemoryStream ms) {
			id = Jalvezo.Common.PhotonSerializeUtil.ReadLong(ms);
			model_id = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			hp = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			attack = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			defence = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			turn = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			efficient_knight = Jalvezo.Common.PhotonSerializeUtil.ReadEnum<QuestEnemyAttributeEfficient>(ms);
			efficient_wizard = Jalvezo.Common.PhotonSerializeUtil.ReadEnum<QuestEnemyAttributeEfficient>(ms);
			efficient_gunner = Jalvezo.Common.PhotonSerializeUtil.ReadEnum<QuestEnemyAttributeEfficient>(ms);
			actions = Jalvezo.Common.PhotonSerializeUtil.ReadClassList<QuestEnemyAction>(ms);
		}
	}
}

/*
 * Holds one row of the character master table. LoadAll runs a SELECT against SQLite and yields one
 * object per row. The full constructor copies the localized default name into Name for every
 * character except the main one, whose name is read later from the player's own person info. The
 * character model master is fetched on first access and cached. Photon serialization writes id,
 * tree_id, display name, description and model_id, and reads them back in that same order.
 */
using System.Collections.Generic;
using Jalvezo.Common;
using UnityEngine;

namespace Peldaria
{
	/// キャラクターマスタ
	public class CharacterMaster : IPhotonSerializable, IThumbnail
	{
		#region Query
		/// <summary>
		/// DB から取得する際のSELECT文
		/// </summary>
		private const string SELECT_STMT = "SELECT id, tree_id, default_name, description, model_id FROM character_m";
		#endregion

		/// キャラクターモデルマスタ:キャッシュ
		private CharacterModelMaster characterModel;
		private string name;

	    public int id;
	    public int tree_id;
        public string default_name;
        public string description;
        public int model_id;

        /// コンストラクタ
        public CharacterMaster()
        {}

	    public CharacterMaster(int id, int tree_id, string default_name, string description, int model_id)
	    {
	        this.id = id;
	        this.tree_id = tree_id;
	        this.default_name = default_name;
	        this.description = description;
	        this.model_id = model_id;
	        Initialize();
	    }

        #region jobプロパティ
        
        /// キャラクターモデルマスタ
        public CharacterModelMaster CharacterModel
		{
			get
			{
				// Looked up by model_id only while the cache is null, so a null result is queried
				// again on the next access.
				if (this.characterModel == null)
				{
					// The lookup is keyed by model_id.
					using (CharacterModelMasterConnection connection = new CharacterModelMasterConnection())
					{
						this.characterModel = connection.GetById(this.model_id);
					}
				}
				return this.characterModel;
			}
		}

		/// <summary>
		/// 表示に使用するキャラ名を扱う
		/// </summary>
		public string Name
		{
			get
			{
				// The full constructor leaves name null only for the main character, so the first
				// read copies the player's own name in and caches it; a later change to the
				// player's name is not picked up.
				if (name == null)
				{
					// メインキャラクターは設定できるので、本人情報にキャッシュしているものを使用する
					if (id == ConstantManager.GetValue(ConstantMasterKeys.MainCharacterIdKey))
					{
						name = User.Instance.PersonInfo.name;
					}
				}
				return name;
			}
			set
			{
				name = value;
			}
		}

		/// タイトル
		public string Title
		{
			get
			{
				return Name;
			}
		}

		/// サムネイルの説明文
		public string ThumbDescription
		{
			get
			{
				return Description;

			}
		}

		/// サムネイルのレアリティ
		public int Rarity
		{
			// 非実装
			get { return 0; }
		}

		#endregion

		public void Serialize(System.IO.MemoryStream ms)
		{
			PhotonSerializeUtil.Write(ms, this.id);
			PhotonSerializeUtil.Write(ms, this.tree_id);
			// Writes the resolved display name rather than default_name, so the receiver sets it
			// through Name without consulting the player's info.
			PhotonSerializeUtil.Write(ms, this.Name);
			PhotonSerializeUtil.Write(ms, this.description);
			PhotonSerializeUtil.Write(ms, this.model_id);
		}

		public void Deserialize(System.IO.MemoryStream ms)
		{
			// Reads in exactly the order Serialize writes; Initialize is not called here, so
			// default_name stays unset on the receiving side.
			this.id = PhotonSerializeUtil.ReadInt(ms);
			this.tree_id = PhotonSerializeUtil.ReadInt(ms);
			this.Name = PhotonSerializeUtil.ReadString(ms);
			this.description = PhotonSerializeUtil.ReadString(ms);
			this.model_id = PhotonSerializeUtil.ReadInt(ms);
		}

		private void Initialize()
		{
			// メインキャラクターは設定できるので、本人情報にキャッシュしているものを使用する
			if (id != ConstantManager.GetValue(ConstantMasterKeys.MainCharacterIdKey))
			{
				Name = this.DefaultName;
			}
		}

		/// <summary>
		/// A non-empty whereClause is appended after WHERE as given; the empty default selects
		/// every row. The query runs only when the result is enumerated, and a null table yields
		/// nothing.
		/// </summary>
		public static IEnumerable<CharacterMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data = null;

			if (whereClause != string.Empty)
				data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
			else
				data = db.ExecuteQuery(SELECT_STMT);

			if (data != null)
			{
				foreach (var row in data.Rows)
				{
					yield return new CharacterMaster(
                        row.GetInt("id", 0),
                        row.GetInt("tree_id", 0),
                        row.GetString("default_name"),
                        row.GetString("description"),
                        row.GetInt("model_id", 0)
                    );
				}
			}
		}

		public override string ToString()
		{
			return "CharacterMaster(id=" + id + ", tree_id=" + tree_id + ", default_name=" + default_name + ", description=" + description + ", model_id=" + model_id + ")";
		}

        public string DefaultName {
            get {
                return Localizer.Translate(default_name);
            }
        }
        public string Description {
            get {
                return Localizer.Translate(description);
            }
        }
    }
}

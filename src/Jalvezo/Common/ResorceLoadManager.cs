/*
 * Turns game data records (accessories, character model infos, battle parties, party, person and
 * quest characters, quest enemies) into load items for textures and models, and exposes a lazily
 * created LoadManager singleton. Each single-item builder constructs one load item and wraps the
 * caller's success callback in a lambda that hands back the source record along with the loaded
 * Texture2D or GameObject. The list builders loop over their input, call the matching single-item
 * builder and keep input order. Most builders also have an overload taking a LifeTimeEnum and a
 * CategoryEnum, which go straight to the load item's constructor. The builders only create items;
 * running them is left to the caller.
 */
using System;
using Peldaria;
using System.Collections.Generic;
using Daughters;
using UnityEngine;

namespace Jalvezo.Common
{
	/// <summary>
	/// Stateless static class: it returns newly built items and keeps no reference to them, so two
	/// calls with the same input give two separate sets of item objects.
	/// </summary>
	public static class LoadItemHelper
	{
		#region アクセサリ
		/// <summary>
		/// Only accessory_m_id is read when building the item, so a null accessory throws
		/// NullReferenceException here, before any loading starts. The accessory itself is captured
		/// by the closure so it can be passed back on success.
		/// </summary>
		public static AccessoryTextureLoadItem GetPersonAccessoryLoadItem(
			ResourceFormat format,
			PersonAccessory accessory,
			Action<Texture2D, PersonAccessory> onSuccess = null,
			Action onFailure = null)
		{
			// The wrapper lambda is non-null even when onSuccess is null, so the item always gets
			// a success callback, and the null check runs each time that callback fires. onFailure
			// is passed through unchanged and may be null.
			return new AccessoryTextureLoadItem(format, accessory.accessory_m_id,
					(result) =>
					{
						if (onSuccess != null) onSuccess(result, accessory);
					},
					onFailure
				);
		}

		/// <summary>
		/// Same as the overload above, except that lifetime and category go to the
		/// AccessoryTextureLoadItem constructor along with the id.
		/// </summary>
		public static AccessoryTextureLoadItem GetPersonAccessoryLoadItem(
			ResourceFormat format,
			PersonAccessory accessory,
			LifeTimeEnum lifetime,
			CategoryEnum category,
			Action<Texture2D, PersonAccessory> onSuccess = null,
			Action onFailure = null)
		{
			return new AccessoryTextureLoadItem(format, accessory.accessory_m_id, lifetime, category,
					(result) =>
					{
						if (onSuccess != null) onSuccess(result, accessory);
					},
					onFailure
				);
		}

		/// <summary>
		/// Builds one item per accessory, in list order, and every item shares the same callbacks;
		/// the PersonAccessory argument of onSuccess is what tells a shared callback which
		/// accessory a texture belongs to. An empty list gives an empty result, and a null list
		/// throws at the foreach.
		/// </summary>
		public static List<AccessoryTextureLoadItem> GetPersonAccessoryLoadItems(
			ResourceFormat format,
			List<PersonAccessory> accessories,
			Action<Texture2D, PersonAccessory> onSuccess = null,
			Action onFailure = null)
		{
			var result = new List<AccessoryTextureLoadItem>();
			foreach (var accessory in accessories)
			{
				result.Add(GetPersonAccessoryLoadItem(format, accessory, onSuccess, onFailure));
			}
			return result;
		}

		/// <summary>
		/// Lifetime and category variant of the list builder: every item gets the same lifetime and
		/// category.
		/// </summary>
		public static List<AccessoryTextureLoadItem> GetPersonAccessoryLoadItems(
			ResourceFormat format,
			List<PersonAccessory> accessories,
			LifeTimeEnum lifetime,
			CategoryEnum category,
			Action<Texture2D, PersonAccessory> onSuccess = null,
			Action onFailure = null)
		{
			var result = new List<AccessoryTextureLoadItem>();
			foreach (var accessory in accessories)
			{
				result.Add(GetPersonAccessoryLoadItem(format, accessory, lifetime, category, onSuccess, onFailure));
			}
			return result;
		}
		#endregion

		#region キャラクターモデル
		/// <summary>
		/// CharacterModelInfo からキャラクタのロードアイテムを生成する
		/// </summary>
		public static CharacterLoadItem GetCharacterModelLoadItem(
			ResourceFormat format,
			CharacterModelInfo info,
			Transform parent,
			bool activate,
			int layer,
			int outlineLayer,
			Action<GameObject, CharacterModelInfo> onSuccess = null,
			Action onFailure = null,
			bool isPartialLoad = false)
		{
			// isPartialLoad is forwarded to the constructor here; the lifetime and category
			// overload below has no such parameter and calls a constructor without it.
			return new CharacterLoadItem(format, info, parent, activate, layer, outlineLayer,
					(result) =>
					{
						if (onSuccess != null) onSuccess(result, info);
					},
					onFailure,
					isPartialLoad
				);
		}

		public static CharacterLoadItem GetCharacterModelLoadItem(
			ResourceFormat format,
			CharacterModelInfo info,
			LifeTimeEnum lifetime,
			CategoryEnum category,
			Transform parent,
			bool activate,
			int layer,
			int outlineLayer,
			Action<GameObject, CharacterModelInfo> onSuccess = null,
			Action onFailure = null)
		{
			// The closure keeps the original info so the callback can tell which model each
			// GameObject came from.
			return new CharacterLoadItem(format, info, lifetime, category, parent, activate, layer, outlineLayer,
					(result) =>
					{
						if (onSuccess != null) onSuccess(result, info);
					},
					onFailure
				);
		}

		/// <summary>
		/// CharacterModelInfo からキャラクタのロードアイテムを生成する
		/// </summary>
		public static List<CharacterLoadItem> GetCharacterModelLoadItems(
			ResourceFormat format,
			List<CharacterModelInfo> infoList,
			Transform parent = null,
			bool activate = false,
			int layer = -1,
			int outlineLayer = -1,
			Action<GameObject, CharacterModelInfo> onSuccess = null,
			Action onFailure = null,
			bool isPartialLoad = false)
		{
			// Each item reports back its own CharacterModelInfo, so shared callbacks can match
			// GameObjects to infos. For example, three infos give three items whose onSuccess
			// receives infoList[0], infoList[1] and infoList[2] respectively.
			var result = new List<CharacterLoadItem>();
			foreach (var info in infoList)
			{
				result.Add(GetCharacterModelLoadItem(format, info, parent, activate, layer, outlineLayer, onSuccess, onFailure, isPartialLoad));
			}
			return result;
		}

		/// <summary>
		/// Load items that only download the models (ExecDownload): nothing is placed.
		/// </summary>
		public static List<CharacterLoadItem> GetCharacterModelLoadItems(ResourceFormat format, List<CharacterModelInfo> infoList)
		{
			// Passes layer 0 and outlineLayer 0 instead of the -1 defaults of the overload above.
			// A two-argument call GetCharacterModelLoadItems(format, list) binds to this overload,
			// because C# prefers a candidate that needs no default arguments. The -1 defaults
			// apply only when at least one further argument is given.
			return GetCharacterModelLoadItems(format, infoList, null, false, 0, 0);
		}

		public static List<CharacterLoadItem> GetCharacterModelLoadItems(
			ResourceFormat format,
			List<CharacterModelInfo> infoList,
			LifeTimeEnum lifetime,
			CategoryEnum category,
			Transform parent,
			bool activate,
			int layer,
			int outlineLayer,
			Action<GameObject, CharacterModelInfo> onSuccess = null,
			Action onFailure = null)
		{
			// Every item shares the same lifetime, category, parent and layers; only the info
			// differs.
			var result = new List<CharacterLoadItem>();
			foreach (var info in infoList)
			{
				result.Add(GetCharacterModelLoadItem(format, info, lifetime, category, parent, activate, layer, outlineLayer, onSuccess, onFailure));
			}
			return result;
		}

		/// <summary>
		/// PersonBattleParty からキャラクタのロードアイテムを生成する
		/// </summary>
		public static List<CharacterLoadItem> GetPersonBattlePartyLoadItem(
			ResourceFormat format,
			PersonBattleParty party,
			Transform parent,
			bool activate,
			int layer,
			int outlineLayer,
			Action<GameObject, PartyCharacter> onSuccess = null,
			Action onFailure = null)
		{
			// Wraps the single party in a one-element list so that it goes through the same
			// flattening path as GetPersonBattlePartyLoadItems.
			return GetPersonBattlePartyLoadItems(format, new List<PersonBattleParty>() { party }, parent, activate, layer, outlineLayer, onSuccess, onFailure);
		}

		public static List<CharacterLoadItem> GetPersonBattlePartyLoadItem(
			ResourceFormat format,
			PersonBattleParty party,
			LifeTimeEnum lifetime,
			CategoryEnum category,
			Transform parent,
			bool activate,
			int layer,
			int outlineLayer,
			Action<GameObject, PartyCharacter> onSuccess = null,
			Action onFailure = null)
		{
			return GetPersonBattlePartyLoadItems(format, new List<PersonBattleParty>() { party }, lifetime, category, parent, activate, layer, outlineLayer, onSuccess, onFailure);
		}

		/// <summary>
		/// PersonBattleParty からキャラクタのロードアイテムを生成する
		/// </summary>
		public static List<CharacterLoadItem> GetPersonBattlePartyLoadItems(
			ResourceFormat format,
			List<PersonBattleParty> parties,
			Transform parent = null,
			bool activate = false,
			int layer = -1,
			int outlineLayer = -1,
			Action<GameObject, PartyCharacter> onSuccess = null,
			Action onFailure = null)
		{
			var result = new List<CharacterLoadItem>();
			// Flattens the parties: each party's characters become consecutive items. For example,
			// parties with 3 and 2 characters give 5 items, the first three from parties[0].
			// onSuccess receives the PartyCharacter, not the party it came from.
			for (int i = 0; i < parties.Count; i++)
			{
				var party = parties[i];
				result.AddRange(GetPartyCharacterLoadItems(format, party.characters, parent, activate, layer, outlineLayer, onSuccess, onFailure));
			}

			return result;
		}

		public static List<CharacterLoadItem> GetPersonBattlePartyLoadItems(
			ResourceFormat format,
			List<PersonBattleParty> parties,
			LifeTimeEnum lifetime,
			CategoryEnum category,
			Transform parent,
			bool activate,
			int layer,
			int outlineLayer,
			Action<GameObject, PartyCharacter> onSuccess = null,
			Action onFailure = null)
		{
			var result = new List<CharacterLoadItem>();
			// Same ordering as the overload above, with lifetime and category applied to every
			// item.
			for (int i = 0; i < parties.Count; i++)
			{
				var party = parties[i];
				result.AddRange(GetPartyCharacterLoadItems(format, party.characters, lifetime, category, parent, activate, layer, outlineLayer, onSuccess, onFailure));
			}
			return result;
		}

		/// <summary>
		/// PartyCharacter からキャラクタのロードアイテムを生成する
		/// </summary>
		public static CharacterLoadItem GetPartyCharacterLoadItem(
			ResourceFormat format,
			PartyCharacter character,
			Transform parent = null,
			bool activate = false,
			int layer = -1,
			int outlineLayer = -1,
			Action<GameObject, PartyCharacter> onSuccess = null,
			Action onFailure = null)
		{
			// CharacterModelInfo.GetModelInfo converts the PartyCharacter into the info the item
			// needs, while the closure keeps the original PartyCharacter for the callback.
			return new CharacterLoadItem(format, CharacterModelInfo.GetModelInfo(character), parent, activate, layer, outlineLayer,
					(result) =>
					{
						if (onSuccess != null) onSuccess(result, character);
					},
					onFailure
				);
		}

		/// <summary>
		/// A load item that only downloads the character's model (ExecDownload): nothing is placed.
		/// </summary>
		public static CharacterLoadItem GetPartyCharacterLoadItem(ResourceFormat format, PartyCharacter character)
		{
			// Uses the same 0/0 layers as the model-info overload that takes only format and list.
			// A two-argument call resolves here rather than to the optional-parameter overload
			// above, so it never gets the -1 defaults.
			return GetPartyCharacterLoadItem(format, character, null, false, 0, 0);
		}

		public static CharacterLoadItem GetPartyCharacterLoadItem(
			ResourceFormat format,
			PartyCharacter character,
			LifeTimeEnum lifetime,
			CategoryEnum category,
			Transform parent,
			bool activate,
			int layer,
			int outlineLayer,
			Action<GameObject, PartyCharacter> onSuccess = null,
			Action onFailure = null)
		{
			// Same conversion as above; lifetime and category are passed on to the constructor
			// unchanged.
			return new CharacterLoadItem(format, CharacterModelInfo.GetModelInfo(character), lifetime, category, parent, activate, layer, outlineLayer,
					(result) =>
					{
						if (onSuccess != null) onSuccess(result, character);
					},
					onFailure
				);
		}

		/// <summary>
		/// PartyCharacter からキャラクタのロードアイテムを生成する
		/// </summary>
		public static List<CharacterLoadItem> GetPartyCharacterLoadItems(
			ResourceFormat format,
			List<PartyCharacter> characters,
			Transform parent,
			bool activate,
			int layer,
			int outlineLayer,
			Action<GameObject, PartyCharacter> onSuccess = null,
			Action onFailure = null)
		{
			var result = new List<CharacterLoadItem>();
			// One item per character, in list order, with the same parent and callbacks for all.
			foreach (var character in characters)
			{
				result.Add(GetPartyCharacterLoadItem(format, character, parent, activate, layer, outlineLayer, onSuccess, onFailure));
			}
			return result;
		}

		public static List<CharacterLoadItem> GetPartyCharacterLoadItems(
			ResourceFormat format,
			List<PartyCharacter> characters,
			LifeTimeEnum lifetime,
			CategoryEnum category,
			Transform parent,
			bool activate,
			int layer,
			int outlineLayer,
			Action<GameObject, PartyCharacter> onSuccess = null,
			Action onFailure = null)
		{
			var result = new List<CharacterLoadItem>();
			foreach (var character in characters)
			{
				result.Add(GetPartyCharacterLoadItem(format, character, lifetime, category, parent, activate, layer, outlineLayer, onSuccess, onFailure));
			}
			return result;
		}

		/// <summary>
		/// PersonCharacter からキャラクタのロードアイテムを生成する
		/// </summary>
		public static CharacterLoadItem GetPersonCharacterLoadItem(
			ResourceFormat format,
			PersonCharacter character,
			Transform parent,
			bool activate,
			int layer,
			int outlineLayer,
			Action<GameObject, PersonCharacter> onSuccess = null,
			Action onFailure = null)
		{
			// Follows the PartyCharacter pattern: model info is derived for loading, and the
			// PersonCharacter is kept for the callback.
			return new CharacterLoadItem(format, CharacterModelInfo.GetModelInfo(character), parent, activate, layer, outlineLayer,
					(result) =>
					{
						if (onSuccess != null) onSuccess(result, character);
					},
					onFailure
				);
		}


		public static CharacterLoadItem GetPersonCharacterLoadItem(
			ResourceFormat format,
			PersonCharacter character,
			LifeTimeEnum lifetime,
			CategoryEnum category,
			Transform parent,
			bool activate,
			int layer,
			int outlineLayer,
			Action<GameObject, PersonCharacter> onSuccess = null,
			Action onFailure = null)
		{
			// Lifetime and category variant, otherwise identical to the overload above.
			return new CharacterLoadItem(format, CharacterModelInfo.GetModelInfo(character), lifetime, category, parent, activate, layer, outlineLayer,
					(result) =>
					{
						if (onSuccess != null) onSuccess(result, character);
					},
					onFailure
				);
		}

		/// <summary>
		/// QuestCharacterData からキャラクタのロードアイテムを生成する
		/// </summary>
		public static CharacterLoadItem GetQuestCharacterDataLoadItem(
			ResourceFormat format,
			QuestCharacterData character,
			Transform parent,
			bool activate,
			int layer,
			int outlineLayer,
			Action<GameObject, QuestCharacterData> onSuccess = null,
			Action onFailure = null)
		{
			// QuestCharacterData has only this form; there is no lifetime and category builder for
			// it, for either the single item or the list.
			return new CharacterLoadItem(format, CharacterModelInfo.GetModelInfo(character), parent, activate, layer, outlineLayer,
					(result) =>
					{
						if (onSuccess != null) onSuccess(result, character);
					},
					onFailure
				);
		}

		/// <summary>
		/// PersonCharacter からキャラクタのロードアイテムを生成する
		/// </summary>
		public static List<CharacterLoadItem> GetPersonCharacterLoadItems(
			ResourceFormat format,
			List<PersonCharacter> characters,
			Transform parent,
			bool activate,
			int layer,
			int outlineLayer,
			Action<GameObject, PersonCharacter> onSuccess = null,
			Action onFailure = null)
		{
			var result = new List<CharacterLoadItem>();
			// Items keep the order of the characters list, so index i of the result belongs to
			// characters[i].
			foreach (var character in characters)
			{
				result.Add(GetPersonCharacterLoadItem(format, character, parent, activate, layer, outlineLayer, onSuccess, onFailure));
			}
			return result;
		}

		public static List<CharacterLoadItem> GetPersonCharacterLoadItems(
			ResourceFormat format,
			List<PersonCharacter> characters,
			LifeTimeEnum lifetime,
			CategoryEnum category,
			Transform parent,
			bool activate,
			int layer,
			int outlineLayer,
			Action<GameObject, PersonCharacter> onSuccess = null,
			Action onFailure = null)
		{
			var result = new List<CharacterLoadItem>();
			foreach (var character in characters)
			{
				result.Add(GetPersonCharacterLoadItem(format, character, lifetime, category, parent, activate, layer, outlineLayer, onSuccess, onFailure));
			}
			return result;
		}

		/// <summary>
		/// QuestCharacterData からキャラクタのロードアイテムを生成する
		/// </summary>
		public static List<CharacterLoadItem> GetQuestCharacterDataLoadItems(
			ResourceFormat format,
			List<QuestCharacterData> characters,
			Transform parent,
			bool activate,
			int layer,
			int outlineLayer,
			Action<GameObject, QuestCharacterData> onSuccess = null,
			Action onFailure = null)
		{
			// Each QuestCharacterData is paired with its own item, and onSuccess receives that
			// record back.
			var result = new List<CharacterLoadItem>();
			foreach (var character in characters)
			{
				result.Add(GetQuestCharacterDataLoadItem(format, character, parent, activate, layer, outlineLayer, onSuccess, onFailure));
			}
			return result;
		}
		#endregion

		#region 敵モデル
		/// <summary>
		/// QuestEnemyMaster から敵のロードアイテムを生成する
		/// </summary>
		public static EnemyLoadItem GetQuestEnemyLoadItem(
			ResourceFormat format,
			QuestEnemyMaster enemy,
			Transform parent,
			bool activate,
			int layer,
			int outlineLayer,
			Action<GameObject, QuestEnemyMaster> onSuccess = null,
			Action onFailure = null)
		{
			// Enemies are identified only by model_id, and no CharacterModelInfo conversion is
			// made. A null enemy throws here when model_id is read.
			return new EnemyLoadItem(format, enemy.model_id, parent, activate, layer, outlineLayer,
					(result) =>
					{
						if (onSuccess != null) onSuccess(result, enemy);
					},
					onFailure
				);
		}

		public static EnemyLoadItem GetQuestEnemyLoadItem(
			ResourceFormat format,
			QuestEnemyMaster enemy,
			LifeTimeEnum lifetime,
			CategoryEnum category,
			Transform parent,
			bool activate,
			int layer,
			int outlineLayer,
			Action<GameObject, QuestEnemyMaster> onSuccess = null,
			Action onFailure = null)
		{
			// Lifetime and category variant; the callback still receives the QuestEnemyMaster, not
			// the model id.
			return new EnemyLoadItem(format, enemy.model_id, lifetime, category, parent, activate, layer, outlineLayer,
					(result) =>
					{
						if (onSuccess != null) onSuccess(result, enemy);
					},
					onFailure
				);
		}

		/// <summary>
		/// QuestEnemyMaster から敵のロードアイテムを生成する
		/// </summary>
		public static List<EnemyLoadItem> GetQuestEnemyLoadItems(
			ResourceFormat format,
			List<QuestEnemyMaster> enemies,
			Transform parent,
			bool activate,
			int layer,
			int outlineLayer,
			Action<GameObject, QuestEnemyMaster> onSuccess = null,
			Action onFailure = null)
		{
			var result = new List<EnemyLoadItem>();
			// One item per enemy, in list order. Duplicate enemies give duplicate items, since
			// nothing here merges equal model ids.
			foreach (var enemy in enemies)
			{
				result.Add(GetQuestEnemyLoadItem(format, enemy, parent, activate, layer, outlineLayer, onSuccess, onFailure));
			}
			return result;
		}

		public static List<EnemyLoadItem> GetQuestEnemyLoadItems(
			ResourceFormat format,
			List<QuestEnemyMaster> enemies,
			LifeTimeEnum lifetime,
			CategoryEnum category,
			Transform parent,
			bool activate,
			int layer,
			int outlineLayer,
			Action<GameObject, QuestEnemyMaster> onSuccess = null,
			Action onFailure = null)
		{
			var result = new List<EnemyLoadItem>();
			foreach (var enemy in enemies)
			{
				result.Add(GetQuestEnemyLoadItem(format, enemy, lifetime, category, parent, activate, layer, outlineLayer, onSuccess, onFailure));
			}
			return result;
		}
		#endregion
	}

	/// <summary>
	/// Unity component used as a single shared object reached through Instance; the class holds
	/// nothing besides the instance accessor.
	/// </summary>
	public class LoadManager : MonoBehaviour
	{
		/// <summary>
		/// Backing field for Instance, set only by the getter below.
		/// </summary>
		private static LoadManager instance;
		public static LoadManager Instance
		{
			get
			{
				// Unity overloads == for UnityEngine.Object, so this is also true after the
				// component or its GameObject has been destroyed. A fresh GameObject and component
				// are then created.
				if (instance == null)
				{
					var go = new GameObject("LoadManager");
					// DontDestroyOnLoad keeps the GameObject, and with it the instance, alive
					// across scene loads. Without it, a scene change would destroy the component,
					// and the next access would create another.
					DontDestroyOnLoad(go);
					instance = go.AddComponent<LoadManager>();
				}

				return instance;
			}
		}
	}
}

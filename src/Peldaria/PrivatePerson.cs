/*
 * Holds the player's own profile, covering currencies, level, stamina, records and tutorial
 * choice, plus values derived from it on demand. Several properties cache their result in private
 * fields on first read, using -1, 0 or null as the not-yet-loaded marker, and fill them from
 * PlayerPrefs, ConstantManager or master-data connections. The dictionary constructor and
 * Serialize use the same keys, with language as an int and stamina as a nested dictionary, while
 * Serialize(MemoryStream) and Deserialize walk the fields in one shared order. ToMultiPerson
 * copies only id, level and comment into the form shown to other players.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jalvezo.Common;

namespace Peldaria
{
	/// <summary>
	/// ユーザ情報クラス
	/// </summary>
	[Serializable]
	public class PrivatePerson: IDLiteBase, IPhotonSerializable
	{

		/// <summary>
		/// -1 means the page id has not yet been read from PlayerPrefs.
		/// </summary>
		private int currentPartyPageId = -1;
		/// <summary>
		/// 0 means not looked up yet, so a master value of 0 triggers a new lookup on every read.
		/// </summary>
		private int autoAttackRankValue = 0;
		/// <summary>
		/// -1 means not computed yet.
		/// </summary>
		private int autoAttackOperationValue = -1;
		private static readonly int DefaultPageId = 1;
		private TutorialCharacterMaster tutorialBorderIncentiveMaster;

		/// <summary>現在のパーティ</summary> 
		public PersonBattleParty CurrentParty
		{
			get
			{
				// Loaded once per instance, falling back to page 1 when nothing is stored.
				if (currentPartyPageId < 0)
					currentPartyPageId = PlayerPrefsUtil.GetInt(PrefKey.CURRENT_PARTY_PAGE_ID, DefaultPageId);

				// Only the page id is cached; the matching party is searched again on every read.
				return User.Instance.Parties.Find((p) => { return p.page_id == currentPartyPageId; });
			}
			set
			{
				// PlayerPrefs is written only when the page changes; before any get the cached id
				// is -1, so a set made first stores its page id.
				if (value.page_id != currentPartyPageId)
				{
					currentPartyPageId = value.page_id;

					PlayerPrefsUtil.SetInt(PrefKey.CURRENT_PARTY_PAGE_ID, value.page_id);
				}
			}
		}

		/// <summary>
		/// オート攻撃のランク値を返す
		/// </summary>
		public int AutoAttackRankValue
		{
			get
			{
				if (autoAttackRankValue == 0)
				{
					using (PersonLevelMasterConnection Con = new PersonLevelMasterConnection())
					{
						// Reads the rank from the level master row for the current level; a
						// missing row leaves the cache at 0.
						PersonLevelMaster record = Con.GetByLevel(level);
						if (record != null)
							autoAttackRankValue = record.autoplay_effection;
					}
				}
				return autoAttackRankValue;
			}
		}

		/// <summary>
		/// オート攻撃の操作値を返す
		/// </summary>
		public int AutoAttackOperationValue
		{
			get
			{
				if (autoAttackOperationValue < 0)
				{
					// Multiplies before dividing: max_percent 250 with a rate of 40 gives
					// 250*40/100 = 100, truncated toward zero by the int cast, and the configured
					// maximum then caps it.
					int operation = (int)(this.max_percent * ConstantManager.GetValue(ConstantMasterKeys.AutoAttackOperationRate) / 100f);
					autoAttackOperationValue = Mathf.Min(ConstantManager.GetValue(ConstantMasterKeys.AutoAttackOperationMax), operation);
				}
				return autoAttackOperationValue;
			}
		}

		/// <summary>
		/// チュートリアルガチャを実行済みかどうか
		/// </summary>
		public bool HasPlayTutorialGacha
		{
			get
			{
				// False only when a value is present and equals 0; null and any nonzero id both
				// count as played.
				return !tutorial_character_m_id.HasValue || tutorial_character_m_id.Value != 0;
			}
		}

		/// <summary>
		/// チュートリアル報酬のボーダーキャラを設定しているかどうか
		/// </summary>
		private bool HasSettingTutorialBorder
		{
			get
			{
				// True only for a present, nonzero id, so the master lookup below never runs with
				// null or 0.
				return tutorial_character_m_id.HasValue && tutorial_character_m_id.Value != 0;
			}
		}

		/// <summary>
		/// チュートリアル報酬のボーダーキャラのチュートリアルキャラクター情報
		/// </summary>
		public TutorialCharacterMaster TutorialBorderIncentiveMaster
		{
			get
			{
				// Queried once and cached; a null result leaves the field null, so the query runs
				// again on the next read.
				if (tutorialBorderIncentiveMaster == null && HasSettingTutorialBorder) {
					using (TutorialCharacterMasterConnection con = new TutorialCharacterMasterConnection()) {
						tutorialBorderIncentiveMaster = con.GetByCharaId(tutorial_character_m_id.Value);
					}
				}
				return tutorialBorderIncentiveMaster;
			}
		}

		/// <summary>プレイヤーID</summary> 
		public int id;
		/// <summary>ユーザ名</summary> 
		public string name;
		/// <summary>ユーザレベル</summary> 
		public int level;
		/// <summary>アクセス時間</summary> 
		public long last_login_at;
		/// <summary>SNS連携ID</summary> 
		public string facebook_sns_id;
		/// <summary>アダルトフラグ</summary> 
		public bool is_adult;
		/// <summary>経験値</summary> 
		public int exp;
		/// <summary>フレンドの上限</summary> 
		public int friend_limit;
		/// <summary>ジェム所持数</summary> 
		public int stone;
		/// <summary>コイン所持数</summary> 
		public int coin;
		/// <summary>メダル所持数</summary> 
		public int medal;
		/// <summary>ミッションポイント</summary> 
		public int mission_point;
		/// <summary>言語</summary> 
		public LanguageCode language;
		/// <summary>スタミナ</summary> 
		public PersonStamina stamina;
		/// <summary>作成日</summary> 
		public long created_at;
		/// <summary>コメント</summary> 
		public string comment;
		/// <summary>パーセント最高値</summary> 
		public int max_percent;
		///<summary>チェイン最高値</summary> 
		public int max_chains;
		/// <summary>パネル最高値</summary> 
		public int max_panels;
		///<summary>敵初回予兆ダイアログを見たかどうか</summary> 
		public bool review_first_encount_done;
		/// <summary>報酬ボーダーに選んだキャラのmasterID</summary> 
		public int? tutorial_character_m_id;
		/// <summary>
		///  メダルとジェムの合計数
		/// </summary>
		public int joker_stone_medal
		{
			get
			{
				// Plain sum of gems and medals, recomputed on each read.
				return stone + medal;
			}
		}
		/// <summary>
		/// PrivatePerson初期化メソッド
		/// </summary>
		public PrivatePerson()
		{
		}

		/// <summary>
		/// PrivatePerson初期化メソッド
		/// </summary>
		/// <param name="id">ユーザのサーバid</param>
		/// <param name="name">ユーザ名</param>
		/// <param name="level">ユーザのレベル</param>
		/// <param name="last_login_at">最後にゲームを起動したミリ秒</param>
		/// <param name="facebook_sns_id">Facebook情報</param>
		/// <param name="is_adult">アダルト表示フラグ</param>
		/// <param name="exp">経験地値</param>
		/// <param name="friend_limit">フレンドの上限値</param>
		/// <param name="stone">ジェム所持数</param>
		/// <param name="coin">コイン所持数</param>
		/// <param name="medal">メダル所持数</param>
		/// <param name="mission_point">ミッションポイント</param>
		/// <param name="language">言語</param>
		/// <param name="stamina">スタミナ</param>
		/// <param name="created_at">作成日</param>
		/// <param name="comment">コメント</param>
		/// <param name="max_percent">パーセント最高値</param>
		/// <param name="max_chains">チェイン最高値</param>
		/// <param name="max_panels">パネル最高値</param>
		/// <param name="review_first_encount_done">敵予兆ダイアログを見たかどうか</param>
		/// <param name="tutorial_character_m_id">報酬ボーダーに選んだキャラのmasterID</param>
		public PrivatePerson(int id, string name, int level, long last_login_at, string facebook_sns_id, bool is_adult, int exp, int friend_limit, int stone, int coin, int medal, int mission_point, LanguageCode language, PersonStamina stamina, long created_at, string comment, int max_percent, int max_chains, int max_panels, bool review_first_encount_done, int? tutorial_character_m_id)
		{
			// Arguments are stored as given; stamina is kept as the same object reference passed
			// in.
			this.id = id;
			this.name = name;
			this.level = level;
			this.last_login_at = last_login_at;
			this.facebook_sns_id = facebook_sns_id;
			this.is_adult = is_adult;
			this.exp = exp;
			this.friend_limit = friend_limit;
			this.stone = stone;
			this.coin = coin;
			this.medal = medal;
			this.mission_point = mission_point;
			this.language = language;
			this.stamina = stamina;
			this.created_at = created_at;
			this.comment = comment;
			this.max_percent = max_percent;
			this.max_chains = max_chains;
			this.max_panels = max_panels;
			this.review_first_encount_done = review_first_encount_done;
			this.tutorial_character_m_id = tutorial_character_m_id;
		}

		/// <summary>
		/// PrivatePerson初期化メソッド
		/// </summary>
		/// <param name="dict">ハッシュ</param>
		public PrivatePerson(IDictionary dict)
		{
			// Each field is read by its key through the base class Parse helpers, using the same
			// keys Serialize writes.
			id = ParseInt(GetItem(dict, "id"));
			name = ParseString(GetItem(dict, "name"));
			level = ParseInt(GetItem(dict, "level"));
			last_login_at = ParseLong(GetItem(dict, "last_login_at"));
			facebook_sns_id = ParseString(GetItem(dict, "facebook_sns_id"));
			is_adult = ParseBool(GetItem(dict, "is_adult"));
			exp = ParseInt(GetItem(dict, "exp"));
			friend_limit = ParseInt(GetItem(dict, "friend_limit"));
			stone = ParseInt(GetItem(dict, "stone"));
			coin = ParseInt(GetItem(dict, "coin"));
			medal = ParseInt(GetItem(dict, "medal"));
			mission_point = ParseInt(GetItem(dict, "mission_point"));
			language = (LanguageCode)ParseInt(GetItem(dict, "language"));
			// The stamina entry is itself a dictionary, handed to the PersonStamina dictionary
			// constructor, which also loads its constants.
			stamina = new PersonStamina((IDictionary)GetItem(dict, "stamina"));
			created_at = ParseLong(GetItem(dict, "created_at"));
			comment = ParseString(GetItem(dict, "comment"));
			max_percent = ParseInt(GetItem(dict, "max_percent"));
			max_chains = ParseInt(GetItem(dict, "max_chains"));
			max_panels = ParseInt(GetItem(dict, "max_panels"));
			review_first_encount_done = ParseBool(GetItem(dict, "review_first_encount_done"));
			// Kept nullable because null and 0 mean different things to HasPlayTutorialGacha and
			// HasSettingTutorialBorder.
			tutorial_character_m_id = ParseNullableInt(GetItem(dict, "tutorial_character_m_id"));
		}

		/// <summary>
		/// 他ユーザ表示用の情報に変換する
		/// </summary>
		/// <returns>他ユーザ表示</returns>
		public MultiPerson ToMultiPerson()
		{
			// Fields of MultiPerson other than these three keep their defaults.
			MultiPerson person = new MultiPerson();
			person.Id = id;
			person.Level = level;
			person.Comment = comment;
			return person;
		}

		/// <summary>
		/// 文字列表記
		/// </summary>
		/// <returns>文字列表記</returns>
		public override string ToString()
		{
			// Stamina is appended through its own ToString, giving nested PersonStamina(...) text.
			return "PrivatePerson(id=" + id + ", name=" + name + ", level=" + level + ", last_login_at=" + last_login_at + ", facebook_sns_id=" + facebook_sns_id + ", is_adult=" + is_adult + ", exp=" + exp + ", friend_limit=" + friend_limit + ", stone=" + stone + ", coin=" + coin + ", medal=" + medal + ", mission_point=" + mission_point + ", language=" + language + ", stamina=" + stamina + ", created_at=" + created_at + ", comment=" + comment + ", max_percent=" + max_percent + ", max_chains=" + max_chains + ", max_panels=" + max_panels + ", review_first_encount_done=" + review_first_encount_done + ", tutorial_character_m_id=" + tutorial_character_m_id + ")";
		}

		/// <summary>
		/// Dictionaryにシリアライズする
		/// </summary>
		/// <returns>シリアライズしたDictionaryオブジェクト</returns>
		public override Dictionary<string, object> Serialize()
		{
			// Keys mirror the dictionary constructor so the result can be parsed back by it;
			// language goes out as its int value and stamina as its own dictionary.
			return new Dictionary<string, object>() {
				{ "id", id },
				{ "name", name },
				{ "level", level },
				{ "last_login_at", last_login_at },
				{ "facebook_sns_id", facebook_sns_id },
				{ "is_adult", is_adult },
				{ "exp", exp },
				{ "friend_limit", friend_limit },
				{ "stone", stone },
				{ "coin", coin },
				{ "medal", medal },
				{ "mission_point", mission_point },
				{ "language", (int)language },
				{ "stamina", stamina.Serialize() },
				{ "created_at", created_at },
				{ "comment", comment },
				{ "max_percent", max_percent },
				{ "max_chains", max_chains },
				{ "max_panels", max_panels },
				{ "review_first_encount_done", review_first_encount_done },
				{ "tutorial_character_m_id", tutorial_character_m_id }
			};
		}

		/// <summary>
		/// PhotonEngine用により直接 MemoryStream にシリアライズする
		/// </summary>
		/// <param name="ms">シリアライズ先の MemoryStream</param>
		public void Serialize(MemoryStream ms)
		{
			// The write order is the wire format: Deserialize reads the same fields with the same
			// types in the same sequence, so adding, removing or reordering a field has to be done
			// in both.
			PhotonSerializeUtil.Write(ms, id);
			PhotonSerializeUtil.Write(ms, name);
			PhotonSerializeUtil.Write(ms, level);
			PhotonSerializeUtil.Write(ms, last_login_at);
			PhotonSerializeUtil.Write(ms, facebook_sns_id);
			PhotonSerializeUtil.Write(ms, is_adult);
			PhotonSerializeUtil.Write(ms, exp);
			PhotonSerializeUtil.Write(ms, friend_limit);
			PhotonSerializeUtil.Write(ms, stone);
			PhotonSerializeUtil.Write(ms, coin);
			PhotonSerializeUtil.Write(ms, medal);
			PhotonSerializeUtil.Write(ms, mission_point);
			PhotonSerializeUtil.Write(ms, language);
			// Stamina is written as a nested object and read back with ReadClass<PersonStamina>.
			PhotonSerializeUtil.Write(ms, stamina);
			PhotonSerializeUtil.Write(ms, created_at);
			PhotonSerializeUtil.Write(ms, comment);
			PhotonSerializeUtil.Write(ms, max_percent);
			PhotonSerializeUtil.Write(ms, max_chains);
			PhotonSerializeUtil.Write(ms, max_panels);
			PhotonSerializeUtil.Write(ms, review_first_encount_done);
			PhotonSerializeUtil.Write(ms, tutorial_character_m_id);
		}

		/// <summary>
		/// PhotonEngine用。シリアライズされた MemoryStreamから直接データを復元する。
		/// </summary>
		/// <param name="ms">データが保存された MemoryStream</param>
		public void Deserialize(MemoryStream ms)
		{
			id = PhotonSerializeUtil.ReadInt(ms);
			name = PhotonSerializeUtil.ReadString(ms);
			level = PhotonSerializeUtil.ReadInt(ms);
			last_login_at = PhotonSerializeUtil.ReadLong(ms);
			facebook_sns_id = PhotonSerializeUtil.ReadString(ms);
			is_adult = PhotonSerializeUtil.ReadBool(ms);
			exp = PhotonSerializeUtil.ReadInt(ms);
			friend_limit = PhotonSerializeUtil.ReadInt(ms);
			stone = PhotonSerializeUtil.ReadInt(ms);
			coin = PhotonSerializeUtil.ReadInt(ms);
			medal = PhotonSerializeUtil.ReadInt(ms);
			mission_point = PhotonSerializeUtil.ReadInt(ms);
			// Read as an enum to pair with the enum value written by Serialize.
			language = PhotonSerializeUtil.ReadEnum<LanguageCode>(ms);
			stamina = PhotonSerializeUtil.ReadClass<PersonStamina>(ms);
			created_at = PhotonSerializeUtil.ReadLong(ms);
			comment = PhotonSerializeUtil.ReadString(ms);
			max_percent = PhotonSerializeUtil.ReadInt(ms);
			max_chains = PhotonSerializeUtil.ReadInt(ms);
			max_panels = PhotonSerializeUtil.ReadInt(ms);
			review_first_encount_done = PhotonSerializeUtil.ReadBool(ms);
			// Nullable read pairs with the nullable int written last.
			tutorial_character_m_id = PhotonSerializeUtil.ReadNullable<int>(ms);
		}
	}
}

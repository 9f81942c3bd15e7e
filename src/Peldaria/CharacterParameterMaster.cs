/*
 * Holds one row of the character parameter table, keyed by character and job. Each row carries
 * base and max HP and attack, two skill ids and an initial luck value. LoadAll queries SQLite and
 * lazily yields one object per row. The action and auto skill masters are looked up by their ids
 * on first access and cached in private fields.
 */
using System.Collections.Generic;

namespace Peldaria
{
	/// キャラクターパラメータマスタ
	public class CharacterParameterMaster
    {
		#region Query

		/// DB から取得する際のSELECT文
		private const string SELECT_STMT = "SELECT character_m_id, job_m_id, hp_base, hp_max, attack_base, attack_max, action_skill_m_id, auto_skill_m_id, initial_luck FROM character_parameter_m";
		#endregion

		/// アクションスキルマスタ
		private ActionSkillMaster actionSkill;
		/// オートスキルマスタ
		private AutoSkillMaster autoSkill;

	    public int character_m_id;
	    public int job_m_id;
	    public int hp_base;
		public int hp_max;
		public int attack_base;
		public int attack_max;
        public int action_skill_m_id;
        public int auto_skill_m_id;
        public int initial_luck;

        /// コンストラクタ
	    public CharacterParameterMaster(int character_m_id, int job_m_id, int hp_base, int hp_max, int attack_base, int attack_max, int action_skill_m_id, int auto_skill_m_id, int initial_luck)
	    {
	        this.character_m_id = character_m_id;
	        this.job_m_id = job_m_id;
	        this.hp_base = hp_base;
	        this.hp_max = hp_max;
	        this.attack_base = attack_base;
	        this.attack_max = attack_max;
	        this.action_skill_m_id = action_skill_m_id;
	        this.auto_skill_m_id = auto_skill_m_id;
	        this.initial_luck = initial_luck;
	    }

        /// アクションスキルマスタ
        public ActionSkillMaster ActionSkill
		{
			get
			{
				// Queried by action_skill_m_id only while the cache is null, so a missing skill is
				// looked up again on each access; the connection is disposed right after the
				// single lookup.
				if (this.actionSkill == null)
				{
					using (ActionSkillMasterConnection connection = new ActionSkillMasterConnection())
					{
						this.actionSkill = connection.GetById(this.action_skill_m_id);
					}
				}
				return this.actionSkill;
			}
		}

		/// オートスキルマスタ
		public AutoSkillMaster AutoSkill
		{
			get
			{
				// Same lazy lookup as ActionSkill, keyed by auto_skill_m_id.
				if (this.autoSkill == null)
				{
					using (AutoSkillMasterConnection connection = new AutoSkillMasterConnection())
					{
						this.autoSkill = connection.GetById(this.auto_skill_m_id);
					}
				}
				return this.autoSkill;
			}
		}

		/// <summary>
		/// A non-empty whereClause is joined after WHERE as given, e.g. "character_m_id = 3"
		/// produces "... FROM character_parameter_m WHERE character_m_id = 3"; the empty default
		/// returns the whole table. Rows are built only as the caller enumerates, and a null table
		/// yields nothing.
		/// </summary>
		public static IEnumerable<CharacterParameterMaster> LoadAll(SqliteDatabase db, string whereClause = "")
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
					// Every integer column is read with 0 passed as its fallback.
					yield return new CharacterParameterMaster(
                        row.GetInt("character_m_id", 0),
                        row.GetInt("job_m_id", 0),
                        row.GetInt("hp_base", 0),
                        row.GetInt("hp_max", 0),
                        row.GetInt("attack_base", 0),
                        row.GetInt("attack_max", 0),
                        row.GetInt("action_skill_m_id", 0),
                        row.GetInt("auto_skill_m_id", 0),
                        row.GetInt("initial_luck", 0)
                    );
				}
			}
		}

		public override string ToString()
		{
			return "CharacterParameterMaster(character_m_id=" + character_m_id + ", job_m_id=" + job_m_id + ", hp_base=" + hp_base + ", hp_max=" + hp_max + ", attack_base=" + attack_base + ", attack_max=" + attack_max + ", action_skill_m_id=" + action_skill_m_id + ", auto_skill_m_id=" + auto_skill_m_id + ", initial_luck=" + initial_luck + ")";
		}
    }
}

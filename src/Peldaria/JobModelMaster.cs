/*
 * Reads job_model_m into JobModelMaster objects. Each holds a job's name, front and back
 * thumbnails, separate female front and back thumbnails, and a normal_attack_type enum. LoadAll
 * runs the query on enumeration and casts normal_attack_type from its integer column. Name
 * translates the stored name with Localizer.Translate each time it is read, while ToString shows
 * the raw value.
 */
using System.Collections.Generic;
namespace Peldaria
{
	public class JobModelMaster
	{
		private const string SELECT_STMT = "SELECT job_m_id, name, thumbnail_front, thumbnail_back, female_thumbnail_front, female_thumbnail_back, normal_attack_type FROM job_model_m";

		public int job_m_id;

		public string name;

		public string thumbnail_front;

		public string thumbnail_back;

		/// <summary>
		/// The female pair and the plain pair of thumbnails are independent fields, and this class
		/// does not choose between them.
		/// </summary>
		public string female_thumbnail_front;

		public string female_thumbnail_back;

		public JobNormalAttackType normal_attack_type;

		/// <summary>
		/// Goes through Localizer.Translate on every call and leaves the name field unchanged.
		/// </summary>
		public string Name
		{
			get
			{
				return Localizer.Translate(this.name);
			}
		}

		public JobModelMaster(int job_m_id, string name, string thumbnail_front, string thumbnail_back, string female_thumbnail_front, string female_thumbnail_back, JobNormalAttackType normal_attack_type)
		{
			this.job_m_id = job_m_id;
			this.name = name;
			this.thumbnail_front = thumbnail_front;
			this.thumbnail_back = thumbnail_back;
			this.female_thumbnail_front = female_thumbnail_front;
			this.female_thumbnail_back = female_thumbnail_back;
			this.normal_attack_type = normal_attack_type;
		}

		/// <summary>
		/// A non-empty whereClause goes after WHERE verbatim, and an empty one returns every job
		/// row.
		/// </summary>
		public static IEnumerable<JobModelMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data;
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery("SELECT job_m_id, name, thumbnail_front, thumbnail_back, female_thumbnail_front, female_thumbnail_back, normal_attack_type FROM job_model_m WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery("SELECT job_m_id, name, thumbnail_front, thumbnail_back, female_thumbnail_front, female_thumbnail_back, normal_attack_type FROM job_model_m");
			}
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					// normal_attack_type is read as an int and cast to JobNormalAttackType. The
					// four thumbnail strings are passed in the order front, back, female front,
					// female back.
					yield return new JobModelMaster(row.GetInt("job_m_id", 0), row.GetString("name", null), row.GetString("thumbnail_front", null), row.GetString("thumbnail_back", null), row.GetString("female_thumbnail_front", null), row.GetString("female_thumbnail_back", null), (JobNormalAttackType)row.GetInt("normal_attack_type", 0));
				}
			}
		}

		public override string ToString()
		{
			return "JobModelMaster(job_m_id=" + this.job_m_id + ", name=" + this.name + ", thumbnail_front=" + this.thumbnail_front + ", thumbnail_back=" + this.thumbnail_back + ", female_thumbnail_front=" + this.female_thumbnail_front + ", female_thumbnail_back=" + this.female_thumbnail_back + ", normal_attack_type=" + this.normal_attack_type + ")";
		}
	}
}

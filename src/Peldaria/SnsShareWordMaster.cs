/*
 * Turns each row of the sns_share_word_m table into a SnsShareWordMaster, casting the integer
 * share_type and platform columns to their enums. LoadAll builds the SELECT, optionally appends a
 * caller-supplied condition, and yields one object per row. ShareWord then resolves the stored
 * share_word key through Localizer.Translate each time it is read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Peldaria
{
	public class SnsShareWordMaster
	{
		public int id;
		public SnsShareType share_type;
		public SnsSharePlatform platform;
		public string share_word;
		public string graphic;

		public SnsShareWordMaster(int id, SnsShareType share_type, SnsSharePlatform platform, string share_word, string graphic)
		{
			this.id = id;
			this.share_type = share_type;
			this.platform = platform;
			this.share_word = share_word;
			this.graphic = graphic;
		}

	    private const string SELECT_STMT = "SELECT id, share_type, platform, share_word, graphic FROM sns_share_word_m";
		/// <summary>
		/// As an iterator, this sends no query until the result is enumerated, and each new
		/// enumeration runs the query again.
		/// </summary>
		public static IEnumerable<SnsShareWordMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
            DataTable data = null;
            // Only an exactly empty string skips the WHERE. Any other text is appended verbatim,
            // so "platform = 1" gives "... FROM sns_share_word_m WHERE platform = 1".
            if (whereClause != string.Empty) {
                data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
            } else {
                data = db.ExecuteQuery(SELECT_STMT);
            }
            if (data != null) {
                foreach (var row in data.Rows) {
                    yield return new SnsShareWordMaster(
							id: row.GetInt("id", defaultValue: 0),
							share_type: (SnsShareType)row.GetInt("share_type", defaultValue: 0),
							platform: (SnsSharePlatform)row.GetInt("platform", defaultValue: 0),
							share_word: row.GetString("share_word", defaultValue: null),
							graphic: row.GetString("graphic", defaultValue: null)
	                );
	            }
            }
		}
		
	    public override string ToString()
	    {
		    return "SnsShareWordMaster(id=" + id 
					+ ", share_type=" + share_type 
					+ ", platform=" + platform 
					+ ", share_word=" + share_word 
					+ ", graphic=" + graphic 
					+ ")";
	    }

		/// <summary>
		/// Nothing is cached here, so every read repeats the Translate lookup on the raw key.
		/// </summary>
		public string ShareWord {
			get {
				return Localizer.Translate(share_word);
			}
		}
	}
}

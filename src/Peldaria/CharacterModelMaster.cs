/*
 * Turns character_model_m rows into CharacterModelMaster objects. Each object carries face and
 * hair object and texture names, gender, face contour, profile and thumbnail image names, a
 * webview_id and a description. LoadAll queries lazily and builds one object per row, casting
 * gender and face_contour from integers to their enums. Description passes the stored text through
 * Localizer.Translate on every read, while ToString shows the untranslated field.
 */
using System.Collections.Generic;
namespace Peldaria
{
	public class CharacterModelMaster
	{
		private const string SELECT_STMT = "SELECT id, face_object, face_texture, hair_object, hair_texture, gender, face_contour, profile_image, webview_id, thumbnail, description FROM character_model_m";

		public int id;

		public string face_object;

		public string face_texture;

		public string hair_object;

		public string hair_texture;

		public Gender gender;

		public ModelCountour face_contour;

		public string profile_image;

		public string webview_id;

		public string thumbnail;

		/// <summary>
		/// Holds the untranslated value straight from the row; the Description property passes it
		/// through Localizer.Translate.
		/// </summary>
		public string description;

		/// <summary>
		/// The result is not cached, so each get calls Localizer.Translate again and reflects
		/// whatever the Localizer returns at that moment.
		/// </summary>
		public string Description
		{
			get
			{
				return Localizer.Translate(this.description);
			}
		}

		public CharacterModelMaster(int id, string face_object, string face_texture, string hair_object, string hair_texture, Gender gender, ModelCountour face_contour, string profile_image, string webview_id, string thumbnail, string description)
		{
			this.id = id;
			this.face_object = face_object;
			this.face_texture = face_texture;
			this.hair_object = hair_object;
			this.hair_texture = hair_texture;
			this.gender = gender;
			this.face_contour = face_contour;
			this.profile_image = profile_image;
			this.webview_id = webview_id;
			this.thumbnail = thumbnail;
			this.description = description;
		}

		/// <summary>
		/// Enumeration triggers the query. Any whereClause text is appended after WHERE unchanged,
		/// and an empty one selects every row.
		/// </summary>
		public static IEnumerable<CharacterModelMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data;
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery("SELECT id, face_object, face_texture, hair_object, hair_texture, gender, face_contour, profile_image, webview_id, thumbnail, description FROM character_model_m WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery("SELECT id, face_object, face_texture, hair_object, hair_texture, gender, face_contour, profile_image, webview_id, thumbnail, description FROM character_model_m");
			}
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					// The eleven columns map onto the constructor by position, so adding a column
					// means changing the SELECT text, the constructor and this call together. The
					// Gender and ModelCountour casts accept any integer, including ones with no
					// named member.
					yield return new CharacterModelMaster(row.GetInt("id", 0), row.GetString("face_object", null), row.GetString("face_texture", null), row.GetString("hair_object", null), row.GetString("hair_texture", null), (Gender)row.GetInt("gender", 0), (ModelCountour)row.GetInt("face_contour", 0), row.GetString("profile_image", null), row.GetString("webview_id", null), row.GetString("thumbnail", null), row.GetString("description", null));
				}
			}
		}

		public override string ToString()
		{
			return "CharacterModelMaster(id=" + this.id + ", face_object=" + this.face_object + ", face_texture=" + this.face_texture + ", hair_object=" + this.hair_object + ", hair_texture=" + this.hair_texture + ", gender=" + this.gender + ", face_contour=" + this.face_contour + ", profile_image=" + this.profile_image + ", webview_id=" + this.webview_id + ", thumbnail=" + this.thumbnail + ", description=" + this.description + ")";
		}
	}
}

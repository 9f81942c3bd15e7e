/*
 * Adds a weapon object path and a weapon texture path to the body paths of ModelPath, and converts
 * all four to and from a flat MiniJSON dictionary. ToJson writes the same keys that FromJson
 * reads, so a round trip keeps every value. Any key missing from the input becomes an empty
 * string.
 */
using System.Collections.Generic;

namespace Jalvezo.ModelManage
{
    /// <summary>
    /// ジョブに対するパス情報を保持するクラス.
    /// </summary>
    public class JobPath : ModelPath
    {
        public string weaponObject;
        public string weaponTexture;

        #region コンストラクタ
        /// <summary>
        /// All four paths start empty, so a default instance serialises to four empty strings
        /// instead of nulls.
        /// </summary>
        public JobPath() : base()
        {
            weaponObject = string.Empty;
            weaponTexture = string.Empty;
        }
        public JobPath(string bodyObject, string bodyTexture, string weaponObject, string weaponTexture) : base(bodyObject, bodyTexture)
        {
            this.weaponObject = weaponObject;
            this.weaponTexture = weaponTexture;
        }
        #endregion

        #region JSON変換API
        /// <summary>
        /// Jsonを解析するための情報をセットする.
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, object> ToJson()
        {
            // The inherited body paths are written here too, because ModelPath leaves all
            // serialisation to its subclasses.
            return new Dictionary<string, object> {
                { "bodyObject", bodyObject },
                { "bodyTexture", bodyTexture },
                { "weaponObject", weaponObject },
                { "weaponTexture", weaponTexture },
            };
        }
        /// <summary>
        /// Jsonを解析し情報をセットする.
        /// </summary>
        /// <param name="json"></param>
        public override void FromJson(Dictionary<string, object> json)
        {
            bodyObject = MiniJSON.MiniJSONUtility.GetString(json, "bodyObject", string.Empty);
            bodyTexture = MiniJSON.MiniJSONUtility.GetString(json, "bodyTexture", string.Empty);
            weaponObject = MiniJSON.MiniJSONUtility.GetString(json, "weaponObject", string.Empty);
            weaponTexture = MiniJSON.MiniJSONUtility.GetString(json, "weaponTexture", string.Empty);
        }
        #endregion
    }

}

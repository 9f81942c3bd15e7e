/*
 * Abstract base that stores a body object path and a body texture path, both empty by default, and
 * requires each subclass to supply ToJson and FromJson. JobPath is one such subclass and
 * serialises these two fields alongside its own.
 */
using System.Collections.Generic;

namespace Jalvezo.ModelManage
{
    /// <summary>
    /// モデルに対するパスを保持するクラス.
    /// </summary>
    public abstract class ModelPath
    {
        #region フィールド.
        // モデルパス
        public string bodyObject;
        public string bodyTexture;
        #endregion

        #region コンストラクタ
        public ModelPath()
        {
            bodyObject = string.Empty;
            bodyTexture = string.Empty;
        }
        public ModelPath(string bodyObject, string bodyTexture)
        {
            this.bodyObject = bodyObject;
            this.bodyTexture = bodyTexture;
        }
        #endregion

        #region JSON変換API
        /// <summary>
        /// Jsonを解析するための情報をセットする.
        /// </summary>
        public abstract Dictionary<string, object> ToJson();
        /// <summary>
        /// Jsonを解析し情報をセットする.
        /// </summary>
        public abstract void FromJson(Dictionary<string, object> json);
        #endregion
    }

}

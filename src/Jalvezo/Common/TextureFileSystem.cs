using UnityEngine;
using Jalvezo.Utils;

namespace Jalvezo.Common
{
	/// <summary>
	/// テクスチャファイルの保存ファイル群./
	/// </summary>
	public static class TextureFileSystem
	{
		/// <summary>
		/// Every other prefix below sits under this folder, so GetTexturePath only reaches files
		/// directly in Default/Textures.
		/// </summary>
		private static readonly string SubPrefix = "Default/Textures";
		private static readonly string AccessorySubPrefix = "Default/Textures/Accessory";
		private static readonly string QuestSubPrefix = "Default/Textures/Quest";
		private static readonly string QuestMapSubPrefix = "Default/Textures/QuestMap";
		private static readonly string WorldMapSubPrefix = "Default/Textures/WorldMap";
		private static readonly string TipsSubPrefix = "Default/Textures/Tips";
		private static readonly string BackgroundSubPrefix = "Default/Textures/Background";
		private static readonly string Character2DSubPrefix = "Default/Textures/Character2D";
		private static readonly string AccessoryPrefix = "acce_l";
		
		/// <summary>
		/// アクセサリの画像パス./
		/// </summary>
		/// <returns>The accessory texture path.</returns>
		/// <param name="format">Format.</param>
		/// <param name="accessoryId">Accessory id.</param>
		public static string GetAccessoryTexturePath (ResourceFormat format, long accessoryId)
		{
			// Callers pass only the numeric id; the file name is built here, so renaming accessory
			// files means changing GetAccessoryNamingRule.
			return GetPath (format, GetAccessoryNamingRule (accessoryId), AccessorySubPrefix);
		}
		
		/// <summary>
		/// クエストの画像パス./
		/// </summary>
		/// <returns>The quest texture path.</returns>
		/// <param name="format">Format.</param>
		/// <param name="fileName">File name.</param>
		public static string GetQuestTexturePath (ResourceFormat format, string fileName)
		{
			return GetPath (format, fileName, QuestSubPrefix);
		}
		
		/// <summary>
		/// クエストマップの画像パス./
		/// </summary>
		/// <returns>The quest map texture path.</returns>
		/// <param name="format">Format.</param>
		/// <param name="fileName">File name.</param>
		public static string GetQuestMapTexturePath (ResourceFormat format, string fileName)
		{
			return GetPath (format, fileName, QuestMapSubPrefix);
		}
		
		/// <summary>
		/// World mapの画像パス./
		/// </summary>
		/// <returns>The world map texture path.</returns>
		/// <param name="format">Format.</param>
		/// <param name="fileName">File name.</param>
		public static string GetWorldMapTexturePath (ResourceFormat format, string fileName)
		{
			return GetPath (format, fileName, WorldMapSubPrefix);
		}

		/// <summary>
		/// チュートリアルTipsのパス./
		/// </summary>
		/// <returns>The textures path.</returns>
		/// <param name="format">Format.</param>
		/// <param name="fileName">File name.</param>
		public static string GetTipsTexturePath (ResourceFormat format, string fileName)
		{
			return GetPath (format, fileName, TipsSubPrefix);
		}

		/// <summary>
		/// 背景画像のパス./
		/// </summary>
		/// <returns>The background textures path.</returns>
		/// <param name="format">Format.</param>
		/// <param name="fileName">File name.</param>
		public static string GetBackgroundTexturePath (ResourceFormat format,string fileName)
		{
			return GetPath (format, fileName, BackgroundSubPrefix);
		}

		/// <summary>
		/// 2D静的ロビーキャラの画像パス./
		/// </summary>
		/// <returns>The textures path.</returns>
		/// <param name="format">Format.</param>
		/// <param name="fileName">File name.</param>
		public static string GetCharacter2DTexutrePath (ResourceFormat format, string fileName)
		{
			return GetPath (format, fileName, Character2DSubPrefix);
		}
		
		/// <summary>
		/// Defaultフォルダ以下の使用可能なテクスチャパス./
		/// </summary>
		public static string GetTexturePath (ResourceFormat format, string fileName)
		{
			return GetPath (format, fileName, SubPrefix);
		}
		
		/// <summary>
		/// 画像のパスを作成する関数
		/// </summary>
		/// <param name="format">ASSET_BUNDLEもしくはRESOURCEがくる</param>
		/// <param name="fileName">拡張子無しの画像ファイル名</param>
		/// <returns>StreamingAssets直下から見える形の画像パス</returns>
		private static string GetPath (ResourceFormat format, string fileName, string path)
		{
			// fileName is expected without an extension; the same name serves both the resource
			// path and the bundle path.
			var prefix = File.CombinePaths (path, fileName);
			// Only ASSET_BUNDLE is turned into a bundle path; any other format gets the combined
			// path back unchanged.
			return format == ResourceFormat.ASSET_BUNDLE ? BundlePathTool.GetTextureBundlePathFormat (prefix) : prefix;
		}
		
		/// <summary>
		/// アクセサリファイルのネーミングルール./
		/// </summary>
		/// <returns>The accessory naming rule.</returns>
		/// <param name="accessoryId">Accessory id.</param>
		private static string GetAccessoryNamingRule (long accessoryId)
		{
			// The file name is the prefix and the id joined by an underscore, so accessory id 12
			// gives "acce_l_12", placed under AccessorySubPrefix.
			return string.Format ("{0}_{1}", AccessoryPrefix, accessoryId);
		}
	}
}

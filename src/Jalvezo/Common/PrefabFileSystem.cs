using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Jalvezo.Common
{
	/// <summary>
	/// Paths of plain prefabs and of tutorial image prefabs, as local load paths or in bundle-path
	/// format.
	/// </summary>
	public static class PrefabFileSystem
	{
		private static readonly string tutorialSubPrefix = "Default/Prefabs/Tutorial";
		private static readonly string textureExtension = ".png";

		/// <summary>
		/// The prefab's load path (relative to the bundle folder, without extension) in the format.
		/// </summary>
		public static string GetPrefabPath(ResourceFormat format, string path)
		{
			return format == ResourceFormat.Bundle ? BundlePathTool.GetPrefabBundlePathFormat(path) : path;
		}

		public static string GetTutorialPrefabPath(ResourceFormat format, string fileName)
		{
			return GetPrefabPath(format, Jalvezo.Utils.File.CombinePaths(tutorialSubPrefix, fileName));
		}

		/// <summary>
		/// The tutorial prefab's bundle and the texture bundles it depends on (from the asset bundle
		/// master), the ones PrefabLoader.LoadTutorial loads first.
		/// </summary>
		public static List<string> GetTutorialBundlePaths(string fileName)
		{
			var bundleName = BundlePathTool.GetPrefabAssetBundleName(Jalvezo.Utils.File.CombinePaths(tutorialSubPrefix, fileName));
			var bundlePaths = new List<string> { bundleName };
			var master = AssetBundleMasterCache.Instance.GetByAssetBundleName(bundleName);
			if (master == null || master.dependencies == null)
			{
				return bundlePaths;
			}
			var dependencyIds = master.dependencies.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var dependency in AssetBundleMasterCache.Instance.GetByIds(dependencyIds))
			{
				var ext = Path.GetExtension(Path.GetFileNameWithoutExtension(dependency.asset_bundle_name)).ToLower();
				if (ext == textureExtension)
				{
					bundlePaths.Add(dependency.asset_bundle_name);
				}
			}
			return bundlePaths;
		}
	}
}

/*
 * Maps effect ids to prefab paths and asset bundle lists. The first three decimal digits of an
 * effect id give a category id, and the cached path-tree row for that category supplies two folder
 * names, placing the prefab under PrefabPrefix, category1, category2, then the id twice.
 * GetBundlePaths turns that prefab path into a bundle name, looks it up in the asset bundle master
 * cache and adds the bundles listed as its comma-separated dependencies. GetIdByPath and
 * GetCategoryAndIdByPath read the categories and id back out of such a path.
 */
using System;
using System.IO;
using Jalvezo.ModelManage;
using Jalvezo.Utils;
using System.Linq;
using Jackpot;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Jalvezo.Common
{
	public static class EffectFileSystem
	{
		private static readonly string SubPrefix = "Default/Effects";
		private static readonly string PrefabSubPrefix = "Prefabs";
		private static readonly string MaterialSubPrefix = "Materials";
		private static readonly string MeshSubPrefix = "Models";
		private static readonly string TextureSubPrefix = "Textures";
		/// <summary>
		/// The whole segment has to be digits, so "-1" or "12a" fails the match.
		/// </summary>
		private static readonly Regex EffectIdPattern = new Regex("^\\d+$");
		public static string Prefix
		{ 
			get
			{
				return SubPrefix;
			}
		}
		public static string PrefabPrefix
		{
			get
			{
				return Jalvezo.Utils.File.CombinePaths(new string[] { Prefix, PrefabSubPrefix });
			}
		}
		public static string MaterialPrefix
		{
			get
			{
				return Jalvezo.Utils.File.CombinePaths(new string[] { Prefix, MaterialSubPrefix });
			}
		}
		public static string MeshPrefix 
		{ 
			get
			{
				return Jalvezo.Utils.File.CombinePaths(new string[] { Prefix, MeshSubPrefix });
			}
		}
		public static string TexturePrefix
		{ 
			get
			{
				return Jalvezo.Utils.File.CombinePaths(new string[] { Prefix, TextureSubPrefix });
			}
		}

		public static List<string> GetBundlePaths(long effectId)
		{
			int categoryId = GetCategoryId(effectId);
			var master = EffectPathTreeMasterCache.Instance.GetById(categoryId);
			// A missing category is logged and returns null.
			if (master == null)
			{
				Debug.LogError(string.Format("EffetPathTreeMaster data not found. categoryId = {0}", categoryId));
				return null;
			}

			List<string> results = new List<string>();
			var localPrefabPath = Jalvezo.Utils.File.CombinePaths(new string[]
				{
					PrefabPrefix,
					master.category1,
					master.category2,
					effectId.ToString(),
					effectId.ToString()
				});
			// Returns null when no bundle row matches the prefab's bundle name; otherwise the
			// entry bundle comes first, followed by the names of the rows found for the dependency
			// ids.
			var entryBundle = AssetBundleMasterCache.Instance.GetByAssetBundleName(
				BundlePathTool.GetPrefabAssetBundleName(localPrefabPath));
			if(entryBundle == null)
			{
				return null;
			}
			results.Add(entryBundle.asset_bundle_name);
			var dependencies = entryBundle.dependencies != null ?
				entryBundle.dependencies.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries)
			: null;
			if(dependencies != null)
			{
				var dependBundles = AssetBundleMasterCache.Instance.GetByIds(dependencies).ToList();

				foreach (var entry in dependBundles)
				{
					results.Add(entry.asset_bundle_name);
				}
			}
			return results;
		}
		/// <summary>
		/// Builds the same prefab path as GetBundlePaths and, for AssetBundle, returns its prefab
		/// bundle-path format instead.
		/// </summary>
		public static string GetPrefabPath(ResourceFormat format, long effectId)
		{
			int categoryId = GetCategoryId(effectId);
			var master = EffectPathTreeMasterCache.Instance.GetById(categoryId);
			var localPrefabPath = Jalvezo.Utils.File.CombinePaths(new string[]
				{
					PrefabPrefix,
					master.category1,
					master.category2,
					effectId.ToString(),
					effectId.ToString()
				});
			return format == ResourceFormat.AssetBundle ?
				BundlePathTool.GetPrefabBundlePathFormat(localPrefabPath)
				: localPrefabPath;
		}

		/// <summary>
		/// The id is the second-to-last segment, the folder named after the id. For
		/// "Default/Effects/Prefabs/a/b/1234567/1234567" this gives 1234567; fewer than four
		/// segments or a non-numeric segment gives -1.
		/// </summary>
		public static long GetIdByPath(string path)
		{
			var arr = path.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
			if(arr.Length < 4)
			{
				return -1;
			}
			if(!EffectIdPattern.IsMatch(arr[arr.Length - 2]))
			{
				return -1;
			}
			return Convert.ToInt64(arr[arr.Length - 2]);
		}

		/// <summary>
		/// Fails in the same cases as GetIdByPath but returns null; otherwise it returns the two
		/// segments before the id and the id itself.
		/// </summary>
		public static Jackpot.Tuple<string, string, long> GetCategoryAndIdByPath(string path)
		{
			var arr = path.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
			if(arr.Length < 4)
			{
				return null;
			}
			if(!EffectIdPattern.IsMatch(arr[arr.Length - 2]))
			{
				return null;
			}
			return Jackpot.Tuple.Create(arr[arr.Length - 4], arr[arr.Length - 3], Convert.ToInt64(arr[arr.Length - 2]));
		}

		/// <summary>
		/// Effect 1234567 gives category 123; the id's decimal string needs at least three
		/// characters, or Substring throws.
		/// </summary>
		private static int GetCategoryId(long effectId)
		{
			return Convert.ToInt32(effectId.ToString().Substring(0, 3));
		}
	}
}

/*
 * Converts local load paths into asset names, asset bundle names and the joined bundle-path string
 * that puts a bundle name and an asset name on either side of the shared separator constant.
 * Kind-specific helpers pick an extension, CreateAssetName roots the load path under
 * AssetBundleDirPrefix, and AssetName2AssetBundleName turns that asset name into a bundle name.
 * IsBundlePathFormat gates the two Extract methods, which split the joined string apart again. All
 * members are static and read only readonly strings.
 */
using System;
using System.IO;

namespace Jalvezo.Common
{
	/// <summary>
	/// Maps between three path shapes: a project asset name under JalvezoDirPrefix, an asset bundle
	/// name relative to that prefix with BundleExtension, and the "bundle-path format" that joins
	/// bundle name and asset name with the bundle separator.
	/// </summary>
	public static class BundlePathTool
	{
		/// <summary>
		/// AssetBundleDirPrefix repeats JalvezoDirPrefix, "/" and AssetBundleDir as a literal
		/// rather than building it from them, so a change to either of those must be copied here by
		/// hand.
		/// </summary>
		public static readonly string JalvezoDirPrefix = "Assets/Jalvezo";
		public static readonly string AssetBundleDir = "AssetBundles";
		public static readonly string AssetBundleDirPrefix = "Assets/Jalvezo/AssetBundles";
		/// <summary>
		/// BundleExtension is appended to bundle names and removed again by
		/// AssetBundleName2AssetName; the extensions after it end the asset names CreateAssetName
		/// builds for each asset kind.
		/// </summary>
		public static readonly string BundleExtension = ".unity3d";
		public static readonly string AnimationClipExtension = ".anim";
		public static readonly string ControllerExtension = ".controller";
		public static readonly string FBXExtension = ".fbx";
		public static readonly string PrefabExtension = ".prefab";
		public static readonly string ScriptableExtension = ".asset";
		public static readonly string MaterialExtension = ".mat";
		public static readonly string TextureExtension = ".png";

		/// <summary>
		/// True only when splitting on the separator leaves exactly two non-empty pieces. Because
		/// empty entries are dropped, a leading, trailing or doubled separator still passes if two
		/// pieces remain, while a string with no separator or with three pieces fails.
		/// </summary>
		public static bool IsBundlePathFormat(string path)
		{
			var split = path.Split(new string[] { Daughters.Constants.separatorAssetBundle }, StringSplitOptions.RemoveEmptyEntries);
			return split.Length == 2;
		}
		/// <summary>
		/// Declared as an extension method on string; returns null unless the path is in
		/// bundle-path format, otherwise the piece before the separator.
		/// </summary>
		public static string ExtractAssetBundleName(this string path)
		{
			if (!IsBundlePathFormat(path))
			{
				return null;
			}

			var split = path.Split(new string[] { Daughters.Constants.separatorAssetBundle }, StringSplitOptions.RemoveEmptyEntries);
			return split[0];
		}
		public static string ExtractAssetName(string path)
		{
			if (!IsBundlePathFormat(path))
			{
				return null;
			}

			var split = path.Split(new string[] { Daughters.Constants.separatorAssetBundle }, StringSplitOptions.RemoveEmptyEntries);
			return split[1];
		}
		/// <summary>
		/// Derives the asset name from the bundle name, so the result puts the bundle name first
		/// and the asset name second, the order the Extract methods read.
		/// </summary>
		public static string AssetBundleName2BundlePathFormat(string assetBundleName)
		{
			var assetName = AssetBundleName2AssetName(assetBundleName);
			return string.Format("{0}{1}{2}", assetBundleName, Daughters.Constants.separatorAssetBundle, assetName);
		}
		public static string AssetName2BundlePathFormat(string assetName)
		{
			var assetBundleName = AssetName2AssetBundleName(assetName);
			return string.Format("{0}{1}{2}", assetBundleName, Daughters.Constants.separatorAssetBundle, assetName);
		}
		/// <summary>
		/// Strips "Assets/Jalvezo/" wherever it occurs and appends ".unity3d", e.g.
		/// "Assets/Jalvezo/AssetBundles/X/Y.png" becomes "AssetBundles/X/Y.png.unity3d".
		/// </summary>
		public static string AssetName2AssetBundleName(string assetName)
		{
			return string.Format("{0}{1}", assetName.Replace(string.Format("{0}/", JalvezoDirPrefix), string.Empty), BundleExtension);
		}
		/// <summary>
		/// Reverses AssetName2AssetBundleName: "AssetBundles/X/Y.png.unity3d" gives
		/// "Assets/Jalvezo/AssetBundles/X/Y.png". Replace removes ".unity3d" wherever it appears,
		/// not only at the end.
		/// </summary>
		public static string AssetBundleName2AssetName(string assetBundleName)
		{
			return string.Format("{0}/{1}", JalvezoDirPrefix, assetBundleName).Replace(BundleExtension, string.Empty);
		}

		/// <summary>
		/// Each of these seven builds its kind's asset name from a local load path and returns the
		/// joined bundle-path string; they differ only in the extension.
		/// </summary>
		public static string GetAnimationClipBundlePathFormat(string localLoadPath)
		{
			return AssetName2BundlePathFormat(GetAnimationClipAssetName(localLoadPath));
		}
		public static string GetControllerBundlePathFormat(string localLoadPath)
		{
			return AssetName2BundlePathFormat(GetControllerAssetName(localLoadPath));
		}
		public static string GetMaterialBundlePathFormat(string localLoadPath)
		{
			return AssetName2BundlePathFormat(GetMaterialAssetName(localLoadPath));
		}
		public static string GetMeshBundlePathFormat(string localLoadPath)
		{
			return AssetName2BundlePathFormat(GetMeshAssetName(localLoadPath));
		}
		public static string GetPrefabBundlePathFormat(string localLoadPath)
		{
			return AssetName2BundlePathFormat(GetPrefabAssetName(localLoadPath));
		}
		public static string GetScriptableBundlePathFormat(string localLoadPath)
		{
			return AssetName2BundlePathFormat(GetScriptableAssetName(localLoadPath));
		}
		public static string GetTextureBundlePathFormat(string localLoadPath)
		{
			return AssetName2BundlePathFormat(GetTextureAssetName(localLoadPath));
		}

		/// <summary>
		/// Load path to full asset name: rooted under AssetBundleDirPrefix and ended with the
		/// kind's extension, such as ".fbx" for meshes and ".png" for textures.
		/// </summary>
		public static string GetAnimationClipAssetName(string localLoadPath)
		{
			return CreateAssetName(localLoadPath, AnimationClipExtension);
		}
		public static string GetControllerAssetName(string localLoadPath)
		{
			return CreateAssetName(localLoadPath, ControllerExtension);
		}
		public static string GetMaterialAssetName(string localLoadPath)
		{
			return CreateAssetName(localLoadPath, MaterialExtension);
		}
		public static string GetMeshAssetName(string localLoadPath)
		{
			return CreateAssetName(localLoadPath, FBXExtension);
		}
		public static string GetPrefabAssetName(string localLoadPath)
		{
			return CreateAssetName(localLoadPath, PrefabExtension);
		}
		public static string GetScriptableAssetName(string localLoadPath)
		{
			return CreateAssetName(localLoadPath, ScriptableExtension);
		}
		public static string GetTextureAssetName(string localLoadPath)
		{
			return CreateAssetName(localLoadPath, TextureExtension);
		}

		/// <summary>
		/// Asset name as above, then stripped of "Assets/Jalvezo/" and given ".unity3d", so a
		/// texture load path "X/Y" yields a bundle name under "AssetBundles" that ends in
		/// "X/Y.png.unity3d".
		/// </summary>
		public static string GetAnimationClipAssetBundleName(string localLoadPath)
		{
			return AssetName2AssetBundleName(CreateAssetName(localLoadPath, AnimationClipExtension));
		}
		public static string GetControllerAssetBundleName(string localLoadPath)
		{
			return AssetName2AssetBundleName(CreateAssetName(localLoadPath, ControllerExtension));
		}
		public static string GetMaterialAsseBundletName(string localLoadPath)
		{
			return AssetName2AssetBundleName(CreateAssetName(localLoadPath, MaterialExtension));
		}
		public static string GetMeshAssetBundleName(string localLoadPath)
		{
			return AssetName2AssetBundleName(CreateAssetName(localLoadPath, FBXExtension));
		}
		public static string GetPrefabAssetBundleName(string localLoadPath)
		{
			return AssetName2AssetBundleName(CreateAssetName(localLoadPath, PrefabExtension));
		}
		public static string GetScriptableAssetBundleName(string localLoadPath)
		{
			return AssetName2AssetBundleName(CreateAssetName(localLoadPath, ScriptableExtension));
		}
		public static string GetTextureAssetBundleName(string localLoadPath)
		{
			return AssetName2AssetBundleName(CreateAssetName(localLoadPath, TextureExtension));
		}

		/// <summary>
		/// The extension goes onto the end of the combined path, not onto each piece.
		/// </summary>
		private static string CreateAssetName(string localLoadPath, string extension)
		{
			return string.Format("{0}{1}", Jalvezo.Utils.File.CombinePaths(new string[] { AssetBundleDirPrefix, localLoadPath }), extension);
		}
	}
}

using System.Collections.Generic;
using System.Linq;
using Jalvezo.ModelManage;

namespace Jalvezo.Common
{
	/// <summary>
	/// Resolves an enemy's asset paths from its model-manage data (enemy model manage master), as
	/// local load paths or in bundle-path format, as CharacterFileSystem does for characters.
	/// </summary>
	public static class EnemyFileSystem
	{
		/// <summary>
		/// Every enemy is drawn with this one material; its texture is the enemy's own.
		/// </summary>
		private static readonly string materialPath = "Default/3D/Models/Enemy/Materials/Enemy";

		/// <summary>
		/// The enemy's model-manage data, or null when the master has no row for it.
		/// </summary>
		public static ModelInfo GetModelInfo(int enemyId)
		{
			var json = EnemyModelManageMasterCache.Instance.GetJson(enemyId);
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			return new ModelInfo(MiniJSON.Json.Deserialize(json) as Dictionary<string, object>);
		}

		/// <summary>
		/// Name format "[E] {enemy id}".
		/// </summary>
		public static string GetModelName(int enemyId)
		{
			return string.Format("[E] {0}", enemyId);
		}

		/// <summary>
		/// Builds the load container in the requested format; null when the enemy has no data.
		/// </summary>
		public static EnemyLoadContainer GetContainer(ResourceFormat format, int enemyId)
		{
			var info = GetModelInfo(enemyId);
			if (info == null)
			{
				return null;
			}
			var name = GetModelName(enemyId);
			if (format != ResourceFormat.AssetBundle)
			{
				return new EnemyLoadContainer(name, info.animatorControllerPath, materialPath, info);
			}
			return new EnemyLoadContainer(
				name,
				BundlePathTool.GetControllerBundlePathFormat(info.animatorControllerPath),
				BundlePathTool.GetMaterialBundlePathFormat(materialPath),
				BundlePathTool.GetMeshBundlePathFormat(info.path.bodyObject),
				BundlePathTool.GetTextureBundlePathFormat(info.path.bodyTexture),
				info.stateInfos.ToDictionary(s => s.stateName, s => BundlePathTool.GetAnimationClipBundlePathFormat(s.clipPath)),
				GetEffectPaths(info).Distinct().Select(p => BundlePathTool.GetPrefabBundlePathFormat(p)).ToList(),
				!string.IsNullOrEmpty(info.constantEffectPath) ? BundlePathTool.GetPrefabBundlePathFormat(info.constantEffectPath) : null,
				info);
		}

		/// <summary>
		/// The bundles an enemy needs: controller, material, mesh, texture, its clips, and each
		/// effect's bundles with their dependencies. Empty when the enemy has no data.
		/// </summary>
		public static List<string> GetBundlePaths(int enemyId)
		{
			var info = GetModelInfo(enemyId);
			var bundlePaths = new List<string>();
			if (info == null)
			{
				return bundlePaths;
			}
			bundlePaths.Add(BundlePathTool.GetControllerAssetBundleName(info.animatorControllerPath));
			bundlePaths.Add(BundlePathTool.GetMaterialAsseBundletName(materialPath));
			bundlePaths.Add(BundlePathTool.GetMeshAssetBundleName(info.path.bodyObject));
			bundlePaths.Add(BundlePathTool.GetTextureAssetBundleName(info.path.bodyTexture));
			foreach (var clipPath in info.stateInfos.Select(s => s.clipPath).Distinct())
			{
				bundlePaths.Add(BundlePathTool.GetAnimationClipAssetBundleName(clipPath));
			}
			var effectPaths = GetEffectPaths(info);
			if (!string.IsNullOrEmpty(info.constantEffectPath))
			{
				effectPaths.Add(info.constantEffectPath);
			}
			foreach (var effectPath in effectPaths.Distinct())
			{
				bundlePaths.AddRange(EffectFileSystem.GetBundlePaths(EffectFileSystem.GetIdByPath(effectPath)));
			}
			return bundlePaths.Distinct().ToList();
		}

		/// <summary>
		/// The file of every effect event in the enemy's motions.
		/// </summary>
		private static List<string> GetEffectPaths(ModelInfo info)
		{
			return info.stateInfos
				.SelectMany(s => s.eventInfos.Where(e => e.type == MotionEventType.Effect).Select(e => e.eventObject.filepath))
				.ToList();
		}
	}
}

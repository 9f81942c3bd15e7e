/*
 * Resolves the files a character model needs (face, hair, body, weapon, animation clips and
 * effects) from two sources: a character model master row read by id, which gives the face and
 * hair file names, and per-gender, per-job path info from ModelManageBridge for the rest. Most
 * getters take a ResourceFormat and return either the raw local load path or, for AssetBundle, the
 * BundlePathTool bundle-path string. GetContainer packs these paths into one
 * CharacterLoadContainer together with a ModelInfo parsed from the job's cached JSON.
 * GetBundlePaths lists the bundle names to fetch, pulling in effect bundles and their dependencies
 * through EffectFileSystem. Every place that picks body or weapon textures applies the
 * pre-registration dragon-knight override.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Peldaria;
using Jalvezo.ModelManage;
using Jalvezo.Utils;
using System.Linq;

namespace Jalvezo.Common
{
	public static class CharacterFileSystem
	{
		/// <summary>
		/// The Create*ByFileName helpers check these prefixes: a face texture name must start with
		/// faceDirPrefix and both hair names with hairDirPrefix, or the helper returns null.
		/// </summary>
		private static readonly string faceDirPrefix = "FACE";
		private static readonly string hairDirPrefix = "WIG";
		private static readonly string jobDirPrefix = "JOB";
		private static readonly string weaponDirPrefix = "WPN";

		private static readonly string characterPrefabPath = "Default/3D/Models/Character/Character";

		/// <summary>
		/// Face and hair meshes are built under characterMeshSubPrefix, and face and hair textures
		/// under characterTextureSubPrefix.
		/// </summary>
		private static readonly string characterMeshSubPrefix = "Default/3D/Models/Character";
		private static readonly string characterTextureSubPrefix = "Default/3D/Textures/Character";
		private static readonly string controllerPath = "Default/3D/Controllers/Job/CharacterAnimationController";
		private static readonly string jsonSubPrefix = "Default/ModelManage";
		private static readonly string jobMeshSubPrefix = "Default/3D/Models/Character/Job";
		private static readonly string jobTextureSubPrefix = "Default/3D/Textures/Job";
		private static readonly string motionSubPrefix = "Default/3D/Motions/Job";
		private static readonly string weaponMeshSubPrefix = "Default/3D/Motions/Weapon";
		private static readonly string weaponTextureSubPrefix = "Default/3D/Textures/Weaspon";

		/// <summary>
		/// When a request has this job id and PreRegistration set, the two fixed texture paths
		/// below replace the job's own body and weapon textures.
		/// </summary>
		private static readonly int dragonKnightJobId = 10021;

		private static readonly string preRegistrationDragonKnightBodyTexturePath =
			"Default/3D/Textures/Job/JOB_M_10021/JOB_M_10021_02";

		private static readonly string preRegistrationDragonKnightWeaponTexturePath =
			"Default/3D/Textures/Weapon/WPN_10021/WPN_10021_02";

		/// <summary>
		/// Builds a label from gender initial, model id, job id and "P"/"NP"; model 3, job 10021,
		/// pre-registered gives "[C] G_3_10021_P", with G being whatever initial GenderFormatter
		/// returns.
		/// </summary>
		public static string GetModelName(CharacterModelInfo info)
		{
			return string.Format("[C] {0}_{1}_{2}_{3}",
				    GenderFormatter.ToInitial(info.Gender),
				    info.CharacterModelId,
				    info.JobId,
				    info.PreRegistration ? "P" : "NP");
		}

		/// <summary>
		/// Returns null if either the master row or the job info is missing. Otherwise the list
		/// holds, in order, the face texture, hair mesh and texture, body mesh and texture, and
		/// weapon mesh and texture bundles, then one bundle per distinct clip path, then effect
		/// bundles.
		/// </summary>
		public static List<string> GetBundlePaths(CharacterModelInfo characterModelInfo)
		{
			// The connection is disposed as soon as the row is read, so every later step works
			// from the fetched object.
			Peldaria.CharacterModelMaster characterModelMaster;
			using (var db = new CharacterModelMasterConnection())
			{
				characterModelMaster = db.GetById(characterModelInfo.CharacterModelId);
			}
			var jobModelManagePathInfo = ModelManageBridge.GetJobInfo(characterModelInfo.Gender, characterModelInfo.JobId);
			if (characterModelMaster == null || jobModelManagePathInfo == null)
			{
				return null;
			}

			// Reports true for a null or empty path, which the effect loop below treats as a
			// reason to skip.
			Func<string, string, bool> Asserts = (path, msg) => {
				if (string.IsNullOrEmpty(path))
				{
					return true;
				}
				return false;
			};

			var faceTexturePath = CreateFaceTexturePathByFileName(characterModelMaster.face_texture);
			var hairMeshPath = CreateHairMeshPathByFileName(characterModelMaster.hair_object);
			var hairTexturePath = CreateHairTexturePathByFileName(characterModelMaster.hair_texture);
			var bodyMeshPath = jobModelManagePathInfo.BodyMeshPath;
			// The same override appears in GetContainer, GetBodyTexturePath and
			// GetWeaponTexturePath and has to stay in step with them.
			var bodyTexturePath =
				(characterModelInfo.JobId == dragonKnightJobId && characterModelInfo.PreRegistration)
                ? preRegistrationDragonKnightBodyTexturePath
					: jobModelManagePathInfo.BodyTexturePath;
			var weaponMeshPath = jobModelManagePathInfo.WeaponMeshPath;
			var weaponTexturePath =
				(characterModelInfo.JobId == dragonKnightJobId && characterModelInfo.PreRegistration)
                ? preRegistrationDragonKnightWeaponTexturePath
					: jobModelManagePathInfo.WeaponTexturePath;

			var bundlePaths = new List<string>();
			bundlePaths.Add(BundlePathTool.GetTextureAssetBundleName(faceTexturePath));
			bundlePaths.Add(BundlePathTool.GetMeshAssetBundleName(hairMeshPath));
			bundlePaths.Add(BundlePathTool.GetTextureAssetBundleName(hairTexturePath));
			bundlePaths.Add(BundlePathTool.GetMeshAssetBundleName(bodyMeshPath));
			bundlePaths.Add(BundlePathTool.GetTextureAssetBundleName(bodyTexturePath));
			bundlePaths.Add(BundlePathTool.GetMeshAssetBundleName(weaponMeshPath));
			bundlePaths.Add(BundlePathTool.GetTextureAssetBundleName(weaponTexturePath));
			// Distinct makes several states that share one clip add its bundle only once.
			foreach (var animationPath in jobModelManagePathInfo.AnimationClipPaths.Values.Distinct())
			{
				bundlePaths.Add(BundlePathTool.GetAnimationClipAssetBundleName(animationPath));
			}

			// Each distinct effect path becomes an id, then that effect's entry bundle plus its
			// dependency bundles; these are appended as returned, with no check against entries
			// already in the list.
			foreach(var effectPath in jobModelManagePathInfo.EffectPaths.Distinct())
			{
				var childrenEffectBundlePaths = EffectFileSystem.GetBundlePaths(EffectFileSystem.GetIdByPath(effectPath));
				foreach(var childrenEffectBundlePath in childrenEffectBundlePaths)
				{
					if (Asserts(effectPath, "effect paths contains null or empty."))
					{
						continue;
					}
					bundlePaths.Add(childrenEffectBundlePath);
				}
			}

			// Constant and sub-constant effects are added only when their path is non-empty, and
			// each of their bundles only if the list does not already contain it, so dependencies
			// shared with earlier effects are not repeated.
			if (!string.IsNullOrEmpty(jobModelManagePathInfo.ConstantEffectPath))
			{
				foreach(var p in EffectFileSystem.GetBundlePaths(EffectFileSystem.GetIdByPath(jobModelManagePathInfo.ConstantEffectPath)))
				{
					if (!bundlePaths.Contains(p))
					{
						bundlePaths.Add(p);
					}
				}

			}
			if (!string.IsNullOrEmpty(jobModelManagePathInfo.SubConstantEffectPath))
			{
				foreach(var p in EffectFileSystem.GetBundlePaths(EffectFileSystem.GetIdByPath(jobModelManagePathInfo.SubConstantEffectPath)))
				{
					if (!bundlePaths.Contains(p))
					{
						bundlePaths.Add(p);
					}
				}
			}
			return bundlePaths;
		}

		public static string GetCharacterPrefabPath()
		{
			return CharacterFileSystem.characterPrefabPath;
		}

		/// <summary>
		/// The body mesh comes straight from job info; AssetBundle requests wrap it in mesh
		/// bundle-path format.
		/// </summary>
		public static string GetBodyMeshPath(ResourceFormat format, Peldaria.Gender gender, int jobId)
		{
			var jobModelManagePathInfo = ModelManageBridge.GetJobInfo(gender, jobId);
			return format == ResourceFormat.AssetBundle ?
				BundlePathTool.GetMeshBundlePathFormat(jobModelManagePathInfo.BodyMeshPath)
				: jobModelManagePathInfo.BodyMeshPath;
		}

		public static string GetBodyTexturePath(ResourceFormat resourceFormat, Peldaria.Gender gender, int jobId, bool preRegistration)
		{
			var jobModelManagePathInfo = ModelManageBridge.GetJobInfo(gender, jobId);
			var bodyTexturePath =
				(jobId == dragonKnightJobId && preRegistration)
				? preRegistrationDragonKnightBodyTexturePath
				: jobModelManagePathInfo.BodyTexturePath;

			return resourceFormat == ResourceFormat.AssetBundle ? 
				BundlePathTool.GetTextureBundlePathFormat(bodyTexturePath)
				: bodyTexturePath;
		}

		public static string GetControllerPath()
		{
			return CharacterFileSystem.controllerPath;
		}

		/// <summary>
		/// Runs the same master-row and job-info lookups as GetBundlePaths and returns null under
		/// the same conditions.
		/// </summary>
		public static CharacterLoadContainer GetContainer(ResourceFormat format, CharacterModelInfo characterModelInfo, bool isPartialLoad)
		{
			Peldaria.CharacterModelMaster characterModelMaster;
			using (var db = new CharacterModelMasterConnection())
			{
				characterModelMaster = db.GetById(characterModelInfo.CharacterModelId);
			}
			var jobModelManagePathInfo = ModelManageBridge.GetJobInfo(characterModelInfo.Gender, characterModelInfo.JobId);
			if (characterModelMaster == null || jobModelManagePathInfo == null)
			{
				return null;
			}
			var characterName = GetModelName(characterModelInfo);
			var faceMeshPath = CreateFaceMeshPathByFileName(characterModelMaster.face_object);
			var faceTexturePath = CreateFaceTexturePathByFileName(characterModelMaster.face_texture);
			var hairMeshPath = CreateHairMeshPathByFileName(characterModelMaster.hair_object);
			var hairTexturePath = CreateHairTexturePathByFileName(characterModelMaster.hair_texture);
			var bodyMeshPath = jobModelManagePathInfo.BodyMeshPath;
			var bodyTexturePath =
				(characterModelInfo.JobId == dragonKnightJobId && characterModelInfo.PreRegistration)
                ? preRegistrationDragonKnightBodyTexturePath
					: jobModelManagePathInfo.BodyTexturePath;
			var weaponMeshPath = jobModelManagePathInfo.WeaponMeshPath;
			var weaponTexturePath =
				(characterModelInfo.JobId == dragonKnightJobId && characterModelInfo.PreRegistration)
                ? preRegistrationDragonKnightWeaponTexturePath
					: jobModelManagePathInfo.WeaponTexturePath;

			// The job's JSON comes from the cache; if its top level is not a JSON object, the
			// as-cast yields null and ModelInfo receives null.
			var json = JobModelManageMasterCache.Instance.GetJson(characterModelInfo.JobId, characterModelInfo.Gender);
			var dic = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
			var modelManage = new ModelInfo(dic);
			// In this branch the body, face texture, hair, weapon, clip and effect paths are
			// converted to bundle-path format. The face mesh, controller and prefab paths go in
			// unchanged, and an empty constant or sub-constant effect path becomes null.
			if (format == ResourceFormat.AssetBundle)
			{
				return new CharacterLoadContainer(
					characterName,
					BundlePathTool.GetMeshBundlePathFormat(bodyMeshPath),
					BundlePathTool.GetTextureBundlePathFormat(bodyTexturePath),
					CharacterFileSystem.GetControllerPath(),
					faceMeshPath,
					BundlePathTool.GetTextureBundlePathFormat(faceTexturePath),
					BundlePathTool.GetMeshBundlePathFormat(hairMeshPath),
					BundlePathTool.GetTextureBundlePathFormat(hairTexturePath),
					CharacterFileSystem.GetCharacterPrefabPath(),
					BundlePathTool.GetMeshBundlePathFormat(weaponMeshPath),
					BundlePathTool.GetTextureBundlePathFormat(weaponTexturePath),
					jobModelManagePathInfo.AnimationClipPaths.Select(kv => new KeyValuePair<string, string>(kv.Key, BundlePathTool.GetAnimationClipBundlePathFormat(kv.Value))).ToDictionary(kv => kv.Key, kv => kv.Value),
					jobModelManagePathInfo.EffectPaths.Select(p => BundlePathTool.GetPrefabBundlePathFormat(p)).ToList(),
					!string.IsNullOrEmpty(jobModelManagePathInfo.ConstantEffectPath) ? BundlePathTool.GetPrefabBundlePathFormat(jobModelManagePathInfo.ConstantEffectPath) : null,
					jobModelManagePathInfo.ConstantEffectNode,
					!string.IsNullOrEmpty(jobModelManagePathInfo.SubConstantEffectPath) ? BundlePathTool.GetPrefabBundlePathFormat(jobModelManagePathInfo.SubConstantEffectPath) : null,
					jobModelManagePathInfo.SubConstantEffectNode,
					modelManage,
					isPartialLoad);
			}

			// The local branch fetches job info again inside GetAnimationClipPaths and
			// GetEffectPaths, and passes the constant effect paths through as they are, empty or
			// not.
			return new CharacterLoadContainer(
				characterName,
				bodyMeshPath,
				bodyTexturePath,
				GetControllerPath(),
				faceMeshPath,
				faceTexturePath,
				hairMeshPath,
				hairTexturePath,
				GetCharacterPrefabPath(),
				weaponMeshPath,
				weaponTexturePath,
				GetAnimationClipPaths(ResourceFormat.Local, characterModelInfo.Gender, characterModelInfo.JobId),
				GetEffectPaths(ResourceFormat.Local, characterModelInfo.Gender, characterModelInfo.JobId),
				jobModelManagePathInfo.ConstantEffectPath,
				jobModelManagePathInfo.ConstantEffectNode,
				jobModelManagePathInfo.SubConstantEffectPath,
				jobModelManagePathInfo.SubConstantEffectNode,
				modelManage,
				isPartialLoad);
		}

		/// <summary>
		/// Each face and hair getter opens its own connection, so asking for all four paths reads
		/// the same row four times. Unlike the texture helpers, the face mesh path has no prefix
		/// check.
		/// </summary>
		public static string GetFaceMeshPath(ResourceFormat format, int characterModelId)
		{
			Peldaria.CharacterModelMaster characterModelMaster;
			using (var db = new CharacterModelMasterConnection())
			{
				characterModelMaster = db.GetById(characterModelId);
			}
			if (characterModelMaster == null)
			{
				return null;
			}

			var faceMeshPath = CreateFaceMeshPathByFileName(characterModelMaster.face_object);
			return format == ResourceFormat.AssetBundle ?
				BundlePathTool.GetMeshBundlePathFormat(faceMeshPath)
				: faceMeshPath;
		}

		public static string GetFaceTexturePath(ResourceFormat format, int characterModelId)
		{
			Peldaria.CharacterModelMaster characterModelMaster;
			using (var db = new CharacterModelMasterConnection())
			{
				characterModelMaster = db.GetById(characterModelId);
			}
			if (characterModelMaster == null)
			{
				return null;
			}

			var faceTexturePath = CreateFaceTexturePathByFileName(characterModelMaster.face_texture);
			return format == ResourceFormat.AssetBundle ?
				BundlePathTool.GetTextureBundlePathFormat(faceTexturePath)
				: faceTexturePath;
		}

		/// <summary>
		/// Returns null for a missing row; the helper also yields null when the hair file name
		/// lacks hairDirPrefix.
		/// </summary>
		public static string GetHairMeshPath(ResourceFormat format, int characterModelId)
		{
			Peldaria.CharacterModelMaster characterModelMaster;
			using (var db = new CharacterModelMasterConnection())
			{
				characterModelMaster = db.GetById(characterModelId);
			}
			if (characterModelMaster == null)
			{
				return null;
			}

			var hairMeshPath = CreateHairMeshPathByFileName(characterModelMaster.hair_object);
			return format == ResourceFormat.AssetBundle ?
				BundlePathTool.GetMeshBundlePathFormat(hairMeshPath)
				: hairMeshPath;
		}

		public static string GetHairTexturePath(ResourceFormat format, int characterModelId)
		{
			Peldaria.CharacterModelMaster characterModelMaster;
			using (var db = new CharacterModelMasterConnection())
			{
				characterModelMaster = db.GetById(characterModelId);
			}
			if (characterModelMaster == null)
			{
				return null;
			}

			var hairTexturePath = CreateHairTexturePathByFileName(characterModelMaster.hair_texture);
			return format == ResourceFormat.AssetBundle ?
				BundlePathTool.GetTextureBundlePathFormat(hairTexturePath)
				: hairTexturePath;
		}
		public static string GetWeaponMeshPath(ResourceFormat format, Peldaria.Gender gender, int jobId)
		{
			var jobModelManagePathInfo = ModelManageBridge.GetJobInfo(gender, jobId);
			return format == ResourceFormat.AssetBundle ?
				BundlePathTool.GetMeshBundlePathFormat(jobModelManagePathInfo.WeaponMeshPath)
				: jobModelManagePathInfo.WeaponMeshPath;
		}

		public static string GetWeaponTexturePath(ResourceFormat format, Peldaria.Gender gender, int jobId, bool preRegistration)
		{
			var jobModelManagePathInfo = ModelManageBridge.GetJobInfo(gender, jobId);
			var weaponTexturePath =
				(jobId == dragonKnightJobId && preRegistration)
				? preRegistrationDragonKnightWeaponTexturePath
				: jobModelManagePathInfo.WeaponTexturePath;

			return format == ResourceFormat.AssetBundle ? 
				BundlePathTool.GetTextureBundlePathFormat(weaponTexturePath)
				: weaponTexturePath;
		}

		/// <summary>
		/// Returns null when the job has no clip for this state name; keys of AnimationClipPaths
		/// are state names.
		/// </summary>
		public static string GetAnimationClipPath(ResourceFormat format, Peldaria.Gender gender, int jobId, string stateName)
		{
			var jobModelManagePathInfo = ModelManageBridge.GetJobInfo(gender, jobId);
			if (jobModelManagePathInfo.AnimationClipPaths.ContainsKey(stateName))
			{
				string animationClipPath;
				jobModelManagePathInfo.AnimationClipPaths.TryGetValue(stateName, out animationClipPath);
				return format == ResourceFormat.AssetBundle ? 
					BundlePathTool.GetAnimationClipBundlePathFormat(animationClipPath)
					: animationClipPath;
			}

			return null;
		}

		/// <summary>
		/// AssetBundle builds a new dictionary with the same state-name keys and converted values;
		/// Local hands back the AnimationClipPaths value from job info.
		/// </summary>
		public static Dictionary<string, string> GetAnimationClipPaths(ResourceFormat format, Peldaria.Gender gender, int jobId)
		{
			var jobModelManagePathInfo = ModelManageBridge.GetJobInfo(gender, jobId);
			if (format == ResourceFormat.AssetBundle)
			{
				var dummy = new Dictionary<string, string>();
				foreach (var kv in jobModelManagePathInfo.AnimationClipPaths)
				{
					dummy.Add(kv.Key, BundlePathTool.GetAnimationClipBundlePathFormat(kv.Value));
				}
				return dummy;
			}
			else
			{
				return jobModelManagePathInfo.AnimationClipPaths;
			}
		}

		/// <summary>
		/// The order of the job's effect paths is kept and duplicates stay in, unlike the Distinct
		/// pass in GetBundlePaths.
		/// </summary>
		public static List<string> GetEffectPaths(ResourceFormat format, Peldaria.Gender gender, int jobId)
		{
			var jobModelManagePathInfo = ModelManageBridge.GetJobInfo(gender, jobId);
			if (format == ResourceFormat.AssetBundle)
			{
				var dummy = new List<string>();
				foreach (var p in jobModelManagePathInfo.EffectPaths)
				{
					dummy.Add(BundlePathTool.GetPrefabBundlePathFormat(p));
				}
				return dummy;
			}
			else
			{
				return jobModelManagePathInfo.EffectPaths;
			}
		}

		/// <summary>
		/// The file name is used once, with no prefix check and no repeated folder segment.
		/// </summary>
		public static string CreateFaceMeshPathByFileName(string fileName)
		{
			return Jalvezo.Utils.File.CombinePaths(new string[] { characterMeshSubPrefix, fileName });
		}

		/// <summary>
		/// The file name is used as both the folder and the file, so "FACE_01" becomes
		/// characterTextureSubPrefix, then "FACE_01", then "FACE_01"; a name without faceDirPrefix
		/// yields null.
		/// </summary>
		public static string CreateFaceTexturePathByFileName(string fileName)
		{
			if(!fileName.StartsWith(faceDirPrefix))
			{
				return null;
			}
			return Jalvezo.Utils.File.CombinePaths(new string[] { characterTextureSubPrefix, fileName, fileName });
		}

		/// <summary>
		/// Same folder-and-file pattern as the face texture, but checked against hairDirPrefix.
		/// </summary>
		public static string CreateHairMeshPathByFileName(string fileName)
		{
			if(!fileName.StartsWith(hairDirPrefix))
			{
				return null;
			}
			return Jalvezo.Utils.File.CombinePaths(new string[] { characterMeshSubPrefix, fileName, fileName });
		}

		public static string CreateHairTexturePathByFileName(string fileName)
		{
			if(!fileName.StartsWith(hairDirPrefix))
			{
				return null;
			}
			return Jalvezo.Utils.File.CombinePaths(new string[] { characterTextureSubPrefix, fileName, fileName });
		}
	}
}

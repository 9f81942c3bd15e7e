using System.Collections.Generic;

namespace Jalvezo.ModelManage
{
	/// <summary>
	/// The files a job's model is made of, read from its model-manage data: body and weapon
	/// meshes and textures, the animation clip of each motion state, the effects its motions play
	/// and its constant effects.
	/// </summary>
	public class JobModelManagePathInfo
	{
		public string BodyMeshPath { get; private set; }
		public string BodyTexturePath { get; private set; }
		public string WeaponMeshPath { get; private set; }
		public string WeaponTexturePath { get; private set; }

		/// <summary>Motion state name to animation clip path.</summary>
		public Dictionary<string, string> AnimationClipPaths { get; private set; }

		/// <summary>Effect files that the motions' effect events play.</summary>
		public List<string> EffectPaths { get; private set; }

		public string ConstantEffectPath { get; private set; }
		public string ConstantEffectNode { get; private set; }
		public string SubConstantEffectPath { get; private set; }
		public string SubConstantEffectNode { get; private set; }

		public JobModelManagePathInfo(ModelInfo info)
		{
			var path = info.path as JobPath;
			BodyMeshPath = info.path != null ? info.path.bodyObject : string.Empty;
			BodyTexturePath = info.path != null ? info.path.bodyTexture : string.Empty;
			WeaponMeshPath = path != null ? path.weaponObject : string.Empty;
			WeaponTexturePath = path != null ? path.weaponTexture : string.Empty;

			AnimationClipPaths = new Dictionary<string, string>();
			EffectPaths = new List<string>();
			if (info.stateInfos != null)
			{
				foreach (var state in info.stateInfos)
				{
					if (!string.IsNullOrEmpty(state.clipPath) && !AnimationClipPaths.ContainsKey(state.stateName))
						AnimationClipPaths.Add(state.stateName, state.clipPath);
					if (state.eventInfos == null)
						continue;
					foreach (var eventInfo in state.eventInfos)
					{
						if (eventInfo.type == MotionEventType.Effect && eventInfo.eventObject != null
							&& !string.IsNullOrEmpty(eventInfo.eventObject.filepath) && !EffectPaths.Contains(eventInfo.eventObject.filepath))
							EffectPaths.Add(eventInfo.eventObject.filepath);
					}
				}
			}

			ConstantEffectPath = info.constantEffectPath;
			ConstantEffectNode = info.constantEffectNode;
			SubConstantEffectPath = info.subConstantEffectPath;
			SubConstantEffectNode = info.subConstantEffectNode;
		}
	}
}

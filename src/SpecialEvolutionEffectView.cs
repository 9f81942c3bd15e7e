/*
 * Drives the visuals of the evolution effect. Initialize turns the character texture into a
 * sprite, takes the Animator from the next-job model, swaps in the character's hair mesh and
 * parents the model under the container. Public hooks play the call voice, fire the glad trigger
 * and mark the effect as finished. Once it is marked finished, touching the mask runs the finish
 * callback.
 */
using System;
using System.Linq;
using Peldaria;
using UnityEngine;
using Jalvezo.Common;
using Daughters;
using Jalvezo.Utils;

/// <summary>
/// 覚醒演出のViewクラス
/// </summary>
public class SpecialEvolutionEffectView : MonoBehaviour
{
	#region Constant

	#endregion

	#region Typedef

	#endregion

	#region Field

	[SerializeField]
	private SpriteRenderer character2D;

	[SerializeField]
	private GameObject modelContainer;

	[SerializeField]
	private SkinnedMeshRenderer hair;

	private int charaMasterId;
	private Animator modelAnimator;
	private Action onFinishEffect;

	/// <summary>
	/// Initialize resets this flag, and mask touches are ignored until OnEffectFinish sets it.
	/// </summary>
	private bool isFinish;
	#endregion

	#region PublicMethod

	public void Initialize(int charaMasterId, int jobMasterId, Texture2D character2D, GameObject nextJobModel, Action onFinishEffect)
	{
		this.charaMasterId = charaMasterId;
		var rect = new Rect(0, 0, character2D.width, character2D.height);
		// The sprite covers the whole texture, with its pivot at the center.
		this.character2D.sprite = Sprite.Create(character2D, rect, new Vector2(0.5f, 0.5f));

		this.modelAnimator = nextJobModel.GetComponent<Animator>();
		this.onFinishEffect = onFinishEffect;
		this.isFinish = false;

		var modelMaster = LoadCharaModelMaster(charaMasterId);
		SpawnHairObject(modelMaster, jobMasterId);

		modelContainer.AddChild(nextJobModel);
	}

	public void OnCutIn()
	{
		CharacterVoiceManager.Instance.Play(CharacterVoiceManager.CommonEvents.Call, charaMasterId);
	}

	public void TransitionJobGrad()
	{
		modelAnimator.SetTrigger("glad");
	}

	public void OnEffectFinish()
	{
		isFinish = true;
	}

    /// <summary>
    /// maskをタッチしたとき
    /// </summary>
    public void OnMaskTouch()
    {
        if (!isFinish)
        {
            return;
        }

        onFinishEffect();
    }

	#endregion

	#region PreviateMethod

	private void SpawnHairObject(CharacterModelMaster charaModelMaster, int jobId)
	{
		var info = new CharacterModelInfo(charaModelMaster.gender, charaModelMaster.id, jobId, false);
		var path = CharacterFileSystem.GetHairMeshPath(ResourceFormat.Bundle, info.CharacterModelId);
		var spawn = UnityEngine.Object.Instantiate(ResourceManagerBridge.LoadUnique<GameObject>(
			path,
			LifeTimeEnum.Short,
			CategoryEnum.SpecialEvolution
		));

		// First throws if the loaded hair prefab contains no SkinnedMeshRenderer.
		var skM = spawn.GetComponentsInChildren<SkinnedMeshRenderer>().First();

		// A copy of the mesh is assigned, so the temporary instance can be destroyed right after.
		hair.sharedMesh = UnityEngine.Object.Instantiate(skM.sharedMesh);

		UnityEngine.Object.Destroy(spawn);
	}

	private CharacterModelMaster LoadCharaModelMaster(int charaMasterId)
	{
		using (var connection = new CharacterMasterConnection()) {
			return connection.GetById(charaMasterId).CharacterModel;
		}
	}

	#endregion
}

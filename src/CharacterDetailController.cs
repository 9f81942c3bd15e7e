/*
 * Drives the character side of the detail screen. Init binds the status panel to the view model.
 * Setup fills status and skills, swaps the name plate and master effect by max level, and parents
 * the given model under the container. Setup must run before OnClickModel, which reads the stored
 * model and character id.
 */
using Daughters;
using Peldaria;
using UnityEngine;
using Jalvezo.Common;
using Jalvezo.Utils;

public class CharacterDetailController : MonoBehaviour
{
	private static readonly string AnimationName = "attack";

	[SerializeField] private CharacterDetailStatusController statusController;
	[SerializeField] private JobSkillView skillView;
	[SerializeField] private GameObject modelContainer;
	[SerializeField] private GameObject jobNamePlateLine;
	[SerializeField] private GameObject jobNamePlateFrame;
	[SerializeField] private GameObject jobMasterEffect;
	
	private GameObject model;
	
	private int charaId;
	
	public void Init(CharacterDetailViewModel viewModel)
	{
		statusController.Init(viewModel);
	}
	
	public void Setup(CharacterMaster chara, Job job, GameObject charaModel, CharacterDetailSceneController.DetailType type)
	{
		charaId = chara.id;

		statusController.Setup(chara, job, type);

		skillView.Setup(job);

		SwitchUI(job.is_levelmax);

		SetCharacterModel(charaModel);

		jobMasterEffect.SetActive(job.is_levelmax);
	}

	public void OnClickModel()
	{
		var animator = model.GetComponentInChildren<Animator>();
		// Models without an Animator ignore taps.
		if (!animator)
		{
			return;
		}
		
		// While the attack state is already playing, taps are ignored, so the animation is not
		// retriggered and the voice does not overlap.
		if (animator.GetCurrentAnimatorStateInfo(0).IsName(AnimationName))
		{
			return;
		}

		animator.SetTrigger(AnimationName);
		CharacterVoiceManager.Instance.Play(CharacterVoiceManager.Events.Attack, charaId);
	}
	
	private void SetCharacterModel(GameObject model)
	{
		this.model = model;
		Unity.AddChild(modelContainer, model);
	}
	
	private void SwitchUI(bool isMaster)
	{
		// At max level the frame plate replaces the line plate, and exactly one of the two is
		// shown.
		jobNamePlateLine.SetActive(!isMaster);
		jobNamePlateFrame.SetActive(isMaster);
	}
}

using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// The effect of a single character draw, a modal scene over the gacha: the summoning effect for
/// the drawn rarity, then the character's reveal; a tap skips each step, and the scene closes once
/// the reveal has ended.
/// </summary>
public class CharacterGachaSingleEffectSceneController : ModalSceneController
{
	private static readonly string CacheKey = typeof(GachaCharacterSingleEffectSceneParam).ToString();

	[SerializeField]
	private GachaSingleController firstEffect;

	[SerializeField]
	private GachaResultController secondEffect;

	[SerializeField]
	private GameObject characterContainer;

	private CharacterGachaAwardInfo award;

	private bool isSecond;

	/// <summary>Whether the reveal has ended (the scene may close).</summary>
	public bool Ended { get; set; }

	public static void SceneLoadEvent()
	{
		SceneManager.IsReadyLoad = true;
	}

	public static GachaCharacterSingleEffectSceneParam CreateParam(CharacterGachaAwardInfo award)
	{
		return new GachaCharacterSingleEffectSceneParam(award);
	}

	public void OnClickClose()
	{
		if (!Ended)
		{
			return;
		}
		SceneManager.CloseModalScene(() =>
		{
			SceneManager.IsReadyLoad = true;
		});
	}

	protected override void CloseModal()
	{
		// Closing is ignored until the reveal has ended or been skipped.
		if (Ended)
		{
			base.CloseModal();
		}
	}

	protected override void OnAwake()
	{
		SoundManager.Instance.PostEvent(SoundEvents.Bgm.System.StopSeAll);
		SoundManager.Instance.PostEvent(SoundEvents.Bgm.System.StopVoxAll);
		IsShowHeader = false;
		IsShowFooter = false;

		// The param is cached by the gacha command before this scene opens, and read once.
		var param = Jackpot.ApplicationCache.Instance.Get<GachaCharacterSingleEffectSceneParam>(CacheKey);
		Jackpot.ApplicationCache.Instance.Remove(CacheKey);
		award = param.Award;

		var rarity = award.Character.CurrentJob.master.rarity;
		firstEffect.gameObject.SetActive(true);
		firstEffect.Ended = false;
		firstEffect.gachaRarerity = rarity;
		firstEffect.getJob = !award.IsNewCharacter && award.IsNewJob;
		secondEffect.gameObject.SetActive(false);
		SceneManager.IsReadyFadeIn = true;
	}

	protected override void OnUpdate()
	{
		var touched = Input.GetMouseButtonDown(0);
		if (!isSecond)
		{
			if (firstEffect.Ended || touched)
			{
				PlaySecond();
			}
			return;
		}
		if (!Ended && (secondEffect.Ended || touched))
		{
			Ended = true;
		}
	}

	private void PlaySecond()
	{
		isSecond = true;
		firstEffect.gameObject.SetActive(false);
		secondEffect.gameObject.SetActive(true);
		secondEffect.Ended = false;
		var character = award.Character;
		var info = CharacterModelInfo.GetModelInfo(character);
		// The gacha's pool holds the featured characters' models; another character shows no model.
		var model = CharacterModelPoolManager.Instance.IsPooled(info, Daughters.CategoryEnum.Gacha)
			? CharacterModelPoolManager.Instance.MoveModel(info, Daughters.CategoryEnum.Gacha, characterContainer, LayerMask.NameToLayer("3D"), LayerMask.NameToLayer("Unit"))
			: null;
		if (model != null)
		{
			model.transform.localPosition = Vector3.zero;
			model.transform.localScale = Vector3.one;
		}
		secondEffect.JobModel = model;
		secondEffect.IsGetCharacter = award.IsNewCharacter;
		secondEffect.CharacterId = character.character_m_id;
		secondEffect.gachaRarerity = character.CurrentJob.master.rarity;
		secondEffect.isMulti = false;
	}

	/// <summary>The drawn character, cached under the type's name for the scene.</summary>
	public class GachaCharacterSingleEffectSceneParam : BaseSceneController.BaseParams
	{
		public GachaCharacterSingleEffectSceneParam(CharacterGachaAwardInfo award)
		{
			Award = award;
		}

		public CharacterGachaAwardInfo Award { get; private set; }
	}
}

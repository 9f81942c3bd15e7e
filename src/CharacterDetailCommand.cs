/*
 * Holds the luck gain and medal count for a character detail modal and turns them into display
 * state and actions. Setup lowers the bound Luck value to its amount before the gain. OpenToast
 * later shows either a max-luck toast or a popup whose close callback restores the real luck.
 * CloseScene and OpenProfile act on the scene flag and the web view id fixed in the constructor.
 */
using Peldaria;
using UnityEngine;
using Jalvezo.Common;

public class CharacterDetailCommand
{
	private static readonly string LuckUpPopupPrefab = "Default/Prefabs/UI/CharacterDetail/LuckUpPopup";
	
	private CharacterDetailViewModel viewModel;
	private bool isGachaSingle;
	private int luckUpValue;
	private int getMedalValue;
	private string webViewId;

	public CharacterDetailCommand(CharacterDetailViewModel viewModel, bool isGachaSingle, int luckUpValue, int getMedalValue, int characterModelId)
	{
		this.viewModel = viewModel;
		this.isGachaSingle = isGachaSingle;
		this.luckUpValue = luckUpValue;
		this.getMedalValue = getMedalValue;
		using (var masterConnection = new CharacterModelMasterConnection())
		{
			// The web view id is resolved once, here, from the character model master, so
			// OpenProfile needs no lookup.
			webViewId = masterConnection.GetById(characterModelId).webview_id;
		}
	}

	public void Setup(Job job)
	{
		// Example: luck 7, max 10, gain 3 shows 4 until the popup closes and sets 7. At max luck
		// the value is left alone, because that toast branch never restores it.
		if (luckUpValue > 0 && job.luck < job.master.rarity_master.max_luck)
		{
			viewModel.Luck.Value = job.luck - luckUpValue;
		}
	}

	public void CloseScene()
	{
		// A single gacha pull closes every stacked modal scene, not just this one.
		if (isGachaSingle)
		{
			SceneManager.CloseModalSceneAll(null);
			return;
		}
		SceneManager.CloseModalScene(null);
	}
	
	public void OpenToast(Job job)
	{
		if (luckUpValue > 0)
		{
			if (job.master.rarity_master.max_luck == job.luck)
			{
				string message = Localizer.Translate(Jalvezo.Common.DictionaryKeys.Gacha.RankupLuckMedal, getMedalValue);
				message += "\n" + Localizer.Translate(Jalvezo.Common.DictionaryKeys.Gacha.RankupLuckAlreadyMax);

				Toast.Open(message);
			}
			else
			{
				Toast.Open(LuckUpPopupPrefab, (obj) =>
				{
					SoundManager.Instance.PostEvent(SoundEvents.Se.PowerUp.PlayLuckup);
					var controller = obj.GetComponent<CharacterDetailLuckUpPopupController>();
					controller.Setup(job.luck - luckUpValue, job.luck, getMedalValue);
				}, () =>
				{
					// Runs when the popup closes and puts back the real luck that Setup lowered.
					viewModel.Luck.Value = job.luck;
				});
			}
		}
	}
	
	
	public void OpenProfile()
	{
		WebViewManager.Instance.Open(webViewId);
	}
}

/*
 * Decides whether the user owns as many accessories as the configured maximum allows, and opens a
 * popup that offers to go to the accessory composition scene. Callers check the limit first, then
 * open the popup.
 */
using Jalvezo.Common;
using Peldaria;
using Jackpot;

public class AccessoryLimitChecker
{
	public static bool IsAccessoriesPossessionLimit()
	{
		int possessionCount = User.Instance.Accessories.Count;
		int limitCount = ConstantManager.GetValue(ConstantMasterKeys.AccessoryMaxAmount);
		// Reaching the limit already counts as full: with 100 owned and a limit of 100 this
		// returns true.
		return possessionCount >= limitCount;
	}

	public static void OpenAccessoriesPossessionLimitPopup(bool canClose = false)
	{
		// With canClose the popup gets No, which only closes it, and Yes; otherwise its single
		// callback always changes scene.
		if (canClose)
		{
			CommonPopup.Instance.Open(
				Localizer.Translate (DictionaryKeys.Accessory.AccessoriesPossessionLimit),
				new PopupButton(DictionaryKeys.Common.No, ()=>
					{
						CommonPopup.Instance.Close();
					}),
				new PopupButton(DictionaryKeys.Common.Yes, ()=>
					{
						SceneManager.GotoSceneWithMenuSet(SceneName.AccessoryComposition);
					}),
				null,
				null
				);
		
		}
		else
		{
			CommonPopup.Instance.Open(
				Localizer.Translate (DictionaryKeys.Accessory.AccessoriesPossessionLimit),
				()=>
				{
					SceneManager.GotoSceneWithMenuSet(SceneName.AccessoryComposition);
				}
				);
		}
	}
}

/*
 * Handles a banner tap by routing on its stored target string.
 */
using UnityEngine;
using System;

public class QuestMapBannerView : MonoBehaviour {
	string target;

	public void Init(string target) {
		this.target = target;
	}

	public void OnBannerClick()
	{
		// A target containing "webview" opens that announcement's detail, and a target equal to
		// the special quest map or to one of the three gacha scene names goes to that scene, with
		// gacha targets passing the matching gacha type. Anything else opens the announcement
		// list. The webview check runs first, so it wins over an exact scene match.
		if (target.Contains("webview"))
		{
			WebViewManager.Instance.OpenAnnounceDetail(target);
		}
		else if (target.Equals(SceneName.SpecialQuestMap)) 
		{
			SceneManager.GotoScene (SceneName.SpecialQuestMap);
		}
        else if (target.Equals(SceneName.CharacterGacha))
		{
			var transitionData = new GachaSelectSceneController.SelectGachaParam (GachaSelectSceneController.Target.Character);
			SceneManager.ForceLoadWithMenuSet (SceneName.GachaSelect, transitionData);
		}
        else if (target.Equals(SceneName.AccessoryGacha))
		{
			var transitionData = new GachaSelectSceneController.SelectGachaParam (GachaSelectSceneController.Target.Accessory);
			SceneManager.ForceLoadWithMenuSet (SceneName.GachaSelect, transitionData);
		}
        else if (target.Equals(SceneName.SpecialCharacterGacha))
        {
            var transitionData = new GachaSelectSceneController.SelectGachaParam(GachaSelectSceneController.Target.Special);
            SceneManager.ForceLoadWithMenuSet(SceneName.GachaSelect, transitionData);
        }
		else
		{
			WebViewManager.Instance.OpenAnnounce();
		}
	}
}

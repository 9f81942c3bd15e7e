using UnityEngine;

/// <summary>
/// The accessory gacha scene: it needs nothing loaded before it opens; its draws open the
/// accessory gacha effect scene (AccessoryGachaEffectSceneController).
/// </summary>
public class AccessoryGachaSceneController : BaseSceneController
{
    public static void SceneLoadEvent(BaseSceneController.BaseParams args)
    {
        SceneManager.IsReadyLoad = true;
    }

    protected override void OnAwake()
    {
        IsShowHeader = true;
        IsShowFooter = true;
        SceneManager.IsReadyFadeIn = true;
    }
}

/*
 * Back button handler that returns from the item box to the shop scene.
 */
using UnityEngine;

public class ItemBoxFooterView : MonoBehaviour {

    #region event_button

    /// <summary>
    /// 戻るボタン押下
    /// </summary>
    public void OnBackBtn() {
        SceneManager.GotoSceneWithMenuSetAsync(SceneName.Shop);
    }

    #endregion event_button
}

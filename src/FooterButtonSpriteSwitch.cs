/*
 * Switches one footer button between its on and off sprite names, shows or hides its badge, and
 * sets the sprite's depth. The sprite name set in the inspector is used for each state.
 */
using UnityEngine;

/// <summary>
/// フッターボタン（ホーム以外）切り替えコンポーネント。
/// </summary>
public class FooterButtonSpriteSwitch : MonoBehaviour
{
    [SerializeField]
    [ObjectLabel("アプリバッジ", typeof(UISprite))]
    private UISprite badge;

    [ObjectLabel("ボタン", typeof(UISprite))]
    [SerializeField]
    private UISprite sprite;

    [SerializeField]
    [StringLabel("ボタンがONの時の画像名")]
    private string buttonOnSpriteName;

    [SerializeField]
    [StringLabel("ボタンがOFFの時の画像名")]
    private string buttonOffSpriteName;

    /// <summary>
    /// バッジ表示状態を切り替えます。
    /// </summary>
    /// <param name="isVisible"><c>true</c>バッジ表示。<c>false</c>バッジ非表示。</param>
    public void SwitchBadge(bool isVisible)
    {
        this.badge.gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// スプライトを切り替えます。
    /// </summary>
    /// <param name="isTrue"><c>true</c>trueの画像。<c>false</c>falseの画像。</param>
    public void SwitchSprite(bool isTrue)
    {
        var spriteName = isTrue ? this.buttonOnSpriteName : this.buttonOffSpriteName;

        // The name is assigned only when it differs, so asking for the state that is already shown
        // leaves the sprite as it is.
        if (this.sprite.spriteName != spriteName)
        {
            this.sprite.spriteName = spriteName;
        }
    }

    /// <summary>
    /// 深度を設定します。
    /// </summary>
    public void SetDepth(int depth)
    {
        this.sprite.depth = depth;
    }
}

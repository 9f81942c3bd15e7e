/*
 * Lets a chat category button report its word category to a handler the owner registers, and
 * switches the button sprite's tint between a selected and an unselected colour. Clicks do nothing
 * until SetClickHandler has been called, and a later call replaces the earlier handler.
 */
using System;
using UnityEngine;
using Jalvezo.Common;

/// <summary>
/// 分類ボタンのコントローラー
/// </summary>
public class MultiChatCategoryButtonController : MonoBehaviour
{
    /// <summary>選択時の色</summary>
    private static readonly Color SelectedColor = Color.white;
    /// <summary>非選択時の色</summary>
    private static readonly Color NotSelectColor = new Color(255 / 255f, 221 / 255f, 0 / 255f);

    /// <summary>文言の分類</summary>
    [SerializeField, EnumLabel("文言の分類", typeof(QuestMultiUIChatController.WordCategory))]
    private QuestMultiUIChatController.WordCategory category;
    /// <summary>ボタンが押されたときのハンドル</summary>
    private Action<QuestMultiUIChatController.WordCategory> clickHandler;
    /// <summary>ボタンの画像</summary>
    [SerializeField, ObjectLabel("ボタン画像", typeof(UISprite))]
    private UISprite buttonImage;

    /// <summary>
    /// ボタンを押した
    /// </summary>
    public void OnClickButton()
    {
        // With no handler registered, a click is ignored rather than throwing.
        if (clickHandler != null)
        {
            clickHandler(category);
        }
    }

    /// <summary>
    /// ボタンを押したときのハンドルを設定する
    /// </summary>
    /// <param name="clickHandler">ハンドル</param>
    public void SetClickHandler(Action<QuestMultiUIChatController.WordCategory> clickHandler)
    {
        this.clickHandler = clickHandler;
    }

    /// <summary>
    /// ボタンの色の設定
    /// </summary>
    /// <param name="isSelect">選択中か</param>
    public void SetColor(bool isSelect)
    {
        // The unselected colour is RGB 255, 221, 0 divided by 255, because Unity colours use the
        // 0–1 range.
        buttonImage.color = isSelect ? SelectedColor : NotSelectColor;
    }
}

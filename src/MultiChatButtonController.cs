/*
 * Drives one fixed chat phrase button. SetText assigns a phrase key, shows its translated text and
 * enables input. A click reports the key and the shown text to the registered handler.
 */
using Jalvezo.Common;
using System;
using UnityEngine;

/// <summary>
/// 定型文ボタンの制御クラス
/// </summary>
public class MultiChatButtonController : MonoBehaviour
{
    /// <summary>
    /// ボタン入力制御コンポーネント
    /// </summary>
    [ObjectLabel("ボタン入力制御コンポーネント", typeof(ButtonAction))] [SerializeField]
    private ButtonAction button;

    /// <summary>
    /// ラベル
    /// </summary>
    [SerializeField] [ObjectLabel("ラベル", typeof(UILabel))]
    private UILabel label;

    /// <summary>
    /// Collider
    /// </summary>
    [ObjectLabel("Collider", typeof(BoxCollider))] [SerializeField]
    private BoxCollider collider;

    /// <summary>
    /// クリックされた時に呼ばれる処理
    /// </summary>
    private Action<string, string> onClickHandler;

    private string textKey;

    /// <summary>
    /// テキストの更新
    /// </summary>
    /// <param name="key">更新したいキー</param>
    public void SetText(string key)
    {
        this.textKey = key;
        // A null or empty key shows a fixed placeholder label and turns button input off.
        if (!string.IsNullOrEmpty(key))
        {
            this.label.text = Peldaria.Localizer.Translate(key);
            this.button.Enabled = true;
        }
        else
        {
            this.label.text = "未設定";
            this.button.Enabled = false;
        }
    }

    /// <summary>
    /// クリックされた時に呼ばれる処理を登録する
    /// </summary>
    /// <param name="onClickHandler">ボタンを押したら呼ばれるメソッド</param>
    public void SetClickHandler(Action<string, string> onClickHandler)
    {
        this.onClickHandler = onClickHandler;
    }

    /// <summary>
    /// 入力可能の切り替え
    /// </summary>
    /// <param name="isEnable">true:入力可能 false:入力不可</param>
    public void SetTouchEnable(bool isEnable)
    {
        // The collider is written only when its state differs from the request.
        if (this.collider.enabled != isEnable)
        {
            this.collider.enabled = isEnable;
        }
    }

    /// <summary>
    /// ボタンがクリックされたら呼ばれる処理
    /// </summary>
    public void OnClickButton()
    {
        if (this.onClickHandler != null)
        {
            // The handler receives both the key and the label text as it is currently shown.
            // Without a registered handler the click does nothing.
            this.onClickHandler(this.textKey, this.label.text);
        }
    }
}

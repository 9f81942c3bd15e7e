using System;
using UnityEngine;

/// <summary>
/// ワードセレクトの制御クラス
/// </summary>
public class ChatWordSelectorController : MonoBehaviour
{
    /// <summary>
    /// ラベル
    /// </summary>
    [SerializeField] [ObjectLabel("ラベル", typeof(UILabel))]
    private UILabel label;

    /// <summary>
    /// 選択時のアイコン
    /// </summary>
    [SerializeField] [ObjectLabel("選択時のアイコン", typeof(GameObject))]
    private GameObject selectIcon;

    /// <summary>
    /// コンポーネントがクリックされた時に呼ばれる処理
    /// </summary>
    private Action<int, string, bool> onClickHandler;

    /// <summary>
    /// オブジェクトの生成順番
    /// </summary>
    private int index;

    /// <summary>
    /// 定型文のキー
    /// </summary>
    public string TextKey { get; private set; }

    /// <summary>
    /// クリックされた時に呼ばれる処理を登録する
    /// </summary>
    /// <param name="onClickHandler">ボタンを押したら呼ばれるメソッド</param>
    public void SetClickHandler(Action<int, string, bool> onClickHandler)
    {
        this.onClickHandler = onClickHandler;
    }

    /// <summary>
    /// テキストの更新
    /// </summary>
    /// <param name="key">更新したいキー</param>
    public void SetText(string key)
    {
        // The key is stored even when empty; an empty key hides the whole selector.
        this.TextKey = key;
        if (!string.IsNullOrEmpty(key))
        {
            this.label.text = Peldaria.Localizer.Translate(key);
            this.gameObject.SetActive(true); // Labelが空でなければ表示
        }
        else
        {
            this.gameObject.SetActive(false); // Labelが空なら表示しない。
        }
    }

    /// <summary>
    /// チェックアイコンの更新
    /// </summary>
    /// <param name="isSelected"></param>
    public void SetSelectStatus(bool isSelected)
    {
        // SetActive is only called when the state actually changes.
        if (this.selectIcon.activeSelf != isSelected)
        {
            this.selectIcon.SetActive(isSelected);
        }
    }

    /// <summary>
    /// ボタンがクリックされたら呼ばれる処理
    /// </summary>
    public void OnClickButton()
    {
        if (this.onClickHandler != null)
        {
            // Asks for the opposite of the shown check state, so the icon must mirror the model
            // for toggling to work.
            this.onClickHandler(this.index, this.TextKey, !this.selectIcon.activeSelf);
        }
    }

    /// <summary>
    /// オブジェクトの生成順番を登録
    /// </summary>
    /// <param name="index"></param>
    public void SetIndex(int index)
    {
        this.index = index;
    }
}

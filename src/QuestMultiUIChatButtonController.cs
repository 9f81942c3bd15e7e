/*
 * Holds the inspector-set parts of a multiplayer chat button: its button component, its localized
 * label and its type. The type tells message-only buttons apart from ones that also add a
 * manaburst value. All three are exposed as read-write properties.
 */
using UnityEngine;
using Jalvezo.Common;

public class QuestMultiUIChatButtonController : MonoBehaviour
{
    /// <summary>
    /// ボタン種別
    /// </summary>
    public enum ButtonType
    {
        /// <summary>
        /// Unity serializes the type field as these integers, so renumbering them changes buttons
        /// that are already set up.
        /// </summary>
        MessageOnly = 0, // メッセージのみ
        AddManaburstValue = 1, // メッセージ・マナバースト値追加
    }

    #region serializefield

    // ボタンコンポーネント
    [SerializeField]
    [ObjectLabel("ボタンコンポーネント", typeof(ButtonAction))]
    private ButtonAction button;

    // ローカライズラベル
    [ObjectLabel("ローカライズラベル", typeof(LocalizeLabel))]
    [SerializeField]
    private LocalizeLabel label;

    // ボタン種別
    [SerializeField]
    private ButtonType type;
    
    #endregion

    #region プロパティ

    public ButtonAction Button
    {
        get { return button; }
        set { button = value; }
    }

    public LocalizeLabel Label
    {
        get { return label; }
        set { label = value; }
    }

    public  ButtonType Type
    {
        get { return type; }
        set { type = value; }
    }

    #endregion
}

using UnityEngine;
using Jalvezo.Common;

/// <summary>
/// コーディネーションボタンの表示を管理するクラス
/// </summary>
public class CoordinationButtonController : MonoBehaviour {

    /// <summary>
    /// 連係ボタン
    /// </summary>
    [SerializeField]
    [ObjectLabel("連携ボタン", typeof(ButtonAction))]
    private ButtonAction button;
    /// <summary>
    /// 連係済み状態を示す表示ラベル
    /// </summary>
    [SerializeField]
    [ObjectLabel("連携済みの表示ラベル", typeof(UILabel))]
    private UILabel label;

    /// <summary>
    /// 状態を指定
    /// 連携済みならばボタンは押せない状態にする
    /// </summary>
    /// <param name="isCoordination"></param>
    public void SetStatus(bool isCoordination)
    {
        // Once linked, the button is disabled and the "linked" label shows instead. Both always
        // flip together.
        button.Enabled = !isCoordination;
        label.gameObject.SetActive(isCoordination);
    }
}

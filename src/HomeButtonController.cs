/*
 * Shows or hides an exclamation icon on a home-screen button. Setting ExclamationEnabled stores
 * the flag and mirrors it onto the icon's active state; with no icon assigned, only the flag
 * changes.
 */
using UnityEngine;

/// <summary>
/// ホームボタンのビュークラス
/// </summary>
public class HomeButtonController : MonoBehaviour {

    /// <summary>
    /// 未読通知を表す小さなアイコン
    /// </summary>
    [SerializeField, ObjectLabel("!アイコン", typeof(GameObject))]
    private GameObject exclamation;

    /// <summary>
    /// exclamationのactive状態
    /// </summary>
    private bool exclamationEnabled;

    /// <summary>
    /// exclamationの表示フラグ設定
    /// </summary>
    public bool ExclamationEnabled{
        get { return exclamationEnabled;} 
        set { 
            exclamationEnabled = value;
            if(exclamation != null) {
                exclamation.SetActive (exclamationEnabled);
            }
        } 
    }
}

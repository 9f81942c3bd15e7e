using System;
using UnityEngine;

/// <summary>
/// リストアイテム(ベース)
/// </summary>
public class ScenarioListItemBaseController : MonoBehaviour {

	/// <summary>
	/// アイテムメインテキスト
	/// </summary>
    [SerializeField]
    [ObjectLabel("メインテキスト",typeof(UILabel))]
	protected UILabel mainlabel;

    /// <summary>
    /// The same object comes back unchanged to the click callback. The list view expects a
    /// ScenarioMaster.
    /// </summary>
    protected object data;

    /// <summary>
    /// It can be null, so OnClickItem checks before calling it.
    /// </summary>
    protected Action<object> clickEvent;

	/// <summary>
	/// アイテム初期化
	/// </summary>
	/// <param name="mainText"></param>
	/// <param name="data"></param>
	/// <param name="clickEvent"></param>
	public void Init(string mainText, object data, Action<object> clickEvent)
	{
		// Init overwrites all state, so a pooled item can be reused for a new row.
		this.mainlabel.text = mainText;
        this.data = data;
        this.clickEvent = clickEvent;
	}
    /// <summary>
    /// イベントルーターの呼び出し
    /// </summary>
    public void OnClickItem()
    {
        if (clickEvent != null)
        {
            clickEvent(data);
        }
    }
}

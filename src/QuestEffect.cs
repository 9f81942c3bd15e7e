using UnityEngine;

/// <summary>
/// クエスト中の演出.
/// </summary>
public class QuestEffect : MonoBehaviour
{
	/// <summary>
	/// 削除時のハンドラ
	/// </summary>
	public System.Action<QuestEffect>DestroyHandler;
	/// <summary>
	/// 次のイベント発生時のハンドラ
	/// </summary>
	public System.Action<QuestEffect>NextEventHandler;

	/// <summary>
	/// 演出の対象となるオブジェクト
	/// </summary>
	public GameObject TargetObject;

	/// <summary>
	/// 次のイベント発生を通知する
	/// </summary>
	void NextEvent()
	{
		// Having no listener is allowed; the notification is then skipped.
		if(this.NextEventHandler != null) {
			this.NextEventHandler(this);
		}
	}

	/// <summary>
	/// 削除を通知してオブジェクトの削除
	/// </summary>
	void Destroy()
	{
		// Listeners are told first, while this component and its object are still intact, and only
		// then is destruction requested.
		if(this.DestroyHandler != null) {
			this.DestroyHandler(this);
		}
		// Removes the whole GameObject, not only this component.
		UnityEngine.Object.Destroy(this.gameObject);
	}

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start ()
	{
	
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update ()
	{
	
	}
}

/*
 * Shows a single toast, either a message or a loaded prefab, and queues it through
 * PopupCacheManager when it cannot show yet. Each Open overload returns true and shows the toast
 * now only when no toast exists and nothing else is shown; otherwise it caches a ToastData and
 * returns false. ViewIn scales the container up with iTween, Update counts display time once the
 * toast is opened, and ViewOut scales it down. OnClosed then runs the close action, destroys the
 * toast and lets PopupCacheManager open the next cached popup.
 */
using System;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

public class Toast : MonoBehaviour
{
	// デフォルトの表示時間
	public const float DefaultLimitTime = 5.0f;

	/* public variable
	----------------------------------------------- */

	//実体
	private static Toast instance = null;


	/* protected variable
	----------------------------------------------- */

	//表示するメッセージ欄
	[SerializeField, ObjectLabel("表示するテキスト", typeof(UILabel))]
	private UILabel message;
	
	//表示するトーストを格納するコンテナ。
	[SerializeField, ObjectLabel("トーストを格納するコンテナ", typeof(GameObject))]
	private GameObject contentContainer;

	//背景用スプライト
	[SerializeField, ObjectLabel("背景用スプライト", typeof(GameObject))]
	private GameObject bgSprite;

	//タッチイベントマスク
	[SerializeField, ObjectLabel("マスク", typeof(GameObject))]
	private GameObject mask;

	//入力制御マスク
	[SerializeField, ObjectLabel("入力制限用のマスク", typeof(GameObject))]
	private GameObject validateMask;
	
	//閉じたときのイベント
	private System.Action closeEvenet;

	//経過時間計測用
	private float lifeTime;

	//表示時間
	private float limitTime;

	//時間無制限かどうかのフラグ
	private bool isNoneLimit;
	
	//タッチイベント制御フラグ
	private bool isPressed;
	
	//escapeキーを押したときのイベント
	private System.Action escapeEvent;

	/* private variable
	----------------------------------------------- */

	//演出状態
	private State state;

	//プレハブのパス
	private static readonly string ToastPrefab = "Default/Prefabs/UI/Common/Toast";
	
	//演出時間
	public static readonly float TransitionTime = 0.3f;
	
	//演出イベント関数名
	private static readonly string OpenedEvent = "OnOpened";
	/// <summary>
	/// These strings are method names that iTween calls when a tween ends, so they must keep
	/// matching OnOpened and OnClosed.
	/// </summary>
	private static readonly string ClosedEvent = "OnClosed";

	//状態管理
	private enum State {
		None,
		Opening,	// 演出中(出現)
		Opened,     // 演出完了(出現後), 表示中
		Closing,    // 演出中(消失)
		Closed,     // 演出完了(消失後)
	}

	/* accessor
	----------------------------------------------- */

	//面倒なのでshareに置いてあるSingletonを使わない
	public static Toast Instance
	{
		// Returns null while no toast exists; nothing here creates one.
		get
		{
			return instance;
		}
	}

	public static bool IsShow
	{
		get {
			// True from creation until OnClosed clears instance, which covers the whole close
			// animation.
			return instance != null;
		}
	}

	/* public method
	----------------------------------------------- */

	/*
	 * トーストを表示する
	 *  - メッセージは１行を超えないように。超えた場合ははみ出します。
	 *  - isNoneLimit : 他操作が行われるまで表示し続けたい場合に使用
	 *  - escapeEvent : escapeが押されたときの挙動
	 */
	public static bool Open(string message, System.Action closeEvent = null, bool isNoneLimit = false, System.Action escapeEvent = null)
	{
		// With isNoneLimit true, the 5-second default is ignored and the toast stays until a touch
		// or escape closes it.
		return OpenDefault(message, DefaultLimitTime, closeEvent, isNoneLimit, escapeEvent);
	}
	
	/*
	 * トーストを表示する
	 *  - メッセージは１行を超えないように。超えた場合ははみ出します。
	 *  - limitTime で表示時間を指定する
	 */
	public static bool Open(string message, float limitTime, System.Action closeEvent = null, System.Action escapeEvent = null)
	{
		return OpenDefault(message, limitTime, closeEvent, false, escapeEvent);
	}

	/*
	 * トーストを表示する
	 *  - メッセージは１行を超えないように。超えた場合ははみ出します。
	 *  - isNoneLimit で無制限か指定する
	 */
	public static bool Open(string message, float limitTime, System.Action closeEvent, bool isNoneLimit, System.Action escapeEvent = null)
	{
		return OpenDefault( message, limitTime, closeEvent, isNoneLimit, escapeEvent );
	}
	
	/*
	 * プレハブを表示する
	 * string : resources上のプレハブのパス
	 * System.Action<GameObject>に初期化処理は書く
	 */
	public static bool Open(string prefab, System.Action<GameObject> initEvent, System.Action closeEvent = null, bool isNoneLimit = false, System.Action escapeEvent = null  )
	{
		return OpenWithPrefab( prefab, initEvent, DefaultLimitTime, closeEvent, isNoneLimit, escapeEvent );
	}
	
	/*
	 * プレハブを表示する
	 * string : resources上のプレハブのパス
	 * float  : 表示時間
	 * System.Action<GameObject>に初期化処理は書く
	 */	
	public static bool Open(string prefab, System.Action<GameObject> initEvent, float limitTime, System.Action closeEvent = null, System.Action escapeEvent = null  )
	{
		return OpenWithPrefab( prefab, initEvent, limitTime, closeEvent, false, escapeEvent );
	}

	/*
	 * プレハブを表示する
	 * isNoneLimit                 が trueならイベントが呼ばれるまで表示し続ける
	 * isNoneLimit                 が falseなら limitTime 経過後に消える
	 * System.Action<GameObject>に初期化処理は書く
	 */	
	public static bool Open(string prefab, System.Action<GameObject> initEvent, float limitTime, System.Action closeEvent, bool isNoneLimit, System.Action escapeEvent = null  )
	{
		return OpenWithPrefab( prefab, initEvent, limitTime, closeEvent, isNoneLimit, escapeEvent );
	}

	/*
	 * プレハブ、トースト問わず、他に入力するといなくなっちゃう吹き出しを作りたいときに使う
	 */
	public void OnClickScreen()
	{
		// For a timed toast, setting lifeTime to limitTime makes the next Update in the Opened
		// state close it, so a touch during the open animation closes it right after it opens.
		if( isNoneLimit )
		{
			ViewOut();
		}
		else
		{
			lifeTime = limitTime;
		}
	}

	/*
	 * 後ろ黒塗りマスクを消す
	 */
	public void HideMask()
	{
		mask.SetActive( false );
	}

	/* static method
	----------------------------------------------- */

	static bool OpenDefault( string message, float limitTime, System.Action closeEvent, bool isNoneLimit, System.Action escapeEvent)
	{
		// Both checks are needed: a toast waits while any other managed popup is up, or while an
		// earlier toast is still closing.
		if ( instance == null && !PopupCacheManager.Instance.IsShow) {
			instance = Create( message, limitTime, closeEvent, isNoneLimit, escapeEvent );

			instance.ViewIn();
			PopupCacheManager.Instance.Open(PopupCacheManager.PopupType.Toast);
			return true;
		} else {
			PopupCacheManager.Instance.Cache( new ToastData(message, limitTime, closeEvent, isNoneLimit, escapeEvent) );
			return false;
		}
	}
	
	static bool OpenWithPrefab( string prefab, System.Action<GameObject>initEvent, float limitTime, System.Action closeEvent, bool isNoneLimit, System.Action escapeEvent)
	{
		if ( instance == null && !PopupCacheManager.Instance.IsShow ) {
			instance = CreateWithPrefab( prefab, initEvent, limitTime, closeEvent, isNoneLimit, escapeEvent );
			// Prefab toasts hide the background sprite, and CreateWithPrefab also hides the
			// message label.
			instance.bgSprite.SetActive( false );
			instance.ViewIn();
			PopupCacheManager.Instance.Open(PopupCacheManager.PopupType.Toast);
			return true;
		} else {
			PopupCacheManager.Instance.Cache( new ToastData( prefab, initEvent, limitTime, closeEvent, isNoneLimit, escapeEvent) );
			return false;
		}
	}

	/* private method
	----------------------------------------------- */

	// 呼び出し方が特殊なため、Singleton<MB>を使わない
	static Toast Create( string message, float limitTime, System.Action closeEvent, bool isNoneLimit, System.Action escapeEvent)
	{
		// インスタンス化
		GameObject toastPrefab = Unity.LoadPrefab( ToastPrefab );
		Toast toast = toastPrefab.GetComponent<Toast>();

		// データをセットして返す
		toast.message.text = message;

		// A none-limit toast stores 0 as its limit; Update never compares it, because Update skips
		// none-limit toasts.
		if ( isNoneLimit ){
			toast.limitTime = 0;
		} else {
			toast.limitTime = limitTime;
		}

		toast.isNoneLimit = isNoneLimit;
		toast.closeEvenet = closeEvent;

		// キーボードのデフォルトキーの挙動を上書きしている
		if( escapeEvent == null )
		{
			// Acts only in the Opened state, like a screen touch: it closes a none-limit toast at
			// once and makes a timed one expire on the next frame.
			escapeEvent = () =>{
				if ( toast.state == State.Opened ) {
					if( toast.isNoneLimit )
					{
						toast.ViewOut();
					}
					else
					{
						toast.lifeTime = toast.limitTime;
					}
				}
			};
		}
		toast.escapeEvent = escapeEvent;
		
		return toast;
	}

	static Toast CreateWithPrefab( string prefab, System.Action<GameObject> initEvent, float limitTime, System.Action closeEvent, bool isNoneLimit, System.Action escapeEvent)
	{
		// インスタンス化
		GameObject toastPrefab = Unity.LoadPrefab( ToastPrefab );
		Toast toast = toastPrefab.GetComponent<Toast>();

		// データをセットして返す
		toast.message.gameObject.SetActive( false );

		if ( isNoneLimit ){
			toast.limitTime = 0;
		} else {
			toast.limitTime = limitTime;
		}

		toast.isNoneLimit = isNoneLimit;
		toast.closeEvenet = closeEvent;

		// If the prefab fails to load, SetObject returns null and initEvent is skipped, but the
		// toast still opens.
		GameObject prefabObject = toast.SetObject( prefab );
		if ( initEvent != null && prefabObject != null ) {
			initEvent( prefabObject );
		}

		// キーボードのデフォルトキーの挙動を上書きしている
		if( escapeEvent == null )
		{
			escapeEvent = () =>{
				if ( toast.state == State.Opened ) {
					if( toast.isNoneLimit )
					{
						toast.ViewOut();
					}
					else
					{
						toast.lifeTime = toast.limitTime;
					}
				}
			};
		}
		toast.escapeEvent = escapeEvent;
		
		return toast;
	}

	// GUIを表示する
	private void ViewIn()
	{
		SoundManager.Instance.PostEvent( SoundEvents.Se.Common.PlayPopOpen );

		// validateMask blocks input through the open animation and is hidden again in OnOpened.
		state = State.Opening;
		// 演出
		ScaleTo( Vector3.one, OpenedEvent );

		validateMask.SetActive( true );
	}

	// GUIを非表示にして解放する
	private void ViewOut()
	{
		SoundManager.Instance.PostEvent( SoundEvents.Se.Common.PlayPopClose );
		
		state = State.Closing;
		// 演出
		ScaleTo( Vector3.zero, ClosedEvent );
		// The mask is shown again for the close animation and is not hidden afterwards, since
		// OnClosed destroys the toast.
		validateMask.SetActive( true );
	}

	// 演出
	private void ScaleTo( Vector3 size, string completeFunction )
	{
		// Tweens the container's local scale over TransitionTime (0.3 s) with easeInCubic,
		// ignoring Time.timeScale, then calls the named method on this GameObject.
		iTween.ScaleTo( contentContainer.gameObject,
		                iTween.Hash( new object[]{ 
			"x", size.x, "y", size.y, "z", size.z,
			"time", TransitionTime,
			"islocal", true,
			"easetype", iTween.EaseType.easeInCubic,
			"onComplete", completeFunction,
			"onCompleteTarget", base.gameObject,
			"ignoreTimeScale", true,
		} ) );
	}

	private void OnOpened()
	{
		// Opened is the only state in which the timer and the default escape act.
		state = State.Opened;
		
		// 入力制限用のマスクを消す
		validateMask.SetActive( false );
	}

	private void OnClosed()
	{
		// Pairs with the registration in Awake; OnDestroy repeats it only during level loading.
		BackKeyManager.Instance.UnregisterPopup();

		state = State.Closed;

		if ( closeEvenet != null ) {
			closeEvenet();
		}

		// instance is cleared before PopupCacheManager.Close, so a cached toast reopened from
		// there passes the instance == null check. Destroy itself takes effect at the end of the
		// frame.
		Destroy(gameObject);
		instance = null;
		PopupCacheManager.Instance.Close();
	}

	private void OnEscape()
	{
		if ( escapeEvent != null ) {
			escapeEvent();
		}
	}

	// 引数にもっているプレハブをインスタンス化して、表示状態にセットする
	private GameObject SetObject( string prefab )
	{
		GameObject gameObject = Unity.LoadPrefab( prefab );
		// A failed load is logged and returned as null, which makes CreateWithPrefab skip
		// initEvent.
		if ( gameObject == null ) {
			Debug.LogError( "Toast.SetObject : The prefab is invalid!" );
			return null;
		}

		Unity.AddChild( contentContainer.gameObject, gameObject );
		Unity.SetLayer( gameObject.transform, contentContainer.gameObject.layer );
		return gameObject;
	}

	// 初期化処理
	private void Awake()
	{
		state = State.None;
		lifeTime = 0;
		limitTime = 0;
		// The container starts at zero scale so ViewIn's tween grows it from nothing; the toast
		// registers with BackKeyManager here and unregisters in OnClosed.
		contentContainer.gameObject.transform.localScale = Vector3.zero;
		BackKeyManager.Instance.RegisterPopup(this);
	}
	
	// 毎フレーム呼ばれる
	private void Update()
	{

		// 一定時間後に勝手に追い出しちゃうときの処理
		// 時間管理は表示中だけ測る
		if( state == State.Opened && !isNoneLimit )
		{
			// Time accumulates only in the Opened state, using scaled deltaTime. A 5-second limit
			// closes the toast about 5 seconds after the 0.3-second open tween ends. ViewOut
			// switches the state to Closing, so it is called only once.
			lifeTime += Time.deltaTime;

			if( lifeTime >= limitTime)
			{
				// 追い出す処理
				ViewOut();
			}
		}
	}
	
	private void OnDestroy()
	{
		// Only when a level load destroys the toast; a normal close has already unregistered in
		// OnClosed.
		if (Application.isLoadingLevel) {
			BackKeyManager.Instance.UnregisterPopup();
		}
	}

	/// <summary>
	/// Queued form of an Open call. str holds the message text or, when isUsePrefab is true, the
	/// prefab path, and PopupCacheManager.OpenNext uses isUsePrefab to pick which Open overload to
	/// call.
	/// </summary>
	public class ToastData : PopupCacheManager.PopupCacheData
	{
		public ToastData(string text, float limitTime, System.Action closeEvent, bool isNoneLimit, 
			             System.Action escapeEvent) : base(PopupCacheManager.PopupType.Toast)
		{
			this.str = text;
			this.initEvent = null;
			this.limitTime = limitTime;
			this.closeEvent = closeEvent;
			this.isNoneLimit = isNoneLimit;
			this.isUsePrefab = false;
			this.escapeEvent = escapeEvent;
		}

		public ToastData(string prefab, System.Action<GameObject> initEvent, float limitTime, System.Action closeEvent, bool isNoneLimit, 
			             System.Action escapeEvent) : base(PopupCacheManager.PopupType.Toast)
		{
			this.str = prefab;
			this.initEvent = initEvent;
			this.limitTime = limitTime;
			this.closeEvent = closeEvent;
			this.isNoneLimit = isNoneLimit;
			this.isUsePrefab = true;
			this.escapeEvent = escapeEvent;
		}
		
		public string str;
		public float limitTime;
		public System.Action<GameObject> initEvent;
		public System.Action closeEvent;
		public bool isNoneLimit;
		public bool isUsePrefab;
		public System.Action escapeEvent;
	}
}

/*
 * Builds a speech balloon at runtime and animates it in and out. CreateA loads the balloon prefab
 * and a content prefab, lets an optional init callback set up the content, copies the content's
 * UIWidget size onto the balloon widget, and parents the content under target and the balloon
 * under the caller's parent. Awake leaves the balloon at zero scale, so it stays hidden until Open
 * tweens it to one; Close tweens it back to zero. When each tween ends, iTween calls OnOpened or
 * OnClosed by name, which run the stored callbacks and, after Close(true), destroy the balloon.
 */
using System;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

/// <summary>
/// 吹き出し
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class Balloon : MonoBehaviour {
	// ---- constants -------------------------------------------------
	// Prefabs
	static readonly string BallonPrefab = "Default/Prefabs/UI/Common/Balloon";

	// アニメーションの時間
	static readonly float TransitionTimeDefault = 0.25f;

	// 表示後イベント
	static readonly string OpenedEvent = "OnOpened";

	// 非表示後イベント
	static readonly string ClosedEvent = "OnClosed";

	// デフォルトDepth
	const int DefaultDepth = 5;

	// ---- serialize field -------------------------------------------
	[SerializeField, ObjectLabel("自身にアタッチされたUIWidget", typeof(UIWidget))]
	UIWidget widget;

	/// <summary>
	/// Receives the content object as its child in CreateA, so content sits under this object
	/// rather than under the balloon root.
	/// </summary>
	[SerializeField, ObjectLabel("親となるオブジェクト", typeof(GameObject))]
	GameObject target;

	/// <summary>
	/// CreateA writes the requested depth onto this panel to set its draw order against other
	/// panels.
	/// </summary>
	[SerializeField, ObjectLabel("表示順制御のためのPanel", typeof(UIPanel))]
	UIPanel panel;

	// ---- public methods --------------------------------------------
	/// <value>変形時間</value>
	/// デフォルトは 0.25秒
	public float TransitionTime { get; set; }

	/// <value>吹き出しのオープンイベント</value>
	public Action<GameObject> OpenEvent {
		get { return openEvent; }
		set { openEvent = value; }
	}

	/// <value>吹き出しのクローズイベント</value>
	public Action CloseEvent {
		get { return closeEvent; }
		set { closeEvent = value; }
	}

	/// <summary>
	/// 吹き出しに表示するUIのゲームオブジェクト
	/// </summary>
	public GameObject Content {
		get { return content; }
	}

	/// <summary>
	/// 吹き出しを生成します
	/// </summary>
	/// <param name="parent">生成先のゲームオブジェクト</param>
	/// <param name="prefab">吹き出しに表示するゲームオブジェクトのResourcesパス</param>
	/// <param name="pivot">吹き出しの起点</param>
	/// <param name="depth">表示深度</param>
	public static Balloon Create(GameObject parent, string prefab, UIWidget.Pivot pivot = UIWidget.Pivot.Left,
		int depth = DefaultDepth) {
		return CreateA(parent, prefab, pivot, null, null, null, depth);
	}

	/// <summary>
	/// 吹き出しを生成します
	/// </summary>
	/// <param name="parent">生成先</param>
	/// <param name="prefab">吹き出しに表示するゲームオブジェクトのResourcesパス</param>
	/// <param name="pivot">吹き出しの起点</param>
	/// <param name="initEvent">吹き出しに表示するゲームオブジェクトのinit後のイベント</param>
	/// <param name="depth">表示深度</param>
	public static Balloon Create(GameObject parent, string prefab, UIWidget.Pivot pivot,
		Action<GameObject> initEvent, int depth = DefaultDepth) {
		// When a single Action<GameObject> is passed, this overload is chosen, so that callback
		// runs as the init event and not after opening.
		return CreateA(parent, prefab, pivot, initEvent, null, null, depth);
	}

	/// <summary>
	/// 吹き出しを生成します
	/// </summary>
	/// <param name="parent">生成先</param>
	/// <param name="prefab">吹き出しに表示するゲームオブジェクトのResourcesパス</param>
	/// <param name="pivot">吹き出しの起点</param>
	/// <param name="openedEvent">吹き出しの表示後のイベント</param>
	/// <param name="closeEvent">吹き出しの非表示後のイベント</param>
	/// <param name="depth">表示深度</param>
	public static Balloon Create(GameObject parent, string prefab, UIWidget.Pivot pivot,
		Action<GameObject> openedEvent, Action closeEvent, int depth = DefaultDepth) {
		// The first callback here runs after the open animation, not after the content is
		// initialised.
		return CreateA(parent, prefab, pivot, null, openedEvent, closeEvent, depth);
	}

	/// <summary>
	/// 吹き出しを生成します
	/// </summary>
	/// <param name="parent">生成先</param>
	/// <param name="prefab">吹き出しに表示するゲームオブジェクトのResourcesパス</param>
	/// <param name="pivot">吹き出しの起点</param>
	/// <param name="initEvent">吹き出しに表示するゲームオブジェクトのinit後のイベント</param>
	/// <param name="openedEvent">吹き出しの表示後のイベント</param>
	/// <param name="closeEvent">吹き出しの非表示後のイベント</param>
	/// <param name="depth">表示深度</param>
	public static Balloon Create(GameObject parent, string prefab, UIWidget.Pivot pivot,
		Action<GameObject> initEvent, Action<GameObject> openedEvent, Action closeEvent, int depth = DefaultDepth) {
		return CreateA(parent, prefab, pivot, initEvent, openedEvent, closeEvent, depth);
	}

	/// <summary>
	/// 吹き出しは表示する
	/// </summary>
	public void Open() {
		// When content is null, Open returns before resetting the scale, animating or playing the
		// pop sound.
		if (content == null) {
			return;
		}
		// サイズを戻す
		transform.localScale = Vector3.zero;

		// 表示変形アニメーション
		ScaleTo(Vector3.one, OpenedEvent);

		// The pop sound is posted as the animation starts, not when it ends.
		SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Common.PlayPopOpen);
	}

	/// <summary>
	/// 吹き出しを非表示にする
	/// </summary>
	/// <param name="isDestroy">自身を削除するか</param>
	public void Close(bool isDestroy = false) {
		// OnClosed reads this flag when the tween ends, so a second Close before then overwrites
		// it.
		this.isDestroy = isDestroy;

		// 非表示変形アニメーション
		ScaleTo(Vector3.zero, ClosedEvent);
	}

	// ---- private methods -------------------------------------------
	/// <summary>
	/// 吹き出しを生成します
	/// </summary>
	/// <param name="parent">生成先</param>
	/// <param name="prefab">吹き出しに表示するゲームオブジェクトのResourcesパス</param>
	/// <param name="pivot">吹き出しの起点</param>
	/// <param name="initEvent">吹き出しに表示するゲームオブジェクトのinit後のイベント</param>
	/// <param name="openedEvent">吹き出しの表示後のイベント</param>
	/// <param name="closeEvent">吹き出しの非表示後のイベント</param>
	/// <param name="depth">表示深度</param>
	/// <returns></returns>
	static Balloon CreateA(GameObject parent, string prefab, UIWidget.Pivot pivot,
		Action<GameObject> initEvent, Action<GameObject> openedEvent, Action closeEvent, int depth) {
		// If the balloon prefab fails to load, nothing is created and null is returned, so callers
		// must check the result.
		GameObject balloonGo = Unity.LoadPrefab(BallonPrefab);
		if (balloonGo == null) {
			Debug.LogError("Balloon.Open : Can not load balloon prefab!");
			return null;
		}

		Balloon balloon = balloonGo.GetComponent<Balloon>();
		balloon.widget.pivot = pivot;
		// If the content fails to load, the balloon object already loaded is destroyed so no empty
		// balloon is left behind.
		balloon.content = Unity.LoadPrefab(prefab);
		if (balloon.content == null) {
			Debug.LogError("Balloon.Open : Can not load the prefab! - " + prefab);
			Destroy(balloonGo);
			return null;
		}

		// initイベントで、必要なオプション項目のセットを行います
		// スコアを設定したり、デフォルトの値のセットなど有効な処理を想定しています
		if (initEvent != null) {
			// Runs before the size is read below, so any size change the init callback makes to
			// the content widget is picked up.
			initEvent.Invoke(balloon.content);
		}

		// 吹き出しのwidgetにサイズセット
		UIWidget contentWidget = balloon.content.GetComponentInChildren<UIWidget>();
		if (contentWidget == null) {
			Debug.LogWarning("Balloon.Open : Can not found UIWidget component!");
		} else {
			balloon.widget.width = contentWidget.width;
			balloon.widget.height = contentWidget.height;
		}

		// The balloon and all its children are then given the parent's layer.
		Unity.AddChild(balloon.target, balloon.content);
		Unity.AddChild(parent, balloonGo);
		Unity.SetLayer(balloonGo.transform, parent.layer);

		balloon.openEvent = openedEvent;
		balloon.closeEvent = closeEvent;
		balloon.TransitionTime = TransitionTimeDefault;
		balloon.panel.depth = depth;

		return balloon;
	}

	/// <summary>
	/// 変形アニメーション
	/// </summary>
	/// <param name="size"></param>
	/// <param name="completeFunction">変形終了後に実行するメソッド名</param>
	void ScaleTo(Vector3 size, string completeFunction) {
		// The completion handler is passed by method name, so iTween calls OnOpened or OnClosed on
		// this GameObject by name, and renaming those methods breaks the callbacks.
		// ignoreTimeScale keeps the tween running while Time.timeScale is zero.
		iTween.ScaleTo(gameObject,
			iTween.Hash(
				"x", size.x,
				"y", size.y,
				"z", size.z,
				"time", TransitionTime,
				"islocal", true,
				"easetype", iTween.EaseType.easeInCubic,
				"onComplete", completeFunction,
				"onCompleteTarget", gameObject,
				"ignoreTimeScale", true
			));
	}

	// 吹き出し表示後
	void OnOpened() {
		// Passes the content object to the open callback once the scale has reached one.
		if (openEvent != null) {
			openEvent.Invoke(content);
		}
	}

	// 吹き出し終了後
	void OnClosed() {
		// The close callback runs before Destroy is called, so it can still reach the balloon.
		if (closeEvent != null) {
			closeEvent.Invoke();
		}
		if (isDestroy) {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Falls back to the UIWidget on the same object, which RequireComponent makes sure exists.
	/// </summary>
	void Awake() {
		if (widget == null) {
			widget = GetComponent<UIWidget>();
		}
		TransitionTime = TransitionTimeDefault;
		transform.localScale = Vector3.zero;
	}

	private Action<GameObject> openEvent = null; // 吹き出し表示後のイベント

	private Action closeEvent = null; // 吹き出し終了後のイベント

	/// <summary>
	/// Serialized, but CreateA replaces it with the loaded content.
	/// </summary>
	[SerializeField, ObjectLabel("吹き出しオブジェクト", typeof(GameObject))]
	private GameObject content;

	private bool isDestroy = false; // 吹き出し削除を自動で行うか
}

/*
 * Slides one content object that carries a UIWidget up from below and back down again, as a bottom
 * sheet. The content is either a caller's GameObject or a loaded prefab. It is parented under
 * contentRoot, positioned from its height and given a SlideTransition. Open and Close start a
 * slide only from the settled Closed or Opened state, and the end of each slide advances the state
 * and fires the stored opened or closed callback. ReleaseContent destroys the content and
 * RemoveContent hands it back; one of them must run before new content can be set.
 */
using UnityEngine;
using System;
using Jalvezo.Utils;

public class BottomViewPopup : MonoBehaviour
{
    /// <summary>
    /// Parent that Set adds each new content under.
    /// </summary>
    [SerializeField, ObjectLabel("配置用オブジェクト", typeof(GameObject))]
    private GameObject contentRoot;

    // 実際に使う時まで読み込まないように変数にした
    private static readonly float ScreenOutMargin = 30;
    private static readonly float TransitionTime = 0.15f;
    private static readonly string CommonPrefabPath = "Default/Prefabs/UI/Common/BottomViewPopupCommon";

    /// <summary>
    /// UIWidget of the current content. Non-null means content is set: every SetContent overload
    /// refuses to overwrite it, and SetEvent, Open and Close require it.
    /// </summary>
    private UIWidget target;
    private SlideTransition transition;
    /// <summary>
    /// Slide length in both directions: content height plus ScreenOutMargin plus the caller's
    /// offsetY.
    /// </summary>
    private float transitionDistance;
    private Action openedEvent;
    private Action closedEvent;
    private State state = State.None;

    public bool IsSet
    {
        get
        {
            return this.target != null;
        }
    }

    /// <summary>
    /// Sound event names for the opening and closing slides. Each is read when a slide starts, and
    /// null or empty turns sound off for that slide.
    /// </summary>
    public string OpenSoundEvent { get;set; }
    public string CloseSoundEvent { get; set; }

    /// <summary>
    /// コンテンツを設定してPopupを使う場合に使用する。GO指定
    /// </summary>
    /// <param name="content">Content.</param>
    /// <param name="openedEvent">Opened event.</param>
    /// <param name="closedEvent">Closed event.</param>
    public GameObject SetContent(GameObject content, Action openedEvent = null, Action closedEvent = null) {
        return SetContentA(content, 0, openedEvent, closedEvent);
    }

    /// <summary>
    /// コンテンツを設定してPopupを使う場合に使用する。GO指定, OffsetY指定
    /// </summary>
    /// <param name="content">Content.</param>
    /// <param name="offsetY">Offset Y.</param>
    /// <param name="openedEvent">Opened event.</param>
    /// <param name="closedEvent">Closed event.</param>
    public GameObject SetContent(GameObject content, float offsetY, Action openedEvent = null, Action closedEvent = null)
    {
        return SetContentA(content, offsetY, openedEvent, closedEvent);
    }

    /// <summary>
    /// コンテンツを設定してPopupを使う場合に使用する。パス指定
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="openedEvent">Opened event.</param>
    /// <param name="closedEvent">Closed event.</param>
    public GameObject SetContent(string prefab, Action openedEvent = null, Action closedEvent = null) {
        // The path is passed to Unity.LoadPrefab, and no offset is applied.
        return SetContentA(prefab, 0, openedEvent, closedEvent);
    }

    /// <summary>
    /// コンテンツを設定してPopupを使う場合に使用する。パス指定, OffsetY指定
    /// </summary>
    /// <param name="prefab">Prefab.</param>
    /// <param name="openedEvent">Opened event.</param>
    /// <param name="closedEvent">Closed event.</param>
    public GameObject SetContent(string prefab, float offsetY, Action openedEvent = null, Action closedEvent = null)
    {
        return SetContentA(prefab, offsetY, openedEvent, closedEvent);
    }

    /// <summary>
    /// コンテンツに単純なボタンを設定してPopupを使う場合に使用する
    /// </summary>
    /// <param name="openedEvent">Opened event.</param>
    /// <param name="closedEvent">Closed event.</param>
    /// <returns></returns>
    public BottomViewPopupCommonController SetCommon(Action openedEvent = null, Action closedEvent = null)
    {
        var content = SetContentA(CommonPrefabPath, 0, openedEvent, closedEvent);
        // Null when SetContentA rejected the content; otherwise the controller component, which is
        // itself null if the prefab lacks one.
        return (content != null) ? content.GetComponent<BottomViewPopupCommonController>() : null;
    }

    /// <summary>
    /// コンテンツを終了時に呼んで内容を消す。
    /// </summary>
    public void ReleaseContent() {
        if (this.target == null) {
            return;
        }
        // None makes Open and Close refuse until new content is set, and makes a late
        // OnTransitionEnd fire no callback.
        this.state = State.None;
        this.transition = null;
        this.openedEvent = null;
        this.closedEvent = null;
        // Unity destroys the object at the end of the frame, so target is cleared here to let
        // SetContent accept new content at once.
        Destroy(this.target.gameObject);
        this.target = null;
    }

    /// <summary>
    /// コンテンツを消さずに削除。コンテンツ側でBottomViewPopupを制御はしたいとき。
    /// </summary>
    /// <returns>The content.</returns>
    public GameObject RemoveContent() {
        // Unlike ReleaseContent, this keeps the content alive. Its SlideTransition is destroyed,
        // the callbacks are dropped, and the object is moved out from under contentRoot to this
        // popup's parent, after which the caller owns it.
        this.state = State.None;
        Destroy(this.transition);
        this.openedEvent = null;
        this.closedEvent = null;
        var content = this.target.gameObject;
        content.transform.parent = gameObject.transform.parent;
        this.target = null;
        return content;
    }

    /// <summary>
    /// コンテンツのサイズが変わった時など。
    /// </summary>
    public void ResurveyContent(float offsetY = 0) {
        // offsetY is not remembered, so a popup set up with an offset must pass it again here. For
        // example, content grown to height 300 gives 300 + 30 + 0 = 330.
        SetPosition();
        this.transitionDistance = target.height + ScreenOutMargin + offsetY;
    }

    /// <summary>
    /// 値にイベントのセットのみを行う。
    /// </summary>
    /// <param name="openedEvent">Opened event.</param>
    /// <param name="closedEvent">Closed event.</param>
    public bool SetEvent(Action openedEvent = null, Action closedEvent = null) {
        if (target == null) {
            Debug.LogError("BottonViewPopup.SetEvent : Don't set target content!");
            return false;
        }
        // Both callbacks are replaced together; passing null clears one.
        this.openedEvent = openedEvent;
        this.closedEvent = closedEvent;
        return true;
    }

    /// <summary>
    /// 設定されたオブジェクトを表示する。
    /// </summary>
    public bool Open() {
        if (this.target == null) {
            Debug.LogError("BottonViewPopup.Open : Don't set target content!");
            return false;
        }
        // Only a settled Closed popup opens. During a slide or when Opened, the call returns false
        // and does nothing.
        if (this.state != State.Closed) {
            return false;
        }
        StartTransition();
        return true;
    }

    /// <summary>
    /// 設定されたオブジェクトを隠す。
    /// </summary>
    public bool Close() {
        if (this.target == null) {
            Debug.LogError("BottonViewPopup.Close : Don't set target content!");
            return false;
        }
        if (this.state != State.Opened) {
            return false;
        }
        StartTransition();
        return true;
    }

    private GameObject SetContentA(GameObject content, float offsetY, Action openedEvent, Action closedEvent) {
        if (this.target != null) {
            Debug.LogError("BottomViewPopup.SetContent : Already set content! If you want set that, after call ReleaseContent!");
            return null;
        }
        this.target = content.GetComponent<UIWidget>();
        // A rejected GameObject is left untouched; target stays null, so the popup remains empty.
        if (this.target == null) {
            Debug.LogError("BottomViewPopup.SetContent : The content is not have UIWidget component!");
            return null;
        }
        Set(content, offsetY, openedEvent, closedEvent);
        return content;
    }

    private GameObject SetContentA(string prefab, float offsetY, Action openedEvent, Action closedEvent) {
        if (this.target != null) {
            Debug.LogError("BottomViewPopup.SetContent : Already set content! If you want set that, after call ReleaseContent!");
            return null;
        }
        GameObject content = Unity.LoadPrefab(prefab);
        this.target = content.GetComponent<UIWidget>();
        if (this.target == null) {
            // Unlike the GameObject overload, this instance was created here, so it is destroyed
            // when rejected.
            Destroy(content);
            Debug.LogError("BottomViewPopup.SetContent : The content is not have UIWidget component!");
            return null;
        }
        Set(content, offsetY, openedEvent, closedEvent);
        return content;
    }

    private void Set(GameObject content, float offsetY, Action openedEvent, Action closedEvent) {
        // 下位から位置を変更してもらう
        Unity.AddChild(this.contentRoot, content);
        Unity.SetLayer(content.transform, gameObject.layer);
        // Runs after target is assigned, because SetEvent refuses a null target.
        SetEvent(openedEvent, closedEvent);
        // Content starts hidden, so the first call must be Open.
        this.state = State.Closed;
        SetPosition();
        AttachSlideTransition();
        // For example, height 200 with offsetY 20 gives 200 + 30 + 20 = 250.
        this.transitionDistance = target.height + ScreenOutMargin + offsetY;
    }

    /// <summary>
    /// Chooses the direction from the state: Opened slides Down into Closing, and Closed slides Up
    /// into Opening, both over transitionDistance; other states do nothing. The sound name and
    /// on/off flag are set on every start, so property changes take effect from the next slide.
    /// </summary>
    private void StartTransition() {
        switch(this.state) {
        case State.Opened:
            this.state = State.Closing;
            this.transition.SoundEvent = CloseSoundEvent;
            this.transition.IsEnableSound = !string.IsNullOrEmpty(CloseSoundEvent);
            this.transition.Direction = SlideTransition.TransitionDirection.Down;
            this.transition.StartTransition(this.transitionDistance);
            break;
        case State.Closed:
            this.state = State.Opening;
            this.transition.SoundEvent = OpenSoundEvent;
            this.transition.IsEnableSound = !string.IsNullOrEmpty(OpenSoundEvent);
            this.transition.Direction = SlideTransition.TransitionDirection.Up;
            this.transition.StartTransition(this.transitionDistance);
            break;
        }
    }

    /// <summary>
    /// The state advances before the callback runs, so a callback may call Close or Open straight
    /// away and still pass the state check. None, Opened and Closed are ignored here.
    /// </summary>
    private void OnTransitionEnd() {
        switch(this.state) {
        case State.Opening: 
            this.state = State.Opened;
            if (this.openedEvent != null) {
                this.openedEvent();
            }
            break;
        case State.Closing:
            this.state = State.Closed;
            if (this.closedEvent != null) {
                this.closedEvent();
            }
            break;
        }
    }

    private void AttachSlideTransition() {
        // The direction and distance given here are overwritten by each StartTransition.
        // TransitionTime fixes every slide at 0.15 seconds, and OnTransitionEnd is passed as the
        // callback that advances the state.
        this.transition = SlideTransition.Attach(target.gameObject, SlideTransition.TransitionDirection.Up, SlideTransition.TransitionDistance._100, TransitionTime, 0, OnTransitionEnd);
        this.transition.DisableAlphaTransition();
        this.transition.IsTransitionToCurrent = false;
    }

    private void SetPosition() {
        Vector3 pos = Vector3.zero;
        // For example, height 200 gives local y = -200 * 0.5 - 30 = -130, with x and z zero.
        pos.y = -target.height * 0.5f - ScreenOutMargin;
        this.target.transform.localPosition = pos;
    }

    /// <summary>
    /// Open is accepted only in Closed and Close only in Opened; the two moving states reject both.
    /// </summary>
    private enum State {
        None,      // 初期値及び消去後の値

        Opening,   // ボトムコンテンツが出ているとき
        Opened,    // ボトムコンテンツが完全に出ているとき
        Closing,   // ボトムコンテンツが隠れているとき
        Closed     // ボトムコンテンツが完全に隠れているとき
    }
}

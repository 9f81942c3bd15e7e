/*
 * Routes EasyTouch gestures to scene objects. While enabled it subscribes to EasyTouch's static
 * events, casts a ray from its camera through layerMask at the gesture position, and calls each
 * hit object's component that implements the matching receiver interface. Touch down requests an
 * input lock from InputValidater, and ordinary gestures are dropped unless that lock is held;
 * touch up and disabling release it. handlePriority picks whether drag or swipe events are wired,
 * and after a drag ends a coroutine can replay eased drag deltas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Jalvezo.Common
{
    /// <summary>
    /// タッチイベントを捌いてRaycast処理をするクラス
    /// Raycastはドラッグ終了場所に飛ばすだけで、
    /// ドロップ終了場所には飛ばさない
    /// </summary>
    [RequireComponent(typeof(EasyTouch))]
    public class EasyTouchHandler : MonoBehaviour
    {
        /// <summary>
        /// Chooses which event family EnableEasyTouch subscribes: Drag wires drag start, drag and
        /// drag end, while Swipe wires swipe start and end. Pinch, touch down and touch up are
        /// wired in both.
        /// </summary>
        public enum HandleType
        {
            Drag,
            Swipe
        }

        private static readonly HandleType DefaultHandlePriority = HandleType.Drag;

        /// <summary>
        /// The eased replay after a drag starts at this fraction of the last real drag delta.
        /// </summary>
        private const float SmoothRate = 0.8f;
        private const float DefaultWaitUnlockTime = 0.25f;
        private const float DefaultSmoothSec = 0.3f;

        private static readonly InputValidater.Group DefaultGroup = InputValidater.Group.Board;    // 基本的にEasyTouchHandlerはボード上に乗っている

        /// <summary>
        /// Enable and disable each switch on the current value, so a change made while enabled
        /// makes DisableEasyTouch remove the other family's handlers.
        /// </summary>
        public HandleType HandlePriority
        {
            get
            {
                return handlePriority;
            }
            set
            {
                handlePriority = value;
            }
        }

        public bool SmoothDrag
        {
            get
            {
                return smoothDrag;
            }
            set
            {
                smoothDrag = value;
            }
        }

        public float SmoothSec
        {
            get
            {
                return smoothSec;
            }
            set
            {
                smoothSec = value;
            }
        }

        public LayerMask LayerMask
        {
            get
            {
                return layerMask;
            }
            set
            {
                layerMask = value;
            }
        }

        public bool NguiPrevail  // NGUIのコライダがこれに重なっているとき、イベントは送らない
        {
            get
            {
                return nguiPrevail;
            }
            set
            {
                nguiPrevail = value;
            }
        }

        public Camera Camera
        {
            get
            {
                return camera;
            }
            set
            {
                camera = value;
            }
        }

        public InputValidater.Group InputGroup
        {
            get
            {
                return inputGroup;
            }
            set
            {
                inputGroup = value;
            }
        }

        public float WaitUnlockTime
        {
            get
            {
                return waitUnlockTime;
            }
            set
            {
                waitUnlockTime = value;
            }
        }

        /// <summary>
        /// Toggling the GameObject runs OnEnable or OnDisable, which subscribe or unsubscribe all
        /// gesture handlers; disabling also releases the lock.
        /// </summary>
        public bool InputEnabled
        {
            get
            {
                return gameObject.activeInHierarchy;
            }
            set
            {
                gameObject.SetActive(value);
            }
        }

        [SerializeField]
        private HandleType handlePriority = DefaultHandlePriority;  // DragかSwip
        [SerializeField]
        private bool smoothDrag = false;   // ドラッグ終了後、ドラッグ情報を遷移させて終わらせる
        [SerializeField]
        private float smoothSec = DefaultSmoothSec;    // ↑の秒数
        [SerializeField]
        private LayerMask layerMask;    // Easytouchのピックの条件にも設定する
        [SerializeField]
        private bool nguiPrevail = true;   // NGUIのUIのほうが優先する
        [SerializeField]
        private new Camera camera;  // layerMaskに対応するカメラ
        [SerializeField]
        private InputValidater.Group inputGroup = DefaultGroup;
        [SerializeField]
        private float waitUnlockTime = DefaultWaitUnlockTime;

        private EasyTouch easyTouch;
        private ISwipeReceiver pickedSwipeReceiver;
        private Gesture lastDragGesture;
        /// <summary>
        /// Lock from InputValidater for the current touch. While it is null, PreInvoke drops
        /// ordinary gestures.
        /// </summary>
        private InputLockInfo locker;
        private bool isPinching = false;
        private bool isDragging = false;

        /// <summary>
        /// A touch up that ends a drag or a swipe only clears that state, so ITouchUpReceiver is
        /// called only for touches that were neither. The lock is released in every case.
        /// </summary>
        private void OnTouchUp(Gesture gesture)
        {
            if (isDragging)    // ドラッグ後のタッグアップは抑止
            {
                isDragging = false;
            }
            else if (pickedSwipeReceiver != null)   // スワイプ後も抑止
            {
                pickedSwipeReceiver = null;
            }
            else
            {
                PreInvoke<ITouchUpReceiver>(gesture, handler =>
                {
                    handler.OnTouchUp(gesture);
                });
            }
            Unlock();
        }

        private void OnDrag(Gesture gesture)
        {
            if (isPinching)    // ピンチ中はドラッグを抑止
            {
                return;
            }

            // lastDragGesture is stored only when a hit object has a drag receiver, so drags over
            // empty space never start smoothing.
            PreInvoke<IDragReceiver>(gesture, handler =>
            {
                lastDragGesture = gesture;
                handler.OnDrag(gesture);
            });
        }

        private void OnPinchIn(Gesture gesture)
        {
            PreInvoke<IPinchInReceiver>(gesture, handler =>
            {
                handler.OnPinchIn(gesture);
            });
        }

        private void OnPinchOut(Gesture gesture)
        {
            PreInvoke<IPinchOutReceiver>(gesture, handler =>
            {
                handler.OnPinchOut(gesture);
            });
        }

        private void OnSwipeStart(Gesture gesture)
        {
            // If several hit objects are swipe receivers, each overwrites the field and the last
            // one enumerated is kept.
            PreInvoke<ISwipeReceiver>(gesture, handler =>
            {
                pickedSwipeReceiver = handler;
            });
        }

        private void OnSwipeEnd(Gesture gesture)
        {
            PreInvoke<ISwipeReceiver>(gesture, handler =>
            {
                if (pickedSwipeReceiver != handler)    // OnSwipeStartされたほうだけ手続きを進める
                {
                    return;
                }
                handler.OnSwipe(gesture);
            });
        }

        /// <summary>
        /// Shared gate for every dispatch. It returns early when nguiPrevail is set and NGUI is
        /// under the touch, then returns again when no lock is held unless ignoreLock is true.
        /// Otherwise it calls invoker once for each hit object on which GetComponent finds a T.
        /// ignoreLock skips only the lock test, not the NGUI test.
        /// </summary>
        private void PreInvoke<T>(Gesture gesture, Action<T> invoker, bool ignoreLock = false) where T : class
        {
            if (nguiPrevail && IsHitNgui(gesture))    // カメラからRayを発射して、NGUIのコライダに当たったらイベントを中止する
            {
                return;
            }

            var isAlreadyLock = locker == null;
            if (!ignoreLock && isAlreadyLock)    // 操作待ち時間中は以下の処理をしない
            {
                return;
            }

            var objs = GetHandleObjectsEnumerator(gesture);
            while (objs.MoveNext())    // Rayで当たったコライダを持っているオブジェクトを取ってくる
            {
                var obj = objs.Current;

                var receiver = obj.transform.GetComponent(typeof(T)) as T;
                if (receiver == null)    // 操作イベントを受け取った処理があるか確認
                {
                    continue;
                }

                invoker(receiver);
            }
        }

        /// <summary>
        /// NGUIのコライダに当たるかどうか
        /// </summary>
        private bool IsHitNgui(Gesture gesture)
        {
            // The touch position is clamped into the camera's pixel rectangle first, so a point at
            // x = -5 is tested at x = 0.
            var pos = new Vector2(
                Mathf.Clamp(gesture.position.x, 0, camera.pixelWidth),
                Mathf.Clamp(gesture.position.y, 0, camera.pixelHeight)
                );

            return UICamera.Raycast(pos);
        }

        /// <summary>
        /// As an iterator, it casts the ray only on the first MoveNext and then yields each hit
        /// collider's GameObject in turn.
        /// </summary>
        private IEnumerator<GameObject> GetHandleObjectsEnumerator(Gesture gesture)
        {
            var ray = camera.ScreenPointToRay(gesture.position);
            var hits = Physics.RaycastAll(ray, Mathf.Infinity, layerMask);  // レイを飛ばして、ヒットしたコライダをすべて格納する
            foreach (var hit in hits)
            {
                yield return hit.collider.gameObject;
            }
        }

        private void OnPinch(Gesture gesture)
        {
            isPinching = true;
        }

        private void OnPinchEnd(Gesture gesture)
        {
            isPinching = false;
        }

        private void OnDragStart(Gesture gesture)
        {
            isDragging = true;
        }

        private void OnDragEnd(Gesture gesture)
        {
            if (smoothDrag && lastDragGesture != null)
            {
                StartCoroutine(StartSmoothRoutine());
            }
        }

        /// <summary>
        /// Replays the drag for smoothSec seconds. Each frame it eases the delta from SmoothRate
        /// times the last real delta toward zero, moves a copied gesture by that delta, and sends
        /// it to drag receivers hit at the last real drag position. It passes ignoreLock because
        /// the touch up has already released the lock, and it stops early on a left mouse button
        /// press. Example: a last delta of (10, 0) with smoothSec 0.3 starts at (8, 0); at 0.15 s
        /// per is 0.5 and SmoothStep yields (4, 0).
        /// </summary>
        private IEnumerator StartSmoothRoutine()
        {
            var emulateGesture = new Gesture()
            {
                deltaPosition = lastDragGesture.deltaPosition,
                position = lastDragGesture.position,
                deltaTime = lastDragGesture.deltaTime
            };

            var startSec = Time.time;
            var finishSec = Time.time + smoothSec;

            // ゲームオブジェクトはスマートフォン同様、Deltaが画面ピクセルで変化するので暫定的に設定
            var from = lastDragGesture.deltaPosition * SmoothRate;
            var to = Vector2.zero;

            while (Time.time < finishSec)
            {
                yield return null;

                if (Input.GetMouseButtonDown(0))
                {
                    break;
                }

                var per = (Time.time - startSec) / smoothSec;
                var deltaPos = new Vector2(
                    Mathf.SmoothStep(from.x, to.x, per),
                    Mathf.SmoothStep(from.y, to.y, per));

                emulateGesture.deltaPosition = deltaPos;
                emulateGesture.position += deltaPos;
                emulateGesture.deltaTime = Time.deltaTime;

                PreInvoke<IDragReceiver>(lastDragGesture, handler =>
                {
                    handler.OnDrag(emulateGesture);
                }, ignoreLock: true);
            }

            // Clearing this means a later drag end starts no replay unless a new drag has reached
            // a receiver.
            lastDragGesture = null;
        }

        /// <summary>
        /// Releases the lock with the same instance ID used in GetLock, then forgets it, so a
        /// second call does nothing.
        /// </summary>
        private void Unlock()
        {
            if (locker != null)
            {
                locker.Unlock(GetInstanceID());
                locker = null;
            }
        }

        /// <summary>
        /// Touch down requests a lock only if none is held and the ray hits at least one object on
        /// layerMask; with nguiPrevail, the touch must also not be over NGUI. GetLock is called
        /// once per hit, and a null result keeps whatever lock was already obtained.
        /// </summary>
        private void OnUpdateLock(Gesture gesture)
        {
            if (locker != null)
            {
                return;
            }

            PreInvoke<Collider>(gesture, _ =>
            {
                locker = InputValidater.Instance.GetLock(GetInstanceID(), waitUnlockTime, inputGroup) ?? locker;
            }, ignoreLock: true);
        }

        private void EnableEasyTouch()
        {
            EasyTouch.On_TouchDown += OnUpdateLock;
            EasyTouch.On_TouchUp += OnTouchUp;
            EasyTouch.On_PinchIn += OnPinchIn;
            EasyTouch.On_PinchOut += OnPinchOut;
            EasyTouch.On_Pinch += OnPinch;
            EasyTouch.On_PinchEnd += OnPinchEnd;

            switch (handlePriority)
            {
                case HandleType.Drag:
                    EasyTouch.On_Drag += OnDrag;
                    EasyTouch.On_DragStart += OnDragStart;
                    EasyTouch.On_DragEnd += OnDragEnd;
                    break;
                case HandleType.Swipe:
                    EasyTouch.On_SwipeStart += OnSwipeStart;
                    EasyTouch.On_SwipeEnd += OnSwipeEnd;
                    break;
            }
        }

        private void DisableEasyTouch()
        {
            EasyTouch.On_TouchDown -= OnUpdateLock;
            EasyTouch.On_TouchUp -= OnTouchUp;
            EasyTouch.On_PinchIn -= OnPinchIn;
            EasyTouch.On_PinchOut -= OnPinchOut;
            EasyTouch.On_Pinch -= OnPinch;
            EasyTouch.On_PinchEnd -= OnPinchEnd;

            switch (handlePriority)
            {
                case HandleType.Drag:
                    EasyTouch.On_Drag -= OnDrag;
                    EasyTouch.On_DragStart -= OnDragStart;
                    EasyTouch.On_DragEnd -= OnDragEnd;
                    break;
                case HandleType.Swipe:
                    EasyTouch.On_SwipeStart -= OnSwipeStart;
                    EasyTouch.On_SwipeEnd -= OnSwipeEnd;
                    break;
            }

            // Disabling also drops any held lock, so it does not outlive the subscriptions.
            Unlock();
        }

        private void Awake()
        {
            easyTouch = GetComponent<EasyTouch>();
            // EasyTouch's 3D picking uses the same layers as the dispatch raycast, and only Drag
            // mode registers the camera with EasyTouch.
            easyTouch.pickableLayers3D = layerMask;

            if (handlePriority == HandleType.Drag)
            {
                easyTouch.touchCameras.Add(new ECamera(camera, false));
            }
        }

        private void OnEnable()
        {
            // EasyTouch.instance is static, so the handler enabled most recently decides which
            // EasyTouch component is current.
            EasyTouch.instance = easyTouch;
            EnableEasyTouch();
        }

        private void OnDisable()
        {
            DisableEasyTouch();
        }

        private void OnDestroy()
        {
            DisableEasyTouch();
        }
    }
}

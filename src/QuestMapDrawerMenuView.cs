/*
 * Runs a drawer menu that slides in and out, and lets the player join a multiplayer room by
 * entering a room code. A four-step state machine (Opening, Opened, Closing, Closed) controls
 * clicks. Open and Close start the shared SlideTransition, and its end callback OnTransitionEnd
 * settles the state and shows or hides the mask. Initialize must run first, because it creates the
 * transition and moves the state off None. Joining connects with a room-code filter and then
 * either loads the room scene or shows a translated error toast.
 */
using System;
using System.Linq;
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class QuestMapDrawerMenuView : MonoBehaviour
{

    /// <summary>
    /// Viewの表示状態
    /// </summary>
    private enum State
    {
        /// <summary>
        /// Default value of the state field. Until Initialize sets Closed, OnDrawerClick and
        /// OnMaskAreaTouch ignore all input.
        /// </summary>
        None,
        Opening,
        Opened,
        Closing,
        Closed,
    }

    // ルーム参加失敗時のエラーコード
    private const int ErrorNotFoundRoom = 32758;
    /// <summary>
    /// FailedJoinRoom matches these codes to messages. ErrorNotFoundRoom is also raised locally in
    /// JoinRoom when the connect call returns no rooms.
    /// </summary>
    private const int ErrorFullRoom = 32765;
    private const int ErrorPlayingRoom = 32764;
    private const int ErrorUnrelease = 32768;
    private const int ErrorClosedSpecialStage = 32769;

    [SerializeField]
    private GameObject drawer;

    [SerializeField]
    private GameObject mask;

    [SerializeField]
    private float transitionDistance;

    [SerializeField]
    private float transitionTime;

    [SerializeField]
    private OfferAreaListView offerListView;

    [SerializeField]
    private GameObject drawerArrow;

    private static readonly Vector3 drawArrowBaseRotation = Vector3.zero;
    /// <summary>
    /// A 180-degree turn around Y flips the arrow while the drawer is open. Close rotates it back
    /// to zero.
    /// </summary>
    private static readonly Vector3 drawArrowMovedRotation = new Vector3(0, 180, 0);

    private State state;

    private SlideTransition slideTransition;

    /// <summary>
    /// Set as soon as Open or Close starts, so it reports the target side. The state field reports
    /// whether the slide has finished.
    /// </summary>
    public bool IsOpend { get; private set; }

    public void Initialize()
    {
        state = State.Closed;
        mask.SetActive(false);
        offerListView.Initialize();
        // The same SlideTransition serves both directions, and OnTransitionEnd runs when each
        // slide finishes.
        slideTransition = SlideTransition.Attach(drawer, SlideTransition.TransitionDirection.Right, SlideTransition.TransitionDistance._600,
           transitionTime, 0, OnTransitionEnd);
        slideTransition.IsTransitionAlpha = false;
        slideTransition.IsTransitionToCurrent = false;
        IsOpend = false;
    }

    public void OpenOfferAreaView(bool isSpecial)
    {
        offerListView.Open(CurrentQuest.Instance.Difficulty, isSpecial);
    }

    public void OnDrawerClick()
    {
        // アクセサリー上限のときはポップアップ表示
        if (AccessoryLimitChecker.IsAccessoriesPossessionLimit())
        {
            AccessoryLimitChecker.OpenAccessoriesPossessionLimitPopup(true);
            return;
        }

        // While Opening or Closing, neither branch matches, so clicks during a slide are dropped
        // and cannot restart it.
        if (state == State.Opened)
        {
            Close();
            return;
        }

        if (state == State.Closed)
        {
            Open();
        }
    }

    public void OnMaskAreaTouch()
    {
        if (state == State.Opened)
        {
            Close();
        }
    }

    public void OnIdInputButtonClick()
    {
        MultiIdInputController.Open(roomCode =>
        {
            // The entered code is converted to int. The input popup closes as soon as the join
            // begins, not when it succeeds.
            JoinRoom(Convert.ToInt32(roomCode));
            MultiIdInputController.Close();
        }, null);
    }

    public void OnMultiOfferButtonClick()
    {
        OpenOfferAreaView(false);
    }

    private void Open()
    {
        state = State.Opening;
        // The direction is set on every call because Close switches the shared transition to Left.
        slideTransition.Direction = SlideTransition.TransitionDirection.Right;
        slideTransition.StartTransition(transitionDistance);

        //　開いた時に矢印回転
        TransitionManager.Instance.RotateTo(drawerArrow, drawArrowMovedRotation, transitionTime);
        IsOpend = true;
        SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlaySlideIn);

    }

    private void Close()
    {
        state = State.Closing;
        slideTransition.Direction = SlideTransition.TransitionDirection.Left;
        slideTransition.StartTransition(transitionDistance);

        //　閉じた時に矢印回転
        TransitionManager.Instance.RotateTo(drawerArrow, drawArrowBaseRotation, transitionTime);
        IsOpend = false;
        SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlaySlideOut);
    }

    private void OnTransitionEnd()
    {
        if (state == State.Opening)
        {
            // The mask is enabled only once the slide has fully opened. A touch on it calls Close
            // through OnMaskAreaTouch, so a touch during the opening slide cannot close the
            // drawer.
            mask.SetActive(true);
            state = State.Opened;
        }
        else if (state == State.Closing)
        {
            mask.SetActive(false);
            state = State.Closed;
        }
    }

    private void JoinRoom(int roomCode)
    {
        var prop = new PhotonRoomFilterProperty { RoomCode = roomCode };
        PhotonService.Instance.Connect(prop,
            rooms =>
            {
                // An empty search result is reported the same way as the server's not-found code.
                if (!rooms.Any())
                {
                    FailedJoinRoom(ErrorNotFoundRoom);
                    return;
                }
                // Only the first matching room is tried. Success loads the room scene, and failure
                // passes the error code to FailedJoinRoom.
                PhotonService.Instance.JoinRoom(rooms.First(), GotoRoomScene, FailedJoinRoom);
            },
            cause =>
            {
                // A connection failure shows a toast with the numeric cause and skips
                // FailedJoinRoom and its disconnect.
                Toast.Open(Localizer.Translate(DictionaryKeys.MultiRoom.ConnectError, (int)cause));
            });
    }

    private void GotoRoomScene()
    {
        SceneManager.GotoSceneWithMenuSetAsync(SceneName.QuestMultiRoom);
    }

    private void FailedJoinRoom(int errorCode)
    {
        var message = string.Empty;
        switch (errorCode)
        {
            case ErrorNotFoundRoom:
                message = Localizer.Translate(DictionaryKeys.MultiRoom.NotFound);
                break;
            case ErrorFullRoom:
                message = Localizer.Translate(DictionaryKeys.MultiRoom.Full);
                break;
            case ErrorPlayingRoom:
                message = Localizer.Translate(DictionaryKeys.MultiRoom.Started);
                break;
            case ErrorUnrelease:
                message = Localizer.Translate(DictionaryKeys.MultiRoom.UnreleaseStage);
                break;
            case ErrorClosedSpecialStage:
                message = Localizer.Translate(DictionaryKeys.MultiRoom.ClosedSpecialStage);
                break;
            default:
                // Unlisted codes produce the common error text with the code inserted.
                message = Localizer.Translate(DictionaryKeys.MultiRoom.CommonError, errorCode);
                break;
        }

        // The toast opens only after the disconnect completes, so it appears once the session is
        // closed.
        PhotonService.Instance.Disconnect(() =>
        {
            Toast.Open(Localizer.Translate(message));
        });
    }
}

/*
 * Builds and runs a sequence of tutorial mask steps. Callers Stack step data in order. Exec links
 * each step's Next to the following step's Exec, sets the last step's Next to the optional finish
 * handler, and starts the first step. Each step hands its Next to TutorialMaskController.SetEvent,
 * so the chain moves on whenever that event fires. A static flag tells other code that a mask
 * sequence is showing until Release is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestTutorialMaskController
{
    List<QuestTutorialMaskData> datas = new List<QuestTutorialMaskData>();

    public void Stack(QuestTutorialMaskData data)
    {
        datas.Add(data);
    }

    public void Exec(Action finishHandler = null)
    {
        // With nothing stacked, nothing runs, the finish handler is not called and the visibility
        // flag is left unchanged.
        if (0 < datas.Count) {
            QuestTutorialMaskData latestData = datas[0];
            for (int i = 1; i < datas.Count; i++) {
                // Any nextHandler given when a step was created is overwritten here for every
                // stacked step.
                latestData.Next = datas[i].Exec;
                latestData = datas[i];
            }
            // Checking finishHandler inside the lambda lets the last step end quietly when no
            // handler was given.
            latestData.Next = () =>
            {
                if (finishHandler != null) {
                    finishHandler ();
                }
            };
            // The first step runs before the flag is set, so anything it does synchronously still
            // sees the previous flag value.
            datas[0].Exec();
            IsVisibleMask = true;
        }
        // The list is emptied in every case; stacked steps stay reachable only through the
        // closures, so a new sequence can be stacked at once.
        datas.Clear();
    }

    public void Release()
    {
        IsVisibleMask = false;
    }

    /// <summary>
    /// Static, so it is shared by every instance, and one Release clears it for all of them.
    /// </summary>
    public static bool IsVisibleMask
    {
        get;
        private set;
    }
}

/// <summary>
/// One step of a mask sequence: the mask kind, its text and text placement, the cut-out rectangle
/// and the arrow flag. Exec applies them to the given TutorialMaskController.
/// </summary>
public class QuestTutorialMaskData
{
    public QuestTutorialMaskData(TutorialMaskController maskController, QuestTutorialMaskType type, string description, TutorialUIPosition positionType, Rect holeRect, bool showArrow = false, Action nextHandler = null)
    {
        this.maskController = maskController;
        Type = type;
        Description = description;
        PositionType = positionType;
        HoleRect = holeRect;
        ShowArrow = showArrow;
        Next = nextHandler;
    }

    /// <summary>
    /// Leaves HoleRect at the default Rect, which suits Mask and UpdateDescription steps that show
    /// no hole.
    /// </summary>
    public QuestTutorialMaskData(TutorialMaskController maskController, QuestTutorialMaskType type, string description, TutorialUIPosition positionType, bool showArrow = false, Action nextHandler = null)
    {
        this.maskController = maskController;
        Type = type;
        Description = description;
        PositionType = positionType;
        ShowArrow = showArrow;
        Next = nextHandler;
    }

    public TutorialMaskController maskController
    {
        get;
        set;
    }

    public QuestTutorialMaskType Type
    {
        get;
        set;
    }

    public string Description
    {
        get;
        set;
    }

    public TutorialUIPosition PositionType
    {
        get;
        set;
    }

    public Rect HoleRect
    {
        get;
        set;
    }

    public bool ShowArrow
    {
        get;
        set;
    }

    public Action Next
    {
        get;
        set;
    }

    public static QuestTutorialMaskData Create(TutorialMaskController maskController, QuestTutorialMaskType type, string description, TutorialUIPosition positionType, Rect holeRect, bool showArrow = false, Action nextHandler = null)
    {
        return new QuestTutorialMaskData(maskController, type, description, positionType, holeRect, showArrow, nextHandler);
    }

    public static QuestTutorialMaskData Create(TutorialMaskController maskController, QuestTutorialMaskType type, string description, TutorialUIPosition positionType, bool showArrow = false, Action nextHandler = null)
    {
        return new QuestTutorialMaskData(maskController, type, description, positionType, showArrow, nextHandler);
    }

    public void Exec()
    {
        // A type outside these four does nothing and registers no Next, so a chain reaching it
        // stops there.
        switch (Type) {
        case QuestTutorialMaskType.Mask:
            ShowMask();
            break;
        case QuestTutorialMaskType.MaskWithHole:
            ShowMaskWithHole();
            break;
        case QuestTutorialMaskType.HoleTouchEnable:
            ShowMaskWithHoleTouchEnable();
            break;
        case QuestTutorialMaskType.UpdateDescription:
            UpdateDescription();
            break;
        }
    }

    void ShowMask()
    {
        maskController.gameObject.SetActive(true);
        maskController.HideHole();
        maskController.InitDescriptionUI(Description, PositionType, 0f, ShowArrow);
        maskController.SetEnabledEntireMaskCollider(true);
        maskController.SetEvent(Next);
    }

    void ShowMaskWithHole()
    {
        maskController.gameObject.SetActive(true);
        maskController.InitHole(HoleRect);
        maskController.InitDescriptionUI(Description, PositionType, 0f, ShowArrow);
        maskController.SetEnabledEntireMaskCollider(true);
        maskController.SetEvent(Next);
    }

    void ShowMaskWithHoleTouchEnable()
    {
        maskController.gameObject.SetActive(true);
        maskController.InitHole(HoleRect);
        maskController.InitDescriptionUI(Description, PositionType, 0f, ShowArrow);
        // The entire-mask collider is disabled here, which is the only difference from
        // ShowMaskWithHole.
        maskController.SetEnabledEntireMaskCollider(false);
        maskController.SetEvent(Next);
    }

    /// <summary>
    /// Changes only the text and the next event; the mask object, hole and collider stay as the
    /// previous step left them.
    /// </summary>
    void UpdateDescription()
    {
        maskController.InitDescriptionUI(Description, PositionType, 0f, ShowArrow);
        maskController.SetEvent(Next);
    }
}

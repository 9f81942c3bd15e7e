/*
 * Shows a row of loading tips one at a time with page cursors, paging by buttons or by swipes.
 * Initialize spawns one TipsView per master, hands their texture loads to the load sequence and
 * shows the first page. Each page change wraps the index, marks the cursor, and runs two chained
 * container slides through TransitionManager, switching the visible tip between them.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;

public class TipsListView : MonoBehaviour, ISwipeReceiver
{
    const int StartIndex = 0;
    const float MoveTime = 0.12f;

    [SerializeField]
    GameObject tipsContainer;

    [SerializeField]
    List<UIToggle> cursors;

    [SerializeField]
    Vector3 slidAbsPos;

    List<TipsView> tipsViews = new List<TipsView>();
    int currentIndex;
    bool isDestroy;

    /// <summary>
    /// Expects at least one master and at least as many cursors as tips, since index 0 and later
    /// cursors[nextIndex] are used directly.
    /// </summary>
    public void Initialize(IEnumerable<LoadingMaster> masters, Jalvezo.Common.LoadSequence seq)
    {
        CreateTipsViews(masters, seq);

        InitCursor();

        currentIndex = 0;
        cursors[currentIndex].value = true;
        tipsViews[currentIndex].gameObject.SetActive(true);
    }

    #region ボタン

    public void OnLeftBtn()
    {
        var nextIndex = this.CalcIndex(this.currentIndex - 1);

        this.Slide(nextIndex, this.currentIndex);

        this.currentIndex = nextIndex;
    }

    public void OnRightBtn()
    {
        var nextIndex = this.CalcIndex(this.currentIndex + 1);

        this.Slide(nextIndex, this.currentIndex);

        this.currentIndex = nextIndex;
    }

    #endregion

    #region ISwipeReceiver (Description)

    /// <summary>
    /// スワイプ操作
    /// </summary>
    public void OnSwipe(Gesture gesture)
    {
        // A leftward swipe goes to the next tip and a rightward swipe to the previous one; other
        // directions are ignored.
        switch (gesture.swipe)
        {
            case EasyTouch.SwipeDirection.Left:
                this.OnRightBtn();
                break;

            case EasyTouch.SwipeDirection.Right:
                this.OnLeftBtn();
                break;
        }
    }

    #endregion

    #region プライベート

    /// <summary>
    /// Description生成
    /// </summary>
    void CreateTipsViews(IEnumerable<LoadingMaster> masters, Jalvezo.Common.LoadSequence seq)
    {
        var loadList = new List<ILoadItem>();

        foreach (var master in masters)
        {
            var tipsView = TipsView.Spawn();

            this.tipsViews.Add(tipsView);
            Jalvezo.Utils.Unity.AddChild(this.tipsContainer, tipsView.gameObject);

            loadList.Add(tipsView.Initialize(master));

            tipsView.gameObject.SetActive(false);
        }

        seq.AddLoadItems(loadList);
    }

    /// <summary>
    /// カーソル初期化
    /// </summary>
    void InitCursor()
    {
        for (var i = 0; i < this.cursors.Count; i++)
        {
            this.cursors[i].transform.parent.gameObject.SetActive(i < tipsViews.Count);
        }
    }

    /// <summary>
    /// インデックスを計算する
    /// </summary>
    int CalcIndex(int index)
    {
        var max = this.tipsViews.Count - 1;

        // Wraps around at both ends: with three tips, -1 becomes 2 and 3 becomes 0.
        index = index < 0 ? max : index;
        index = index > max ? 0 : index;

        return index;
    }

    void UpdateTips(int index)
    {
        for (var i = 0; i < this.tipsViews.Count; i++)
        {
            this.tipsViews[i].gameObject.SetActive(i == index);
        }
    }

    /// <summary>
    /// description move
    /// </summary>
    void Slide(int nextIndex, int currentIndex)
    {
        var targetPos = this.CalcTargetPosition(nextIndex, currentIndex);

        this.cursors[nextIndex].value = true;

        // The container first slides to minus the target offset. When that ends, the new tip is
        // shown, the container jumps to the target offset on the opposite side and slides back to
        // zero, so the old tip leaves one way and the new one comes in from the other.
        Jalvezo.Common.TransitionManager.Instance.MoveTo(
            this.tipsContainer,
            -targetPos,
            MoveTime,
            () =>
            {
                // TransitionManager persists across scenes, so this callback can run after this
                // view is destroyed; the flag stops it touching destroyed objects.
                if (this.isDestroy)
                {
                    return;
                }

                this.UpdateTips(nextIndex);

                this.tipsContainer.transform.localPosition = targetPos;

                Jalvezo.Common.TransitionManager.Instance.MoveTo(
                    this.tipsContainer,
                    Vector3.zero,
                    MoveTime);
            });
    }

    Vector3 CalcTargetPosition(int nextIndex, int currentIndex)
    {
        // Forward moves use slidAbsPos and backward moves its negative, but a jump between the two
        // ends counts as a wrap and flips it. Example with three tips: going right from 2 wraps to
        // 0, which first gives -slidAbsPos, and the flip returns slidAbsPos, the same as a normal
        // forward step.
        var direction = currentIndex < nextIndex ? this.slidAbsPos : -this.slidAbsPos;
        var abs = Mathf.Abs(nextIndex - currentIndex);

        if (abs == this.tipsViews.Count - 1)
        {
            return -direction;
        }

        return direction;
    }

    void OnDestroy()
    {
        this.isDestroy = true;
    }

    #endregion
}

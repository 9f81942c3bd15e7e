using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// 経路データ
/// </summary>
public class PanelRoutingData
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public PanelRoutingData()
    {
        // -1 means no index has been set yet. A new object starts disabled, in the same state Init
        // gives.
        StartFromIndex = -1;
        GoalFromIndex = -1;
        IsDisable = true;
        IsHold = false;
        IsPossibility = false;
        IsTouched = false;
    }

    /// <summary> 開始位置からの位置 </summary>
    public int StartFromIndex { get; private set; }

    /// <summary> 終了位置からの位置 </summary>
    public int GoalFromIndex { get; private set; }

    /// <summary> 無効フラグ </summary>
    public bool IsDisable { get; private set; }

    /// <summary> 保留フラグ </summary>
    public bool IsHold { get; private set; }

    /// <summary> 可能性フラグ </summary>
    public bool IsPossibility { get; private set; }

    /// <summary> 触らせたか </summary>
    public bool IsTouched { get; private set; }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        // Init must put back exactly the constructor's state, so that pooled objects can be
        // reused.
        StartFromIndex = -1;
        GoalFromIndex = -1;
        IsDisable = true;
        IsHold = false;
        IsPossibility = false;
        IsTouched = false;
    }
    
    /// <summary>
    /// 開始位置からのインデックス設定
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <param name="isTouched">触らせたか</param>
    public void SetStartFromIndex(int index, bool isTouched)
    {
        // Setting the start index is the only call that clears IsDisable.
        StartFromIndex = index;
        IsTouched = isTouched;
        IsDisable = false;
    }

    /// <summary>
    /// 終了位置からのインデックス設定
    /// </summary>
    /// <param name="index">インデックス</param>
    public void SetGoalFromIndex(int index)
    {
        // The goal index does not change IsDisable. A route only becomes enabled through
        // SetStartFromIndex.
        GoalFromIndex = index;
    }

    /// <summary>
    /// 可能性有効
    /// </summary>
    public void EnablePossibility()
    {
        IsPossibility = true;
    }

    /// <summary>
    /// 保留
    /// </summary>
    public void Hold()
    {
        // Hold also disables the route, so a later SetStartFromIndex is needed to enable it again.
        IsHold = true;
        IsDisable = true;
    }

    /// <summary>
    /// 動かした
    /// </summary>
    /// <param name="isTouched">触らせたか</param>
    public void Move(bool isTouched)
    {
        // IsHold follows the touch state, so an untouched move clears the hold.
        IsTouched = isTouched;
        IsHold = isTouched;
    }
}

using UnityEngine;

/// <summary>
/// パネル座標
/// </summary>
public struct QuestPanelIndex
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="x">列</param>
    /// <param name="y">行</param>
    public QuestPanelIndex(int x, int y) : this()
    {
        // x is the column and y is the row, so callers pass the column first.
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// パネル座標X -> 列
    /// </summary>
    public int x { get; set; }

    /// <summary>
    /// パネル座標y -> 行
    /// </summary>
    public int y { get; set; }
}

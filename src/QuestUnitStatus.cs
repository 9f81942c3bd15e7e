using UnityEngine;

/// <summary>
/// クエスト中のユニットのステータス.
/// </summary>
public class QuestUnitStatus
{
	/// <summary>
    /// コンストラクタ
    /// </summary>
    public QuestUnitStatus(float value, int turn)
	{
		this.value = value;
		this.turn = turn;
	}

	/// <summary>
	/// 値
	/// </summary>
	public float value { get; set; }
	/// <summary>
	/// ターン
	/// </summary>
	public int turn { get; set; }

    /// <summary>
    /// 値をセットする
    /// </summary>
    public void Set(float setValue, int setTurn)
	{
		// Overwrites value and turn together, so the turn count restarts from setTurn.
		this.value = setValue;
		this.turn = setTurn;
	}

    /// <summary>
    /// 値をセットする
    /// </summary>
    public void Set(ActionOptionData option)
	{
		// Replaces both fields from the option, so any earlier value and remaining turns are
		// overwritten rather than combined.
		this.value = option.Value;
		this.turn = option.Turn;
	}
}

using UnityEngine;

/// <summary>
/// クエスト中の時間経過で発生するイベントのステータス.
/// </summary>
public class QuestTimerStatus
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public QuestTimerStatus(float value, int turn)
	{
		// Holds the event's value and turn as given; nothing here checks or changes them.
		this.value = value;
		this.turn = turn;
	}

	/// <summary>
	/// value
	/// </summary>
	public float value { get; set; }
	/// <summary>
	/// turn
	/// </summary>
	public int turn { get; set; }
}

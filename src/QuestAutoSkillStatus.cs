using UnityEngine;

/// <summary>
/// クエスト中の自動スキルのステータス.
/// </summary>
public class QuestAutoSkillStatus
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public QuestAutoSkillStatus(int value1, int value2)
	{
		this.value1 = value1;
		this.value2 = value2;
	}

	/// <summary>
	/// Value1
	/// </summary>
	public int value1 { get; set; }
	/// <summary>
	/// Value2
	/// </summary>
	public int value2 { get; set; }

	/// <summary>
	/// 値を持っているかどうかの判定
	/// </summary>
	public bool IsExistValue
	{
		// True when either value is nonzero, so (0, 5) counts as holding a value; Add with
		// negatives can bring both back to zero and make this false.
		get { return (this.value1 != 0 || this.value2 != 0); }
	}

	/// <summary>
	/// 値をセット
	/// </summary>
	public void Set(int value1, int value2)
	{
		this.value1 = value1;
		this.value2 = value2;
	}

	/// <summary>
	/// 値をプラス
	/// </summary>
	public void Add(int value1, int value2)
	{
		// Adds to the current values rather than replacing them; in C#'s default unchecked context
		// an int overflow wraps around silently.
		this.value1 += value1;
		this.value2 += value2;
	}
}

/*
 * Splits a circle count of up to three digits and a chain count of up to two digits into
 * single-digit labels, leaving leading digits blank.
 */
using UnityEngine;

/// <summary>
/// リザルト画面での装飾を表示するクラス
/// </summary>
public class QuestUIResultEffect : MonoBehaviour
{
	[SerializeField]
	private UILabel chainDigit1Label;

	[SerializeField]
	private UILabel chainDigit2Label;

	[SerializeField]
	private UILabel digit1Label;

	[SerializeField]
	private UILabel digit2Label;

	[SerializeField]
	private UILabel digit3Label;

	/// <summary>
	/// 数値を設定する
	/// </summary>
	/// <param name="circle">回し数。</param>
	/// <param name="chain">超越数。</param>
	public void SetNum(int circle, int chain)
	{
		int circleNum = circle;
		int chainNum = chain;

		// A chain of 1 or less leaves both chain labels untouched. Example: 27 sets 2 and 7; 5
		// blanks the tens label.
		if (1 < chainNum)
		{
			if (chainNum >= 10)
			{
				chainDigit2Label.text = (chainNum / 10).ToString();

				chainNum -= chainNum / 10 * 10;
			}
			else
			{
				chainDigit2Label.text = null;
			}

			chainDigit1Label.text = chainNum.ToString();
		}

		// Digits are peeled off by subtracting the higher part: 347 gives 3, then 4 and 7; 1234
		// puts 12 in the hundreds label.
		if (circle >= 100)
		{
			digit3Label.text = (circleNum / 100).ToString();

			circleNum -= circleNum / 100 * 100;
		}
		else
		{
			digit3Label.text = null;
		}

		if (circle >= 10)
		{
			digit2Label.text = (circleNum / 10).ToString();

			circleNum -= circleNum / 10 * 10;
		}
		else
		{
			digit2Label.text = null;
		}

		digit1Label.text = circleNum.ToString();
	}
}

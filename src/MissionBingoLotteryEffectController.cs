/*
 * Shows the drawn panel number on the lottery effect and replaces any value outside 0–99 with 0,
 * so 120 is shown as "0".
 */
using Jalvezo.Common;
using UnityEngine;

public class MissionBingoLotteryEffectController : MonoBehaviour
{
    [SerializeField]
    private PwSystemText numText;

    #region Function

    /// <summary>
    ///   抽選結果の番号を表示.
    /// </summary>
    /// <param name="number">パネルの番号</param>
    public void SetNumber(int number)
    {
        if (number > 99 || number < 0)
        {
            // 0〜99の範囲外の値が来た場合は0にする
            number = 0;
        }

        numText.Text = number.ToString();
    }

    #endregion
}

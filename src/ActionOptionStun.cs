/*
 * Stuns each target that is not protected against stun, for the option's turn count.
 */
using System.Collections.Generic;

/// <summary>
/// キャラクタースタン状態
/// </summary>
public class ActionOptionStun : ActionOptionBase
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="option">オプション情報</param>
    /// <param name="target">対象ユニット</param>
    public ActionOptionStun(ActionOptionData option, List<IQuestUnit> target)
        : base(option, target) { }

    /// <summary>
    /// 実行
    /// </summary>
    public override void Invoke()
    {
        foreach (IQuestUnit unit in target)
        {
            // Protected units are skipped without any feedback.
            if (!unit.UnitData.IsProtectionAbnormal(QuestProbabiliityType.Stun))
            {
                // The duration comes from option.Turn, as it does for Seal.
                unit.UnitData.SetAbnormalStatus(QuestProbabiliityType.Stun, option.Turn);
            }
        }
    }
}

/*
 * Seals each target that is not protected against sealing, for the option's turn count.
 */
using System.Collections.Generic;

/// <summary>
/// キャラクター封印状態
/// </summary>
public class ActionOptionSeal : ActionOptionBase
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="option">オプション情報</param>
    /// <param name="target">対象ユニット</param>
    public ActionOptionSeal(ActionOptionData option, List<IQuestUnit> target)
        : base(option, target) { }

    /// <summary>
    /// 実行
    /// </summary>
    public override void Invoke()
    {
        foreach (IQuestUnit unit in target)
        {
            // Protected units are skipped. Only the seal check is made, and other protections are
            // not consulted.
            if (!unit.UnitData.IsProtectionAbnormal(QuestProbabiliityType.Seal))
            {
                // Unlike poison, this passes option.Turn as the duration.
                unit.UnitData.SetAbnormalStatus(QuestProbabiliityType.Seal, option.Turn);
            }
        }
    }
}

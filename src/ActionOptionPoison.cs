/*
 * Puts each target that is not protected against poison into the poison state.
 */
using System.Collections.Generic;

/// <summary>
/// キャラクター毒状態
/// </summary>
public class ActionOptionPoison : ActionOptionBase
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="option">オプション情報</param>
    /// <param name="target">対象ユニット</param>
    public ActionOptionPoison(ActionOptionData option, List<IQuestUnit> target)
        : base(option, target) { }

    /// <summary>
    /// 実行
    /// </summary>
    public override void Invoke()
    {
        foreach (IQuestUnit unit in target)
        {
            // Units that are protected against poison are skipped silently, with no effect or
            // sound.
            if (!unit.UnitData.IsProtectionAbnormal(QuestProbabiliityType.Poison))
            {
                // A turn count of 0 is passed here, whereas Seal and Stun pass option.Turn.
                unit.UnitData.SetAbnormalStatus(QuestProbabiliityType.Poison, 0);
            }
        }
    }
}

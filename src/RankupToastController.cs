/*
 * Shows a rank-up toast. Init writes the old and new rank, builds the bonus description from the
 * level master and a constant, then after Toast.TransitionTime plays an effect at the emitter and
 * the rank-up sound.
 */
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class RankUpToastController : MonoBehaviour
{
    /// <summary>
    /// エフェクトのパス
    /// </summary>
    private static readonly string EffectPath = "Default/Effects/Prefabs/Home/QuestResult/2120101070/2120101070";

    /// <summary>
    /// 元々のランク
    /// </summary>
    [SerializeField, ObjectLabel("元々のランク", typeof(UILabel))]
    UILabel rank;

    /// <summary>
    /// ランクアップ後のランク
    /// </summary>
    [SerializeField, ObjectLabel("ランクアップ後のランク", typeof(UILabel))]
    UILabel nextRank;

    /// <summary>
    /// ランクアップでの説明
    /// </summary>
    [SerializeField, ObjectLabel("ランクアップでの説明", typeof(UILabel))]
    UILabel detailText;

    /// <summary>
    /// エフェクトの発生位置
    /// </summary>
    [SerializeField,
         ObjectLabel("エフェクトの発生位置", typeof(GameObject))]
    GameObject emitter;

    public void Init(int rank, int nextRank)
    {
        this.rank.text = rank.ToString();
        this.nextRank.text = nextRank.ToString();

        SetDetail(rank, nextRank);

        TimeManager.Instance.Add(Toast.TransitionTime, () =>
        {
            EffectManager.Instance.Play(EffectPath, emitter);
            SoundManager.Instance.PostEvent(SoundEvents.Se.Result.PlayRankUp);
        });
    }

    /// <summary>
    /// ランクアップによって影響の出た詳細を追加する
    /// </summary>
    public void SetDetail(int rank, int nextRank)
    {
        // The bonus constant is multiplied by the number of ranks gained; for example, a constant
        // of 5 and a rise from rank 10 to 12 gives 10.
        var rankupBonusAmount = ConstantManager.GetValue(ConstantMasterKeys.PlayerLevelUpBonusAmount);

        using (var personLevelMasterConnection = new PersonLevelMasterConnection())
        {
            var rankMaster = personLevelMasterConnection.GetByLevel(rank);
            var nextRankMaster = personLevelMasterConnection.GetByLevel(nextRank);
            // The friend limit gain is the difference between the two levels' masters, and that
            // text line is left out when the gain is zero.
            var friendBonus = nextRankMaster.friend_limit - rankMaster.friend_limit;
            var staminaBonus = rankupBonusAmount * (nextRank - rank);
            // The text starts with the stamina line, adds the friend line only if non-zero, and
            // ends with the mana line formatted with staminaBonus.
            var detailText = Localizer.Translate(DictionaryKeys.Quest.RankupStamina);

            if (friendBonus != 0)
            {
                detailText += "\n" + Localizer.Translate(DictionaryKeys.Quest.RankupFriend, friendBonus);
            }
            detailText += "\n" + Localizer.Translate(DictionaryKeys.Quest.RankupMana, staminaBonus);

            // テキスト設定
            this.detailText.text = detailText;
        }
    }
}

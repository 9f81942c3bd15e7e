/*
 * Shows the player's rank and fills the experience gauge and balloon from the level master table.
 * SetPlayerRank must run before SetExp, which reads the stored level to find the current and next
 * level thresholds.
 */
using System.Linq;
using Peldaria;
using UnityEngine;

public class HeaderExpController : MonoBehaviour
{
    [ObjectLabel("ランク", typeof(UILabel))]
    [SerializeField]
    private UILabel playerRankLabel;

    [SerializeField]
    [ObjectLabel("経験値ゲージのスライダー", typeof(UISlider))]
    private UISlider expSlider;

    [ObjectLabel("経験値の吹き出し制御コンポーネント", typeof(HeaderBalloonController))]
    [SerializeField]
    private HeaderBalloonController controller;

    private int level;
    private int totalExp;

    private System.Collections.Generic.IEnumerable<PersonLevelMaster> allLevelMasterList;
    private PersonLevelMaster currentLevelMaster;
    private PersonLevelMaster nextLevelMaster;

    public void OnClickRank()
    {
        controller.OpenOrClose();
    }

    public void CloseBalloon()
    {
        controller.Close();
    }

    public void SetPlayerRank(int level)
    {
        this.level = level;
        playerRankLabel.text = level.ToString();
    }

    public void SetExp(int exp)
    {
        totalExp = exp;

        using (var levelMasterConnection = new PersonLevelMasterConnection())
        {
            allLevelMasterList = levelMasterConnection.GetAll();
            currentLevelMaster = levelMasterConnection.GetByLevel(level);

            // The number of level masters is taken as the top level; there the gauge is full and
            // the balloon shows 0 remaining.
            var maxLevel = allLevelMasterList.Count();
            if (level == maxLevel)
            {
                nextLevelMaster = currentLevelMaster;
                SetExpRatio(1.0f);
                controller.SetExp(totalExp, 0);
            }
            else
            {
                var nextLevel = level + 1;
                nextLevelMaster = levelMasterConnection.GetByLevel(nextLevel);

                var nextLevelExp = nextLevelMaster.level_exp;
                var currentLevelExp = currentLevelMaster.level_exp;
                // Progress within the level, e.g. current threshold 100, next 250 and total 175
                // give 75/150 = 0.5 with 75 remaining.
                var ratio = (float)(totalExp - currentLevelExp) / (nextLevelExp - currentLevelExp);
                var remain = nextLevelExp - totalExp;

                SetExpRatio(ratio);
                controller.SetExp(totalExp, remain);
            }
        }
    }

    private void SetExpRatio(float ratio)
    {
        expSlider.value = ratio;
    }
}

/*
 * Styles one ribbon header in the reward list: a frame sprite and a localized caption chosen by
 * reward type. Any type other than CompleteReward or BingoReward gets the same frame as
 * BingoReward with the normal caption.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;

public class MissionRewardRibbonItemView : MonoBehaviour {

    [SerializeField] UISprite bg;
    [SerializeField] UILabel descriptionLabel;

    public void Initialize(MissionBingoSceneController.RewardType rewardType)
    {
        switch (rewardType)
        {
            case MissionBingoSceneController.RewardType.CompleteReward:
                bg.spriteName = "com_frame_06";
                descriptionLabel.text = Localizer.Translate(DictionaryKeys.Bingo.RewardComplete);
                break;
            case MissionBingoSceneController.RewardType.BingoReward:
                bg.spriteName = "com_frame_16";
                descriptionLabel.text = Localizer.Translate(DictionaryKeys.Bingo.RewardLine);
                break;
            default :
                bg.spriteName = "com_frame_16";
                descriptionLabel.text = Localizer.Translate(DictionaryKeys.Bingo.RewardNormal);
                break;
        }
    }
}

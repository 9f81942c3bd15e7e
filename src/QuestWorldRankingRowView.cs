/*
 * Fills one ranking row. Ranks 1 to 3 show the leaf badge with the top label, and higher ranks
 * show the plain label. The background turns gold when the entry belongs to the current user's
 * person. Name and high score go to labels. A middle-size thumbnail of the person's leader in its
 * current job is built under the thumbnail container, with its icon, rarity, text and detail view
 * turned off.
 */
using Daughters;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class QuestWorldRankingRowView : MonoBehaviour {
    [SerializeField] private UILabel normalRankerLabel;
    [SerializeField] private UILabel topRankerLabel;
    [SerializeField] private GameObject topRankerLeaf;
    [SerializeField] private UISprite bg;
    [SerializeField] private UILabel name;
    [SerializeField] private UILabel score;
    [SerializeField] private UIWidget thumbnailContainer;


    public static readonly string PrefabPath = "Default/Prefabs/UI/QuestMap/Ranking/QuestWorldRankingRow";
    private static readonly int TopRankerLowerNum = 3;

    public void Initialize(RankingPerson rankingData) {
        this.normalRankerLabel.gameObject.SetActive(false);
        this.topRankerLeaf.SetActive(false);

        // Rank 3 takes the top style and rank 4 the normal label; a rank of 0 or below would also
        // take the top style.
        if (rankingData.rank <= TopRankerLowerNum) {
            this.topRankerLeaf.SetActive(true);
            this.topRankerLabel.text = rankingData.rank.ToString();
        } else {
            this.normalRankerLabel.gameObject.SetActive(true);
            this.normalRankerLabel.text = rankingData.rank.ToString();
        }

        if (rankingData.person.id == User.Instance.PersonId) {
            this.bg.color = new Color(0.91f, 0.68f, 0.0f);
        }

        this.name.text = rankingData.person.name;
        this.score.text = rankingData.highscore.ToString();

        LoadThumbnail(rankingData.person.leader, rankingData.person.leader.CurrentJob);
    }

    private void LoadThumbnail(PersonCharacter character, Job job) {
        var controller = CharacterThumbnailController.Create(character, job, CharacterThumbnailController.ThumbnailType.Middle,
            thumbnailContainer.gameObject, thumbnailContainer.depth);

        controller.HideIcon();
        controller.HideRarity();
        controller.HideText();
        controller.DisableShowDetail();
    }
}

/*
 * Fills one ranking row: one Init overload shows a friend's leader thumbnail, name and high score,
 * and the other shows the current user's party leader, name and the given score, colouring the
 * score when the ranking improved.
 */
using UnityEngine;

using Peldaria;
using Jalvezo;
using Jalvezo.Common;

public class ResultRankingItemController : MonoBehaviour
{
    private static readonly Color UpdateLabelColor = Colors.Base.Red;

    [ObjectLabel("サムネイル", typeof(CharacterThumbnailController))]
    [SerializeField]
    private CharacterThumbnailController thumbnail;

    [ObjectLabel("ユーザー名", typeof(UILabel))]
    [SerializeField]
    private UILabel name;

    [ObjectLabel("スコア", typeof(UILabel))]
    [SerializeField]
    private UILabel score;

    public void Init(FriendQuestStageResult friendResult)
    {
        thumbnail.SetData(friendResult.friend_person.leader, true);
        thumbnail.DisableShowDetail();

        this.name.text = friendResult.friend_person.name;
        this.score.text = friendResult.highscore.ToString();
    }

    public void Init(int highScore, bool isUpdate)
    {
        var leader = User.Instance.PersonInfo.CurrentParty.leader;

        thumbnail.SetData(leader.CharacterInfo.master, leader.JobInfo, leader.CharacterInfo.pre_registration);
        thumbnail.DisableShowDetail();

        this.name.text = User.Instance.PersonInfo.name;
        this.score.text = highScore.ToString();

        // The colour is only ever set here and never reset, so a row keeps it once it has been
        // marked.
        if (isUpdate)
        {
            this.score.color = UpdateLabelColor;
        }
    }
}

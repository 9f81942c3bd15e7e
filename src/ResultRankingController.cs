/*
 * Builds the ranking panel of the results screen. Init places the player's best score among the
 * top three friend scores, fills the row controllers in rank order and shows the best score; if no
 * friend list is given, it hides the panel instead. StartTransition reveals and starts the
 * slide-in. OnEndTransition sets IsEnd after a short delay, while Skip stops the slide and sets
 * IsEnd at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using Peldaria;
using Jalvezo.Common;

public class ResultRankingController : MonoBehaviour
{
    private static readonly float DelayTime = 0.4f;
    private static readonly Color UpdateLabelColor = Colors.Base.Red;

    [ObjectLabel("スライドイン制御コンポーネント", typeof(SlideTransition))]
    [SerializeField]
    private SlideTransition slideTransition;

    [ObjectLabel("ハイスコア", typeof(UILabel))]
    [SerializeField]
    private UILabel highScoreLabel;

    [ObjectLabel("ランキングの各アイテム", typeof(ResultRankingItemController))]
    [SerializeField]
    private List<ResultRankingItemController> rankingItem = new List<ResultRankingItemController>();

    [ObjectLabel("ランキング反映されないよ文言", typeof(GameObject))]
    [SerializeField]
    private GameObject notReflectText;

    public bool IsEnd
    {
        get;
        private set;
    }

    private bool isRankUp;

    private List<FriendQuestStageResult> friendResult = new List<FriendQuestStageResult>();

    /// <summary>
    /// Rows go in descending score order, and the player takes the first slot whose friend score is
    /// at or below the player's best, so ties rank the player higher. Example: friends 900, 700 and
    /// 500 with a last best of 600 and a new score of 800 give myIndex 1 and lastIndex 2, so the
    /// row counts as a rank-up.
    /// </summary>
    public void Init(int highScore, int lastHighScore, List<FriendQuestStageResult> friendResult)
    {
        // A null list means no ranking applies, so this shows the notice, hides the panel and sets
        // IsEnd, which keeps IsEnd from waiting on a transition that never runs.
        if (friendResult == null)
        {
            this.notReflectText.SetActive(true);

            this.gameObject.SetActive(false);

            this.IsEnd = true;

            return;
        }

        this.notReflectText.SetActive(false);

        // Only the top three friends are shown; with zero friends the field keeps its empty list
        // and the player takes slot 0.
        var count = friendResult.Count > 3 ? 3 : friendResult.Count;

        if (count > 0)
        {
            this.friendResult = friendResult.OrderByDescending(r => r.highscore).ToList();
        }

        var myHighScore =  highScore > lastHighScore ? highScore : lastHighScore;

        var myIndex = -1;
        var lastIndex = -1;

        for (var i = 0; i < count; i++)
        {
            if (myIndex < 0 && myHighScore >= this.friendResult[i].highscore)
            {
                myIndex = i;
            }

            if (lastIndex < 0 && lastHighScore >= this.friendResult[i].highscore)
            {
                lastIndex = i;
            }
        }

        // No friend at or below the score means last place, just after the shown friends.
        myIndex  = myIndex  == -1 ? count : myIndex;
        lastIndex = lastIndex == -1 ? count : lastIndex;

        var isRankUp = myIndex < lastIndex;

        var index = 0;

        // Friends fill the rows in order and skip the player's slot; rows beyond the player plus
        // count friends are hidden.
        for (var i = 0; i < rankingItem.Count; i++)
        {
            if (i == myIndex )
            {
                rankingItem[i].Init(myHighScore, isRankUp);
            }
            else if (index < count)
            {
                rankingItem[i].Init(this.friendResult[index]);
                index++;
            }
            else
            {
                rankingItem[i].gameObject.SetActive(false);
            }
        }

        highScoreLabel.text = myHighScore.ToString();
    }

    public void StartTransition()
    {
        slideTransition.gameObject.SetActive(true);
        slideTransition.StartTransition();
    }

    public void Skip()
    {
        if (IsEnd) return;

        slideTransition.StopTransition();

        TimeManager.Instance.ReleaseTimer();

        this.IsEnd = true;
    }

    public void OnEndTransition()
    {
        TimeManager.Instance.Add(DelayTime, () =>
        {
            IsEnd = true;
        });
    }

    void Awake()
    {
        IsEnd = false;

        slideTransition.gameObject.SetActive(false);
    }
}

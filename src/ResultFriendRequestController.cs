/*
 * Shows the players who helped in the quest, plays a stone-reward effect for each first encounter,
 * and lets the user send friend requests to chosen helpers. Init fills the list rows and counts
 * friends and new encounters. StartUpdate schedules the row animations, and EndTransition counts
 * finished rows; after the last one it either shows the request button or schedules the reward
 * effects. OnUpdate shows the button once every row animation and reward effect has finished, and
 * can open a review prompt. OnClickButton gathers the tapped rows and sends the requests one after
 * another from a queue, with error handlers that mostly move on to the next request.
 */
using LitJson;
using Peldaria;
using Jalvezo.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// フレンド申請機能の処理を制御します
/// </summary>
public class ResultFriendRequestController : QuestResultBaseController
{
    /// <summary>助けたユーザーの最大人数</summary>
    private static readonly int UserMax = 3;
    /// <summary>演出開始の遅延時間</summary>
    private static readonly float StartDelay = 0.5f;
    /// <summary>エフェクト演出開始までの時間</summary>
    private static readonly float EffectViewStartDelay = 0.6f;
    /// <summary>エフェクト演出間隔</summary>
    private static readonly float EffectDelay = 0.3f;
    /// <summary>報酬エフェクトのPath</summary>
    private static readonly string CommonRewardEffectPath = "Default/Effects/Prefabs/Home/Basic/2010101010/2010101010";
    /// <summary>初顔合わせで報酬にもらえるランク石のid</summary>
    private static readonly int stoneId = 100003;
    /// <summary>初の顔合わせ達成数100人</summary>
    private static readonly int maxAchieveCount = 100;

    /// <summary>
    /// タイトルラベル
    /// inspecter用
    /// </summary>
    [SerializeField]
    [ObjectLabel("タイトルラベル", typeof(UILabel))]
    private UILabel title;
    /// <summary>
    /// 助けたユーザーのリスト
    /// inspecter用
    /// </summary>
    [SerializeField]
    [ObjectLabel("助けてくれたユーザーのリスト", typeof(ResultUserListItemController))]
    private ResultUserListItemController[] listController = new ResultUserListItemController[UserMax];
    /// <summary>
    /// 初顔合わせボーナスのラベル
    /// inspecter用
    /// </summary>
    [ObjectLabel("初顔合わせボーナスのラベル", typeof(GameObject))]
    [SerializeField]
    private GameObject bonusLabel;
    /// <summary>
    /// 申請リクエストボタン
    /// inspecter用
    /// </summary>
    [SerializeField]
    [ObjectLabel("申請リクエストボタン", typeof(GameObject))]
    private GameObject requestButton;
    /// <summary>
    /// エフェクト発生位置
    /// inspecter用
    /// </summary>
    [SerializeField]
    [ObjectLabel("エフェクト発生位置", typeof(GameObject))]
    private GameObject[] effectEmitter = new GameObject[UserMax];

    /// <summary>シーンのコントローラ</summary>
    private QuestResultSceneController controller;
    /// <summary>画面に表示するユーザー</summary>
    private List<SimplePerson> helper = new List<SimplePerson>();
    /// <summary>アイコン表示アニメーションの完了数</summary>
    private int transitionCount;
    /// <summary>初顔合わせボーナスの演出数</summary>
    private int effectCount;
    /// <summary>演出がすでに表示開始されているかのフラグ</summary>
    private bool isViewEffect;
    /// <summary>申請を行うユーザーのデータ</summary>
    private List<SimplePerson> requestPersons;
    /// <summary>申請を行うリクエストのキュー</summary>
    private Queue<Dictionary<string, object>> requests;
    /// <summary>エラーハンドルを登録するテーブル</summary>
    private Dictionary<ErrorCode, Action> onError;
    /// <summary>レビューを要求するかどうか</summary>
    private bool isNeedIndueReview;
    /// <summary>助けた人の初顔合わせのボーナス数</summary>
    private int newEncountIncentiveCount;

    /// <summary>新しく顔を合わせた人の数</summary>
    public int NewUserCount { get; private set; }
    /// <summary>すでにフレンドのユーザーの数</summary>
    public int FriendCount { get; private set; }
    /// <summary>レビュー誘導が必要かどうか</summary>
    public bool IsNeedIndue { get; set; }

    /// <summary>
    /// 申請レートに参加しているかどうか
    /// </summary>
    public bool IsShow
    {
        // For example, three helpers who are all friends and no new encounters give false.
        get { return NewUserCount > 0 || FriendCount < helper.Count; }
    }

    /// <summary>
    /// 助けてくれたプレイヤーを登録する
    /// </summary>
    /// <param name="helper">フレンド申請を行うプレイヤー</param>
    /// <param name="friendIds">フレンドのユーザーのID</param>
    public void Init(SimplePerson helper, List<int> friendIds)
    {
        // Each call appends to the list but initialises row 0, and supporters are counted as
        // friends here.
        this.helper.Add(helper);
        bool isFriend = friendIds.Contains(helper.id);
        listController[0].Init(helper, false, false);
        if (isFriend || helper.IsSupporter)
        {
            FriendCount++;
        }
    }

    /// <summary>
    /// 助けてくれたプレイヤーを登録する
    /// </summary>
    /// <param name="helper">フレンド申請を行うプレイヤーリスト</param>
    /// <param name="friendIds">フレンド申請を行うプレイヤーのID</param>
    /// <param name="firstEncounters">初顔合わせボーナス申請を行うプレイヤー</param>
    public void Init(List<SimplePerson> helper, List<int> friendIds, List<Peldaria.OtherPerson> firstEncounters, int encoutAchieveCount, int encountAchieveSum)
    {
        // The review prompt is requested only when the sum is exactly 100 and the person has not
        // done the first-encounter review yet.
        IsNeedIndue = (encountAchieveSum == maxAchieveCount && !User.Instance.PersonInfo.review_first_encount_done);
        List<int> firstEncounterIds = firstEncounters.ConvertAll<int>(e => e.id);
        // The new-user count comes from this parameter, not from the size of firstEncounters, and
        // it sets how many reward effects ViewEffects plays.
        NewUserCount = encoutAchieveCount;
        // 初顔合わせが一人でもいれば、情報をセットする
        if (encoutAchieveCount != 0)
        {
            // The stone count for the reward effect is loaded only when at least one reward will
            // be shown.
            SetupConstants();
        }
        // The list is replaced, and each entry uses the row at the same index, so helper may have
        // no more entries than listController.
        this.helper = helper;
        // The count is rebuilt from scratch; unlike the single-helper Init, supporters are not
        // added here.
        FriendCount = 0;
        int i = 0;
        foreach (SimplePerson person in helper)
        {
            bool isFriend = friendIds.Contains(person.id);
            bool isFirstEncount = firstEncounterIds.Contains(person.id);
            listController[i].Init(person, isFirstEncount, isFriend);
            i++;
            if (isFriend)
            {
                FriendCount++;
            }
        }
    }

    /// <summary>
    /// 定数マスターの値を取得する
    /// </summary>
    private void SetupConstants()
    {
        newEncountIncentiveCount = ConstantManager.GetValue(ConstantMasterKeys.QuestFirstEncountBonusStoneCount);
    }

    /// <summary>
    /// 助けてくれたプレイヤーのアイコン演出を開始する
    /// </summary>
    public void StartTransition()
    {
        // Only as many rows as there are helpers are animated; any rows beyond that stay
        // untouched.
        for (int i = 0; i < helper.Count; i++)
        {
            listController[i].StartTransition();
        }
    }

    /// <summary>
    /// アイコンアニメーションが完了した時に呼ばれる
    /// </summary>
    public void EndTransition()
    {
        transitionCount++;
        // This acts only once every helper row has reported its animation as finished.
        if (transitionCount >= helper.Count)
        {
            // When everyone is already a friend and nobody is new, the button appears at once;
            // otherwise the reward effects start after a short delay and OnUpdate shows the button
            // later.
            if (FriendCount == helper.Count && NewUserCount == 0)
            {
                requestButton.SetActive(true);
            }
            else
            {
                //初回アプリでも初めての仲間が一人でもいたらエフェクトを表示させる
                TimeManager.Instance.Add(EffectViewStartDelay, () =>
                {
                    ViewEffects();
                });
            }
        }
    }

    /// <summary>
    /// フレンド申請ボタンがタップされた時に呼ばれる
    /// </summary>
    public void OnClickButton()
    {
        // A fresh list is built on each tap from the rows the user touched.
        requestPersons = new List<SimplePerson>();
        for (int i = 0; i < helper.Count; i++)
        {
            if(listController[i].IsTouched)
            {
                requestPersons.Add(listController[i].Helper);
            }
        }

        if (requestPersons.Count > 0)
        {
            SendFriendRequest();
        }
        else
        {
            // With nobody selected, no request is sent and the scene moves straight to the quest
            // map.
            sceneController.GotoQuestMap();
        }
    }

    /// <summary>シーンが開始された時に呼ばれた処理</summary>
    protected override void OnAwake()
    {
    }

    /// <summary>毎フレーム呼ばれる処理</summary>
    protected override void OnUpdate()
    {
        // The activeSelf check makes this run once. If EndTransition already showed the button,
        // this block is skipped, including the review prompt.
        if (!requestButton.activeSelf
            && transitionCount >= helper.Count
            && effectCount >= NewUserCount)
        {
            requestButton.SetActive(true);
            if (IsNeedIndue)
            {
                // The flag is cleared before the prompt opens so it is not opened again on later
                // frames.
                IsNeedIndue = false;
                OpenPopupInduceReview();
            }
        }
    }

    /// <summary>状態が演出開始へ遷移した時に呼ばれた処理</summary>
    protected override void StartUpdate()
    {
        gameObject.SetActive(true);

        if (NewUserCount == 0)
        {
            // The first-encounter bonus label is hidden when there is no bonus to show.
            bonusLabel.SetActive(false);
        }

        // The row animations start after a short delay once this controller is active.
        TimeManager.Instance.Add(EffectDelay, () => StartTransition());
    }

    /// <summary>
    /// 初回アプリの報酬エフェクトを表示する
    /// </summary>
    private void ViewEffects()
    {
        // The effects are staggered; for example, three new users start at 0, 0.3 and 0.6 seconds.
        float delay = 0f;
        for (int i = 0; i < NewUserCount; i++)
        {
            TimeManager.Instance.Add(delay, () => ViewRewordEffect());
            delay += EffectDelay;
        }
    }

    /// <summary>
    /// レビュー誘導ポップアップを表示する
    /// </summary>
    private void OpenPopupInduceReview()
    {
        // A request with no parameters is sent first, and the review popup opens only from its
        // success callback.
        ApiRequest.Call<ReviewFootPrintResponse>(
            null,
            (response) =>
            {
                CustomStackPopupManager.Instance.Open(
                AppReviewInducePopupView.PrefabPath,
                null
                ).GetComponent<AppReviewInducePopupView>()
                .InitView(key: OpenStoreUrl.InduePoint.appmeetingfriend);
            }
        );
    }

    /// <summary>
    /// 報酬演出を表示する
    /// </summary>
    private void ViewRewordEffect()
    {
        // effectCount picks the emitter, so NewUserCount may not exceed the number of emitters.
        GameObject obj = EffectManager.Instance.Play(
            CommonRewardEffectPath,
            effectEmitter[effectCount]);
        CommonRewardEffectController ctrl = obj.GetComponent<CommonRewardEffectController>();
        ctrl.SetData(stoneId, Localizer.Translate(DictionaryKeys.Quest.FriendBonus), newEncountIncentiveCount, doubleText: true);
        // OnUpdate compares this count with NewUserCount to decide when the button can appear.
        effectCount++;
    }

    /// <summary>
    /// フレンド申請を行う
    /// </summary>
    private void SendFriendRequest()
    {
        requests = new Queue<Dictionary<string, object>>();
        foreach (SimplePerson person in requestPersons)
        {
            requests.Enqueue(CreateRequestParam(person.id));
        }

        // The handlers are built before the first send because SendRequest passes them with every
        // call.
        CreateErrorHandler();

        SendRequest();
    }

    /// <summary>
    /// フレンドリクエストを送信する
    /// </summary>
    private void SendRequest()
    {
        // The next request is sent only from a success callback or an error handler, so requests
        // never overlap.
        if (requests.Count > 0)
        {
            Dictionary<string, object> param = requests.Dequeue();
            ApiRequest.Call<SendFriendRequestResponse>(
                param,
                response =>
                {
                    SendRequest();
                },
                onError);
        }
        else
        {
            string friendNames = string.Empty;
            foreach (SimplePerson person in requestPersons)
            {
                // Every selected name is listed, including those whose request ended in one of the
                // skipping error codes.
                friendNames += person.name + "\n";
            }
            string message = Localizer.Translate(DictionaryKeys.Quest.FinishInviteFriend, friendNames);
            CommonPopup.Instance.Open(message, () =>
            {
                sceneController.GotoQuestMap();
            });
        }
    }

    /// <summary>
    /// リクエストのパラメーターを生成する
    /// </summary>
    private Dictionary<string, object> CreateRequestParam(int id)
    {
        // The request carries the target's person id under the to_person_id key.
        return new Dictionary<string, object>
                {
                    { "to_person_id", id },
                };
    }

    /// <summary>
    /// エラーハンドルを登録する
    /// </summary>
    private void CreateErrorHandler()
    {
        // Shared handler that continues with the next queued request.
        Action onSendRequest = () =>
        {
            SendRequest();
        };

        // A full friend list on the user's own side stops the chain with a popup and a move to the
        // map; the other listed codes skip to the next request.
        onError = new Dictionary<ErrorCode, Action>()
            {
                { ErrorCode.PERSON_ID_NOT_FOUND, onSendRequest },
                { ErrorCode.MY_FRIEND_LIST_FULL, () =>
                    {
                        var errorMessage = Localizer.Translate(DictionaryKeys.Friend.ErrorOfferFriendNumPlayer);
                        CommonPopup.Instance.Open(errorMessage, () =>
                        {
                            sceneController.GotoQuestMap();
                        });
                    } },
                { ErrorCode.TARGET_FRIEND_LIST_FULL, onSendRequest },
                { ErrorCode.TARGET_FRIEND_REQUEST_LIST_FULL, onSendRequest },
                { ErrorCode.SEND_FRIEND_REQUEST_LIST_FULL, onSendRequest },
                { ErrorCode.ALREADY_FRIENDS, onSendRequest },
                { ErrorCode.FRIEND_REQUEST_ALREADY_SENT, onSendRequest },
            };
    }
}

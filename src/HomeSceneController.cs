/*
 * Runs the home screen in two phases. The static SceneLoadEvent fetches the player's notification
 * summary, updates the footer badges and caches the response under personHomeInfoKey before
 * allowing the scene load. When the scene wakes, OnAwake reads that cached entry, builds a
 * HomeCommand, sets up the view, then removes the entry so it is consumed once. After the fade,
 * the home tutorial runs and may end by showing the accessory limit popup.
 */
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

using System;
using System.Collections.Generic;
using UnityEngine;

public class HomeSceneController : BaseSceneController {

	/// <summary>
	/// プラットフォームからユーザーをローカルキャッシュに取得した時のキー
	/// </summary>
	public static readonly string personHomeInfoKey = "personHomeInfo";

    /// <summary>
    /// ViewData API実行後シーンを切り替える
    /// </summary>
    public static void SceneLoadEvent() {
        // The stored value defaults to "0" when absent and is sent as checked_request_id.
        long consoleCount = Convert.ToInt64(PlayerPrefsUtil.GetString(PrefKey.READ_FRIEND_REQUEST_ID, "0"));
        Dictionary<string, object> arg = new Dictionary<string, object>() {
            { "checked_request_id", consoleCount }
        };
        ApiRequest.Call<PersonMyNotificationResponse>(arg, (response) => {
            var personHomeInfo = new PersonMyNotificationResponse(response);
            // Fadeする前にメニューの状態を更新する
            SceneManager.SwitchFriendRequestBadge(personHomeInfo.new_request_count > 0);
            SceneManager.SwitchMissionBadge(personHomeInfo.mission_any_completed);
            // A null special_gacha_end_at is passed on as 0.
            SceneManager.SetGachaBadgeEndAt(personHomeInfo.special_gacha_end_at ?? 0);

		ApplicationCache.Instance.Set<PersonMyNotificationResponse>(personHomeInfoKey, personHomeInfo);

        // 遷移可能
            SceneManager.IsReadyLoad = true;
        });
    }

    [SerializeField]
    private HomeView view;

    protected override void OnAwake() {
        // フッターの数値を保存した状態でキャッシュから取得
        PersonMyNotificationResponse personHomeInfo = ApplicationCache.Instance.Get<PersonMyNotificationResponse>(personHomeInfoKey);

        // コマンドインスタンスの生成
        HomeCommand command = new HomeCommand(personHomeInfo.new_request_count);
        // ビューの初期化
        this.view.Initialize(command, personHomeInfo.new_request_count > 0, personHomeInfo.mission_any_completed, personHomeInfo.opened_exchange_shops.Count > 0);

		// Because the entry is removed here, every visit relies on SceneLoadEvent having cached a
		// fresh response before this scene wakes.
		ApplicationCache.Instance.Remove(personHomeInfoKey);

        SceneManager.IsReadyFadeIn = true;

        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Bgm.Common.PlayHome);
    }

    // シーン開始時点だとAdmob対策のモーダルが出てしまうため、Fade終了時点で判断する
    protected override void OnEndFade()
    {
        TutorialController.Instance.StartTutorial(TutorialType.home, () =>
        {
            // キチンとしまってない装備いるなら
            if (AccessoryLimitChecker.IsAccessoriesPossessionLimit())
            {
                AccessoryLimitChecker.OpenAccessoriesPossessionLimitPopup(true);
                return;
            }
        });
    }

    protected override void OnEscape() {
        // Back goes to the quest map first, then unloads the scene sound banks.
        SceneManager.GotoSceneWithMenuSet(SceneName.QuestMap);
        SoundBankManager.UnloadSceneMove();
    }
}

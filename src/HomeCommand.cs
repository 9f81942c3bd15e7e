using Jackpot;
using UnityEngine;

/// <summary>
/// ホームシーンのコマンド
/// </summary>
public class HomeCommand {

	/// <summary>
	/// 未読フレンド申請数
	/// </summary>
    private int unreadFriendRequestCount;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="unreadFriendRequestCount">未読フレンド申請数</param>
    public HomeCommand(int unreadFriendRequestCount) {
        // The count is captured once here and passed to the friend scene on every GotoFriend call,
        // so it is not refreshed while this command lives.
        this.unreadFriendRequestCount = unreadFriendRequestCount;
    }

	/// <summary>
	/// メニューシーンへ遷移する
	/// </summary>
    public void GotoMenu() {
        SceneManager.GotoSceneWithMenuSetAsync(SceneName.Menu);
    }

	/// <summary>
	/// ショップシーンへ遷移する
	/// </summary>
	public void GotoShop() {

        SceneManager.GotoSceneWithMenuSetAsync(SceneName.Shop);
    }

	/// <summary>
	/// アクセサリー合成シーンへ遷移する
	/// </summary>
	public void GotoAccessoryComposition() {
        SceneManager.GotoSceneWithMenuSetAsync(SceneName.AccessoryComposition);
    }

	/// <summary>
	/// フレンドシーンへ遷移する
	/// </summary>
	public void GotoFriend() {
        //未読フレンド申請数を引数とする
        FriendSceneController.FriendSceneParams friendSceneParams = FriendSceneController.CreateParams (
            unreadFriendRequestCount
        );

        // The friend scene receives the unread request count as its parameters.
        SceneManager.GotoSceneWithMenuSetAsync(SceneName.Friend, friendSceneParams);
    }

	/// <summary>
	/// チャレンジビンゴシーンへ遷移する
	/// </summary>
	public void GotoChallenge() {

        SceneManager.GotoSceneWithMenuSetAsync(SceneName.MissionBingo);
    }

	/// <summary>
	/// 交換所シーンへ遷移する
	/// </summary>
	public void GotoExchangeShop() {

		SceneManager.GotoSceneWithMenuSetAsync(SceneName.ExchangeShop);
	}
}

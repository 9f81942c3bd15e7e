using UnityEngine;

/// <summary>
/// ホームシーンのビュークラス
/// </summary>
public class HomeView : MonoBehaviour {

	/// <summary>
	/// フレンドボタン
	/// </summary>
	[ObjectLabel("フレンドボタン", typeof(HomeButtonController))]
    [SerializeField]
    private HomeButtonController friend;

	/// <summary>
	/// チャレンジビンゴボタン
	/// </summary>
	[ObjectLabel("チャレンジビンゴボタン", typeof(HomeButtonController))]
    [SerializeField]
    private HomeButtonController challengeBingo;

	/// <summary>
	/// 交換所ボタン
	/// </summary>
	[SerializeField, ObjectLabel("交換所ボタン", typeof(GameObject))]
	private GameObject exchangeHopButton;

	/// <summary>
	/// 交換所ボタンのテキスト
	/// </summary>
	[SerializeField, ObjectLabel("交換所ラベル", typeof(GameObject))]
	private GameObject exchangeHopText;

	/// <summary>
	/// 賑やかしの小鳥演出
	/// </summary>
	[SerializeField, ObjectLabel("賑やかしの小鳥演出", typeof(GameObject))]
	private GameObject kotoriObject;

	/// <summary>
	/// コマンドインスタンス
	/// </summary>
	private HomeCommand command;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="command">ホームシーンのコマンド</param>
	/// <param name="isUnreadFriendRequest">未読フレンド申請有り無し</param>
	/// <param name="isMissionAnyCompleted">ミッションを一つでもクリアしたかどうか</param>
	public void Initialize(HomeCommand command, bool isUnreadFriendRequest, bool isMissionAnyCompleted, bool isExchangeShopOpened) {
        // The command must be set before any button click, since every click handler calls it
        // without a null check.
        this.command = command;
        this.friend.ExclamationEnabled = isUnreadFriendRequest;
        this.challengeBingo.ExclamationEnabled = isMissionAnyCompleted;
		// An opened exchange shop shows its button and label; when none is open, the bird effect
		// takes that place instead.
		this.SwitchExchangeShopDisplay (isExchangeShopOpened);
    }

	/// <summary>
	/// ショップボタン押下
	/// </summary>
	public void OnClickShop() {

		this.command.GotoShop();
	}

    /// <summary>
    /// アクセサリー合成ボタン押下
    /// </summary>
    public void OnClickAccessoryCompsition()
    {
        command.GotoAccessoryComposition();
    }

	/// <summary>
	/// フレンドボタン押下
	/// </summary>
	public void OnClickFriend() {
        command.GotoFriend();
    }

	/// <summary>
	/// チャレンジビンゴボタン押下
	/// </summary>
	public void OnClickChallenge() {
        command.GotoChallenge();
    }

	/// <summary>
	/// 交換所ボタン押下
	/// </summary>
	public void OnCLickExchangeShop() {

		command.GotoExchangeShop ();
	}

	/// <summary>
	///  交換所ボタン表示非表示切り替え
	/// </summary>
	/// <param name="isShopOpend">Is shop opend.</param>
	private void SwitchExchangeShopDisplay(bool isShopOpend) {

		// All three objects must be assigned; this method has no null checks.
		exchangeHopButton.SetActive (isShopOpend);
		exchangeHopText.SetActive (isShopOpend);
		// The bird effect is shown exactly when the exchange shop is hidden, never both at once.
		kotoriObject.SetActive (!isShopOpend);
	}
}

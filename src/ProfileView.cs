/*
 * Renders a person's profile and sets up its buttons according to how that person relates to the
 * local user. PersonProfileData takes a snapshot of another person, of the local user, or of an
 * existing snapshot, and resolves an SNS display name through FacebookManager. Each Initialize
 * overload stores a ProfileCommand, passes the data and a ViewKind through it and fills the party
 * view. The view model's bindings then call UpdatePersonData and UpdateKindOfPerson, which write
 * the labels and reconfigure the two buttons and the friend icon. The click handlers forward to
 * the command, and the upper button passes the leader character's master id.
 */
using UnityEngine;
using Jalvezo.Common;

/// <summary>
/// プロフィール画面. 画面を構成するViewとModelを初期化する
/// </summary>
/// 
public class ProfileView : MonoBehaviour {
	/// <summary>
	/// パーソンプロフィールデータ.
	/// </summary>
	public class PersonProfileData
	{
		/// <summary>
		/// For another person, SnsName is the name of a matching Facebook friend when
		/// GetFacebookFriend returns one, and null otherwise; a null value later hides the SNS
		/// icon.
		/// </summary>
		public PersonProfileData(Peldaria.OtherPerson person)
		{
			this.Id = person.id;
			this.Name = person.name;
			this.Comment = person.comment;
			this.Rank = person.level;
			this.MaxMana = person.max_panels;
			this.MaxChain = person.max_chains;
			this.MaxPercent = person.max_percent;

			FacebookUser fbFriend = FacebookManager.Instance.GetFacebookFriend(person.facebook_sns_id);
			this.SnsName = (fbFriend != null) ? fbFriend.Name : null;
		}

		/// <summary>
		/// For the local user, SnsName is set only when a Facebook user is logged in and their Id
		/// equals person.facebook_sns_id; for example, when Me is null SnsName stays null.
		/// </summary>
		public PersonProfileData(Peldaria.PrivatePerson person)
		{
			this.Id = person.id;
			this.Name = person.name;
			this.Comment = person.comment;
			this.Rank = person.level;
			this.MaxMana = person.max_panels;
			this.MaxChain = person.max_chains;
			this.MaxPercent = person.max_percent;

			FacebookUser fbMe = FacebookManager.Instance.Me;
			if(fbMe == null || person.facebook_sns_id != fbMe.Id) {
				SnsName = null;
			}
			else {
				SnsName = fbMe.Name;
				Jackpot.ILogger logger = Jackpot.Logger.Get<ProfileView>();
				logger.Debug("=== fbMe.Id: " + fbMe.Id);
				logger.Debug("=== person.facebook_sns_id: " + person.facebook_sns_id);
			}
		}

		/// <summary>
		/// Copies all eight properties from another snapshot.
		/// </summary>
		public PersonProfileData(PersonProfileData person)
		{
			this.Id = person.Id;
			this.Name = person.Name;
			this.Comment = person.Comment;
			this.Rank = person.Rank;
			this.SnsName = person.SnsName;
			this.MaxMana = person.MaxMana;
			this.MaxChain = person.MaxChain;
			this.MaxPercent = person.MaxPercent;
		}

		public long Id { get; set; }
		public string Name { get; set; }
		public string Comment { get; set; }
		public int Rank { get; set; }
		public string SnsName { get; set; }
		public int MaxMana { get; set; }
		public int MaxChain { get; set; }
		public int MaxPercent { get; set; }
	}

	/// <summary>
	/// VIEWの状態
	/// </summary>
	public enum ViewKind
	{
		/// <summary>
		/// None is the view model's starting kind; SetUpButton sends it to the default branch,
		/// which only logs a message.
		/// </summary>
		None = 0,
		/// <summary>
		/// 自分の場合.
		/// </summary>
		Self = 1,
		/// <summary>
		/// 自分と友達未申請の他人.
		/// </summary>
		Other = 2,
		/// <summary>
		/// 自分と友達申請をしている場合.
		/// </summary>
		OtherRequestSend = 3,
		/// <summary>
		/// 自分と友達の場合.
		/// </summary>
		Friend = 4,
	}
		
	/// <summary>ボタンの説明文言を定義.</summary>
	public class ProfileViewParams
	{
		/// <summary>
		/// Sprite names used by SetUpButton: yellow for both buttons on the user's own profile, red
		/// for the friend's upper button, and green for the other kinds.
		/// </summary>
		public static string ButtonSpriteYellow = "com_btn_06";
		public static string ButtonSpriteRed = "com_btn_07";
		public static string ButtonSpriteGreen = "com_btn_08";

		/// <summary>
		/// These are dictionary keys rather than display text; SetUpButton passes them to
		/// LocalizeLabel.Translate.
		/// </summary>
		public static string ButtonTextChangeName = DictionaryKeys.Profile.UpdatePlayerName;
		public static string ButtonTextComment = DictionaryKeys.Profile.UpdateComment;

		public static string ButtonTextReject = DictionaryKeys.Friend.CancelFriend;
		public static string ButtonTextRequest = DictionaryKeys.Friend.OfferFriend;
		public static string ButtonAlreadyOffer = DictionaryKeys.Friend.AlreadyOfferFriend;
	}



	/// <summary>名前のラベル.</summary>
	[SerializeField] private	UILabel playerName = null;
	/// <summary>IDのラベル.</summary>
	[SerializeField] private	UILabel playerId = null;
	/// <summary>ランクのラベル.</summary>
	[SerializeField] private	UILabel	playerRank = null;
	/// <summary>上部ボタンのスプライト.</summary>
	[SerializeField] private	UISprite upperButtonSprite = null;
	/// <summary>下部ボタンのスプライト.</summary>
	[SerializeField] private	UISprite lowerButtonSprite = null;
	/// <summary>コメントラベル.</summary>
	[SerializeField] private	UILabel playerComment = null;
	/// <summary>FacebookIDの表示.</summary>
	[SerializeField] private	GameObject facebookIcon = null;
	/// <summary>FacebookIDの表示ラベル.</summary>
	[SerializeField] private	UILabel facebookComment = null;
	/// <summary>パーティ表示.</summary>
	[SerializeField] private	ProfilePartyView partyView = null;
	/// <summary>バルーンボタン.</summary>
	[SerializeField] private	ButtonAction commentBalloonButton = null;
	/// <summary>PersonPanel用のTable.</summary>
	[SerializeField] private	UITable table = null;
	/// <summary>上部ボタンのアクション.</summary>
	[SerializeField] private	ButtonAction upperButtonAction = null;
	/// <summary>下部ボタンのアクション.</summary>
	[SerializeField] private	ButtonAction lowerButtonAction = null;
	/// <summary>フレンドアイコン.</summary>
	[SerializeField] private	GameObject friendIcon = null;
	/// <summary>SnsIDの表示.</summary>
	[SerializeField] private	GameObject snsIcon = null;
	/// <summary>SnsIDの表示ラベル.</summary>
	[SerializeField] private	UILabel snsComment = null;
	/// <summary>上部ボタンラベル.</summary>
	[SerializeField] private LocalizeLabel upperLabel;
	/// <summary>下部ボタンラベル.</summary>
	[SerializeField] private LocalizeLabel lowerLabel;
	/// <summary>パーティAPの最大値(ラベル).</summary>
	[SerializeField] private UILabel maxManaLabel;
	/// <summary>パーティチェインの最大値(ラベル).</summary>
	[SerializeField] private UILabel maxChainLabel;
	/// <summary>パーティ連戦倍率の最大値(ラベル).</summary>
	[SerializeField] private UILabel maxPercentLabel;

	/// <summary>ボタンを押した際に動作させるコマンド</summary>
	private ProfileCommand command;
	/// <summary>リーダーキャラのID. ボタンを押した際に引数として渡す.</summary>
	private int leaderCharacterMasterId;

	/// <summary>初期設定を行う(対他人).</summary>
	/// <param name="person">プロフィールに表示する人.</param>
	/// <param name="friendStatus">プロフィールに表示する人が自分のフレンドか.</param>
	/// <param name="command">ボタンを押した際に動作させるコマンド.</param>
	public void Initialize(Peldaria.OtherPerson person, Peldaria.FriendStatus friendStatus, ProfileCommand command) {
		// The command is stored before it is used, so the click handlers can call it later.
		this.command = command;
		command.UpdatePersonData(new PersonProfileData(person));
		// receiving_invitation maps to Other, the same as no_friend, so an incoming request still
		// shows the request button; any other status sends no kind update.
		switch (friendStatus) {
			case Peldaria.FriendStatus.friend: command.UpdateKindOfPerson(ViewKind.Friend); break;
			case Peldaria.FriendStatus.no_friend: command.UpdateKindOfPerson(ViewKind.Other); break;
			case Peldaria.FriendStatus.receiving_invitation: command.UpdateKindOfPerson(ViewKind.Other); break;
			case Peldaria.FriendStatus.sending_invitation: command.UpdateKindOfPerson(ViewKind.OtherRequestSend); break;
			default: break;
		}
		// The leader is the first party character, matching the model that SceneLoadEvent
		// downloads for another person.
		leaderCharacterMasterId = person.party.characters [0].master.id;
		partyView.UpdateView (person.party.characters);
		partyView.UpdateLeaderCharacter (person.party.characters [0]);
	}

	/// <summary>初期設定を行う(対自身).</summary>
	/// <param name="command">ボタンを押した際に動作させるコマンド.</param>
	public void Initialize(ProfileCommand command) {
		User user = User.Instance;
		// The own-profile path reads the leader from Parties[0].leader, while the party list and
		// the downloaded model come from Parties[0].characters.
		leaderCharacterMasterId = user.Parties[0].leader.CharacterInfo.master.id;

		this.command = command;
		this.command.UpdatePersonData(new PersonProfileData(user.PersonInfo));
		this.command.UpdateKindOfPerson(ViewKind.Self);
		partyView.UpdateView(user.Parties [0].characters);
		partyView.UpdateLeaderCharacter (user.Parties [0].leader);
	}

	/// <summary>上部ボタンを押した際に呼ばれる関数.</summary>
	public void OnClickButtonUpper(){
		// The leader's master id is stored during Initialize only so it can be passed here.
		this.command.UpperButtonAction (this.leaderCharacterMasterId);
	}
	/// <summary>下部ボタンを押した際に呼ばれる関数.</summary>
	public void OnClickButtonLower(){
		command.LowerButtonAction ();
	}
	/// <summary>戻るボタンを押した際に呼ばれる関数.</summary>
	public void OnClickBuckButton(){
		this.command.CloseScene ();
	}
	/// <summary>パーティのviewを更新する.</summary>
	/// <param name="sender">バインド対象.</param>
	/// <param name="e">リスト変更時のイベントの引数.</param>
	public void UpdaePartyView(object sender, Jackpot.ListChangedEventArgs<Peldaria.PersonCharacter> e){
		// Expects the sender to be the BindableList of PersonCharacter; any other sender makes the
		// cast yield null.
		partyView.UpdateView ((sender as Jackpot.BindableList<Peldaria.PersonCharacter>).AsList ());
	}
	/// <summary>パーティのリーダーキャラ(モデル)を更新する.</summary>
	/// <param name="sender">バインド対象.</param>
	/// <param name="e">パーティのリーダーキャラが変わった際のイベントの引数.</param>
	public void UpdateLeaderModel(object sender, Jackpot.PropertyChangedEventArgs<Peldaria.PersonCharacter> e){
		partyView.UpdateLeaderCharacter (e.NewValue);
	}
	/// <summary>自分とキャラクターの関係に合わせて、ボタンなどの表示を更新する.</summary>
	/// <param name="sender">バインド対象.</param>
	/// <param name="e">自分とキャラクターの関係が変わった際のイベントの引数.</param>
	public void UpdateKindOfPerson(object sender, Jackpot.PropertyChangedEventArgs<ViewKind> e){
		// The buttons are configured first, then the friend icon is shown or hidden for the same
		// kind.
		SetUpButton (e.NewValue);
        ChangeViewStateByKind (e.NewValue);
	}

    /// <summary>プロフィールの各情報(ID,ランク,名前,コメント,パーティ最大値,SNS名)をViewに反映する.</summary>
    /// <param name="sender">バインド対象.</param>
    /// <param name="e">プロフィールの情報が変わった場合のイベントの引数.</param>
	public void UpdatePersonData(object sender, Jackpot.PropertyChangedEventArgs<PersonProfileData> e) {
		playerId.text = e.NewValue.Id.ToString();
		playerRank.text = e.NewValue.Rank.ToString();
		playerName.text = e.NewValue.Name;
		playerComment.text = e.NewValue.Comment;
		maxManaLabel.text = e.NewValue.MaxMana.ToString();
		maxChainLabel.text = e.NewValue.MaxChain.ToString();
		maxPercentLabel.text = e.NewValue.MaxPercent.ToString();

		// Only a null SnsName hides the SNS icon and clears its label; an empty string keeps the
		// icon visible with empty text.
		if(e.NewValue.SnsName != null) {
			snsIcon.SetActive(true);
			snsComment.text = e.NewValue.SnsName;
		}
		else {
			snsIcon.SetActive(false);
			snsComment.text = string.Empty;
		}   
	}

	/// <summary>画面の表示を変更する.</summary>
	/// <param name="kind">VIEW KIND TYPE.</param>
	void ChangeViewStateByKind(ViewKind kind) {
		// The friend icon is visible only for Friend and hidden for every other kind, including
		// None.
		switch (kind)
		{
			case ViewKind.Friend:
                this.friendIcon.SetActive(true);
				break;
			default:
				this.friendIcon.SetActive(false);
				break;
		}
	}

	/// <summary>状況にあわせた動作を行う.</summary>
	void SetUpButton(ViewKind kind) {
		// Self shows both buttons in yellow and enables the comment balloon. Friend, Other and
		// OtherRequestSend hide the lower button, disable the balloon and reposition the table so
		// the layout closes the gap. OtherRequestSend also disables the upper button's action.
		switch (kind)
		{
			case ViewKind.Self:								
				this.upperButtonSprite.spriteName = ProfileViewParams.ButtonSpriteYellow;
				this.lowerButtonSprite.spriteName = ProfileViewParams.ButtonSpriteYellow;
				this.upperLabel.Translate (ProfileViewParams.ButtonTextChangeName);
				this.lowerLabel.Translate (ProfileViewParams.ButtonTextComment);
				this.commentBalloonButton.Enabled = true;
				break;
			case ViewKind.Friend:								
				this.upperButtonSprite.spriteName = ProfileViewParams.ButtonSpriteRed;
				this.upperLabel.Translate (ProfileViewParams.ButtonTextReject);
				this.lowerButtonAction.gameObject.SetActive (false);
				this.commentBalloonButton.Enabled = false;
				this.table.Reposition ();
				break;
			case ViewKind.Other:								
				this.upperButtonSprite.spriteName = ProfileViewParams.ButtonSpriteGreen;
				this.upperLabel.Translate (ProfileViewParams.ButtonTextRequest);
				this.lowerButtonAction.gameObject.SetActive (false);
				this.commentBalloonButton.Enabled = false;
				this.table.Reposition ();
				break;
			case ViewKind.OtherRequestSend:								
				this.upperButtonSprite.spriteName = ProfileViewParams.ButtonSpriteGreen;
				this.upperLabel.Translate (ProfileViewParams.ButtonAlreadyOffer);
				this.upperButtonAction.Enabled = false;
				this.lowerButtonAction.gameObject.SetActive (false);
				this.commentBalloonButton.Enabled = false;
				this.table.Reposition ();
				break;
			default:
				// Reached for None or for any value outside the four handled kinds; no button
				// state is changed.
				Debug.Log ("Invalid ViewStatus.");
				break;
		}
	}
}

/*
 * Logs in through the title's sign-in request, then drives the friend, profile, settings, help,
 * data link, chat and sample scenes by tapping named view methods and typing into inputs. Results
 * are checked on the server's state and on the printed screen. Further messaging clients connect
 * to the chat service as other users, to talk to the logged-in person and read from them. Helpers
 * keep the usual order: wait for a scene, its object or its popup to appear, act, then wait for
 * the server or the screen to reflect the act. Every test disposes its server, and the constructor
 * and Dispose reset the shared engine host.
 */
extern alias gameserver;
extern alias player;
using System;
using System.Linq;
using Jalvezo.Common;
using UnityEngine;
using Xunit;
using Server = gameserver::GameServer.Server;

namespace Game.Tests
{
    // Friends, profile, settings, data link, chat and the sample scenes, reached after logging in as
    // the player does, through the scenes' views and commands as their buttons are wired.
    [Collection("Engine")]
    public class SocialTests : IDisposable
    {
        /// <summary>
        /// Ids of two persons who already exist on the server and play the other users in these
        /// tests.
        /// </summary>
        const int Alda = 100001, Brem = 100002;

        public SocialTests() { EngineHost.Reset(); }

        public void Dispose() { EngineHost.Reset(); }

        /// <summary>
        /// The caller owns the returned server and disposes it. Logging in through the request,
        /// rather than by tapping the title, creates the account without starting the first quest.
        /// </summary>
        static Server LogIn()
        {
            var server = GameRun.StartServer();
            Application.LoadLevel("IntroScene");
            GameRun.Until(() => Application.loadedLevelName == "TitleScene" && !FadeManager.Instance.IsFade);
            // The title's sign-in (a new account), without its way on to the first quest.
            bool done = false;
            ApiRequest.Login(() => done = true);
            GameRun.Until(() => done);
            return server;
        }

        /// <summary>
        /// Any running fade is waited out before the scene change is asked for, and the helper
        /// returns only once the level has loaded and its own fade has ended.
        /// </summary>
        static void Goto(string scene)
        {
            GameRun.Until(() => !FadeManager.Instance.IsFade);
            SceneManager.GotoSceneWithMenuSet(scene);
            GameRun.Until(() => Application.loadedLevelName == scene && !FadeManager.Instance.IsFade);
        }

        /// <summary>
        /// The server-side record of the logged-in person, read to check what a client action
        /// changed on the server.
        /// </summary>
        static gameserver::GameServer.Account Me(Server server) { return server.State.Person(User.Instance.PersonId); }

        /// <summary>
        /// Returns the first live object of the type, or null while none exists, so waits can poll
        /// it.
        /// </summary>
        static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

        /// <summary>
        /// GameObject.Find returns null for a missing name, so callers first wait until the object
        /// exists.
        /// </summary>
        static string Label(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

        // Alda befriended both ways, her profile opened from the friend list, and its talk button: the direct chat with her.
        static void TalkToAldaFromHerProfile(Server server)
        {
            // The friendship is written on both sides on the server, so the profile opened from
            // the friend list treats the person as a friend.
            Me(server).Friends.Add(Alda);
            server.State.Person(Alda).Friends.Add(User.Instance.PersonId);
            SceneManager.OpenModalScene(SceneName.Profile, ProfileSceneController.CreateParams(Alda, ProfileSceneController.WhereOpenedProfile.FriendList));
            // The wait is on both the label's existence and its text, since the profile may show
            // before its person is filled in.
            GameRun.Until(() => GameObject.Find("playerName") != null && Label("playerName") == "Alda");
            TalkFromTheProfile();
        }

        static void TalkFromTheProfile()
        {
            // On a friend's profile the lower button opens the direct chat, and the wait holds
            // until that chat is talking.
            GameRun.Tap("profileView.OnClickButtonLower");
            GameRun.Until(() => Find<DirectChatViewController>() != null && Find<DirectChatViewController>().IsTalking);
        }

        static void Type(string input, string text)
        {
            GameRun.Until(() => GameObject.Find(input) != null);
            // The input's value is set directly, without typing key by key.
            GameObject.Find(input).GetComponent<PwUIInput>().Value = text;
        }

        // What the platform prints (its OpenURL) while the shown web view's page sends the game that message.
        static string Page(string message) { return GameRun.Printed(() => player::Player.Program.PageMessage(message)); }

        // The message of the popup that the action opens (then closed).
        static string Popup(Action action)
        {
            // Waiting for no dialog first ensures the message read below comes from the dialog
            // that this action opened.
            GameRun.Until(() => GameObject.Find("dialogMessage") == null);
            action();
            GameRun.Until(() => GameObject.Find("dialogMessage") != null);
            string text = Label("dialogMessage");
            // Closing every stacked popup leaves the next call a clear screen.
            CustomStackPopupManager.Instance.CloseAll();
            return text;
        }

        [Fact]
        public void ASearchFindsAPersonByIdAndTheirAnswerMakesAFriendListedWithCp()
        {
            using (var server = LogIn())
            {
                // Search by id, request, then the friend list.
                Goto("FriendScene");
                GameRun.Tap("FriendScene/view.OpenFriendSearchMenu");
                Type("inputIdLabel", Alda.ToString());
                GameRun.Tap("FriendSearchPopup(Clone).OnClickSearch");
                GameRun.Until(() => Application.loadedLevelName == "FriendSearchResultScene" && GameObject.Find("personNameLabel") != null);
                Assert.Equal("Alda", Label("personNameLabel"));

                GameRun.Tap("SearchResultListItem(Clone).OnClickActionButton");
                GameRun.Tap("StackableCommonPopup(Clone).OnClickRight");
                // The confirm popup's right button sends the request, and in this flow the other
                // person is expected to appear among the friends on the server.
                GameRun.Until(() => Me(server).Friends.Contains(Alda));

                Goto("FriendListScene");
                GameRun.Until(() => GameObject.Find("FriendListItem(Clone)") != null);
                Assert.Equal("1", Label("friendCountLabel"));
                Assert.Equal("Alda", Label("FriendListItem(Clone)/personNameLabel"));
                GameRun.Tap("FriendListItem(Clone).OnClickActionButton");
                // The friend list item's action button is expected to give the friend 10 mission
                // points on the server.
                GameRun.Until(() => server.State.Person(Alda).MissionPoint == 10);
            }
        }

        [Fact]
        public void ARequestToMeIsListedAndAcceptedFromTheSendersProfile()
        {
            using (var server = LogIn())
            {
                // The request is added on the server before the request scene loads, so the scene
                // lists it on opening.
                server.State.FriendRequests.Add(new gameserver::GameServer.FriendRequest { Id = server.State.NextId(), From = Brem, To = User.Instance.PersonId });
                Goto("FriendRequestScene");
                GameRun.Until(() => GameObject.Find("FriendRequestListItem(Clone)") != null);
                Assert.Equal("Brem", Label("FriendRequestListItem(Clone)/personNameLabel"));

                GameRun.Tap("FriendRequestListItem(Clone).OnClickSelfRow");
                GameRun.Until(() => ProfileSceneController.Instance != null && GameObject.Find("playerName") != null && Label("playerName") == "Brem");
                // The upper button on the sender's profile accepts, after the confirm popup, and
                // the answered request is expected to leave the server's list.
                GameRun.Tap("profileView.OnClickButtonUpper");
                GameRun.Tap("StackableCommonPopup(Clone).OnClickRight");
                GameRun.Until(() => Me(server).Friends.Contains(Brem));
                Assert.Empty(server.State.FriendRequests);
            }
        }

        [Fact]
        public void SearchingOnesOwnIdOrLettersAnswersWithAPopupAndNoSearch()
        {
            using (var server = LogIn())
            {
                var command = new FriendCommand();
                // One's own id, an input with a letter, and an id with no person each yield a
                // popup with its own message and no search scene.
                Assert.Equal("検索したIDはあなたのIDです", Popup(() => command.RequestSearchPersonById(command.GetPlayerId())));
                Assert.Equal("数字のみ入力できます", Popup(() => command.RequestSearchPersonById("12a")));
                Assert.Equal("検索したIDは存在しません", Popup(() => command.RequestSearchPersonById("999999")));
            }
        }

        [Fact]
        public void TheInvitationMenuSharesTheServersInvitationUrl()
        {
            using (var server = LogIn())
            {
                Goto("FriendScene");
                GameRun.Tap("FriendScene/view.OpenInvitationMenu");
                GameRun.Tap("SocialPopup(Clone).OnClickLine");
                // The share text is expected to hold an invitation path ending in the person's id.
                Assert.Contains("/invite/" + User.Instance.PersonId, Share.ShareSheet.LastText);
                GameRun.Tap("SocialPopup(Clone).OnClickClose");
            }
        }

        [Fact]
        public void OnesOwnProfileSavesANewCommentAndNameAndRefusesAnEmptyName()
        {
            using (var server = LogIn())
            {
                // One's own profile is opened through the menu command, without the menu scene.
                new MenuSceneCommand(new MenuSceneViewModel()).OpenProfile();
                GameRun.Until(() => ProfileSceneController.Instance != null && GameObject.Find("playerName") != null);
                Assert.Equal(Me(server).Name, Label("playerName"));

                // On one's own profile the lower button edits the comment and the upper one the
                // name, each confirmed by a popup.
                GameRun.Tap("profileView.OnClickButtonLower");
                Type("textBox", "Hello there");
                GameRun.Tap("InputPopUp(Clone).RightButtonClick");
                GameRun.Tap("StackableCommonPopup(Clone).OnClickRight");
                GameRun.Until(() => Me(server).Comment == "Hello there" && GameObject.Find("InputPopUp(Clone)") == null);

                GameRun.Tap("profileView.OnClickButtonUpper");
                GameRun.Until(() => GameRun.Shows("label  label: " + Me(server).Name));   // the name's field opens with the name
                Type("textBox", "Nadia");
                GameRun.Tap("InputPopUp(Clone).RightButtonClick");
                GameRun.Tap("StackableCommonPopup(Clone).OnClickRight");
                GameRun.Until(() => Me(server).Name == "Nadia" && Label("playerName") == "Nadia");
                // The chat service, which the login gave the old name, hands other users the new one.
                var reader = new Jackpot.Messaging.MessagingClient();
                string read = null;
                // A separate client with its own user id and name, which asks the service for the
                // logged-in person's user record once it has connected.
                reader.Connect(Jackpot.ApplicationCache.Instance.Get<string>(ChatConfig.WebSocketUriKey), "game-chat", "1", "Reader", "",
                    () => reader.GetUsers(new[] { User.Instance.PersonId.ToString() }, users => read = users[0].Name, null), null);
                GameRun.Until(() => read == "Nadia");
                // The reader client is disconnected so it does not stay on the service after the
                // test.
                reader.Disconnect();

                // The name's field emptied by the keyboard is refused.
                GameRun.Tap("profileView.OnClickButtonUpper");
                GameRun.Until(() => GameObject.Find("textBox") != null);
                // A keyboard type with no text empties the field, unlike setting the value
                // directly.
                player::Player.Program.Run("type textBox");
                GameRun.Tap("InputPopUp(Clone).RightButtonClick");
                GameRun.Until(() => GameRun.Shows("label  dialogMessage: Profile error input player name char num"));
                // The refused name leaves the server's name as it was.
                Assert.Equal("Nadia", Me(server).Name);
            }
        }

        [Fact]
        public void SettingsTurnPushOffAndTheMusicDown()
        {
            using (var server = LogIn())
            {
                Goto("SettingsScene");
                float music = SoundManager.Instance.VolumeBgm;
                GameRun.Tap("settingsView.OnClickPushOfficial");
                GameRun.Tap("settingsView.OnSubVolumeBGM");
                // Default 1 in the read makes a missing key fail, so 0 shows the tap stored the
                // setting.
                Assert.Equal(0, PlayerPrefsUtil.GetInt(PrefKey.SETTINGS_PUSH_OFFICIAL, 1));
                // One tap on the minus lowers the music volume by 10, compared to three decimal
                // places.
                Assert.Equal(music - 10f, SoundManager.Instance.VolumeBgm, 3);
            }
        }

        [Fact]
        public void TheHelpPagesLinksWriteTheContactMailAndOpenTheRefundScreenWithTheServersStones()
        {
            using (var server = LogIn())
            {
                // The stone count is set on the server after the login, so the refund screen is
                // expected to fetch it rather than use the login's count.
                Me(server).Stone = 42;
                Goto("MenuScene");
                GameRun.Tap("MenuScene/view.OnClickHelp");
                GameRun.Until(() => Find<CustomUIWebView>() != null && Find<CustomUIWebView>().Visible);
                // The page's mail message makes the platform print an OpenURL with a mailto link
                // to the sent address.
                Assert.Contains("mailto:support@example.com", Page("ContactUsMailA=support@example.com"));

                // A scene message from the page opens the refund scene, which then shows the
                // server's 42 free stones.
                player::Player.Program.PageMessage("Scene=RefundScene");
                GameRun.Until(() => BootTests.Label("freeResidueLabel") == "42");
                Assert.Equal("Refund product name 116", BootTests.Label("purchasedResidueNameLabel03"));   // the pack's amount, read from its key
            }
        }

        [Fact]
        public void TheTitlesContactPageWritesTheMailBeforeTheLogin()
        {
            using (var server = GameRun.StartServer())
            {
                // The title is reached without any login, so the contact page works before one.
                GameRun.AppStartedAnew();
                Application.LoadLevel("IntroScene");
                GameRun.Until(() => Application.loadedLevelName == "TitleScene" && !FadeManager.Instance.IsFade);
                GameRun.Tap("view.OnClickContactUs");
                GameRun.Until(() => Find<CustomUIWebView>() != null && Find<CustomUIWebView>().Visible);
                Assert.Contains("OpenURL: mailto:contact@example.com?", Page("ContactUsMailA=contact@example.com"));
            }
        }

        [Fact]
        public void AnIdServiceCodeLinkedToAnotherAccountTransfersItFromTheTitleAndLogsIntoIt()
        {
            using (var server = GameRun.StartServer())
            {
                // Links the first seeded person to the id service code in data link slot 3, which
                // the returned code below looks up.
                server.State.Person(Alda).DataLinkIds[3] = "code-1";
                Jackpot.Accounts.SessionKey.Clear(); // a new device, not yet logged in
                Application.LoadLevel("IntroScene");
                GameRun.Until(() => Application.loadedLevelName == "TitleScene" && !FadeManager.Instance.IsFade);
                GameRun.Tap("view.OnClickDataLinkage");
                GameRun.Tap("StackableCommonPopup(Clone).OnClickLeft");
                GameRun.Tap("DataLinkLoginPopup(Clone).OnClickRennoToID");
                // The id service's sign-in page returns to the app with the code of the identity it answers.
                player::Player.Program.OpenUrl(RennoToIDConfig.AppCallbackUrl + "?code=code-1");
                // The code's linked account is shown by its name before any confirm.
                GameRun.Until(() => BootTests.Label("linkedName") == "Alda");
                // Three confirms in a row: the transfer, the loss of stones, then the final one,
                // after which the client's person id becomes the linked one.
                GameRun.Tap("DataLinkTransferConfirmPopup(Clone).OnClickYes");
                GameRun.Tap("DataLinkDeleteStoneConfirmPopup(Clone).OnClickYes");
                GameRun.Tap("DataLinkTransferFinalConfirmPopup(Clone).OnClickYes");
                GameRun.Until(() => User.Instance.PersonId == Alda);

                // The completion popup returns to the title, whose tap logs into the transferred
                // account and opens the quest map with its name.
                GameRun.Tap("StackableCommonPopup(Clone).OnClickMiddle");
                GameRun.Until(() => Application.loadedLevelName == "TitleScene" && !FadeManager.Instance.IsFade);
                GameRun.Tap("view.OnClickScreen");
                GameRun.Until(() => Application.loadedLevelName == "QuestMapScene" && BootTests.Label("playerNameLabel") == "Alda", 60);
            }
        }

        [Fact]
        public void AWorldTalkIsShownInTheWorldChat()
        {
            using (var server = LogIn())
            {
                ChatViewController.Open();
                // The talk is sent only once the chat is connected and has its world channel.
                GameRun.Until(() => ChatManager.Instance.IsConnected && ChatManager.Instance.GetWorldChatChannel() != null);
                GameRun.Tap("ChatView(Clone).OnInputAreaClick");
                Type("input", "hello all");
                GameRun.Tap("MessageEditView(Clone).OnClickSend");
                GameRun.Until(() => GameRun.Shows("hello all")); // (the world's earlier talks are listed too)
            }
        }

        [Fact]
        public void TheRoomPopupsDigitsMoveTheWorldChatToThatRoomAndRefuseTheCurrentOne()
        {
            using (var server = LogIn())
            {
                ChatViewController.Open();
                GameRun.Until(() => ChatManager.Instance.IsConnected && ChatManager.Instance.GetWorldChatChannel() != null);
                var other = new Jackpot.Messaging.MessagingClient();
                // A second client as the first seeded person, joining the same chat service as a
                // talker in the world rooms.
                other.Connect(Jackpot.ApplicationCache.Instance.Get<string>(ChatConfig.WebSocketUriKey), "game-chat", Alda.ToString(), "Alda", "", null, null);
                GameRun.Until(() => other.IsConnected);
                // A talk in room 1 that the player's world chat is expected to show before the
                // move.
                other.JoinWorldChannel("1", channel => other.Talk(channel.Id, "before the move", null, null), null);
                GameRun.Until(() => GameRun.Shows("before the move"));

                GameRun.Tap("ChatView(Clone).OnChannelButtonClick");
                GameRun.Tap("ChannelIdInput(Clone)/1");
                GameRun.Tap("ChannelIdInput(Clone)/2");
                // The submit must print no exception while moving the chat to room 12.
                Assert.DoesNotContain("Exception", GameRun.Printed(() => GameRun.Tap("ChannelIdInput(Clone).OnSubmitClick")));
                // The channel label is expected to end in the new room number, and the digit popup
                // to close.
                GameRun.Until(() => Label("channelLabel").EndsWith(" 12") && GameObject.Find("ChannelIdInput(Clone)") == null);
                other.JoinWorldChannel("12", channel => other.Talk(channel.Id, "after the move", null, null), null);
                GameRun.Until(() => GameRun.Shows("after the move"));
                // The room 1 talk no longer shows after the move, while the room 12 talk does.
                Assert.False(GameRun.Shows("before the move"));

                // The current room's number is refused; the popup's back closes it.
                GameRun.Tap("ChatView(Clone).OnChannelButtonClick");
                GameRun.Tap("ChannelIdInput(Clone)/1");
                GameRun.Tap("ChannelIdInput(Clone)/2");
                GameRun.Tap("ChannelIdInput(Clone).OnSubmitClick");
                GameRun.Until(() => GameObject.Find("dialogMessage") != null);
                // The refusal's message is the localized same-room error.
                Assert.Equal(Peldaria.Localizer.Translate(DictionaryKeys.Chat.ErrorSameRoom), Label("dialogMessage"));
                GameRun.Tap("SystemPopup(Clone).OnClickMiddle");
                // The back button must close the popup without printing an exception.
                Assert.DoesNotContain("Exception", GameRun.Printed(() => GameRun.Tap("ChannelIdInput(Clone).OnBackClick")));
                GameRun.Until(() => GameObject.Find("ChannelIdInput(Clone)") == null);
                other.Disconnect();
            }
        }

        [Fact]
        public void AFriendsProfileOpensTheDirectTabWhoseTalksGoBothWaysUnderTheSpeakersNamesApartFromTheWorldTab()
        {
            using (var server = LogIn())
            {
                // The friend's device: its own messaging client on the chat address of the login answer.
                var friend = new Jackpot.Messaging.MessagingClient();
                string heard = null;
                // Keeps the last message the friend's client has heard, checked once the player
                // sends.
                friend.TalkReceived += talk => heard = talk.Message;
                friend.Connect(Jackpot.ApplicationCache.Instance.Get<string>(ChatConfig.WebSocketUriKey), "game-chat", Alda.ToString(), "Alda", "", null, null);
                GameRun.Until(() => friend.IsConnected);
                TalkToAldaFromHerProfile(server);
                Assert.Equal("Alda", Label("partnerNameLabel"));

                // The tabs are one group: after the world tab, the direct tab's tap leaves it the one on.
                GameRun.Tap("tabs0");
                GameRun.Tap("tabs2");
                GameRun.Tap("ChatView(Clone).OnInputAreaClick");
                Type("input", "hi Alda");
                GameRun.Tap("MessageEditView(Clone).OnClickSend");
                GameRun.Until(() => heard == "hi Alda");
                // The player's own talk is listed under the player's name followed by the message.
                GameRun.Until(() => GameRun.Shows("TalkListItem(Clone): " + User.Instance.PersonInfo.name + "\nhi Alda"));
                // The friend talks on the direct channel with the player and on the player's
                // current world channel, so each tab has a talk only it should show.
                friend.OpenDirectChannel(User.Instance.PersonId.ToString(), channel => friend.Talk(channel.Id, "hi from Alda", null, null), null);
                friend.JoinWorldChannel(ChatManager.Instance.GetWorldChatChannel().Id, channel => friend.Talk(channel.Id, "hello from Alda", null, null), null);
                GameRun.Until(() => GameRun.Shows("hi from Alda"));
                // Each tab shows its own list.
                GameRun.Tap("tabs0");
                GameRun.Until(() => GameRun.Shows("hello from Alda"));
                // The world tab is expected to show the world talk and not the direct one.
                Assert.False(GameRun.Shows("hi from Alda"));
                friend.Disconnect();
            }
        }

        [Fact]
        public void TheChatLeftAndClosedOpensTheDirectChatAgainFromTheFriendsProfile()
        {
            using (var server = LogIn())
            {
                TalkToAldaFromHerProfile(server);
                // The back leaves the talk, the next one closes the chat; the profile's button opens it again.
                GameRun.Tap("ChatView(Clone).OnClickEscape");
                GameRun.Tap("ChatView(Clone).OnClickEscape");
                // The chat is fully closed only after the second back, which the wait confirms
                // before the profile's button is used again.
                GameRun.Until(() => GameObject.Find("ChatView(Clone)") == null);
                TalkFromTheProfile();
            }
        }

        [Fact]
        public void ChatCustomizeCountsAChosenWordAndKeepsIt()
        {
            using (var server = LogIn())
            {
                SceneManager.OpenModalScene(SceneName.ChatCustomize);
                GameRun.Until(() => GameObject.Find("ChatWordSelector(Clone)") != null);
                GameRun.Tap("ChatWordSelector(Clone).OnClickButton");
                // One chosen word makes the count read one of ten.
                Assert.Equal("1/10", Label("countLabel"));
                // The selected list may hold empty slots, so only the non-empty entries are
                // counted and exactly one is expected.
                Assert.Single(ChatCustomizeData.Instance.GetSelectedCustomWord().Where(w => !string.IsNullOrEmpty(w)));
            }
        }

        [Fact]
        public void TheSampleScenesLoad()
        {
            using (var server = GameRun.StartServer())
            {
                // Each sample scene is loaded in turn and counts as loaded once its level name
                // matches and a base scene controller exists.
                foreach (var scene in new[] { SceneName.Sample1, SceneName.Sample2 })
                {
                    Application.LoadLevel(scene);
                    GameRun.Until(() => Application.loadedLevelName == scene && Find<BaseSceneController>() != null);
                }
            }
        }
    }
}

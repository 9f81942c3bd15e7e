/*
 * Boots the game against a server started for each test and walks screens outside the quests by
 * tapping named view methods, then checks both the printed screen and the server's account state.
 * The constructor and Dispose reset the engine host, and the Engine collection keeps these tests
 * from running alongside other classes that share that host. Loaded waits for a scene's root
 * object and the end of its fade before the next tap. The gacha tests share one boot path into the
 * special gacha and one draw step, then branch to the character and accessory gachas.
 */
extern alias gameserver;
extern alias player;
using System;
using System.Collections.Generic;
using System.Linq;
using Peldaria;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The out-of-quest screens' jobs, through their commands and view models, and the scenes
    /// no other test loads: the quest clear limit, the tutorial scenario, the HUD, the multiple gacha
    /// effects, the special gacha, the accessory box and the Facebook list.</summary>
    [Collection("Engine")]
    public class ScreenTests : IDisposable
    {
        /// <summary>
        /// Resetting on both construction and disposal means each test starts with a cleared host
        /// and leaves one behind for the next class in the collection.
        /// </summary>
        public ScreenTests() { EngineHost.Reset(); }

        public void Dispose() { EngineHost.Reset(); }


        /// <summary>
        /// Scene roots are found by the scene's name, and waiting out the fade as well lets the
        /// taps that follow reach the finished view.
        /// </summary>
        static void Loaded(string scene)
        {
            GameRun.Until(() => GameObject.Find(scene) != null && !FadeManager.Instance.IsFade);
        }

        [Fact]
        public void TheFriendListKeepsItsFriendsOldestFirstAndCountsThem()
        {
            // A command and view model without a scene: the command fills the view model, which
            // reports its count through a binding.
            var viewModel = new FriendListViewModel();
            var command = new FriendListCommand(viewModel);
            // Starts at -1 so that a binding which never fires fails the count assert.
            int counted = -1;
            viewModel.FriendCount.Bind((sender, e) => counted = e.NewValue);

            // The friends arrive with 200 before 100, ids 2 then 1, and the view model is expected
            // to list id 1 first.
            command.UpdateFriendListData(new List<FriendWithPersonInfo> {
                new FriendWithPersonInfo(new SimplePerson { id = 2 }, 200, false),
                new FriendWithPersonInfo(new SimplePerson { id = 1 }, 100, true),
            });

            Assert.Equal(2, counted);
            Assert.Equal(1, viewModel.FriendList[0].person.id);
            Assert.Equal(2, viewModel.FriendList[1].person.id);
        }

        [Fact]
        public void HardUnlockedInTheLastPlayableAreaShowsTheClearLimitWhoseCloseEndsTheMapsEffect()
        {
            using (var server = GameRun.StartServer())
            {
                var account = BootTests.BootToTheMenuSet(server, pastFirstStage: true);
                GameRun.Tap("footerController/view.OnClickHomeButton");
                Loaded(SceneName.Home);
                // The results are added to the server's account directly, so the client hears of
                // them only through the stage end response below.
                foreach (var stage in server.State.Masters.Stages.Where(s => s.Difficulty == 1).Take(19))   // all but area 2's last
                    account.Results.Add(new gameserver::GameServer.StageResult { AreaId = stage.AreaId, StageId = stage.Id, Difficulty = 1 });
                // Sets the client's current quest to area 2, stage 10, normal, the stage whose end
                // is requested next.
                CurrentQuest.Instance.Update(2, 10, DifficultyCode.normal);
                QuestStageEndResponse end = null;   // the last normal stage's first clear, which the result saves
                // The end request is sent from the start request's callback, so it goes out only
                // after the start is answered; the test then polls until the end response has been
                // built.
                ApiRequest.Call<QuestStageStartResponse>(new Dictionary<string, object> { { "area_id", 2 }, { "stage_id", 10 }, { "difficulty", 1 } }, r =>
                    ApiRequest.Call<QuestStageEndResponse>(new Dictionary<string, object> { { "result", "{}" }, { "session_id", account.SessionId } },
                        e => end = new QuestStageEndResponse(e)));
                GameRun.Until(() => end != null);
                // Feeding the response's next area, difficulty and unlock flag to the map effect
                // manager makes the quest button open the clear limit scene rather than the map.
                QuestMapEffectManager.Instance.Update(end.next_area, end.next_difficulty, end.stage_unlocked);
                GameRun.Tap("footerController/view.OnClickQuestButton");
                Loaded(SceneName.QuestClearLimit);
                // Shows matches a printed screen line of the form "label  name: text".
                Assert.True(GameRun.Shows("label  nextAreaLabel: Quest area lock next"));

                GameRun.Tap(SceneName.QuestClearLimit + ".OnClickClose");
                GameRun.Until(() => GameObject.Find(SceneName.QuestClearLimit) == null && !FadeManager.Instance.IsFade);
                // Closing the clear limit is expected to leave the map's unlock effect no longer
                // playing.
                Assert.False(UnityEngine.Object.FindObjectOfType<QuestMapView>().UnlockEffect.IsPlayingEffect);
            }
        }

        // The footer's gacha button: the special gacha while the server offers one (GachaSelect's Default).
        static gameserver::GameServer.Account BootToTheSpecialGacha(gameserver::GameServer.Server server)
        {
            var account = BootTests.BootToTheMenuSet(server, pastFirstStage: true);
            GameRun.Tap("footerController/view.OnClickGachaButton");
            // The gacha button loads the special gacha as a level, so the wait is on the loaded
            // level's name together with the end of the fade.
            GameRun.Until(() => Application.loadedLevelName == SceneName.SpecialCharacterGacha && !FadeManager.Instance.IsFade);
            return account;
        }

        /// <summary>
        /// One draw: the gacha's button, its confirm popup, then a wait for the effect scene's
        /// root.
        /// </summary>
        static void Draw(string button, string confirm, string effect)
        {
            GameRun.Tap(button);
            GameRun.Tap(confirm);
            Loaded(effect);
        }

        [Fact]
        public void TheSpecialGachaShowsItsFeaturedCharacterAndItsDrawSpendsItsPriceForOneOfThem()
        {
            using (var server = GameRun.StartServer())
            {
                var account = BootToTheSpecialGacha(server);
                GameRun.Until(() => GameRun.Shows("label  characterJobName: Job name 201  Character name 4"));

                Draw("viewController.OnClickCharacterSingleGacha", "StoneUseConfirmPopup(Clone).OnClickYes", SceneName.CharacterGachaSingleEffect);
                Assert.Equal(40, account.Stone);   // the special gacha's price, 10
                // The newest character on the server account is expected to be one of the special
                // gacha's two characters.
                Assert.Contains(account.Characters.Last().CharacterId, new[] { 4, 5 });
            }
        }

        [Fact]
        public void AMultipleCharacterDrawListsItsTenCharactersAndClosesBackToTheGacha()
        {
            using (var server = GameRun.StartServer())
            {
                var account = BootToTheSpecialGacha(server);
                GameRun.Tap("viewController.OnClickGoToCharacterGacha");
                GameRun.Until(() => Application.loadedLevelName == SceneName.CharacterGacha && !FadeManager.Instance.IsFade);

                Draw("viewController.OnClickCharacterMultipleGacha", "StoneUseConfirmPopup(Clone).OnClickYes", SceneName.CharacterGachaMultipleEffect);
                var effect = UnityEngine.Object.FindObjectOfType<CharacterGachaMultipleEffectSceneController>();
                // Each poll of Until taps the effect again, which steps through the reveals until
                // the effect reports it has ended.
                GameRun.Until(() => { UICamera.Tap(effect.gameObject); return effect.Ended; });
                Assert.Equal(10, UnityEngine.Object.FindObjectsOfType<CharacterGachaMultipleResultListItemController>().Length);
                // The same remaining stones are checked again after the close, on the gacha
                // screen's stone label.
                Assert.Equal(5, account.Stone);

                GameRun.Tap(SceneName.CharacterGachaMultipleEffect + ".OnClickClose");
                GameRun.Until(() => GameObject.Find(SceneName.CharacterGachaMultipleEffect) == null && !FadeManager.Instance.IsFade);
                Assert.True(GameRun.Shows("label  stoneLabel: 5"));
            }
        }

        [Fact]
        public void AMultipleAccessoryDrawShowsItsElevenAccessoriesAndClosesBackToTheGacha()
        {
            using (var server = GameRun.StartServer())
            {
                var account = BootToTheSpecialGacha(server);
                GameRun.Tap("viewController.OnClickGoToAccessory");
                GameRun.Until(() => Application.loadedLevelName == SceneName.AccessoryGacha && !FadeManager.Instance.IsFade);

                Draw("AccessoryGachaScene.OnClickMultipleGacha", "CommonPopup(Clone).OnClickRight", SceneName.AccessoryGachaMultipleEffect);
                // Eleven accessories are checked on the server account and again on screen, by
                // counting the printed lines that start with the accessory title label.
                Assert.Equal(11, account.Accessories.Count);
                Assert.Equal(1000, account.Coin);
                Assert.Equal(11, player::Player.Program.Screen().Split('\n').Count(l => l.StartsWith("label  title: Accessory name")));

                GameRun.Tap("view.OnTouchEffectScreen");
                GameRun.Tap("view.OnTouchResultButton");
                GameRun.Until(() => GameObject.Find(SceneName.AccessoryGachaMultipleEffect) == null && !FadeManager.Instance.IsFade);
                Assert.True(GameRun.Shows("label  coinLabel: 1000"));
            }
        }

        [Fact]
        public void TheAccessoryBoxFromTheCompositionListsTheAccessoriesAndSellsTheChosenOne()
        {
            using (var server = GameRun.StartServer())
            {
                var account = BootTests.BootToTheMenuSet(server, pastFirstStage: true);
                // The accessories are added on the server only, so the person request that follows
                // is needed to update the client before the box lists them.
                server.State.AddAccessory(account, 1);
                server.State.AddAccessory(account, 2);
                bool refreshed = false;
                ApiRequest.Call<PersonMeResponse>(null, r => refreshed = true);
                GameRun.Until(() => refreshed);
                GameRun.Tap("footerController/view.OnClickHomeButton");
                Loaded(SceneName.Home);
                GameRun.Tap("view.OnClickAccessoryCompsition");
                GameRun.Until(() => Application.loadedLevelName == SceneName.AccessoryComposition && !FadeManager.Instance.IsFade);
                EngineHost.Run(90);   // the greeting, after which the buttons act
                GameRun.Tap("view.OnClickList");
                Loaded(SceneName.AccessoryBox);
                // The box is expected to count both added accessories.
                Assert.True(GameRun.Shows("label  itemCountLabel: 2"));

                GameRun.Tap("AccessoryBoxCellView(Clone).OnTouchup");   // the newest, accessory 2
                // Choosing accessory 2 shows its sale price of 200 in the confirm view.
                GameRun.Until(() => GameRun.Shows("label  salePriceLabel: 200"));
                GameRun.Tap("confirmView.OnSaleBtn");
                GameRun.Until(() => GameRun.Shows("label  itemCountLabel: 1"));
                Assert.Equal(1, account.Accessories.Single().AccessoryId);
                // The 200 sale price is added to the account's earlier coin, and the home coin
                // label is expected to show the same total.
                Assert.Equal(10200, account.Coin);
                Assert.True(GameRun.Shows("label  personCoin: 10200"));
            }
        }

        [Fact]
        public void TheFacebookListOfADeviceNotSignedInOffersTheDataLinkAndGoesBackToFriends()
        {
            using (var server = GameRun.StartServer())
            {
                BootTests.BootToTheMenuSet(server, pastFirstStage: true);
                GameRun.Tap("footerController/view.OnClickHomeButton");
                Loaded(SceneName.Home);
                GameRun.Tap("view.OnClickFriend");
                Loaded(SceneName.Friend);
                GameRun.Tap("view.OpenFacebookList");
                Loaded(SceneName.FacebookList);
                Assert.True(GameObject.Find("dataLinkContainer").activeInHierarchy);
                Assert.Null(GameObject.Find("scrollViewContainer"));   // no list without a sign-in

                GameRun.Tap("view.OnClickBackButton");
                Loaded(SceneName.Friend);
            }
        }

        [Fact]
        public void TheHudsFooterBadgesItsHomeButtonWhileTheServerHoldsANewFriendRequest()
        {
            using (var server = GameRun.StartServer())
            {
                BootTests.BootToTheMenuSet(server, pastFirstStage: true);
                // The badge's path runs under the footer's button controller, and before the
                // request there is none.
                Assert.Null(GameObject.Find("footerController/buttonViewController/buttons1/badge"));
                // The request goes from person 2 to the logged-in person and is stored on the
                // server only; the footer picks it up when the home scene loads.
                server.State.FriendRequests.Add(new gameserver::GameServer.FriendRequest { Id = server.State.NextId(), From = 2, To = Jalvezo.Common.User.Instance.PersonId });

                GameRun.Tap("footerController/view.OnClickHomeButton");
                Loaded(SceneName.Home);
                Assert.NotNull(GameObject.Find("footerController/buttonViewController/buttons1/badge"));
            }
        }

        [Fact]
        public void TheTutorialScenarioScenePlaysTheAfterTutorialStoryThenOpensTheQuestMap()
        {
            using (var server = GameRun.StartServer())
            {
                BootTests.BootToTheMenuSet(server, pastFirstStage: true);
                SceneManager.GotoScene(SceneName.TutorialScenario);   // no caller in the game's code
                GameRun.Until(() => GameObject.Find(SceneName.Scenario) != null);
                var engine = GameObject.Find(SceneName.Scenario).GetComponentInChildren<Utage.AdvEngine>();
                GameRun.Until(() => engine.IsStarted);
                // The scenario engine is expected to start on the controller's after-tutorial
                // label.
                Assert.Equal(TutorialScenarioSceneController.AfterTutorialScenario, engine.CurrentLabel);

                // When the story ends, the scene moves on to the quest map with its footer by
                // itself, without any tap.
                GameRun.Until(() => Application.loadedLevelName == SceneName.QuestMap && !FadeManager.Instance.IsFade);
                Assert.NotNull(GameObject.Find("footerController"));
            }
        }
    }
}

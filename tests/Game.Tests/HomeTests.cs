/*
 * Each test boots a fresh server to the menu set through BootTests, moves between scenes with Go,
 * and checks labels against the server's person record. Server state that changes after boot
 * reaches the device only through a refresh or a second login, as the stamina and bonus tests do.
 * The maintenance test is the one exception: it sets the notice before the intro loads and clears
 * it before tapping update.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Home and what the boot's landing shows: the footer between scenes, the menu screen, the day's
    // login bonus and the notices after it; the download and maintenance screens.
    [Collection("Engine")]
    public class HomeTests : IDisposable
    {
        public HomeTests() { EngineHost.Reset(); }

        public void Dispose() { EngineHost.Reset(); }

        /// <summary>
        /// Taps the named button, then waits until the named level has loaded and the fade has
        /// ended, so the next tap finds that scene's objects.
        /// </summary>
        static void Go(string tap, string scene)
        {
            GameRun.Tap(tap);
            GameRun.Until(() => Application.loadedLevelName == scene && !FadeManager.Instance.IsFade);
        }

        [Fact]
        public void TheFootersMenuButtonOpensTheMenuAndTheMenusBackButtonReturnsHome()
        {
            using (var server = GameRun.StartServer())
            {
                BootTests.BootToTheMenuSet(server);
                // Starts from home, because the menu button is tapped from there and the menu's
                // back button must lead back to it.
                Go("footerController/view.OnClickHomeButton", "HomeScene");
                Go("footerController/view.OnClickMenuButton", "MenuScene");
                Go("MenuScene/view.OnClickBack", "HomeScene");
            }
        }

        [Fact]
        public void TheHeadersStaminaPlusSpendsAStoneOnAFullRefillAndTheHeaderShowsIt()
        {
            using (var server = GameRun.StartServer())
            {
                var person = BootTests.BootToTheMenuSet(server);
                Go("footerController/view.OnClickHomeButton", "HomeScene");
                // Stamina is lowered to 10 on the server. The header only shows its plus button
                // below full stamina.
                server.State.SetStamina(person, 10);
                BoxShopTests.Refresh();   // the device's person data: the header shows its plus below full stamina

                GameRun.Tap("headerController/view.OnClickStaminaPlus");
                GameRun.Tap("StoneUseConfirmPopup(Clone).OnClickYes");
                GameRun.Until(() => BootTests.Label("staminaStockLabel") == "+10");
                // The stone label shows free and purchased stones added together.
                Assert.Equal((person.Stone + person.PurchasedStone).ToString(), BootTests.Label("stoneLabel"));
                // After the refill, the server holds 49 free stones.
                Assert.Equal(49, person.Stone);
            }
        }

        [Fact]
        public void TheDaysLoginBonusGoesToThePresentBoxAndItsEndOpensTheNotices()
        {
            using (var server = GameRun.StartServer())
            {
                var person = BootTests.BootToTheMenuSet(server, pastFirstStage: true);
                // The bonus waits while the tutorial gacha is due: past it, the device logs in again (the menu's title), and the
                // bonus follows the tutorial character's next border.
                person.TutorialCharacterId = 2;
                BootTests.LogInAgain();
                // Closes the popup that the second login raises, through its middle button, so
                // that the login bonus can show.
                GameRun.Tap("StackableCommonPopup(Clone).OnClickMiddle");
                GameRun.Until(() => UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.text == "Today's bonus: Item name 1 x1"));
                // Exactly one present with route 1 must exist on the server.
                var bonus = person.Presents.Single(p => p.Route == 1);
                // Content id 1 and amount 1 match the label's "Item name 1 x1".
                Assert.Equal(new[] { 2, 1, 1 }, new[] { bonus.ContentType, bonus.ContentId, bonus.Amount });

                GameRun.Tap("LoginBonus(Clone).OnTouchScreen");
                // Touching the bonus screen ends it, and the notices open in a web view popup.
                GameRun.Until(() => GameObject.Find("WebViewPopup(Clone)") != null);
            }
        }

        [Fact]
        public void TheFirstDownloadShowsItsProgressAndTipsThenOpensTheQuestMap()
        {
            using (var server = GameRun.StartServer())
            {
                BootTests.BootToTheMenuSet(server);
                // As the first quest's victory goes on.
                SceneManager.GotoScene(SceneName.Download, DownloadSceneController.CreateParams(DownloadSceneController.ScenePhase.Tutorial), false);
                // The wait lasts until the download reports 100 percent. The first tip is checked
                // only after that.
                GameRun.Until(() => Application.loadedLevelName == "DownloadScene" && BootTests.Label("percentage") == "100");
                Assert.Equal("Loading title 1", BootTests.Label("title"));
                // The tips view's right button turns to the second tip. Both its title and its
                // description must change.
                GameRun.Tap("tispListView.OnRightBtn");
                GameRun.Until(() => BootTests.Label("title") == "Loading title 2" && BootTests.Label("description") == "Loading description 2");
                GameRun.Until(() => Application.loadedLevelName == "QuestMapScene");
            }
        }

        [Fact]
        public void MaintenanceShowsItsNoticeAndItsUpdateButtonBootsOnceItIsOver()
        {
            using (var server = GameRun.StartServer())
            {
                // The notice is set before the intro loads, so the boot's first request meets the
                // maintenance.
                server.State.Maintenance = "Back at noon";
                Application.LoadLevel("IntroScene");
                GameRun.Until(() => Application.loadedLevelName == "MaintenanceScene" && !FadeManager.Instance.IsFade);
                Assert.Equal("Back at noon", BootTests.Label("descriptionLabel"));

                // Clearing the notice before tapping update lets the new boot pass maintenance and
                // reach the title.
                server.State.Maintenance = null;
                GameRun.Tap("MaintenanceScene/view.OnClickUpdate");
                GameRun.Until(() => Application.loadedLevelName == "TitleScene");
            }
        }
    }
}

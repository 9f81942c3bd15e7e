extern alias gameserver;
using System;
using System.Linq;
using Jalvezo.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The boot as the player runs it: IntroScene, the master version, the client database download
    // and decrypt, the title and its login, the update download, the quest map with the header and
    // footer, then the footer's home button to HomeScene. These are a returning device's (past the first
    // quest); a fresh device's title leads to the first tutorial quest first (QuestStageTests).
    [Collection("Engine")]
    public class BootTests : IDisposable
    {
        public BootTests() { EngineHost.Reset(); }

        public void Dispose() { EngineHost.Reset(); }

        internal static string Label(string name)
        {
            var label = GameObject.Find(name);
            return label == null ? null : label.GetComponent<UILabel>().text;
        }

        // A returning device: its saved tutorial state is past the first quest and the name input (and,
        // pastFirstStage, past the quest map's first stage tutorial).
        internal static gameserver::GameServer.Account BootToTheMenuSet(gameserver::GameServer.Server server, bool pastFirstStage = false, bool named = true)
        {
            Application.LoadLevel("IntroScene");
            GameRun.Until(() => Application.loadedLevelName == "TitleScene" && !FadeManager.Instance.IsFade);
            Assert.True(ClientDbFileSystem.ExistsValidDB());
            AccountTutorialUtil.LoadStatus();
            AccountTutorialUtil.SaveStatus(AccountTutorialUtil.TutorialState.AgreedPolicy | AccountTutorialUtil.TutorialState.ShowQuestTutorial);
            if (named) AccountTutorialUtil.SaveStatus(AccountTutorialUtil.TutorialState.SetName);
            if (pastFirstStage) PlayerPrefsUtil.SetInt(PrefKey.TAP_TUTORIAL_FLAGS, 1 << (int)Peldaria.TutorialScreenPhase.quest_1_1);
            GameRun.Tap("view.OnClickScreen");
            GameRun.Until(() => Application.loadedLevelName == "QuestMapScene" && !FadeManager.Instance.IsFade);
            Assert.Equal(User.Instance.PersonId, server.State.LastLogin.PersonId);
            return server.State.LastLogin;
        }

        // Back to the title by the menu and logged in again, to the quest map.
        internal static void LogInAgain()
        {
            GameRun.Tap("footerController/view.OnClickMenuButton");
            GameRun.Until(() => Application.loadedLevelName == "MenuScene" && !FadeManager.Instance.IsFade);
            GameRun.Tap("MenuScene/view.OnClickTitle");
            GameRun.Until(() => Application.loadedLevelName == "TitleScene" && !FadeManager.Instance.IsFade);
            GameRun.Tap("view.OnClickScreen");
            GameRun.Until(() => Application.loadedLevelName == "QuestMapScene" && !FadeManager.Instance.IsFade);
        }

        [Fact]
        public void TheBootReachesHomeWithTheServersPersonInTheHeader()
        {
            using (var server = GameRun.StartServer())
            {
                var person = BootToTheMenuSet(server);
                GameRun.Tap("footerController/view.OnClickHomeButton");
                GameRun.Until(() => Application.loadedLevelName == "HomeScene");

                Assert.Equal(person.Name, Label("playerNameLabel"));
                Assert.Equal(person.Coin.ToString(), Label("coinLabel"));
                Assert.Equal(person.Stone.ToString(), Label("stoneLabel"));
                int icons = Enumerable.Range(0, 5).Count(i => GameObject.Find("staminaIcons" + i) != null);
                Assert.Equal(Math.Min(5, server.State.StaminaNow(person)), icons);
            }
        }

        [Fact]
        public void BackAtTheTitleTheDeviceLogsIntoItsOwnAccountAgain()
        {
            using (var server = GameRun.StartServer())
            {
                var person = BootToTheMenuSet(server);
                int accounts = server.State.Accounts.Count;
                server.State.LastLogin = null;
                LogInAgain();
                Assert.Same(person, server.State.LastLogin);
                Assert.Equal(accounts, server.State.Accounts.Count);
            }
        }

        [Fact]
        public void AReturningDevicesTitleShowsItsPlayersIdBeforeTheLogin()
        {
            using (var server = GameRun.StartServer())
            {
                var person = BootToTheMenuSet(server);
                GameRun.AppStartedAnew();
                Application.LoadLevel("IntroScene");
                GameRun.Until(() => Application.loadedLevelName == "TitleScene" && !FadeManager.Instance.IsFade);
                Assert.Contains(person.PersonId.ToString(), Label("playerIdLabel"));
            }
        }

        [Fact]
        public void TheNameEnteredOnTheFirstQuestMapIsTheServersAndTheHeaders()
        {
            using (var server = GameRun.StartServer())
            {
                var person = BootToTheMenuSet(server, named: false);
                Assert.Equal("", Label("playerNameLabel"));
                GameRun.Until(() => GameObject.Find("NameInputPopup(Clone)") != null);
                GameObject.Find("NameInputPopup(Clone)").GetComponentInChildren<PwUIInput>().value = "Robin";
                GameRun.Tap("NameInputPopup(Clone).OnExecuteCreateAccount");
                GameRun.Tap("CommonPopup(Clone).OnClickMiddle");
                GameRun.Until(() => Label("playerNameLabel") == "Robin");
                Assert.Equal("Robin", person.Name);
            }
        }
    }
}

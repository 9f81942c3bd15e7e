/*
 * Each test starts a game server and boots an account to the quest map through BootToMap, which
 * first lets the test add stage progress to that server account and then reloads the map with the
 * footer's quest button, so the map is rebuilt from that progress. The tests read the stage
 * buttons through Buttons and Enabled, tap named controls with GameRun.Tap, and wait on scene
 * names, labels or effect flags with GameRun.Until. EngineHost.Reset runs both on construction and
 * in Dispose, so a test neither inherits engine state from an earlier test nor leaves its own
 * behind.
 */
extern alias gameserver;
using System;
using System.Linq;
using Jalvezo.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The maps as the player reaches them: the quest map's stage buttons from the server's quest area
    // (cleared and unlocked stages), a stage's bottom popup and its start to the departure.
    [Collection("Engine")]
    public class MapTests : IDisposable
    {
        public MapTests() { EngineHost.Reset(); }

        public void Dispose() { EngineHost.Reset(); }

        /// <summary>
        /// Finds the first QuestMapStagesController in the scene, so it only works while a quest
        /// map is loaded. The array keeps the controller's order, which the first test checks as
        /// stage IDs 1 to 10.
        /// </summary>
        static StageButtonController[] Buttons()
        {
            return UnityEngine.Object.FindObjectOfType<QuestMapStagesController>().StageButtons.ToArray();
        }

        /// <summary>
        /// A button counts as open when the first ButtonAction among its children is enabled.
        /// </summary>
        static bool Enabled(StageButtonController button)
        {
            return button.GetComponentInChildren<ButtonAction>().Enabled;
        }

        [Fact]
        public void TheQuestMapShowsTheAreasStagesAndAStageTapOpensItsPopupWhoseStartGoesToDeparture()
        {
            using (var server = GameRun.StartServer())
            {
                // One normal clear of area 1, stage 1 should leave stage 1 cleared and stage 2
                // unlocked. That gives the two true entries expected below, followed by eight
                // false ones.
                var person = BootToMap(server, a => a.Results.Add(new gameserver::GameServer.StageResult { AreaId = 1, StageId = 1, Difficulty = 1, Missions = new[] { true, false, true } }));
                var buttons = Buttons();
                Assert.Equal(Enumerable.Range(1, 10), buttons.Select(b => b.ID));
                Assert.Equal(new[] { true, true }.Concat(Enumerable.Repeat(false, 8)), buttons.Select(Enabled));  // stage 1 cleared, 2 unlocked, 3-10 locked

                // stageButtons1 is the second button, stage 2, which is why the popup's current
                // quest is expected to hold StageId 2.
                GameRun.Tap("stageButtons1.OnStageClick");
                GameRun.Until(() => BootTests.Label("missionLabel1") != null);
                Assert.False(GameRun.Shows("quest_mission"));   // the missions show by name
                Assert.Equal(2, CurrentQuest.Instance.StageId);
                // Calls the popup's handler directly instead of tapping, then waits for the solo
                // departure scene it leads to.
                UnityEngine.Object.FindObjectOfType<QuestStageBottomPopupView>().OnSoloBtn();   // its start button
                GameRun.Until(() => Application.loadedLevelName == "QuestDepartureSoloScene");
            }
        }

        [Fact]
        public void ALockedStagesButtonDoesNothingAndAnOpenOnesOpensItsPopup()
        {
            using (var server = GameRun.StartServer())
            {
                // With no added progress, only stage 1 is open: index 2, which is stage 3, is
                // locked and index 0, which is stage 1, is open.
                BootToMap(server, a => { });
                Assert.False(Enabled(Buttons()[2]));
                GameRun.Tap("stageButtons2/buttonAction");
                // Runs 30 frames so that a popup, if the locked tap opened one, would have time to
                // show before the checks.
                EngineHost.Run(30);
                Assert.False(GameRun.Shows("missionLabel1"));   // no stage popup, the map stays
                Assert.Equal("QuestMapScene", Application.loadedLevelName);
                GameRun.Tap("stageButtons0/buttonAction");
                GameRun.Until(() => GameRun.Shows("missionLabel1"));
            }
        }

        [Fact]
        public void TheWorldMapListsTheAreasAndItsAreaGoesToThatAreasQuestMap()
        {
            using (var server = GameRun.StartServer())
            {
                BootToMap(server, a => { });
                GameRun.Tap("mapUIView.OnWorldButtonClick");
                // Waits for the fade to end as well as for the scene change before reading the
                // area maps.
                GameRun.Until(() => Application.loadedLevelName == "WorldMapScene" && !FadeManager.Instance.IsFade);
                var areas = UnityEngine.Object.FindObjectOfType<WorldMapView>().AreaMaps;
                Assert.Equal(1, areas[0].Id);
                // Two entries: area 1 shows its name, and area 2 shows the secret text because it
                // is still locked.
                Assert.Equal(new[] { "Quest area name 1", "Quest prior secret area" }, areas.Select(a => a.GetComponentInChildren<UILabel>().text));  // area 2 still locked

                GameRun.Tap("areaMaps0.OnAreaButton");
                GameRun.Until(() => Application.loadedLevelName == "QuestMapScene" && UnityEngine.Object.FindObjectOfType<QuestMapStagesController>() != null);
                Assert.Equal(1, CurrentQuest.Instance.AreaId);
                Assert.Equal(1, Buttons()[0].ID);
            }
        }

        [Fact]
        public void TheSpecialQuestMapShowsTheOpenSpecialAreaFromTheServer()
        {
            using (var server = GameRun.StartServer())
            {
                BootToMap(server, a => { });
                GameRun.Tap("mapUIView.OnSpecialButtonClick");
                GameRun.Until(() => Application.loadedLevelName == "SpecialQuestMapScene" && BootTests.Label("questTitle") != null);
                Assert.Equal("Quest area name 101", BootTests.Label("questTitle"));
                // With no special quest played on this account, the challenge count reads 0.
                Assert.Equal("0", BootTests.Label("currentChallengeCount"));
            }
        }

        [Fact]
        public void ANewlyClearedStagePlaysTheUnlockEffectOfTheNextStage()
        {
            using (var server = GameRun.StartServer())
            {
                BootToMap(server, a =>
                {
                    a.Results.Add(new gameserver::GameServer.StageResult { AreaId = 1, StageId = 1, Difficulty = 1 });
                    // Runs inside the progress callback, so it happens before BootToMap reloads
                    // the map, and the reloaded map finds the pending unlock effect.
                    QuestMapEffectManager.Instance.Update(null, null, true);   // as the result of stage 1's first clear saves it
                });
                // The button is taken before the effect ends, and the same object is then checked
                // as open once the effect has finished.
                var next = Buttons()[1];
                GameRun.Until(() => !QuestMapEffectManager.Instance.IsNormalStageUnlocked);
                Assert.True(Enabled(next));
                Assert.Equal(2, CurrentQuest.Instance.StageId);
            }
        }

        [Fact]
        public void ANewlyClearedStageThatAlsoOpensHardPlaysTheStageUnlockAndThenTheDifficultyUnlock()
        {
            using (var server = GameRun.StartServer())
            {
                BootToMap(server, a =>
                {
                    a.Results.Add(new gameserver::GameServer.StageResult { AreaId = 1, StageId = 1, Difficulty = 1 });
                    // Unlike the previous test, the second argument is 2 instead of null. The
                    // waits expect the stage unlock to finish first and the difficulty toast to
                    // come after it.
                    QuestMapEffectManager.Instance.Update(null, 2, true);   // as the result of a first clear that also opens hard saves it
                });
                GameRun.Until(() => !QuestMapEffectManager.Instance.IsNormalStageUnlocked);
                GameRun.Until(() => UnityEngine.Object.FindObjectOfType<DifficultyRelease>() != null);   // its toast, after the stage's
                GameRun.Until(() => !QuestMapEffectManager.Instance.IsDifficultyUnlocked);
            }
        }

        // The quest map reloaded (the footer's quest button) after the server's account got its progress.
        static gameserver::GameServer.Account BootToMap(gameserver::GameServer.Server server, Action<gameserver::GameServer.Account> progress)
        {
            // pastFirstStage is true, so the account is already past the first stage when progress
            // is added.
            var account = BootTests.BootToTheMenuSet(server, pastFirstStage: true);
            // The progress goes onto the server's account before the reload, so the map's next
            // request from the server carries it.
            progress(account);
            // Destroying the current stages controller makes the wait below succeed only once the
            // reloaded map has created a new one.
            UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<QuestMapStagesController>().gameObject);
            GameRun.Tap("footerController/view.OnClickQuestButton");
            GameRun.Until(() => UnityEngine.Object.FindObjectOfType<QuestMapStagesController>() != null && !FadeManager.Instance.IsFade);
            return account;
        }
    }
}

extern alias gameserver;
using System;
using System.Linq;
using Jalvezo.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A new account's way on from the first quest map, against the server stand-in's answers: the tutorial gacha, the
    // stage to lose and its continue, area 1's last clear opening hard and area 2, the hard map's stage, area 2's
    // three colours tutorial, and the data rows the title and the departure show.
    [Collection("Engine")]
    public class NewUserTests : IDisposable
    {
        public NewUserTests() { EngineHost.Reset(); }

        public void Dispose() { EngineHost.Reset(); }

        static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

        static bool Loaded(string scene) { return Application.loadedLevelName == scene && !FadeManager.Instance.IsFade; }

        // The account's stages cleared on the server, then the quest map reloaded (the footer's quest button).
        internal static void Cleared(gameserver::GameServer.Server server, gameserver::GameServer.Account account, int count)
        {
            foreach (var s in server.State.Masters.Stages.Where(s => s.Difficulty == 1).Take(count))
                account.Results.Add(new gameserver::GameServer.StageResult { AreaId = s.AreaId, StageId = s.Id, Difficulty = 1 });
            account.TutorialCharacterId = 2;   // past the tutorial gacha (a tutorial character the account holds) and the job tree
            foreach (var phase in new[] { Peldaria.TutorialScreenPhase.rarity3_job_master, Peldaria.TutorialScreenPhase.rarity3_evolution, Peldaria.TutorialScreenPhase.rarity4_job_master })
                PlayerPrefsUtil.SetInt(PrefKey.TAP_TUTORIAL_FLAGS, PlayerPrefsUtil.GetInt(PrefKey.TAP_TUTORIAL_FLAGS, 0) | 1 << (int)phase);   // tutorials of its borders at 5 and 10
            UnityEngine.Object.Destroy(Find<QuestMapStagesController>().gameObject);
            GameRun.Tap("footerController/view.OnClickQuestButton");
            GameRun.Until(() => Find<QuestMapStagesController>() != null && Loaded("QuestMapScene"));
        }

        // The map's stage (button index) with the first helper, to the battle's first wave.
        static QuestPuzzleCtrl Depart(int button)
        {
            GameRun.Tap("stageButtons" + button + ".OnStageClick");
            GameRun.Tap("bottomPopup.OnSoloBtn");
            GameRun.Until(() => Loaded("QuestDepartureSoloScene"));
            GameRun.Tap("HelperRowView(Clone).OnTouchup");
            GameRun.Tap("partiesView.OnQuestStartBtn");
            QuestPuzzleCtrl puzzle = null;
            GameRun.Until(() => (puzzle = Find<QuestPuzzleCtrl>()) != null && puzzle.Wave == 1 && puzzle.UnitCtrl.CharacterUnits != null, 60);
            return puzzle;
        }

        [Fact]
        public void ANewAccountsQuestMapOffersTheTutorialGachaWhoseDrawIsFree()
        {
            using (var server = GameRun.StartServer())
            {
                var account = BootTests.BootToTheMenuSet(server, pastFirstStage: true);
                GameRun.Until(() => BootTests.Label("dialogMessage") == "Quest prior goto tutorial gacha");
                GameRun.Tap("StackableCommonPopup(Clone).OnClickMiddle");
                GameRun.Until(() => Loaded(SceneName.CharacterGacha) && GameRun.Shows("label  label: Tutorial screen 2"));

                GameRun.Tap("viewController.OnClickCharacterSingleGacha");
                GameRun.Until(() => BootTests.Label("messageLabel") == "Gacha confirm summon 0");
                GameRun.Tap("StoneUseConfirmPopup(Clone).OnClickYes");
                GameRun.Until(() => GameObject.Find(SceneName.CharacterGachaSingleEffect) != null);
                Assert.NotEqual(0, account.TutorialCharacterId);   // the tutorial's draw, as the client records it
                Assert.Equal(account.TutorialCharacterId, User.Instance.PersonInfo.tutorial_character_m_id);
                Assert.Equal(50, account.Stone);

                // The page stays over the gacha until a tap after the draw ends the tutorial.
                GameRun.Tap("TutorialMask(Clone).OnClickEntireMask");
                GameRun.Until(() => !TutorialController.Instance.IsStartedTutorial);
            }
        }

        [Fact]
        public void ButtonsTheGameDisablesOrHidesTakeNoTap()
        {
            using (var server = GameRun.StartServer())
            {
                BootTests.BootToTheMenuSet(server, pastFirstStage: true);
                // The tutorial gacha's page takes no tap before the draw: the draw stays the tutorial's.
                GameRun.Until(() => BootTests.Label("dialogMessage") == "Quest prior goto tutorial gacha");
                GameRun.Tap("StackableCommonPopup(Clone).OnClickMiddle");
                GameRun.Until(() => Loaded(SceneName.CharacterGacha) && GameRun.Shows("label  label: Tutorial screen 2"));
                GameRun.Tap("TutorialMask(Clone).OnClickEntireMask");
                EngineHost.Run(10);
                Assert.True(TutorialController.Instance.IsStartedTutorial);

                // At full stamina the header hides its plus: no refill is offered.
                GameRun.Tap("headerController/view.OnClickStaminaPlus");
                EngineHost.Run(30);
                Assert.Null(GameObject.Find("StoneUseConfirmPopup(Clone)"));

                // Before area 1's clear, area 2 is the world map's secret area: its button does nothing (its handler would
                // look for the area's open stages).
                GameRun.Tap("footerController/view.OnClickQuestButton");
                GameRun.Until(() => Loaded("QuestMapScene"));
                GameRun.Tap("mapUIView.OnWorldButtonClick");
                GameRun.Until(() => Loaded("WorldMapScene"));
                Assert.DoesNotContain("Exception", GameRun.Printed(() => { GameRun.Tap("areaMaps1.OnAreaButton"); EngineHost.Run(30); }));
                Assert.Equal("WorldMapScene", Application.loadedLevelName);
            }
        }

        [Fact]
        public void TheStageToLoseDefeatsTheAutoPartyAndItsContinueSpendsAStoneAndGoesOn()
        {
            using (var server = GameRun.StartServer())
            {
                var account = BootTests.BootToTheMenuSet(server, pastFirstStage: true);
                Cleared(server, account, 1);
                var puzzle = Depart(1);
                GameRun.Tap("autoButton.OnClickButton");
                GameRun.Until(() => GameObject.Find("StoneUseConfirmPopup(Clone)") != null, 60);
                Assert.Equal(0, QuestDamageManager.Instance.BattleInfo.CurrentHP);
                int left = puzzle.EnemyCtrl.Enemies.Sum(e => e.Data.CurrentHP);
                Assert.True(left > 0);

                GameRun.Tap("StoneUseConfirmPopup(Clone).OnClickYes");
                GameRun.Until(() => QuestDamageManager.Instance.BattleInfo.CurrentHP == QuestDamageManager.Instance.BattleInfo.TotalHP);
                Assert.Equal(49, account.Stone);
                Assert.Equal(1, account.Progress["continue_count"]);
                GameRun.Tap("autoButton.OnClickButton");
                GameRun.Until(() => puzzle.EnemyCtrl.Enemies.Sum(e => e.Data.CurrentHP) < left, 30);
            }
        }

        // The enemies at 1 HP (the battle itself is QuestBattleTests'), so the auto party's first hits win; then the
        // result's taps to the map.
        static void WinToTheMap(QuestPuzzleCtrl puzzle)
        {
            GameRun.Tap("autoButton.OnClickButton");
            GameRun.Until(() =>
            {
                if (Application.loadedLevelName == "Quest")
                    foreach (var e in puzzle.EnemyCtrl.Enemies.Where(e => e.Data.CurrentHP > 1)) e.Heal(1 - e.Data.CurrentHP);
                return Loaded("QuestResultScene");
            }, 120);
            var result = Find<QuestResultSceneController>();
            GameRun.Until(() => { GameRun.Tap("QuestResultScene.OnClickScreen"); EngineHost.Run(30); return result.State == QuestResultSceneController.ResultState.FriendRequest; }, 60);
            GameRun.Tap("friendRequestController.OnClickButton");
            GameRun.Until(() => Loaded("QuestMapScene"), 30);
        }

        [Fact]
        public void AreaOnesLastClearAnnouncesHardAndTheNewAreaWhoseFirstStageOpensThereAndFromTheWorldMap()
        {
            using (var server = GameRun.StartServer())
            {
                var account = BootTests.BootToTheMenuSet(server, pastFirstStage: true);
                Cleared(server, account, 9);
                WinToTheMap(Depart(9));
                GameRun.Until(() => GameRun.Shows("label  messageLabel: Quest prior difficulty release Quest prior mode hard"), 30);
                GameRun.Tap("Toast(Clone).OnClickScreen");
                GameRun.Until(() => Loaded("WorldMapScene") && GameRun.Shows("label  message: Quest prior area release 2 Quest area name 2"), 30);
                GameRun.Tap("Toast(Clone).OnClickScreen");
                GameRun.Until(() => Loaded("QuestMapScene") && CurrentQuest.Instance.AreaId == 2, 30);
                GameRun.Tap("TutorialDialog(Clone).OnClickClose");
                StageOnesPopup();

                // Back on the world map, area 2's button opens its quest map at its first stage.
                GameRun.Tap("mapUIView.OnWorldButtonClick");
                GameRun.Until(() => Loaded("WorldMapScene"));
                GameRun.Tap("areaMaps1.OnAreaButton");
                GameRun.Until(() => Loaded("QuestMapScene") && CurrentQuest.Instance.AreaId == 2);
                StageOnesPopup();
            }
        }

        // The current stage is the area's first, whose button opens its popup with nothing thrown; the popup closed.
        static void StageOnesPopup()
        {
            Assert.Equal(1, CurrentQuest.Instance.StageId);
            Assert.DoesNotContain("Exception", GameRun.Printed(() => { GameRun.Tap("stageButtons0/buttonAction"); GameRun.Until(() => GameRun.Shows("missionLabel1")); }));
            GameRun.Tap("bottomPopup.OnCloseBtn");
        }

        [Fact]
        public void TheHardMapsStageStartsAsTheHardStage()
        {
            using (var server = GameRun.StartServer())
            {
                var account = BootTests.BootToTheMenuSet(server, pastFirstStage: true);
                Cleared(server, account, 10);   // area 1's normal, which opens its hard
                BootTests.LogInAgain();   // so the device knows hard's open stages, as after a clear
                GameRun.Tap("stageButtons9.OnStageClick");   // the map's character at stage 10, which the hard map has locked
                GameRun.Tap("bottomPopup.OnCloseBtn");
                GameRun.Tap("difficultyView.OnClickHard");
                GameRun.Until(() => Loaded("QuestMapScene") && CurrentQuest.Instance.Difficulty == Peldaria.DifficultyCode.hard);
                Assert.Equal(1, CurrentQuest.Instance.StageId);
                Depart(0);
                Assert.Equal(new object[] { 1, 1, 2 }, new[] { account.Progress["area_id"], account.Progress["stage_id"], account.Progress["difficulty"] });
            }
        }

        [Fact]
        public void AreaTwosFirstStageShowsTheThreeColoursTutorial()
        {
            using (var server = GameRun.StartServer())
            {
                var account = BootTests.BootToTheMenuSet(server, pastFirstStage: true);
                Cleared(server, account, 10);
                // Logged in again (the menu's title), so the device knows area 2; the world map opens it.
                BootTests.LogInAgain();
                GameRun.Tap("mapUIView.OnWorldButtonClick");
                GameRun.Until(() => Loaded("WorldMapScene"));
                GameRun.Tap("areaMaps1.OnAreaButton");
                GameRun.Until(() => Loaded("QuestMapScene") && GameRun.Shows("label  title: Tutorial dialog title 2"));   // the map's three colours dialog
                GameRun.Tap("TutorialDialog(Clone).OnClickClose");

                // The stage's tutorial: three colours' pages over the board before the auto button.
                Depart(0);
                GameRun.Until(() => GameRun.Shows("label  label: Tutorial threecolors description"));
                GameRun.Tap("TutorialMask(Clone).OnClickEntireMask");
                GameRun.Until(() => GameRun.Shows("label  label: Tutorial threecolors chain"));
            }
        }

        [Fact]
        public void TheTitleShowsItsVersionAndTheDepartureItsBoosts()
        {
            using (var server = GameRun.StartServer())
            {
                Application.LoadLevel("IntroScene");
                GameRun.Until(() => Loaded("TitleScene"));
                Assert.True(GameRun.Shows("label  versionLabel: Title version " + Application.version));
                BootTests.BootToTheMenuSet(server, pastFirstStage: true);
                GameRun.Tap("stageButtons0.OnStageClick");
                GameRun.Tap("bottomPopup.OnSoloBtn");
                GameRun.Until(() => Loaded("QuestDepartureSoloScene"));
                GameRun.Tap("HelperRowView(Clone).OnTouchup");
                GameRun.Tap("partiesView.OnBoostBtn");
                GameRun.Until(() => GameRun.Shows("label  title: Quest boost title 4"));   // each boost type at its level 0
            }
        }
    }
}

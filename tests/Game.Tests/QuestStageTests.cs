extern alias player;
using System;
using System.Linq;
using Jalvezo.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The first tutorial quest as a person plays it on a fresh device: the title's login starts it, its mask's
    // pages are tapped, a finger drags the characters over the board's panels (moves, chains, a tap rotates),
    // force attack, the action skill and the mana burst; then the tutorial download, the quest map's name
    // input and the footer's home button.
    [Collection("Engine")]
    public class QuestStageTests : IDisposable
    {
        QuestPuzzleCtrl puzzle;

        public QuestStageTests() { EngineHost.Reset(); }

        public void Dispose() { EngineHost.Reset(); }

        // The finger on panel (x, y) of the board, where the unit camera shows it.
        void Finger(bool press, params int[] xy)
        {
            for (int i = 0; i < xy.Length; i += 2)
            {
                var panel = puzzle.PanelCtrl.Panels.First(p => p.Index.x == xy[i] && p.Index.y == xy[i + 1]);
                var at = player::Player.Program.ScreenPoint(panel.gameObject);
                if (press && i == 0) EngineHost.Press(at); else EngineHost.Move(at);
                EngineHost.Run(8);
            }
        }

        void Lift() { EngineHost.Release(); EngineHost.Run(5); }

        // A fresh device's title, tapped, and its policy accepted: the first quest follows.
        static void AcceptThePolicyOnTheTitle()
        {
            Application.LoadLevel("IntroScene");
            GameRun.Until(() => Application.loadedLevelName == "TitleScene");
            EngineHost.Run(60);
            GameRun.Tap("view.OnClickScreen");
            EngineHost.Run(30);
            GameRun.Tap("CommonPopup(Clone).OnClickRight");
        }

        void Pages(int count)
        {
            for (int i = 0; i < count; i++)
            {
                GameRun.Until(() => QuestTutorialMaskController.IsVisibleMask);
                GameRun.Tap("TutorialMask(Clone).OnClickEntireMask");
                EngineHost.Run(5);
            }
        }

        [Fact]
        public void ATapOnTheScreenTurnsThePageOfTheFirstQuestsStory()
        {
            using (var server = GameRun.StartServer())
            {
                AcceptThePolicyOnTheTitle();
                Utage.AdvEngine story = null;
                GameRun.Until(() => (story = UnityEngine.Object.FindObjectOfType<Utage.AdvEngine>()) != null && story.Page.IsWaitInput, 60);
                GameRun.Tap("engine");
                EngineHost.Run(2);
                Assert.True(story.IsEndScenario);   // its one page turned at once (unturned, it waits two seconds)
            }
        }

        [Fact]
        public void AnEnemysNearAttackLungesAtTheParty()
        {
            using (var server = GameRun.StartServer())
            {
                AcceptThePolicyOnTheTitle();
                GameRun.Until(() => (puzzle = UnityEngine.Object.FindObjectOfType<QuestPuzzleCtrl>()) != null && QuestTutorialMaskController.IsVisibleMask, 60);
                var enemies = puzzle.EnemyCtrl.Enemies.ToList();
                var characters = puzzle.UnitCtrl.CharacterUnits;

                // Wave 1: two red panels and force attack; on the enemy's turn the survivor's near attack runs up to a character.
                Pages(1); Finger(true, 1, 4, 1, 3, 2, 3); Lift(); Pages(3);
                GameRun.Tap("forceAttackButton.OnClickButton");
                Pages(2);
                GameRun.Until(() => enemies.Any(e => characters.Any(c => Vector3.Distance(e.transform.position, c.transform.position) < 3f)), 30);
            }
        }

        [Fact]
        public void AFreshDevicePlaysTheFirstTutorialQuestByHandToHome()
        {
            using (var server = GameRun.StartServer())
            {
                AcceptThePolicyOnTheTitle();
                GameRun.Until(() => (puzzle = UnityEngine.Object.FindObjectOfType<QuestPuzzleCtrl>()) != null && QuestTutorialMaskController.IsVisibleMask, 60);
                Assert.True(QuestTutorialManager.Instance.IsFirstTutorial);
                Assert.Null(GameObject.Find("autoButton"));
                var wave1 = puzzle.EnemyCtrl.Enemies.ToList();

                // Wave 1: two red panels and force attack; the enemy's turn; three yellow panels and a chain of four.
                Pages(1); Finger(true, 1, 4, 1, 3, 2, 3); Lift(); Pages(3);
                GameRun.Tap("forceAttackButton.OnClickButton");
                Pages(2 + 1 + 1);
                Finger(true, 0, 1, 1, 1, 2, 1, 3, 1); Pages(2); Finger(false, 4, 1); Pages(5);
                Finger(false, 5, 2, 4, 3, 4, 4, 3, 5, 2, 5, 2, 4, 2, 3); Pages(2); Lift();
                GameRun.Tap("forceAttackButton.OnClickButton");
                GameRun.Until(() => wave1.All(e => e.IsDead) && puzzle.Wave == 2, 30);

                // Wave 2: a tap on the unit's panel rotates its neighbours; three panels; a chain whose panels
                // come back almighty, stepped on; then the action skill of the fourth character.
                Pages(2); Finger(true, 4, 4); Lift(); Pages(1); Finger(true, 4, 4); Lift(); Pages(2);
                Finger(true, 4, 4, 3, 3, 3, 2, 2, 1); Lift(); Pages(1); Finger(true, 2, 1); Lift(); Pages(1); Finger(true, 2, 1); Lift(); Pages(1);
                Finger(true, 2, 1, 3, 1, 4, 1); Pages(2); Finger(false, 4, 2, 4, 3, 4, 4); Pages(2); Lift();
                GameRun.Tap("forceAttackButton.OnClickButton");
                Pages(2);
                GameRun.Tap("QuestThumbnail(Clone).OnClickThumbnail");
                EngineHost.Run(30); // the skill's dialog opens, its page on the invoke button
                GameRun.Tap("SkillDialog(Clone).OnClickYes");
                GameRun.Until(() => puzzle.Wave == 3 && QuestTutorialMaskController.IsVisibleMask, 60);

                // Wave 3 (the boss): a move and force attack, the enemy's turn, then the full gauge's mana burst.
                var boss = puzzle.EnemyCtrl.Enemies.Single();
                Pages(1); Finger(true, 4, 1, 4, 2, 3, 2); Lift();
                GameRun.Tap("forceAttackButton.OnClickButton");
                Pages(1 + 3);
                GameRun.Until(() => QuestTutorialMaskController.IsVisibleMask && puzzle.CanInvokeManaburst);
                GameRun.Tap("puzzleCtrl.TutorialInvokeManaburst");
                Finger(true, 1, 4, 1, 3, 0, 3); Lift();
                GameRun.Tap("forceAttackButton.OnClickButton");
                GameRun.Until(() => boss.Data.CurrentHP == 0, 30);

                // The victory cut-in holds the party of four, each on its own anchor of the effect.
                var units = puzzle.UnitCtrl.CharacterUnits;
                GameRun.Until(() => Enumerable.Range(0, 4).All(i => units[i].transform.parent != null && units[i].transform.parent.name == "objects" + i
                    && units[i].transform.parent.parent.GetComponent<ObjectReferenceEffectController>() != null), 30);

                // The tutorial's download, then the quest map with the menu set, its name input, and home.
                GameRun.Until(() => Application.loadedLevelName == "DownloadScene", 30);
                GameRun.Until(() => GameObject.Find("NameInputPopup(Clone)") != null, 60);
                GameObject.Find("NameInputPopup(Clone)").GetComponentInChildren<PwUIInput>().value = "Robin";
                GameRun.Tap("NameInputPopup(Clone).OnExecuteCreateAccount");
                GameRun.Tap("CommonPopup(Clone).OnClickMiddle");
                GameRun.Tap("footerController/view.OnClickHomeButton");
                GameRun.Until(() => Application.loadedLevelName == "HomeScene" && BootTests.Label("playerNameLabel") == "Robin", 30);
                Assert.Equal("Robin", server.State.LastLogin.Name);
            }
        }
    }
}

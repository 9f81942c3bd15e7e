using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A quest stage as the player runs it: the title's login starts the tutorial quest, its
    // scenario plays, and the auto button's attack turns beat the first wave and then the boss.
    [Collection("Engine")]
    public class QuestStageTests : IDisposable
    {
        public QuestStageTests() { EngineHost.Reset(); }

        public void Dispose() { EngineHost.Reset(); }

        [Fact]
        public void TheTutorialQuestsWavesFallToTheAutoAttackTurns()
        {
            using (GameRun.StartServer())
            {
                Application.LoadLevel("IntroScene");
                GameRun.Until(() => Application.loadedLevelName == "TitleScene");
                EngineHost.Run(60);
                GameRun.Tap("view.OnClickScreen");
                EngineHost.Run(30);
                GameRun.Tap("CommonPopup(Clone).OnClickRight");

                QuestPuzzleCtrl puzzle = null;
                GameRun.Until(() => (puzzle = UnityEngine.Object.FindObjectOfType<QuestPuzzleCtrl>()) != null && puzzle.Wave == 1
                    && puzzle.UnitCtrl.CharacterUnits.Count == 4 && puzzle.EnemyCtrl.Enemies != null && puzzle.EnemyCtrl.Enemies.Count == 2, 60);
                var enemies = puzzle.EnemyCtrl.Enemies.ToList();

                GameRun.Tap("autoButton.OnClickButton");
                GameRun.Until(() => enemies.All(e => e.Data.CurrentHP == 0 && !e.gameObject.activeSelf), 120);

                // The boss scenario plays, then the boss wave falls to the same turns.
                GameRun.Until(() => puzzle.Wave == 2 && puzzle.EnemyCtrl.Enemies.Count == 1, 60);
                var boss = puzzle.EnemyCtrl.Enemies[0];
                GameRun.Until(() => boss.Data.CurrentHP == 0, 120);
                Assert.True(puzzle.EnemyCtrl.IsAllDeadCurrentWave);

                // The victory cut-in holds the party of four, each on its own anchor of the effect.
                var units = puzzle.UnitCtrl.CharacterUnits;
                GameRun.Until(() => Enumerable.Range(0, 4).All(i => units[i].transform.parent != null && units[i].transform.parent.name == "objects" + i
                    && units[i].transform.parent.parent.GetComponent<ObjectReferenceEffectController>() != null), 30);
            }
        }
    }
}

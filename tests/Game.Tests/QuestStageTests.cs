using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A quest stage as the player runs it: the title's login starts the tutorial quest, its
    // scenario plays, the battle's first wave starts and the auto button's attack turns beat it.
    [Collection("Engine")]
    public class QuestStageTests : IDisposable
    {
        public QuestStageTests() { EngineHost.Reset(); }

        public void Dispose() { EngineHost.Reset(); }

        [Fact]
        public void TheTutorialQuestsFirstWaveFallsToTheAutoAttackTurns()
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
                GameRun.Until(() => puzzle.EnemyCtrl.IsAllDeadCurrentWave, 120);
                GameRun.Until(() => enemies.All(e => e.Data.CurrentHP == 0 && !e.gameObject.activeSelf));
                Assert.Equal(1, puzzle.Wave);
            }
        }
    }
}

extern alias gameserver;
extern alias player;
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Jalvezo.Common;

namespace Game.Tests
{
    // The solo departure as the quest map's stage popup opens it: the party's models, the helpers from the server
    // and the depart button's start of the stage.
    [Collection("Engine")]
    public class DepartureTests : IDisposable
    {
        public DepartureTests() { EngineHost.Reset(); }

        public void Dispose() { EngineHost.Reset(); }

        [Fact]
        public void TheSoloDepartureShowsThePartyAndHelpersAndItsDepartButtonStartsTheStage()
        {
            using (var server = GameRun.StartServer())
            {
                var account = BootTests.BootToTheMenuSet(server, pastFirstStage: true);   // a new account's party of three
                GameRun.Tap("stageButtons0.OnStageClick");
                GameRun.Until(() => UnityEngine.Object.FindObjectOfType<QuestStageBottomPopupView>() != null);
                UnityEngine.Object.FindObjectOfType<QuestStageBottomPopupView>().OnSoloBtn();
                GameRun.Until(() => Application.loadedLevelName == "QuestDepartureSoloScene" && !FadeManager.Instance.IsFade);
                var helpers = UnityEngine.Object.FindObjectsOfType<QuestHelperRowView>();
                Assert.Equal(new[] { "Alda", "Brem" }, helpers.Select(h => h.Helper.Name).OrderBy(n => n));  // the server's partners
                helpers[0].OnTouchup();   // the row's tap chooses that helper
                GameRun.Until(() => player::Player.Program.Target("modelViews0") != null);
                var slot = player::Player.Program.Target("modelViews0").transform;
                Assert.Contains("M_1_101", slot.GetChild(0).name);   // the party's leader (character 1, job 101) in the first place
                GameRun.Tap("partiesView.OnQuestStartBtn");
                GameRun.Until(() => Application.loadedLevelName == "Quest" && BootTests.Label("maxWaveLabel") == "2");   // the stage's quest runs
                Assert.Equal(1, account.Progress["stage_id"]);   // the server's stage start
                Assert.Equal(helpers[0].Helper.Id, account.Progress["partner_person_id"]);
            }
        }
    }
}

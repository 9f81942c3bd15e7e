/*
 * Runs the character screens as a player would, against a local game server whose state the tests
 * seed and then inspect. LogIn boots to the quest map through BootTests and optionally changes the
 * server account, then makes the client fetch person/me so the change is seen. Goto, Tap and
 * PressNode wait for fades and step the engine between taps, a press and its release. Each test
 * then waits until both the server state and the printed screen show the result, including
 * evolution effect scenes, a tutorial mask and direct JobTree checks.
 */
extern alias player;
extern alias gameserver;
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Account = gameserver::GameServer.Account;

namespace Game.Tests
{
    // The party, character list, powerup, job tree, job change and master bonus screens as the player
    // reaches them after logging in, each job through the taps its scene file wires, seen in the server's state.
    [Collection("Engine")]
    public class CharacterScreensTests : IDisposable
    {
        public CharacterScreensTests() { EngineHost.Reset(); }

        public void Dispose() { EngineHost.Reset(); }

        // The boot to the quest map with the menu set (BootTests, pastFirstStage as there); a seed changes the account on the
        // server, and the game reads it again (person/me).
        static Account LogIn(gameserver::GameServer.Server server, Action<Account> seed = null, bool pastFirstStage = false)
        {
            var account = BootTests.BootToTheMenuSet(server, pastFirstStage);
            // Must follow the boot, because the client database this run downloaded is only in
            // place once the title has been reached.
            ConstantManager.Initialize();   // the constants of this run's client database (the table is read once a process)
            if (seed != null)
            {
                seed(account);
                // Without this call the client keeps the account it read at login and would not
                // see the seeded change.
                bool read = false;
                ApiRequest.Call<Peldaria.PersonMeResponse>(null, _ => read = true);
                GameRun.Until(() => read);
            }
            return account;
        }

        // The footer's button to the scene.
        static void Goto(string button, string scene)
        {
            Tap("footerController/view." + button);
            GameRun.Until(() => Application.loadedLevelName == scene && !FadeManager.Instance.IsFade);
        }

        // A tap once the screen has faded in, as a player's would be.
        static void Tap(string name)
        {
            // Taps made during a fade could miss their target, so every tap first waits for the
            // fade to finish.
            GameRun.Until(() => !FadeManager.Instance.IsFade);
            GameRun.Tap(name);
        }

        // A tap on the main character's item of the character list (the first of the party's three).
        static void ChooseMainCharacter() { Tap("grid/CharacterListItem(Clone).OnClickMySelf"); }

        // The finger on a job tree node where the tree's camera shows it (its layers in a column, 224 apart).
        static void PressNode(float y)
        {
            // Holds the press and then the release for three frames each, so the scene sees a
            // touch down and a touch up on separate frames.
            EngineHost.Press(new Vector3(320f, y, 0f));
            EngineHost.Run(3);
            EngineHost.Release();
            EngineHost.Run(3);
        }

        /// <summary>
        /// Returns the text of the current screen; assertions look in it for "field: value"
        /// fragments.
        /// </summary>
        static string Screen() { return player::Player.Program.Screen(); }

        /// <summary>
        /// Opens the first item, adds one of it per loop pass, confirms and executes; each added
        /// item gives 100 exp and costs 100 coin.
        /// </summary>
        static void Powerup(int items)
        {
            Tap("PowerupItemCell(Clone).OnTouchup");
            for (int i = 0; i < items; i++) Tap("bottomConsumeView.OnIncreaseBtn");
            Tap("bottomConsumeView.OnPositiveBtn");
            Tap("execView.OnExecBtn");
        }

        [Fact]
        public void PartyEditPutsTheChosenCharacterInTheParty()
        {
            using (var server = GameRun.StartServer())
            {
                // The seed gives the account a second character, id 2 with job 102, to swap into
                // the party.
                var account = LogIn(server, a => server.State.AddCharacter(a, 2, 102));
                Goto("OnClickPartyButton", "PartyScene");
                Assert.Contains("nameLabel: Job name 101  " + account.Name, Screen());

                Tap("partyCharacterStatusView.OnClickCharaChange");
                GameRun.Until(() => !FadeManager.Instance.IsFade);
                // Calls the thumbnail handler of the list entry for character 2 directly, since it
                // is found by its data and not by an object name.
                UnityEngine.Object.FindObjectsOfType<SelectItemController>().First(s => s.Info != null && s.Info.CharacterId == 2).onClickThumbnail();
                Tap("view.OnClickDetermine");

                var second = account.Characters.First(c => c.CharacterId == 2);
                // The server's current party must now hold the second character's stack in its
                // first slot.
                GameRun.Until(() => account.Parties.First(p => p.Id == account.CurrentPartyId).Members[0].StackId == second.StackId);
                GameRun.Until(() => Screen().Contains("nameLabel: Job name 102"));
            }
        }

        [Fact]
        public void PowerupSpendsItemsAndCoinAndRaisesTheJobLevel()
        {
            using (var server = GameRun.StartServer())
            {
                var account = LogIn(server);
                Goto("OnClickPartyButton", "PartyScene");
                Tap("partyCharacterStatusView.OnClickPowerup");
                Powerup(2);

                var job = account.Characters[0].Jobs[0];
                // Two items give 200 exp, level 2 in the 100/300 exp steps, and leave 5 − 2 = 3
                // items and 10000 − 200 = 9800 coin.
                GameRun.Until(() => job.Level == 2 && Screen().Contains("currentLv: 2"));
                Assert.Equal(200, job.Exp);
                Assert.Equal(3, account.Items[1]);
                Assert.Equal(9800, account.Coin);
                Assert.Contains("personCoinLabel: 9800", Screen());
            }
        }

        [Fact]
        public void PowerupWithoutTheCoinItNeedsAsksNothingOfTheServer()
        {
            using (var server = GameRun.StartServer())
            {
                // Only 50 coin against the 100 that one item needs.
                var account = LogIn(server, a => a.Coin = 50);
                Goto("OnClickPartyButton", "PartyScene");
                Tap("partyCharacterStatusView.OnClickPowerup");
                Powerup(1);

                // There is no condition to wait on here, so 60 steps give any wrongly sent request
                // time to land before the state is checked.
                for (int i = 0; i < 60; i++) EngineHost.Step();
                Assert.Contains("necessaryCoinLabel: 100", Screen());
                Assert.Contains("personCoinLabel: 50", Screen());
                GameRun.Until(() => UnityEngine.Object.FindObjectsOfType<Toast>().Length == 0);   // the lack-of-coin toast closes by itself
                Assert.Equal(1, account.Characters[0].Jobs[0].Level);
                // Level, items and coin are all unchanged, so the server was never asked.
                Assert.Equal(5, account.Items[1]);
                Assert.Equal(50, account.Coin);
            }
        }

        [Fact]
        public void PowerupByStonesBuysLevelsAtTheirExpInStones()
        {
            using (var server = GameRun.StartServer())
            {
                var account = LogIn(server);
                Goto("OnClickPartyButton", "PartyScene");
                // Captures the log of both taps so it can be checked for the popup frame clash
                // message.
                var log = GameRun.Printed(() => { Tap("partyCharacterStatusView.OnClickPowerup"); Tap("execView.OnExecStoneBtn"); });
                Assert.DoesNotContain("Already set content", log);   // each view has its own popup frame
                Tap("bottomStoneConsumeView.OnIncreaseBtn");
                Tap("bottomStoneConsumeView.OnPositiveBtn");
                Tap("stoneConfirmView.PositiveBtn");

                // Level 1 to 3: 100 and 300 exp, a stone each at 1000 exp a stone.
                GameRun.Until(() => account.Characters[0].Jobs[0].Level == 3);
                // Two levels at one stone each leave 48 stones.
                Assert.Equal(48, account.Stone);
                GameRun.Until(() => Screen().Contains("currentLv: 3"));
            }
        }

        [Fact]
        public void MasteringAJobByPowerupShowsItsMasterBonus()
        {
            using (var server = GameRun.StartServer())
            {
                // The job starts 100 exp short of the level 20 total, so one powered-up item
                // masters it exactly.
                var account = LogIn(server, a => { var j = a.Characters[0].Jobs[0]; j.Level = 19; j.Exp = server.State.Masters.TotalExp(20) - 100; });
                Goto("OnClickPartyButton", "PartyScene");
                Tap("partyCharacterStatusView.OnClickPowerup");
                Powerup(1);

                GameRun.Until(() => UnityEngine.Object.FindObjectsOfType<MasterBonusSceneController>().Length > 0);
                Assert.Equal(20, account.Characters[0].Jobs[0].Level);
                // Mastering gives exactly one accessory, and the client's character shows a master
                // bonus attack rate of 5.
                Assert.Single(account.Accessories);
                Assert.Equal(5, Jalvezo.Common.User.Instance.Characters[0].MasterBonusAtkRate);
            }
        }

        [Fact]
        public void JobChangeSavesThePartyWithTheChosenJob()
        {
            using (var server = GameRun.StartServer())
            {
                var account = LogIn(server, a => server.State.AddCharacter(a, 1, 102));
                Goto("OnClickPartyButton", "PartyScene");
                Tap("partyCharacterStatusView.OnClickJobChange");
                Tap("JobChangeItem(Clone).OnClickMySelf");   // the newest item: job 102

                GameRun.Until(() => account.Characters[0].CurrentJob == 102);
                Assert.Equal(102, account.Parties.First(p => p.Id == account.CurrentPartyId).Members[0].JobId);
                GameRun.Until(() => Screen().Contains("nameLabel: Job name 102"));
            }
        }

        [Fact]
        public void TheCharacterListLeadsToTheJobTreeAndItsDetail()
        {
            using (var server = GameRun.StartServer())
            {
                var account = LogIn(server);
                Goto("OnClickCharacterButton", "CharacterListScene");
                Assert.Contains("charaName: " + account.Name, Screen());

                ChooseMainCharacter();
                GameRun.Until(() => Application.loadedLevelName == "JobTreeScene" && !FadeManager.Instance.IsFade);
                Assert.Contains("jobName: Job name 301", Screen());

                Tap("jobStatusView.OnDetailBtn");
                GameRun.Until(() => UnityEngine.Object.FindObjectsOfType<CharacterDetailSceneController>().Length > 0 && !FadeManager.Instance.IsFade);
                Assert.Contains("Job name 101", Screen());
            }
        }

        [Fact]
        public void EvolvingAMasteredJobAddsTheNextJobAndPlaysItsEffect()
        {
            using (var server = GameRun.StartServer())
            {
                var account = LogIn(server, a =>
                {
                    // A mastered job 101 plus two of item 10 meet the needs for evolving into 201.
                    var j = a.Characters[0].Jobs[0];
                    j.Level = 20;
                    j.Exp = server.State.Masters.TotalExp(20);
                    server.State.AddItem(a, 10, 2);
                });
                Goto("OnClickCharacterButton", "CharacterListScene");
                ChooseMainCharacter();
                GameRun.Until(() => Application.loadedLevelName == "JobTreeScene" && !FadeManager.Instance.IsFade);

                PressNode(456f);
                GameRun.Until(() => Screen().Contains("necessaryCoin: 4000"));   // its evolve confirmation
                Tap("evolveConfirmView.OnPositiveBtn");

                GameRun.Until(() => account.Characters[0].Jobs.Any(j => j.JobId == 201));
                // The evolve costs 4000 of the 10000 coin and uses up both item 10s, so the key is
                // removed.
                Assert.Equal(6000, account.Coin);
                Assert.False(account.Items.ContainsKey(10));
                // First waits for the evolution effect scene to appear, then for it to close with
                // job 201 showing.
                GameRun.Until(() => UnityEngine.Object.FindObjectsOfType<EvolutionEffectSceneController>().Length > 0, 30);
                GameRun.Until(() => UnityEngine.Object.FindObjectsOfType<EvolutionEffectSceneController>().Length == 0 && Screen().Contains("jobName: Job name 201"));
            }
        }

        // The tutorial character's rarity 3 evolution page holes its rarity 4 node (the scene's marker that the node moves over
        // itself); the node's press moves it on, and back from the evolution the rarity 4 job master's page starts, which a tap
        // ends. The quest map's border step at area 1's stage 10, once cleared, permits the two and opens this tree.
        [Fact]
        public void TheTutorialCharactersEvolutionPageHolesItsRarity4NodeWhosePressMovesItOn()
        {
            using (var server = GameRun.StartServer())
            {
                var account = LogIn(server, pastFirstStage: true);
                var drawn = server.State.AddCharacter(account, 4, 101);   // the tutorial gacha's, its rarity 3 job mastered
                account.TutorialCharacterId = 4;
                drawn.Jobs[0].Level = 20;
                drawn.Jobs[0].Exp = server.State.Masters.TotalExp(20);
                server.State.AddItem(account, 10, 2);
                // The stage results mark area 1's difficulty 1 stages as cleared, which the client
                // reads at the next login.
                foreach (var s in server.State.Masters.Stages.Where(s => s.AreaId == 1 && s.Difficulty == 1))   // area 1's stages 1 to 10
                    account.Results.Add(new gameserver::GameServer.StageResult { AreaId = 1, StageId = s.Id, Difficulty = 1 });
                BootTests.LogInAgain();   // the device reads them, and the map's border step follows
                GameRun.Until(() => Screen().Contains("label: Tutorial screen 4"));
                var node = player::Player.Program.ScreenPoint(UnityEngine.Object.FindObjectsOfType<JobNodeView>().First(n => n.Job.master.id == 201).gameObject);
                var marker = GameObject.Find("Rarity3TreeNodeTarget");
                // The rarity 3 marker must sit on the 201 node's screen point, and the mask's hole
                // must share its x and y; z is left out by the Vector2 cast.
                Assert.Equal(node, player::Player.Program.ScreenPoint(marker));
                Assert.True((Vector2)marker.transform.position == (Vector2)UnityEngine.Object.FindObjectOfType<TutorialMaskController>().Hole.transform.position);

                PressNode(node.y);
                // Pressing the holed node alone ends the rarity 3 evolution phase, before the
                // evolve is confirmed.
                Assert.True(TutorialController.Instance.IsEnded(Peldaria.TutorialScreenPhase.rarity3_evolution));
                Tap("evolveConfirmView.OnPositiveBtn");
                GameRun.Until(() => Screen().Contains("label: Tutorial screen 5"), 30);
                Tap("TutorialMask(Clone).OnClickEntireMask");   // a page without a hole, which a tap ends
                Assert.True(TutorialController.Instance.IsEnded(Peldaria.TutorialScreenPhase.rarity4_job_master));
            }
        }

        [Fact]
        public void EvolvingIntoARarity6JobPlaysTheSpecialEvolution()
        {
            using (var server = GameRun.StartServer())
            {
                var account = LogIn(server, a =>
                {
                    // Adds jobs 201 and 301 to the main character and masters 301 at level 40, so
                    // the node at 903 can evolve into rarity 6 job 401.
                    server.State.AddCharacter(a, 1, 201);
                    server.State.AddCharacter(a, 1, 301);
                    var j = a.Characters[0].Jobs.First(x => x.JobId == 301);
                    j.Level = 40;
                    j.Exp = server.State.Masters.TotalExp(40);
                });
                Goto("OnClickCharacterButton", "CharacterListScene");
                ChooseMainCharacter();
                GameRun.Until(() => Application.loadedLevelName == "JobTreeScene" && !FadeManager.Instance.IsFade);
                PressNode(903f);
                Tap("evolveConfirmView.OnPositiveBtn");

                GameRun.Until(() => account.Characters[0].Jobs.Any(j => j.JobId == 401));
                GameRun.Until(() => UnityEngine.Object.FindObjectsOfType<SpecialEvolutionEffectSceneController>().Length > 0 && !FadeManager.Instance.IsFade, 30);
                // The effect's timeline has to play out before its mask accepts the closing tap.
                EngineHost.Run(150);   // the effect's timeline
                Tap("effectView.OnMaskTouch");
                GameRun.Until(() => UnityEngine.Object.FindObjectsOfType<SpecialEvolutionEffectSceneController>().Length == 0 && Screen().Contains("jobName: Job name 401"));
            }
        }

        [Fact]
        public void AJobEvolvesOnlyFromAMaxLevelParentWithItsMaterialsAndCoin()
        {
            using (var server = GameRun.StartServer())
            {
                var account = LogIn(server);
                Peldaria.CharacterJobTreeResponse response = null;
                // Fetches the job tree for the main character's stack and runs JobTree.CanEvolve
                // without any screen.
                ApiRequest.Call<Peldaria.CharacterJobTreeResponse>(new System.Collections.Generic.Dictionary<string, object> { { "stack_id", account.Characters[0].StackId } },
                    r => response = new Peldaria.CharacterJobTreeResponse(r));
                GameRun.Until(() => response != null);
                var tree = new JobTree(response.job_tree_dict);
                var target = response.character.jobs.First(j => j.master.id == 201);
                var held = response.character.jobs.Where(j => j.status == Peldaria.JobStatus.having).ToList();
                var material = new System.Collections.Generic.List<Peldaria.PersonItem> { new Peldaria.PersonItem(10, 2, 0) };

                // The checks come in order: first a parent below max level, then no materials,
                // then 100 coin; only with all three met is the job evolvable.
                Assert.Equal(JobTree.EvolvableStatus.NotLvMaxParent, tree.CanEvolve(target, held, material, 10000));
                held[0].is_levelmax = true;
                Assert.Equal(JobTree.EvolvableStatus.NotEnoughMaterial, tree.CanEvolve(target, held, new System.Collections.Generic.List<Peldaria.PersonItem>(), 10000));
                Assert.Equal(JobTree.EvolvableStatus.NotEnoughCoin, tree.CanEvolve(target, held, material, 100));
                Assert.Equal(JobTree.EvolvableStatus.Evolvable, tree.CanEvolve(target, held, material, 10000));
                // Job 301's parent is not among the held jobs, so it reports NotHaveParent even
                // though every other need is met.
                Assert.Equal(JobTree.EvolvableStatus.NotHaveParent, tree.CanEvolve(response.character.jobs.First(j => j.master.id == 301), held, material, 10000));
            }
        }
    }
}

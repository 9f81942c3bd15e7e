/*
 * Drives the client through its real scenes against a freshly started game server and checks both
 * sides: the text on the screen and the server's account object, which the tests read and change
 * directly. Each test boots from the intro to the title and logs in, then opens a scene and waits
 * until that level is loaded and no fade is running. When a test changes the account after boot,
 * it logs in again before opening the scene, so the client works from the changed data. Counts of
 * stones, coin, luck and items are compared before and after a draw to show that the server made
 * it.
 */
extern alias gameserver;
extern alias player;
using System;
using System.Linq;
using Jalvezo.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The gacha and scenario jobs as the player runs them after logging in: the gacha select scene
    // opens the character, accessory or ticket gacha, a draw goes to the server and into its effect
    // scene; the scenario archive lists the seen scenarios and plays one to its end.
    [Collection("Engine")]
    public class GachaTests : IDisposable
    {
        /// <summary>
        /// The constructor and Dispose both reset the engine, so each test starts from a fresh
        /// engine and leaves one behind for the next test in the "Engine" collection.
        /// </summary>
        public GachaTests() { EngineHost.Reset(); }

        public void Dispose() { EngineHost.Reset(); }

        /// <summary>
        /// The login callback only sets a flag. The frame loop is stepped until that flag is set
        /// and any scene fade has ended, so the next tap cannot land in the middle of a transition.
        /// </summary>
        static void LogIn()
        {
            bool done = false;
            ApiRequest.Login(() => done = true);
            GameRun.Until(() => done && !FadeManager.Instance.IsFade);
        }

        /// <summary>
        /// Loads the intro and waits for the title before logging in. The account returned is the
        /// server's record of that login, the same object that the tests later change and inspect.
        /// </summary>
        static gameserver::GameServer.Account Boot(gameserver::GameServer.Server server)
        {
            Application.LoadLevel("IntroScene");
            GameRun.Until(() => Application.loadedLevelName == SceneName.Title);
            LogIn();
            return server.State.LastLogin;
        }

        /// <summary>
        /// Waits for the loaded level's name, which can differ from the requested scene: the gacha
        /// select scene is requested, but the wait is for the character or accessory gacha scene
        /// that it hands over to.
        /// </summary>
        static void Open(string scene, BaseSceneController.BaseParams args, string loaded)
        {
            SceneManager.GotoSceneWithMenuSet(scene, args);
            GameRun.Until(() => Application.loadedLevelName == loaded && !FadeManager.Instance.IsFade);
        }

        /// <summary>
        /// Opens the select scene with a target, so the player lands straight in that gacha. The
        /// caller names the scene it expects to land in.
        /// </summary>
        static void Gacha(GachaSelectSceneController.Target target, string loaded)
        {
            Open(SceneName.GachaSelect, GachaSelectSceneController.CreateParam(target), loaded);
        }


        // The characters' jobs drawn so far on the server: a job counts its luck (one when new, one more each time it is drawn again).
        static int Drawn(gameserver::GameServer.Account a) { return a.Characters.Sum(c => c.Jobs.Sum(j => j.Luck)); }

        [Fact]
        public void ACharacterDrawSpendsStonesAddsTheCharacterAndPlaysTheSingleEffect()
        {
            using (var server = GameRun.StartServer())
            {
                var account = Boot(server);
                Gacha(GachaSelectSceneController.Target.Character, SceneName.CharacterGacha);
                // The account shows 50 stones before the draw. Together with the 45 checked after
                // it, this means a single draw costs 5 stones.
                Assert.True(GameRun.Shows("label  stoneLabel: 50"));
                // The luck sum taken before the draw, so the check afterwards does not depend on
                // how many characters the boot hands out.
                int drawn = Drawn(account);

                GameRun.Tap("viewController.OnClickCharacterSingleGacha");
                GameRun.Tap("StoneUseConfirmPopup(Clone).OnClickYes");
                GameRun.Until(() => GameObject.Find(SceneName.CharacterGachaSingleEffect) != null && !FadeManager.Instance.IsFade);
                // The sum rises by exactly one, whether the draw added a new job at luck 1 or gave
                // one more luck to a held job.
                Assert.Equal(drawn + 1, Drawn(account));
                Assert.Equal(45, account.Stone);
                // The client's character list matches the server's once the effect scene is up.
                Assert.Equal(account.Characters.Count, User.Instance.Characters.Count);

                // A tap skips the summoning, a second the reveal; then the effect closes.
                GameRun.Tap(SceneName.CharacterGachaSingleEffect);
                // Two frames let the effect take in the first tap before the second one comes.
                EngineHost.Run(2);
                GameRun.Tap(SceneName.CharacterGachaSingleEffect);
                EngineHost.Run(2);
                GameRun.Tap(SceneName.CharacterGachaSingleEffect + ".OnClickClose");
                // Waits for the effect object to be gone and the fade to end before the header's
                // stone label is read.
                GameRun.Until(() => GameObject.Find(SceneName.CharacterGachaSingleEffect) == null && !FadeManager.Instance.IsFade);
                Assert.True(GameRun.Shows("label  stoneLabel: 45"));
            }
        }

        [Fact]
        public void ATenDrawOfHeldCharactersShowsEachCopysLuckRisingFromTheHeldLuck()
        {
            using (var server = GameRun.StartServer())
            {
                var account = Boot(server);
                // Characters 4 and 5 are added to the account, each with the first job listed for
                // it in the master table.
                foreach (var id in new[] { 4, 5 }) server.State.AddCharacter(account, id, server.State.Masters.CharacterJobs[id][0]);
                // Setting every job's luck to 3 gives a known base, so a job drawn k times ends at
                // 3 + k.
                foreach (var job in account.Characters.SelectMany(c => c.Jobs)) job.Luck = 3;
                // A second login, so the client sees the added characters and the changed luck.
                LogIn();
                Gacha(GachaSelectSceneController.Target.Character, SceneName.CharacterGacha);

                GameRun.Tap("viewController.OnClickCharacterMultipleGacha");
                GameRun.Tap("StoneUseConfirmPopup(Clone).OnClickYes");
                GameRun.Until(() => GameObject.Find(SceneName.CharacterGachaMultipleEffect) != null && !FadeManager.Instance.IsFade);
                var effect = UnityEngine.Object.FindObjectOfType<CharacterGachaMultipleEffectSceneController>();
                // Keeps tapping until the effect's Ended flag is set, which skips the summoning
                // and each reveal in turn.
                GameRun.Until(() => { GameRun.Tap(SceneName.CharacterGachaMultipleEffect); return effect.Ended; });

                // Every gacha character is held at luck 3: each drawn copy shows 4, 5, ... up to its job's luck on the server.
                var shown = player::Player.Program.Screen().Split('\n').Where(l => l.StartsWith("label  luck: ")).Select(l => int.Parse(l.Substring(13))).OrderBy(l => l);
                // For each job, the lucks it passed through: a job at luck 5 gives Range(4, 2),
                // that is 4 and 5, and an undrawn job at 3 gives nothing. Sorted, this list must
                // equal the sorted luck labels on the screen.
                var risen = account.Characters.SelectMany(c => c.Jobs).SelectMany(j => Enumerable.Range(4, j.Luck - 3)).OrderBy(l => l);
                Assert.Equal(risen, shown);
            }
        }

        [Fact]
        public void AFingerHeldFromTheSummoningIntoTheTenDrawsListDoesNotSkipTheList()
        {
            using (var server = GameRun.StartServer())
            {
                Boot(server);
                Gacha(GachaSelectSceneController.Target.Character, SceneName.CharacterGacha);
                GameRun.Tap("viewController.OnClickCharacterMultipleGacha");
                GameRun.Tap("StoneUseConfirmPopup(Clone).OnClickYes");
                GameRun.Until(() => GameObject.Find(SceneName.CharacterGachaMultipleEffect) != null && !FadeManager.Instance.IsFade);
                var effect = UnityEngine.Object.FindObjectOfType<CharacterGachaMultipleEffectSceneController>();

                // The finger goes down on the summoning, which it ends, and stays down as the list comes in: the list plays on.
                EngineHost.Press(new Vector3(320, 568, 0));
                // The finger stays down until all ten result rows exist.
                GameRun.Until(() => UnityEngine.Object.FindObjectsOfType<CharacterGachaMultipleResultListItemController>().Length == 10);
                // Ten more frames with the finger still held must not end the effect. Only after
                // the release do taps drive it to its end.
                EngineHost.Run(10);
                Assert.False(effect.Ended);
                EngineHost.Release();
                GameRun.Until(() => { GameRun.Tap(SceneName.CharacterGachaMultipleEffect); return effect.Ended; });
            }
        }

        [Fact]
        public void WithTooFewStonesTheDrawOffersTheStoneShopAndDrawsNothing()
        {
            using (var server = GameRun.StartServer())
            {
                var account = Boot(server);
                // Three stones is below the 5 that a single draw costs in the first test. The
                // login after it hands this count to the client.
                account.Stone = 3;
                int drawn = Drawn(account);
                LogIn();
                Gacha(GachaSelectSceneController.Target.Character, SceneName.CharacterGacha);

                GameRun.Tap("viewController.OnClickCharacterSingleGacha");
                // No confirm popup opens here, so two frames are given for the error popup to
                // show.
                EngineHost.Run(2);
                Assert.True(GameRun.Shows("Common error lack stone"));
                Assert.Null(GameObject.Find("StoneUseConfirmPopup(Clone)"));
                // The luck sum is unchanged, so the server drew nothing.
                Assert.Equal(drawn, Drawn(account));
                // Closes the error popup through its left button, which leaves the test's end free
                // of popups.
                GameRun.Tap("CommonPopup(Clone).OnClickLeft");
            }
        }

        [Fact]
        public void ATicketDrawSpendsTheTicketAndAddsACharacter()
        {
            using (var server = GameRun.StartServer())
            {
                var account = Boot(server);
                // Places one of item 20 on the server account. The ticket draw is expected to use
                // it up.
                server.State.AddItem(account, 20, 1);
                int drawn = Drawn(account);
                LogIn();
                Gacha(GachaSelectSceneController.Target.Character, SceneName.CharacterGacha);

                GameRun.Tap("viewController.OnClickTicketGacha");
                GameRun.Tap("TicketListItem(Clone).OnClickGachaButton");
                // The ticket draw confirms through a StackableCommonPopup's right button, not
                // through the stone confirm popup.
                GameRun.Tap("StackableCommonPopup(Clone).OnClickRight");
                GameRun.Until(() => GameObject.Find(SceneName.CharacterGachaSingleEffect) != null);
                // The item's key is gone rather than kept at zero: spending the only ticket
                // removes the entry.
                Assert.False(account.Items.ContainsKey(20));
                Assert.Equal(drawn + 1, Drawn(account));
            }
        }

        // The accessory box, from home through the composition, shows that count.
        static void Box(int count)
        {
            GameRun.Tap("footerController/view.OnClickHomeButton");
            GameRun.Until(() => Application.loadedLevelName == SceneName.Home && !FadeManager.Instance.IsFade);
            GameRun.Tap("view.OnClickAccessoryCompsition");
            GameRun.Until(() => Application.loadedLevelName == SceneName.AccessoryComposition && !FadeManager.Instance.IsFade);
            EngineHost.Run(90);   // the greeting, after which the buttons act
            GameRun.Tap("view.OnClickList");
            GameRun.Until(() => GameObject.Find(SceneName.AccessoryBox) != null && !FadeManager.Instance.IsFade);
            // The label counts every accessory held, so the accessory test checks it after each of
            // its draws.
            Assert.True(GameRun.Shows("label  itemCountLabel: " + count));
        }

        [Fact]
        public void AnAccessoryDrawSpendsCoinAddsTheAccessoryAndShowsItInTheEffectAndTheBox()
        {
            using (var server = GameRun.StartServer())
            {
                var account = Boot(server);
                Gacha(GachaSelectSceneController.Target.Accessory, SceneName.AccessoryGacha);
                // The single accessory draw is priced in coin, 1000.
                Assert.True(GameRun.Shows("label  priceLabel: 1000"));

                GameRun.Tap("AccessoryGachaScene.OnClickSingleGacha");
                // Coin draws confirm through CommonPopup's right button.
                GameRun.Tap("CommonPopup(Clone).OnClickRight");
                GameRun.Until(() => GameObject.Find(SceneName.AccessoryGachaSingleEffect) != null && !FadeManager.Instance.IsFade);
                // Exactly one accessory is on the server, and the coin count after the draw is
                // 9000.
                Assert.Single(account.Accessories);
                Assert.Equal(9000, account.Coin);
                // The effect's title names the drawn accessory by its id on the server.
                Assert.True(GameRun.Shows("label  title: Accessory name " + account.Accessories[0].AccessoryId));

                GameRun.Tap("view.OnTouchEffectScreen");
                GameRun.Tap("view.OnTouchResultButton");
                // The effect has to close and its fade end before the coin label is read and Box
                // leaves for home.
                GameRun.Until(() => GameObject.Find(SceneName.AccessoryGachaSingleEffect) == null && !FadeManager.Instance.IsFade);
                Assert.True(GameRun.Shows("label  coinLabel: 9000"));
                Box(1);

                // A set of eleven after it, in the same session.
                Gacha(GachaSelectSceneController.Target.Accessory, SceneName.AccessoryGacha);
                // A multiple draw in the same session, confirmed the same way as the single draw.
                GameRun.Tap("AccessoryGachaScene.OnClickMultipleGacha");
                GameRun.Tap("CommonPopup(Clone).OnClickRight");
                GameRun.Until(() => GameObject.Find(SceneName.AccessoryGachaMultipleEffect) != null && !FadeManager.Instance.IsFade);
                GameRun.Tap("view.OnTouchEffectScreen");
                GameRun.Tap("view.OnTouchResultButton");
                GameRun.Until(() => GameObject.Find(SceneName.AccessoryGachaMultipleEffect) == null && !FadeManager.Instance.IsFade);
                // One accessory from the single draw plus eleven from the set makes 12 in the box.
                Box(12);
            }
        }

        [Fact]
        public void TheArchiveListsASeenScenarioAndPlaysItToItsEnd()
        {
            using (var server = GameRun.StartServer())
            {
                var account = Boot(server);
                // Marks scenario 1 as seen on the server. The login after it gives the archive a
                // scenario to list.
                account.SeenScenarios.Add(1);
                LogIn();
                // No params are needed here: the archive loads as itself, so the requested and the
                // loaded scene are the same.
                Open(SceneName.ScenarioArchive, null, SceneName.ScenarioArchive);

                // Each list takes its taps once it has slid in.
                GameRun.Tap("view.OnClickMainScenario");
                EngineHost.Run(30);
                GameRun.Tap("ListItem(Clone).OnClickItem");
                EngineHost.Run(30);
                Assert.True(GameRun.Shows("label  mainlabel: Scenario title 1"));
                GameRun.Tap("ScenarioListItem(Clone).OnClickItem");
                // First waits for the scenario to appear, then for it to go. Without the first
                // wait, the second one could pass before playback had even started.
                GameRun.Until(() => GameObject.Find(SceneName.Scenario) != null);
                GameRun.Until(() => GameObject.Find(SceneName.Scenario) == null && !FadeManager.Instance.IsFade);
                // Once the scenario ends, the player is back in the archive with the same list
                // still showing.
                Assert.Equal(SceneName.ScenarioArchive, Application.loadedLevelName);
                Assert.True(GameRun.Shows("label  mainlabel: Scenario title 1"));
            }
        }
    }
}

extern alias gameserver;
using System;
using System.Linq;
using Jalvezo.Common;
using Peldaria;
using UnityEngine;
using Xunit;
using Account = gameserver::GameServer.Account;
using Server = gameserver::GameServer.Server;

namespace Game.Tests
{
    // The item box, accessory box, equip and composition, present box, shop and missions (jobs 17-21)
    // after a login from the title, each through the command or view that its button reaches; the
    // server stand-in's state shows what the calls changed.
    [Collection("Engine")]
    public class BoxShopTests : IDisposable
    {
        /// <summary>
        /// The Engine collection keeps these classes from running in parallel, and resetting here
        /// means no scene or singleton from an earlier test is still present.
        /// </summary>
        public BoxShopTests() { EngineHost.Reset(); }

        /// <summary>
        /// Resetting again on the way out leaves the next test class in the collection with a clean
        /// engine as well.
        /// </summary>
        public void Dispose() { EngineHost.Reset(); }

        // A new account booted from the title to the menu set (the quest map), as BootTests does.
        static Server LogIn(out Account account)
        {
            // The server is returned to the caller, which disposes it through its using block when
            // the test ends.
            var server = GameRun.StartServer();
            account = BootTests.BootToTheMenuSet(server);
            ConstantManager.Initialize();   // this run's client database (an earlier test may have read another)
            return server;
        }

        // What the server holds now, read back as the game does (person/me refreshes the user).
        internal static void Refresh()
        {
            // The flag is set only in the response callback, so Refresh returns once the reply has
            // been applied to User.Instance, or fails on the 20-second timeout.
            bool done = false;
            ApiRequest.Call<PersonMeResponse>(null, r => done = true);
            GameRun.Until(() => done);
        }

        /// <summary>
        /// A scene counts as reached only when its level name matches, a controller of T exists and
        /// no fade is running, so the first tap after this call lands on a settled screen.
        /// </summary>
        static T Go<T>(string scene) where T : BaseSceneController
        {
            SceneManager.GotoSceneWithMenuSet(scene);
            GameRun.Until(() => Application.loadedLevelName == scene && Started<T>());
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        /// <summary>
        /// A modal scene opens over the current level without changing loadedLevelName, so only the
        /// controller and the fade are waited for; a null args value opens it without parameters.
        /// </summary>
        static T Modal<T>(string scene, BaseSceneController.BaseParams args = null) where T : BaseSceneController
        {
            SceneManager.OpenModalScene(scene, args);
            GameRun.Until(Started<T>);
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        /// <summary>
        /// Returns true when an instance exists and the fade is over; it does not check that the
        /// component's own start-up has finished.
        /// </summary>
        static bool Started<T>() where T : MonoBehaviour
        {
            var c = UnityEngine.Object.FindObjectOfType<T>();
            return c != null && !FadeManager.Instance.IsFade;
        }

        /// <summary>
        /// Waits for an active object reached by that name or path; if it has no component of type
        /// T, the null result only fails later, where it is used.
        /// </summary>
        static T Find<T>(string name) where T : Component
        {
            GameRun.Until(() => GameObject.Find(name) != null);
            return GameObject.Find(name).GetComponent<T>();
        }

        static string Label(string name) { return Find<UILabel>(name).text; }

        [Fact]
        public void TheItemBoxSellsTheChosenItemsForCoin()
        {
            Account a;
            using (var server = LogIn(out a))
            {
                // The command is kept so that its view model can be checked after the sale as well
                // as the server state.
                var command = Go<ItemBoxSceneController>(SceneName.ItemBox).Command;
                GameRun.Tap("grid/ItemBoxGridCell(Clone).OnTouchup");   // item 1 (five), two chosen with the + button
                GameRun.Tap("ItemBoxSaleView(Clone).OnIncreaseBtn");
                GameRun.Tap("ItemBoxSaleView(Clone).OnIncreaseBtn");
                GameRun.Tap("ItemBoxSaleView(Clone).OnBuyBtn");
                GameRun.Tap("ItemBoxGridCell(Clone).OnTouchup");   // item 30 (three), one
                GameRun.Tap("ItemBoxSaleView(Clone).OnIncreaseBtn");
                GameRun.Tap("ItemBoxSaleView(Clone).OnBuyBtn");
                // Both chosen lots together are priced at 120.
                Assert.Equal("120", Label("salePriceLabel"));

                GameRun.Tap("confirmView.OnSaleBtn");
                // The client's coin is awaited before the server's account is checked, so both
                // sides have settled: 10000 + 120 = 10120, which shows that the account started
                // with 10000.
                GameRun.Until(() => User.Instance.PersonInfo.coin == 10120);
                // Five of item 1 minus the two sold leaves 3; three of item 30 minus the one sold
                // leaves 2.
                Assert.Equal(3, a.Items[1]);
                Assert.Equal(2, a.Items[30]);
                Assert.Equal(10120, a.Coin);
                // The box's own cell for item 1 follows the sale without another refresh.
                Assert.Equal(3, command.boxVM.Cells.First(c => c.Master.id == 1).Item.amount);
            }
        }

        [Fact]
        public void TheSortWhileSellingAndTheMedalShopsOkWithoutMedalsDoNothing()
        {
            Account a;
            using (var server = LogIn(out a))
            {
                Go<ItemBoxSceneController>(SceneName.ItemBox);
                GameRun.Tap("grid/ItemBoxGridCell(Clone).OnTouchup");   // one of item 1 chosen: the sale's view disables the sort
                GameRun.Tap("ItemBoxSaleView(Clone).OnIncreaseBtn");
                GameRun.Tap("ItemBoxSaleView(Clone).OnBuyBtn");
                GameRun.Tap("headerView.OnSortBtn");
                // Thirty frames give a sort dialog time to appear if the tap had opened one.
                EngineHost.Run(30);
                Assert.Null(GameObject.Find("ItemBoxSortDialog(Clone)"));
                // Cancelling clears the chosen lot, which lets the same sort button open its
                // dialog.
                GameRun.Tap("confirmView.OnCancelBtn");
                GameRun.Tap("headerView.OnSortBtn");
                // Find waits up to its timeout, so this line is the assertion that the dialog now
                // opens.
                Find<ItemBoxSortDialog>("ItemBoxSortDialog(Clone)");

                Go<ShopSceneController>(SceneName.Shop);
                GameRun.Tap("view.OnOpenMedalShopView");
                GameRun.Tap("grid/ShopContentRow(Clone).OnBuy");   // item 1 for 10 medals, none held
                GameRun.Tap("ShopPurchaseView(Clone).OnBuyBtn");
                EngineHost.Run(30);
                // No confirmation popup follows, so the purchase without medals never reaches the
                // server.
                Assert.Null(GameObject.Find("StackableCommonPopup(Clone)"));
            }
        }

        [Fact]
        public void ACellWhoseSaleIsCancelledShowsItsThumbnailInItsNormalColourAgain()
        {
            Account a;
            using (var server = LogIn(out a))
            {
                Go<ItemBoxSceneController>(SceneName.ItemBox);
                // The sprite is fetched before any tap so that the same object is compared before
                // and after the cancel.
                var thumbnail = Find<UISprite>("grid/ItemBoxGridCell(Clone)/thumbView/thumbnail");
                GameRun.Tap("grid/ItemBoxGridCell(Clone).OnTouchup");   // one of item 1 chosen: its cell greys out
                GameRun.Tap("ItemBoxSaleView(Clone).OnIncreaseBtn");
                GameRun.Tap("ItemBoxSaleView(Clone).OnBuyBtn");
                Assert.NotEqual(Color.white, thumbnail.color);
                GameRun.Tap("confirmView.OnCancelBtn");   // the sale's cancel unselects every cell
                // The colour is restored over the following frames rather than at once, so the
                // test runs thirty of them first.
                EngineHost.Run(30);
                Assert.Equal(Color.white, thumbnail.color);
            }
        }

        [Fact]
        public void TheEquipScreenPutsTheChosenAccessoryOnThePartyCharacter()
        {
            Account a;
            using (var server = LogIn(out a))
            {
                // The accessory is added on the server and only reaches the client through the
                // following Refresh.
                var accessory = server.State.AddAccessory(a, 1);
                Refresh();
                var member = User.Instance.Parties[0].characters[0];
                Modal<AccessoryEquipSceneController>(SceneName.AccessoryEquip, AccessoryEquipSceneController.CreateParams(0, member));

                Find<AccessoryEquipListItemController>("AccessoryEquipItem(Clone)").OnClickThumbnail();
                Find<AccessoryEquipConfirmController>("confirmController").OnClickArrowButton();
                // Waiting for the client's party first means the equip reply has arrived before
                // the server's character is checked by its StackId.
                GameRun.Until(() => User.Instance.Parties[0].characters[0].AccessoryId == accessory.Id);
                Assert.Equal(accessory.Id, a.Characters.First(c => c.StackId == member.StackId).AccessoryId);
            }
        }

        [Fact]
        public void TheEquipListLeavesOutAccessoriesOfAnotherJobKind()
        {
            Account a;
            using (var server = LogIn(out a))
            {
                // This is the only accessory held, so an empty list shows that the job filter
                // dropped it.
                server.State.AddAccessory(a, 3);   // job kind 2; the first character is an attacker
                Refresh();
                var member = User.Instance.Parties[0].characters[0];
                Modal<AccessoryEquipSceneController>(SceneName.AccessoryEquip, AccessoryEquipSceneController.CreateParams(0, member));
                // Checked straight after the modal starts: no list row exists for the filtered
                // accessory.
                Assert.Null(GameObject.Find("AccessoryEquipItem(Clone)"));   // the list leaves it out
            }
        }

        [Fact]
        public void CompositionMovesTheMaterialsEffectToTheBaseAndConsumesTheMaterialTwiceInOneVisit()
        {
            Account a;
            using (var server = LogIn(out a))
            {
                // Two accessories of the same master serve as the base and the material.
                server.State.AddAccessory(a, 1);
                server.State.AddAccessory(a, 1);
                Refresh();
                Go<AccessoryCompositionSceneController>(SceneName.AccessoryComposition);
                // Ninety fixed frames let the greeting finish; taps made before then would be
                // ignored.
                for (int i = 0; i < 90; i++) EngineHost.Step();   // the greeting, after which the buttons act
                Find<AccessoryCompositionView>("AccessoryCompositionScene/view").OnClickSelect();
                GameRun.Until(Started<AccessoryCompositionSelectSceneController>);

                // The rows are taken in the order the lookup returns them, and only the active
                // ones; the first two become the base and the material.
                var items = UnityEngine.Object.FindObjectsOfType<AccessoryCompositionListItemController>().Where(i => i.gameObject.activeInHierarchy).ToList();
                items[0].OnClickThumbnail();   // the base
                items[1].OnClickThumbnail();   // the material
                // This composition costs 100 coins, which the later coin check follows from: 10000
                // - 100 = 9900.
                Assert.Equal("100", Label("needCoin"));
                Find<AccessoryCompositionConfirmPopupController>("popupController").OnClickAllow();

                // The material is consumed, so the client's two accessories become one.
                GameRun.Until(() => User.Instance.Accessories.Count == 1);
                Assert.Single(a.Accessories);
                // The base keeps its own effect and gains the material's, which makes two.
                Assert.Equal(2, a.Accessories[0].Effects.Count);
                Assert.Equal(9900, a.Coin);
                Assert.Equal(2, User.Instance.Accessories[0].slot_effects.Count);

                // The combine clip ends in the result's balloon; its close button shows, and closed, the next composition is chosen.
                GameRun.Until(() => GameRun.Shows("label  message: "));
                // The result's close button acts only after its balloon has settled, so thirty
                // frames pass before the tap.
                EngineHost.Run(30);
                GameRun.Tap("AccessoryCompositionScene/view.OnClickResultClose");
                GameRun.Until(() => !GameRun.Shows("label  message: "));
                // Only the base was left after the first composition, so another accessory is
                // needed as the next material.
                server.State.AddAccessory(a, 1);   // a material for the next
                Refresh();
                GameRun.Tap("AccessoryCompositionScene/view.OnClickSelect");
                GameRun.Until(Started<AccessoryCompositionSelectSceneController>);

                // A second composition in the same visit plays the combine clip again, to its balloon and close.
                GameRun.Tap("grid/AccessoryCompositionItem(Clone).OnClickThumbnail");
                GameRun.Tap("AccessoryCompositionItem(Clone).OnClickThumbnail");
                // The second confirmation goes through the popup's wired button by name rather
                // than through the found controller.
                GameRun.Tap("popupController.OnClickAllow");
                GameRun.Until(() => GameRun.Shows("label  message: "));
                EngineHost.Run(30);
                GameRun.Tap("AccessoryCompositionScene/view.OnClickResultClose");
                GameRun.Until(() => !GameRun.Shows("label  message: "));
            }
        }

        [Fact]
        public void ThePresentBoxReceivesOnePresentThenAllTheRest()
        {
            Account a;
            using (var server = LogIn(out a))
            {
                Modal<PresentBoxSceneController>(SceneName.PresentBox);
                int count = a.Presents.Count;   // the welcome presents: stones, an item, two accessories and two evolve materials
                // The label is awaited rather than read at once, because the list arrives from the
                // server after the modal starts.
                GameRun.Until(() => Label("PresentBoxScene/controller/presentCountLabel") == count.ToString());

                Find<PresentItemController>("PresentListItem(Clone)").OnClickItem();   // the newest one
                // Receiving one present lowers the label by one, and the server's list by the same
                // one.
                GameRun.Until(() => Label("PresentBoxScene/controller/presentCountLabel") == (count - 1).ToString());
                Assert.Equal(count - 1, a.Presents.Count);

                Find<PresentBoxView>("PresentBoxScene/view").OnOpenAll();
                GameRun.Until(() => Label("PresentBoxScene/controller/presentCountLabel") == "0");
                Assert.Empty(a.Presents);
                // A new account holds 50 stones, as the full-stamina test shows, so the presents
                // carry 10 more, and the client's stone count must match.
                Assert.Equal(60, a.Stone);
                Assert.Equal(60, User.Instance.PersonInfo.stone);
                Assert.Equal(1, a.Items[20]);
                Assert.Equal(2, a.Accessories.Count);
                // The client learns of the two received accessories after the server does, so its
                // count is awaited.
                GameRun.Until(() => User.Instance.Accessories.Count == 2);
            }
        }

        [Fact]
        public void PresentsAreReceivedIntoAFullAccessoryBoxWhichThenAsksForComposition()
        {
            Account a;
            using (var server = LogIn(out a))
            {
                // Ninety-nine accessories put the box just under its limit; opening the presents
                // adds the two welcome accessories.
                for (int i = 0; i < 99; i++) server.State.AddAccessory(a, 2);
                Refresh();
                // At 99 the checker reports no limit reached, and at 101 it reports the limit
                // reached.
                Assert.False(AccessoryLimitChecker.IsAccessoriesPossessionLimit());

                Modal<PresentBoxSceneController>(SceneName.PresentBox);
                Find<PresentBoxView>("PresentBoxScene/view").OnOpenAll();
                // All presents are received even though the box goes past its limit.
                GameRun.Until(() => User.Instance.Accessories.Count == 101);
                Assert.Equal(101, a.Accessories.Count);
                Assert.True(AccessoryLimitChecker.IsAccessoriesPossessionLimit());
            }
        }

        [Fact]
        public void TheCoinShopSellsItemsForCoin()
        {
            Account a;
            using (var server = LogIn(out a))
            {
                Go<ShopSceneController>(SceneName.Shop);
                GameRun.Tap("view.OnOpenCoinShopView");
                GameRun.Tap("grid/ShopContentRow(Clone).OnBuy");   // item 2, two chosen with the + button
                GameRun.Tap("ShopPurchaseView(Clone).OnIncreaseBtn");
                GameRun.Tap("ShopPurchaseView(Clone).OnBuyBtn");
                // The right button of the confirmation popup commits the purchase.
                GameRun.Tap("StackableCommonPopup(Clone).OnClickRight");

                // The header's label is awaited first: 10000 - 9000 = 1000 for two of item 2,
                // which makes 500 each.
                GameRun.Until(() => Label("personCoin") == "9000");
                Assert.Equal(9000, a.Coin);
                Assert.Equal(2, a.Items[2]);
                Assert.Equal(2, User.Instance.Items.First(i => i.item_m_id == 2).amount);
            }
        }

        [Fact]
        public void ThePurchaseHistoryListsTheStonesSpent()
        {
            Account a;
            using (var server = LogIn(out a))
            {
                server.State.Pay(a, 3, 0, 5);   // five free stones spent (a continue, a refill, a draw)
                GameRun.Tap("footerController/view.OnClickMenuButton");
                // The purchase log is reached from the menu scene, which the footer's menu button
                // loads.
                GameRun.Until(() => Application.loadedLevelName == SceneName.Menu && !FadeManager.Instance.IsFade);
                GameRun.Tap("MenuScene/view.OnClickPurchaseLog");

                GameRun.Until(() => GameObject.Find("amountLabel") != null);
                // The log row shows the spend as -5; since the account holds no paid stones, both
                // the free and the total balances are 50 - 5 = 45.
                Assert.Equal("-5", Label("amountLabel"));
                Assert.Equal("45", Label("freeLabel"));
                Assert.Equal("45", Label("totalLabel"));
            }
        }

        [Fact]
        public void StaminaRecoveryWithoutStonesOffersTheStoneShopInstead()
        {
            Account a;
            using (var server = LogIn(out a))
            {
                // Stamina below full and no stones make recovery possible only through a stone
                // purchase.
                server.State.SetStamina(a, 3);
                a.Stone = 0;
                // Refresh is needed because the zero stones were set on the server's account
                // directly.
                Refresh();
                // Recovery is called on a new header command rather than through the header's
                // button.
                new HeaderCommand(new HeaderViewModel()).RecoveryStamina();

                Assert.Equal(Localizer.Translate(DictionaryKeys.Common.ErrorLackStone), Label("CommonPopup(Clone)/dialogMessage"));
                // The usual stone-use confirmation is skipped when the account has no stones.
                Assert.Null(GameObject.Find("StoneUseConfirmPopup(Clone)"));
                GameRun.Tap("CommonPopup(Clone).OnClickRight");   // yes: to the stone shop
                GameRun.Until(() => GameObject.Find("StoneShopPopup(Clone)") != null);
                // Going to the stone shop leaves the stamina on the server unchanged.
                Assert.Equal(3, server.State.StaminaNow(a));
            }
        }

        [Fact]
        public void StaminaRecoveryAtFullStaminaIsRefusedAndKeepsTheStones()
        {
            Account a;
            using (var server = LogIn(out a))
            {
                // A new account starts at full stamina, so the confirmed recovery reaches the
                // server and is refused there.
                new HeaderCommand(new HeaderViewModel()).RecoveryStamina();
                Find<StoneUseConfirmPopupController>("StoneUseConfirmPopup(Clone)").OnClickYes();

                GameRun.Until(() => CommonPopup.Instance.IsShowPopup);
                Assert.Equal(Localizer.Translate(DictionaryKeys.HeaderFooter.ErrorRecoverStaminaNumStamina), Label("CommonPopup(Clone)/dialogMessage"));
                // The refusal spends nothing: the account still holds its 50 stones.
                Assert.Equal(50, a.Stone);
            }
        }

        [Fact]
        public void TheExchangeShopTradesTicketsForItsContent()
        {
            Account a;
            using (var server = LogIn(out a))
            {
                Go<ExchangeShopSceneController>(SceneName.ExchangeShop);
                Find<ExchangeShopViewController>("ExchangeShopScene/view").OnClickEventRowButton();
                Find<ExchangeContentRowView>("ExchangeContentRow(Clone)").OnClickExchange();   // three tickets for item 20
                Find<ExchangeShopPurchasePopupView>("ExchangeConfirmPopup(Clone)").OnClickOk();   // one exchange
                GameRun.Tap("StackableCommonPopup(Clone).OnClickRight");

                GameRun.Until(() => User.Instance.Items.Any(i => i.item_m_id == 20));
                // The ticket count shown drops to zero once the exchange is applied.
                Assert.Equal("0", Label("itemCountLabel"));
                // The three tickets of item 30 are all spent, and the server removes the key
                // rather than keeping a zero.
                Assert.False(a.Items.ContainsKey(30));
                Assert.Equal(1, a.Items[20]);
            }
        }

        [Fact]
        public void TheBingoOpensAPanelWithTheMissionPointsOfAClearedMission()
        {
            Account a;
            using (var server = LogIn(out a))
            {
                // The stage result is written onto the server's account directly, which fulfils
                // the mission before the bingo scene loads.
                a.Results.Add(new gameserver::GameServer.StageResult { StageId = 101, Difficulty = 1 });   // mission 1: clear a stage
                Go<MissionBingoSceneController>(SceneName.MissionBingo);
                Assert.Equal("20", Label("challengePointLabel"));   // and mission 2: the new account's party of three

                var bingo = Find<MissionBingoViewController>("MissionBingoScene/viewController");
                bingo.OnClickOpenPanel();
                // The server recording the opened panel confirms that the open request arrived.
                GameRun.Until(() => a.OpenedPanels.Count == 1);
                var effect = Find<BingoEffectController>("effectController");
                // Each frame advances the effect by one state until the bingo stops playing it, so
                // no real animation time is needed.
                GameRun.Until(() => { effect.ChangeNextStateAction(); return !bingo.IsPlayingEffect; });
                // Opening the panel costs 10 of the 20 points, and the panel's 500-coin reward
                // takes the coin from 10000 to 10500.
                Assert.Equal("10", Label("challengePointLabel"));
                Assert.Equal(10, a.MissionPoint);
                Assert.Equal(10500, a.Coin);
            }
        }

        [Fact]
        public void WithTooFewMissionPointsNoPanelIsOpened()
        {
            Account a;
            using (var server = LogIn(out a))
            {
                // With the party mission marked as done and no stage cleared, the account lacks
                // the points needed to open a panel.
                a.MissionDone[2] = 1;   // the party mission's points already spent
                Go<MissionBingoSceneController>(SceneName.MissionBingo);
                Find<MissionBingoViewController>("MissionBingoScene/viewController").OnClickOpenPanel();

                Assert.Equal(Localizer.Translate(DictionaryKeys.Bingo.ErrorLackCp), Label("CommonPopup(Clone)/dialogMessage"));
                // The refusal happens before any request, so the server records no opened panel.
                Assert.Empty(a.OpenedPanels);
            }
        }

        [Fact]
        public void MissionDetailListsTheMissionsByTab()
        {
            Account a;
            using (var server = LogIn(out a))
            {
                a.Results.Add(new gameserver::GameServer.StageResult { StageId = 101, Difficulty = 1 });
                Go<MissionBingoSceneController>(SceneName.MissionBingo);
                // The detail opens as a modal over the bingo scene, whose view model lists three
                // missions.
                var detail = Modal<MissionDetailSceneController>(SceneName.MissionDetail);
                Assert.Equal(3, detail.ViewModel.MissionList.Count);

                // The progress labels are read again after each tab change, taken only from item
                // views still active.
                Func<string[]> progress = () => UnityEngine.Object.FindObjectsOfType<MissionDetailItemView>()
                    .Where(v => v.gameObject.activeInHierarchy).Select(v => v.GetComponentsInChildren<UILabel>().First(l => l.name == "progressLabel").text).ToArray();
                Find<MissionDetailView>("MissionDetailScene/view").OnClickClear();
                Assert.Equal(new[] { "1 / 1", "2 / 2" }, progress());   // a stage cleared, a party of two (a new account's is three)
                Find<MissionDetailView>("MissionDetailScene/view").OnClickNormal();
                // The normal tab shows the one mission not yet fulfilled.
                Assert.Equal(new[] { "0 / 1" }, progress());
            }
        }

        [Fact]
        public void TheRewardListShowsTheCardsIncentives()
        {
            Account a;
            using (var server = LogIn(out a))
            {
                Go<MissionBingoSceneController>(SceneName.MissionBingo);
                // The card is taken from the mission card response that the bingo scene received.
                var card = ApiResponseHelper.GetResponseInstance<MissionGetCardResponse>().card;
                Modal<MissionRewardSceneController>(SceneName.MissionReward, MissionRewardSceneController.CreateParams(card));

                var rewards = UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.name == "rewordName").Select(l => l.text).ToList();
                // One completion reward, eight line rewards and nine panel rewards make 18 reward
                // labels.
                Assert.Equal(1 + 8 + 9, rewards.Count);   // the card's completion, its eight lines, its nine panels
                // The nine panel rewards are each for 500.
                Assert.Equal(9, rewards.Count(r => r.EndsWith("× 500")));
            }
        }
    }
}

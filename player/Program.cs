// The start: does what the Unity host does for the game and nothing of the game's own logic. It points the
// game at its server (the setting GAME_SERVER_HOST), holds the scene table (each scene's only content: its
// controller), loads IntroScene, runs the frame loop at 30 frames a second, and reads typed commands:
//   tap NAME    a tap on the active object of that name (NAME.OnClickX: on its button wired to that handler)
//   type NAME TEXT  the keyboard's text into the text field of that object
//   press NAME / move NAME / release   a finger down on that object's place on the screen (or X Y), moved, lifted
//   url URL     the platform opens the game with that URL (as a sign-in page returns to the app)
//   page TEXT   the shown web view's page sends the game that message (as a tap on its link does)
//   (a line may hold several commands separated by ';')
//   screen      prints the active widgets: each label's text, each sprite, each button
//   frames N    runs N frames
//   quit
// Usage: player [--server PORT]   (--server starts the game's server stand-in in this process on that port)
extern alias gameserver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Jalvezo.Common;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        // Scene name (SceneName.cs) -> its controller class; a scene whose class is not in the build is skipped.
        static readonly string[,] SceneTable =
        {
            { "SampleScene1", "SampleScene1Controller" }, { "SampleScene2", "SampleScene2Controller" },
            { "IntroScene", "IntroSceneController" }, { "TitleScene", "TitleSceneController" },
            { "HomeScene", "HomeSceneController" }, { "QuestMapScene", "QuestMapSceneController" },
            { "WorldMapScene", "WorldMapSceneController" }, { "SpecialQuestMapScene", "SpecialQuestMapSceneController" },
            { "QuestDepartureSoloScene", "QuestDepartureSoloSceneController" },
            { "QuestDepartureMultiScene", "QuestDepartureMultiSceneController" },
            { "QuestMultiScene", "QuestMultiSceneCtrl" }, { "QuestMultiRoomScene", "QuestMultiRoomSceneController" },
            { "QuestMultiLobbyScene", "QuestMultiLobbySceneController" }, { "GachaSelectScene", "GachaSelectSceneController" },
            { "CharacterGachaScene", "CharacterGachaSceneController" },
            { "CharacterGachaSingleEffectScene", "CharacterGachaSingleEffectSceneController" },
            { "CharacterGachaMultipleEffectScene", "CharacterGachaMultipleEffectSceneController" },
            { "AccessoryGachaScene", "AccessoryGachaSceneController" },
            { "AccessoryGachaSingleEffectScene", "AccessoryGachaEffectSceneController" },
            { "AccessoryGachaMultipleEffectScene", "AccessoryGachaEffectSceneController" },
            { "SpecialCharacterGachaScene", "SpecialCharacterGachaSceneController" }, { "PartyScene", "PartySceneController" },
            { "FriendScene", "FriendSceneController" }, { "ScenarioScene", "ScenarioSceneController" },
            { "Quest", "QuestSceneCtrl" }, { "MissionBingoScene", "MissionBingoSceneController" },
            { "MissionRewardScene", "MissionRewardSceneController" }, { "MissionDetailScene", "MissionDetailSceneController" },
            { "PresentBoxScene", "PresentBoxSceneController" }, { "ItemBoxScene", "ItemBoxSceneController" },
            { "AccessoryBoxScene", "AccessoryBoxSceneController" }, { "HudScene", "HudSceneController" },
            { "ProfileScene", "ProfileSceneController" }, { "JobTreeScene", "JobTreeSceneController" },
            { "EvolutionEffectScene", "EvolutionEffectSceneController" },
            { "SpecialEvolutionEffectScene", "SpecialEvolutionEffectSceneController" },
            { "PowerupScene", "PowerupSceneController" }, { "QuestResultScene", "QuestResultSceneController" },
            { "SettingsScene", "SettingsSceneController" }, { "ShopScene", "ShopSceneController" },
            { "MenuScene", "MenuSceneController" }, { "AccessoryCompositionScene", "AccessoryCompositionSceneController" },
            { "AccessoryCompositionSelectScene", "AccessoryCompositionSelectSceneController" },
            { "FriendListScene", "FriendListSceneController" }, { "FacebookListScene", "FacebookListSceneController" },
            { "FriendRequestScene", "FriendRequestSceneController" },
            { "FriendSearchResultScene", "FriendSearchResultSceneController" },
            { "CharacterDetailScene", "CharacterDetailSceneController" }, { "AccessoryEquipScene", "AccessoryEquipSceneController" },
            { "PartyEditScene", "PartyEditSceneController" }, { "MasterBonusScene", "MasterBonusSceneController" },
            { "MaintenanceScene", "MaintenanceSceneController" }, { "RefundScene", "Jalvezo.Common.RefundSceneController" },
            { "DownloadScene", "DownloadSceneController" }, { "JobChangeScene", "JobChangeSceneController" },
            { "CharacterListScene", "CharacterListSceneController" },
            { "TutorialScenarioScene", "TutorialScenarioSceneController" },
            { "ExchangeShopScene", "ExchangeShopSceneController" }, { "QuestClearLimitScene", "QuestClearLimitController" },
            { "ScenarioArchiveScene", "ScenarioArchiveSceneController" }, { "ChatCustomizeScene", "ChatCustomizeSceneController" },
        };

        public static int Main(string[] args)
        {
            IDisposable server = null;
            int at = Array.IndexOf(args, "--server");
            if (at >= 0)
            {
                int port = int.Parse(args[at + 1]);
                server = gameserver::GameServer.Server.Start(port);
                Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1:" + port);
            }
            RegisterScenes();
            Application.LoadLevel("IntroScene");

            var commands = new Queue<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lock (commands) foreach (var one in line.Split(';')) commands.Enqueue(one);
                lock (commands) commands.Enqueue("quit");
            });
            reader.IsBackground = true;
            reader.Start();

            while (!EngineHost.QuitRequested)
            {
                string command = null;
                lock (commands) if (commands.Count > 0) command = commands.Dequeue();
                if (command == null) { Frame(); continue; }
                if (!Run(command.Trim())) break;
            }
            if (server != null) server.Dispose();
            return 0;
        }

        // Adds every scene of the table whose controller class is in the game's build.
        public static void RegisterScenes()
        {
            var game = Assembly.Load("Game");
            for (int i = 0; i < SceneTable.GetLength(0); i++)
            {
                var controller = game.GetType(SceneTable[i, 1]);
                if (controller != null) EngineHost.RegisterScene(SceneTable[i, 0], controller);
            }
            EngineHost.RegisterListSize("TabViewController.tabs", 3); // the chat's world, invitation and direct tabs
            // They are one group (a tap on one turns the others off), and each shows its view (and its input area) while it is on.
            EngineHost.RegisterSceneValues("ChatViewController.tabView", o =>
            {
                var chat = ((Component)o).transform.parent;
                var shows = new[] { new[] { "worldChatView", "inputArea" }, new[] { "inviteChatView" }, new[] { "directChatView", "directInputArea" } };
                var tabs = ((Component)o).GetComponentsInChildren<UIToggle>(true);
                for (int i = 0; i < tabs.Length; i++)
                {
                    var tab = tabs[i];
                    var parts = shows[i];
                    tab.group = 1;
                    tab.onChange.Add(new EventDelegate(() => { foreach (var part in parts) chat.Find(part).gameObject.SetActive(tab.value); }));
                }
            });
            EngineHost.RegisterListSize("MissionBingoView.grid9PanelList", 9); // the bingo card's nine panels
            EngineHost.RegisterListSize("MissionBingoView.bingoEffectParentForTutorial", 9); // and their effect holders
            EngineHost.RegisterListSize("BingoLineView.bingoLineList", 12); // a card's line overlays (eight on the nine-panel card)
            EngineHost.RegisterListSize("QuestMapStagesController.stageButtons", 10); // an area prefab's stage buttons (ten stages an area)
            EngineHost.RegisterListSize("WorldMapView.areaMaps", 2); // the world map's area maps (the playable areas 1 and 2)
            EngineHost.RegisterListSize("QuestDepartureParties3DView.modelViews", 4); // the departure stage's model slots, one a party place (four)
            EngineHost.RegisterListSize("QuestDeparturePartySelectorView.modelShowcases", 4); // and the party selector's showcase of each
            EngineHost.RegisterListSize("QuestMultiUIChatController.categoryButtons", 4); // one a WordCategory (favorite, greeting, operation, custom)
            EngineHost.RegisterListSize("ObjectReferenceEffectController.objects", 4); // an effect's anchors: the victory cut-in holds the party (three and a friend)
            EngineHost.RegisterListSize("ResultMasterBonusController.modelContainer", 4); // the result's model places (the party and the friend)
            EngineHost.RegisterListSize("QuestUIAutoSkillDialog.items", 4); // the auto-skill dialog's rows, one a party place (four)
            EngineHost.RegisterOwnPart("ButtonAction"); // a button is its holder's own
            EngineHost.RegisterOwnPart("BottomViewPopup"); // and so is a view's popup frame
            EngineHost.RegisterOwnPart("TalkListViewController"); // and a chat view's talk list
            WireButton("StageButtonController.buttonAction", "OnStageClick");
            WireButton("QuestUIForceAttackButton.inputArea", "OnClickButton");
            WireButton("ResultFriendRequestController.requestButton", "OnClickButton", true); // shown when the helpers' icons are done
            // Buttons the code disables or hides, each its view's button of one handler: the gachas', profile's, friends', shop's,
            // boxes', composition's, powerup's, present box's, chat's, settings', refund's and data link's.
            WireButton("CharacterGachaViewController.switchBtn", "OnClickSwitchBtn");
            WireButton("CharacterGachaViewController.specialGachaButton", "OnClickGoToEventGacha");
            WireButton("SpecialCharacterGachaViewController.switchBtn", "OnClickSwitchBtn");
            WireButton("AccessoryGachaResultView.effectScreenTouch", "OnTouchEffectScreen");
            WireButton("ProfileView.upperButtonAction", "OnClickButtonUpper");
            WireButton("ProfileView.lowerButtonAction", "OnClickButtonLower");
            WireButton("ProfileView.commentBalloonButton", "OnClickButtonLower"); // the comment's balloon edits it too
            WireButton("ProfileView.friendIcon", "OnClickButtonLower"); // a friend's mark (shown in place of the lower button) opens the talk
            foreach (var row in new[] { "FriendSearchResultRowView", "FacebookListRowView", "FriendListRowView" }) WireButton(row + ".button", "OnClickActionButton");
            WireButton("ShopPurchaseView.positiveBtn", "OnBuyBtn");
            WireButton("ItemListPageController.prevButton", "GoPrevPage");
            WireButton("ItemListPageController.nextButton", "GoNextPage");
            WireButton("ItemSaleConfirmBottomView.SortButton", "ItemBoxHeaderView.OnSortBtn");
            WireButton("AccessorySaleConfirmBottomView.SortButton", "AccessoryBoxHeaderView.OnSortBtn");
            WireButton("AccessoryEquipListController.removeButton", "AccessoryEquipView.OnClickRemove");
            string[] slots = { "OnClickSlot1", "OnClickSlot2", "OnClickSlot3", "OnClickClose" }, allow = { "OnClickAllow", "OnClickDeny" };
            for (int i = 0; i < slots.Length; i++) WireButton("AccessoryOverwritePopupController.buttons" + i, slots[i]);
            for (int i = 0; i < allow.Length; i++) WireButton("AccessoryOverwriteConfirmController.buttons" + i, allow[i]);
            WireButton("AccessoryCompositionConfirmPopupController.allowButton", "OnClickAllow");
            WireButton("PowerupExecutionView.executionBtn", "OnExecBtn");
            WireButton("PowerupExecutionView.resetBtn", "OnResetBtn");
            WireButton("PowerupExecutionView.stoneExecBtn", "OnExecStoneBtn");
            WireButton("PowerupBottomConsumeView.positiveBtn", "OnPositiveBtn");
            WireButton("PresentBoxController.getAllButton", "PresentBoxView.OnOpenAll");
            WireButton("ChatViewController.reconnectButton", "OnReconnectButtonClick");
            WireButton("ChatViewController.channelButton", "OnChannelButtonClick");
            WireButton("ChatViewController.inputArea", "OnInputAreaClick");
            WireButton("ChatViewController.directInputArea", "OnInputAreaClick");
            WireButton("PushSwitchController.button", "Click");
            WireButton("RefundSceneController.offerRefundButton", "OnClickRefund");
            WireButton("DataLinkLoginController.facebookItem", "OnClickFacebook"); // an item's login and logout buttons
            WireButton("DataLinkLoginController.rennotoIdItem", "OnClickRennoToID");
            WireButton("DataLinkLoginController.gameServiceItem", "OnClickGameService");
            // A thumbnail's button (its press shows the detail) is its prefab's own: the code reaches it by the field and on the thumbnail.
            foreach (var thumbnail in new[] { "CharacterThumbnailController", "ItemThumbnailController", "AccessoryThumbnailController" })
            {
                var own = game.GetType(thumbnail).GetField("buttonAction", BindingFlags.Instance | BindingFlags.NonPublic);
                EngineHost.RegisterSceneValues(thumbnail + ".buttonAction", o =>
                {
                    var owner = Owner(((Component)o).transform.parent.gameObject, "OnLongPress");
                    own.SetValue(owner, owner.GetComponent<ButtonAction>());
                    Clicks(owner.GetComponent<ButtonAction>()).Add(new EventDelegate(owner, "OnLongPress"));
                    UnityEngine.Object.Destroy(((Component)o).gameObject);
                });
            }
            foreach (var view in new[] { "ItemBoxSaleView", "ShopPurchaseView", "ExchangeShopPurchasePopupView", "PowerupBottomConsumeView", "PowerupBottomStoneConsumeView" })
                WireSlider(view + ".slider", "UpdateCurrentAmount");
            // Buttons the code disables or hides, each its view's button of one handler: the multi room's, the job tree's evolve
            // yes, the world map's areas, the tutorial mask's page, the exchange's, the header's stamina plus, the difficulties',
            // the stage popup's and rows', the quest's, the result's screen and the bingo's.
            WireButton("MultiRoomFooterView.startBtn", "OnStartBtn"); WireButton("MultiRoomFooterView.offerBtn", "OnOfferBtn");
            WireButton("MultiRoomFooterView.readyBtn", "OnReadyBtn"); WireButton("MultiRoomFooterView.unreadyBtn", "OnReadyBtn");
            WireButton("MultiRoomFooterView.backBtn", "OnBackBtn"); WireButton("MultiRoomHeaderView.boostBtn", "OnBoostBtn");
            WireButton("MultiRoomPartySelectView.left", "OnLeft"); WireButton("MultiRoomPartySelectView.right", "OnRight");
            WireButton("RoomCodeSharePopup.worldChatBtn", "OnWorldChatBtn"); WireButton("MultiChatButtonController.button", "OnClickButton");
            WireButton("BaseIdInputController.submitButton", "OnSubmitClick"); WireButton("BaseIdInputController.backButton", "OnBackClick");
            // The id input's ten digit buttons, each named by its digit (the code reads it from the name), enter themselves.
            EngineHost.RegisterListSize("BaseIdInputController.buttons", 10);
            for (int i = 0; i < 10; i++)
                EngineHost.RegisterSceneValues("BaseIdInputController.buttons" + i, o =>
                {
                    var digit = (GameObject)o;
                    digit.name = digit.name.Substring("buttons".Length);
                    Clicks(digit.GetComponent<ButtonAction>()).Add(new EventDelegate(() => digit.transform.parent.GetComponent<BaseIdInputController>().OnNumberClick(digit)));
                });
            WireButton("JobEvolveConfirmBottomView.PositiveBtn", "OnPositiveBtn");
            WireButton("AreaMapController.buttonAction", "OnAreaButton");
            WireButton("TutorialMaskController.widget", "OnClickEntireMask"); // the button on the mask's whole widget
            WireButton("ExchangeShopPurchasePopupView.positiveBtn", "OnClickOk");
            WireButton("ExchangeShopViewController.slideRowButton", "OnClickEventRowButton");
            WireButton("HeaderStaminaController.staminaPlusButton", "HeaderView.OnClickStaminaPlus");
            WireButton("DifficultySelecterView.normal", "OnNormal"); WireButton("DifficultySelecterView.hard", "OnHard");
            WireButton("DifficultySelecterView.veryHard", "OnVeryHard");
            WireButton("QuestStageBottomPopupView.soloBtn", "OnSoloBtn"); WireButton("QuestStageBottomPopupView.multiRecruitBtn", "OnRecruitBtn");
            WireButton("QuestStageBottomPopupView.multiOfferBtn", "OnPartakeBtn"); WireButton("QuestRankingView.rankingButton", "OnTouchUp");
            WireButton("SpecialScenarioStageRowView.stageBtn", "OnTouchup"); WireButton("SpecialQuestStageRowView.stageBtn", "OnTouchup");
            WireButton("QuestUISkillConfirmDialog.skillInvokeButton", "OnClickYes"); WireButton("QuestAutoButtonController.button", "OnClickButton");
            WireButton("QuestBoostContentRowView.leftBtn", "OnLeftBtn"); WireButton("QuestBoostContentRowView.rightBtn", "OnRightBtn");
            WireButton("QuestResultSceneController.touchHandler", "OnClickScreen");
            WireButton("MissionBingoViewController.bingoButton", "OnClickOpenPanel"); WireButton("MissionBingoPanelView.button", "OnClickPanel");
            WireButton("BingoEffectController.waitingCollider", "ChangeNextStateAction");
            WireButton("AreaAndMissionClearBonusEffectController.mask", "OnClickMask");
            // The gacha top's single draw button holds the tutorial gacha page's marker, where the page's hole shows.
            EngineHost.RegisterSceneValues("CharacterGachaViewController.gachaTopView", o =>
            {
                var single = Button(((GameObject)o).transform.parent.gameObject, "OnClickCharacterSingleGacha");
                single.transform.SetParent(((GameObject)o).transform, false);
                single.AddComponent<UIWidget>();
                TutorialHoleMarker.Marking(single, TutorialMarkerKey.CharacterGachaSingle);
            });
            // The quest's unit camera looks down on the board from 28.5 above it (the depth the board's touch reads), drawn over the scene.
            Action<UnityEngine.Object> unitCamera = o => { var c = (Camera)o; c.transform.position = new Vector3(0f, 28.5f, 0f); c.transform.eulerAngles = new Vector3(90f, 0f, 0f); c.depth = 1f; };
            EngineHost.RegisterSceneValues("QuestPuzzleCtrl.unitCamera", unitCamera);
            EngineHost.RegisterSceneValues("QuestPanelCtrl.unitCamera", unitCamera);
            EngineHost.RegisterSceneValues("QuestUICtrl.dropItemCounter", o => ((Component)o).GetComponentInChildren<UILabel>().text = "0"); // the drops' count starts at 0
            // The job tree's touch handler picks the nodes through the tree's camera. A node's prefab holds its collider and
            // its children's row above it, and no more parts (a tutorial marker only where the tutorial adds one).
            // The scene's 2D tutorial hole markers of the rarity 4 and 5 nodes (a node's size), which the nodes the tutorial
            // marks move over themselves, see the tree through that camera too.
            EngineHost.RegisterSceneValues("JobTreeCameraController.camera", o =>
            {
                var handler = new GameObject("easyTouch").AddComponent<Jalvezo.Common.EasyTouchHandler>();
                handler.Camera = (Camera)o;
                handler.LayerMask = ((Camera)o).cullingMask;   // the layers that camera sees
                var helperCamera = typeof(TutorialHoleMarker).GetField("cameraForHelper", BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (var key in new[] { TutorialMarkerKey.Rarity3TreeNodeTarget, TutorialMarkerKey.Rarity4TreeNodeTarget })
                {
                    var marker = new GameObject(key.ToString());
                    marker.AddComponent<UIWidget>();
                    TutorialHoleMarker.Marking(marker, key);
                    var m = marker.GetComponent<TutorialHoleMarker>();
                    UnityEngine.Object.Destroy(((Camera)helperCamera.GetValue(m)).gameObject);   // the blank one of the fill
                    helperCamera.SetValue(m, o);
                }
            });
            EngineHost.RegisterSceneValues("JobNodeView.guideContainer", o =>
            {
                var node = ((Component)o).transform.parent.gameObject;
                ((Component)o).transform.localPosition = new Vector3(0f, 200f, 0f);
                node.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
                EngineHost.Given(node);
            });
            // The effects' animators sit on the objects their clips' events reach: the composition's "combine" clip ends
            // with the result's balloon, the evolutions' timelines (their entry states) end the effect.
            EngineHost.RegisterSceneValues("AccessoryCompositionSceneController.effectController", o => typeof(AccessoryCompositionEffectController)
                .GetField("animationController", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, Clip((Component)o, "combine", 1f, "ShowBalloonResult")));
            EngineHost.RegisterSceneValues("EvolutionEffectSceneController.evolutionController", o => Clip((Component)o, "", 5f, "OnFinished"));
            EngineHost.RegisterSceneValues("SpecialEvolutionEffectSceneController.effectView", o => Clip((Component)o, "", 5f, "OnEffectFinish"));
            // The result's slide tells its scene when it ends.
            EngineHost.RegisterSceneValues("QuestResultSceneController.slideTransition", o => { var s = (SlideTransition)o; s.Behaviour = s.transform.parent.GetComponent<QuestResultSceneController>(); s.EndEventName = "OnEndSlide"; });
        }

        // An animator on the object of that component whose state plays a clip of that length, its events at the clip's end.
        static Animator Clip(Component on, string state, float length, params string[] events)
        {
            var clips = new AnimatorOverrideController();
            clips[state] = new AnimationClip { length = length };
            foreach (var e in events) clips[state].AddEvent(new AnimationEvent { time = length, functionName = e });
            var animator = on.gameObject.AddComponent<Animator>();
            animator.runtimeAnimatorController = clips;
            return animator;
        }

        static void Frame()
        {
            EngineHost.Step();
            Thread.Sleep(33);
        }

        public static bool Run(string command)
        {
            var parts = command.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            switch (parts[0])
            {
                case "quit":
                    return false;
                case "frames":
                    int n;
                    if (parts.Length < 2 || !int.TryParse(parts[1], out n)) n = 1;
                    for (int i = 0; i < n && !EngineHost.QuitRequested; i++) Frame();
                    return true;
                case "tap":
                    var name = parts.Length < 2 ? "" : parts[1];
                    if (!Tap(name)) Console.WriteLine("no active object named " + name);
                    return true;
                case "type":
                    var words = parts.Length < 2 ? new string[0] : parts[1].Split(new[] { ' ' }, 2);
                    var field = words.Length < 1 || GameObject.Find(words[0]) == null ? null : GameObject.Find(words[0]).GetComponentInChildren<UIInput>();
                    if (field == null) Console.WriteLine("no text field named " + (words.Length > 0 ? words[0] : ""));
                    else field.value = words.Length < 2 ? "" : words[1];
                    return true;
                case "press":
                case "move":
                    // NAME (where that object shows) or X Y (a screen point, from the bottom left).
                    var where = parts.Length < 2 ? "" : parts[1];
                    var xy = where.Split(' ');
                    float x, y;
                    Vector3? at = null;
                    if (xy.Length == 2 && float.TryParse(xy[0], out x) && float.TryParse(xy[1], out y)) at = new Vector3(x, y, 0f);
                    else { var pressed = Target(where); if (pressed != null) at = ScreenPoint(pressed); }
                    if (at == null) Console.WriteLine("no active object named " + where);
                    else if (parts[0] == "press") EngineHost.Press(at.Value);
                    else EngineHost.Move(at.Value);
                    return true;
                case "release":
                    EngineHost.Release();
                    return true;
                case "screen":
                    Console.Write(Screen());
                    return true;
                case "url":
                    OpenUrl(parts.Length < 2 ? "" : parts[1]);
                    return true;
                case "page":
                    PageMessage(parts.Length < 2 ? "" : parts[1]);
                    return true;
                default:
                    Console.WriteLine("commands: tap NAME, type NAME TEXT, press NAME|X Y, move NAME|X Y, release, screen, url URL, page TEXT, frames N, quit");
                    return true;
            }
        }

        // The platform opening the game with a URL: it tells the object that receives the platform's messages.
        public static void OpenUrl(string url)
        {
            var receiver = GameObject.Find(Jackpot.PlatformMessage.PlatformMessageSetting.ReceiverName);
            if (receiver == null) Console.WriteLine("no receiver of the platform's messages");
            else receiver.SendMessage("HandleOpenUrl", url);
        }

        // The page of the web view shown on top sending the game a message.
        public static void PageMessage(string message)
        {
            var page = NativeWebView.WebViewWindow.Front;
            if (page == null) Console.WriteLine("no web view shown");
            else page.PostMessageFromPage(message);
        }

        // A finger's tap on the active object of that name (or path), or for NAME.OnClickX on the button the scene file wires
        // to that handler of the object; UICamera delivers it, so a disabled or hidden button does nothing. A finger taps
        // once a frame: a second tap waits for the next frame (when the first button gives up its input lock).
        public static bool Tap(string name)
        {
            if (lastTap == Time.frameCount) EngineHost.Step();
            var target = Target(name);
            if (target == null) return false;
            lastTap = Time.frameCount;
            int dot = name.IndexOf('.');
            if (dot < 0) UICamera.Tap(target);
            else UICamera.Tap(Button(target, name.Substring(dot + 1)), false);
            return true;
        }

        static int lastTap = -1;
        static readonly FieldInfo ClickField = typeof(ButtonAction).GetField("onClick", BindingFlags.Instance | BindingFlags.NonPublic);

        // The button wired to the handler of a component of that object: one a field holds or the code wires (a shown and
        // enabled one first), else the object's own button for it (a child named after the handler), as the scene file holds it.
        static GameObject Button(GameObject holder, string handler)
        {
            var owner = Owner(holder, handler);
            var wired = holder.GetComponentsInChildren<ButtonAction>(true).Where(b => Clicks(b).Any(d => d.target == owner && d.methodName == handler))
                .OrderBy(b => !(b.gameObject.activeInHierarchy && b.Enabled)).FirstOrDefault();
            if (wired != null) return wired.gameObject;
            var made = new GameObject(handler);
            made.layer = holder.layer;
            made.transform.SetParent(holder.transform, false);
            Clicks(made.AddComponent<ButtonAction>()).Add(new EventDelegate(owner, handler));
            return made;
        }

        static List<EventDelegate> Clicks(ButtonAction button) { return (List<EventDelegate>)ClickField.GetValue(button); }

        static MethodInfo Handler(MonoBehaviour behaviour, string name)
        {
            return behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        }

        // The component of that object with that handler.
        static MonoBehaviour Owner(GameObject holder, string handler)
        {
            return holder.GetComponents<MonoBehaviour>().First(b => Handler(b, handler) != null);
        }

        // The scene file's wiring: the button a field ("Class.field") holds, or the buttons of the object it holds, click that
        // handler of its holder, or for "View.Handler" of that view of the scene, in which the button then sits (hidden: the
        // button starts inactive, shown by the code); the slider a field holds runs that handler on its change.
        static void WireButton(string field, string handler, bool hidden = false)
        {
            int dot = handler.IndexOf('.');
            string view = dot < 0 ? null : handler.Substring(0, dot), name = handler.Substring(dot + 1);
            EngineHost.RegisterSceneValues(field, o =>
            {
                var part = o as GameObject ?? ((Component)o).gameObject;
                var owner = view == null ? Owner(part.transform.parent.gameObject, name) : null;
                for (var up = part.transform.parent; owner == null; up = up.parent)
                    owner = up.GetComponentsInChildren<MonoBehaviour>(true).FirstOrDefault(b => b.GetType().Name == view);
                if (view != null) part.transform.SetParent(owner.transform, false);
                var buttons = part.GetComponentsInChildren<ButtonAction>(true);
                foreach (var button in buttons.Length > 0 ? buttons : new[] { part.GetComponent<ButtonAction>() }) Clicks(button).Add(new EventDelegate(owner, name));
                if (hidden) part.SetActive(false);
            });
        }

        static void WireSlider(string field, string handler)
        {
            EngineHost.RegisterSceneValues(field, o => ((UISlider)o).onChange.Add(new EventDelegate(Owner(((UISlider)o).transform.parent.gameObject, handler), handler)));
        }

        // The active object of that name (or path); for NAME.OnClickX the newest one with that handler (a modal over its scene).
        public static GameObject Target(string name)
        {
            int dot = name.IndexOf('.');
            if (dot < 0 || name.LastIndexOf('/', dot) >= 0) return GameObject.Find(dot < 0 ? name : name.Substring(0, dot));
            var found = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().LastOrDefault(b => b.name == name.Substring(0, dot)
                && Handler(b, name.Substring(dot + 1)) != null);
            return found == null ? null : found.gameObject;
        }

        // Where the object shows on the screen: through the camera drawn last (the highest depth) of those whose view holds it.
        public static Vector3 ScreenPoint(GameObject target)
        {
            var cameras = Camera.allCameras.Where(c => (c.cullingMask & (1 << target.layer)) != 0).OrderByDescending(c => c.depth);
            foreach (var camera in cameras)
            {
                var view = camera.WorldToViewportPoint(target.transform.position);
                if (view.z > 0f && view.x >= 0f && view.x <= 1f && view.y >= 0f && view.y <= 1f) return camera.WorldToScreenPoint(target.transform.position);
            }
            return Vector3.zero;
        }

        // The active widgets, one a line: each label's text, each sprite, each button (a component's OnClick, OnTouch, On...Btn
        // or On...Button handler, the names the scene files wire buttons to).
        public static string Screen()
        {
            var text = new System.Text.StringBuilder();
            text.AppendLine("[" + Application.loadedLevelName + "]");
            foreach (var label in UnityEngine.Object.FindObjectsOfType<UILabel>())
                if (!string.IsNullOrEmpty(label.text)) text.AppendLine("label  " + label.name + ": " + label.text);
            foreach (var sprite in UnityEngine.Object.FindObjectsOfType<UISprite>())
                if (!string.IsNullOrEmpty(sprite.spriteName)) text.AppendLine("sprite " + sprite.name + ": " + sprite.spriteName);
            foreach (var slider in UnityEngine.Object.FindObjectsOfType<UISlider>()) text.AppendLine("slider " + slider.name + ": " + slider.value);
            foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
                foreach (var click in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.GetParameters().Length == 0 && (m.Name.StartsWith("OnClick") || m.IsPublic && m.Name.StartsWith("On")
                        && (m.Name.StartsWith("OnTouch") || m.Name.EndsWith("Btn") || m.Name.EndsWith("Button")))).Select(m => m.Name).Distinct())
                    text.AppendLine("button " + behaviour.name + (click == "OnClick" ? "" : "." + click));
            return text.ToString();
        }
    }
}

/*
 * Controls the multiplayer in-battle quick chat window. Awake builds four word lists, one button
 * per shown word, and the category buttons. Open and Close scale the window in and out, and a
 * click sends the word through QuestMultiPuzzleCtrl.ShowChatMessage. Init must supply the puzzle
 * controller: until then Update does nothing, and the root stays hidden after Start. A click
 * becomes a burst chat when it uses the burst key and ChatToManaburstCount, summed from this
 * client's own units, is above zero.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalvezo.Common;
using Jalvezo.Utils;

/// <summary>
/// マルチプレイ画面の囁きUI制御クラス
/// </summary>
public class QuestMultiUIChatController : MonoBehaviour {

    [SerializeField]
    [ObjectLabel("マルチチャットのルートオブジェクト", typeof(GameObject))]
    private GameObject root;

    [SerializeField]
    [ObjectLabel("開閉時に拡縮するオブジェクト", typeof(GameObject))]
    private GameObject scaleTarget;

    [SerializeField]
    [ObjectLabel("リストアイテムのスライドイン制御コンポーネント", typeof(ListSlideController))]
    private ListSlideController listSlideController;

    [SerializeField]
    [ObjectLabel("チャットウィンドウを開くボタン", typeof(ButtonAction))]
    private ButtonAction openButton;

    [SerializeField]
    [ObjectLabel("チャットウィンドウを閉じる判定用オブジェクト", typeof(GameObject))]
    private GameObject closeMask;

    [SerializeField]
    [ObjectLabel("Grid", typeof(UIGrid))]
    private UIGrid grid;

    [SerializeField]
    [ObjectLabel("カテゴリボタン", typeof(MultiChatCategoryButtonController))]
    private List<MultiChatCategoryButtonController> categoryButtons;

    private QuestMultiPuzzleCtrl multiPuzzleController;
    private WordCategory category;

    private const string ButtonPrefabPath = "Default/Prefabs/UI/ChatCustomize/MultiChatButton";

    /// <summary>
    /// 連続でボタンが押されないように2秒の待機時間を設ける
    /// </summary>
    private static readonly float WaitTime = 2.0f;

    /// <summary>
    /// リスト展開にかかる遷移時間
    /// </summary>
    private static readonly float ListTransitionTime = 0.2f;

    /// <summary>
    /// リスト展開にかかる遅延時間
    /// </summary>
    private static readonly float ListTransitionDelayTime = 0.0f;

    /// <summary>
    /// ウィンドウ開閉にかかる遷移時間
    /// </summary>
    private static readonly float WindowTransitionTime = 0.15f;

    /// <summary>
    /// 囁きボタンに表示する単語数
    /// </summary>
    private static readonly int ViewWordCount = ChatCustomizeData.SelectMaxCustomWord;

    /// <summary>
    /// Operation word keys follow the greeting keys, shifted by this offset; see InitWords.
    /// </summary>
    private static readonly int OprationWordIndexOffset = 10;

    /// <summary>
    /// エナジー化できる囁きのKey
    /// </summary>
    private static readonly string BurstButtonTargetKey = "QUEST_BATTLE_MULTI_CHAT_17";

    /// <summary>
    /// Becomes true only after the opening scale finishes, and false only after the closing scale
    /// finishes.
    /// </summary>
    public bool IsShow { get; private set; }

    /// <summary>
    /// Remaining burst chats; it is set in Init and reduced by one on each burst.
    /// </summary>
    public int ChatToManaburstCount { get; private set; }

    /// <summary>
    /// The values double as indices into categoryButtons, so the inspector list must follow this
    /// order.
    /// </summary>
    public enum WordCategory {
        Favorite = 0,
        Greeting,
        Opration,
        Custom
    }

    private List<MultiChatButtonController> chatButtons = new List<MultiChatButtonController>();
    private Dictionary<WordCategory, List<string>> words = new Dictionary<WordCategory, List<string>>();
    private bool isWait;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(QuestMultiPuzzleCtrl multiPuzzleController) {
        this.multiPuzzleController = multiPuzzleController;
        this.CalculateChatToManaburstCount();
    }

    /// <summary>
    /// ウィンドウを開く
    /// </summary>
    public void Open() {
        // Ignored while the list is already showing, or while Close's shrink animation still has
        // the open button disabled.
        if (listSlideController.gameObject.activeSelf || ! openButton.Collider.enabled) {
            return;
        }
        this.category = WordCategory.Favorite;
        this.SetCategoryButtonColor();
        // The list stays hidden during the scale-up and is shown, with its words refreshed, only
        // when the scale-up finishes; closeMask is turned on only after the list has slid in.
        this.listSlideController.gameObject.SetActive(false);

        TransitionManager.Instance.ScaleTo(
            this.scaleTarget,
            Vector3.one,
            WindowTransitionTime,
            () => {
                this.IsShow = true;
                this.SetButtonText();
                this.listSlideController.gameObject.SetActive(true);
                this.listSlideController.StartTransition(() => {
                    this.closeMask.SetActive(true);
                });
            }
        );
    }

    /// <summary>
    /// ウィンドウを閉じる
    /// </summary>
    public void Close() {
        if (! listSlideController.gameObject.activeSelf) {
            return;
        }
        this.closeMask.SetActive(false);
        // The open button stays disabled until the shrink completes, which is what blocks Open in
        // the meantime.
        this.openButton.Collider.enabled = false;
        this.listSlideController.gameObject.SetActive(false);

        TransitionManager.Instance.ScaleTo(
            this.scaleTarget,
            Vector3.zero,
            WindowTransitionTime,
            () => {
                this.IsShow = false;
                this.openButton.Collider.enabled = true;
            }
        );
    }

    /// <summary>
    /// 囁きボタンが押された時
    /// </summary>
    public void OnClickButton(string key, string text) {
        // Clicks are throttled: once one is accepted, further clicks are dropped for WaitTime
        // seconds.
        if (this.isWait) {
            return;
        }
        this.isWait = true;
        TimeManager.Instance.Add(QuestMultiUIChatController.WaitTime, () => {
            this.isWait = false;
        });

        // A burst needs both the burst key and a count above zero. With a count of 1, the first
        // burst click sends a burst and drops the count to 0; later clicks send plain chat.
        var burst = key == BurstButtonTargetKey && 0 < this.ChatToManaburstCount;
        this.multiPuzzleController.ShowChatMessage(text, burst);
        if (burst) {
            this.ChatToManaburstCount --;
        }
        this.Close();
    }

    /// <summary>
    /// 囁きカテゴリボタンが押された時
    /// </summary>
    public void OnClickCategory(WordCategory category) {
        if (this.category == category) {
            return;
        }
        this.category = category;
        this.SetButtonText();
        this.SetCategoryButtonColor();
    }

    /// <summary>
    /// エナジー化できる囁き回数の計算
    /// </summary>
    private void CalculateChatToManaburstCount() {
        // Units and InitialTurnOwnerList are paired by index, so the owner list needs at least as
        // many entries as there are units; only units owned by this client add their
        // ChatToManaburstValue.
        for (var i=0; i<this.multiPuzzleController.UnitCtrl.CharacterUnits.Count; i++) {
            var player = this.multiPuzzleController.InitialTurnOwnerList[i];
            if (player.ID == PhotonService.Instance.Myself.ID) {
                var unit = this.multiPuzzleController.UnitCtrl.CharacterUnits[i];
                this.ChatToManaburstCount += unit.Data.PassiveEffectManager.CalculateValue(
                    QuestValueAddEffectType.ChatToManaburstValue
                );
            }
        }
    }

    /// <summary>
    /// 囁きの初期化
    /// </summary>
    private void InitWords() {
        var greetingWords = new List<string>();
        var operationWords = new List<string>();
        // Keys are built from the prefix: if ViewWordCount were 5, greeting keys would end in 1-5
        // and operation keys in 11-15.
        for (int i = 1; i <= ViewWordCount; i++) {
            greetingWords.Add(DictionaryKeys.ChatCustomize.ChatWordPrefix + i);
            operationWords.Add(DictionaryKeys.ChatCustomize.ChatWordPrefix + (i + OprationWordIndexOffset));
        }
        this.words.Add(WordCategory.Favorite, ChatCustomizeData.Instance.GetSelectedFavoriteWord());
        this.words.Add(WordCategory.Greeting, greetingWords);
        this.words.Add(WordCategory.Opration, operationWords);
        this.words.Add(WordCategory.Custom, ChatCustomizeData.Instance.GetSelectedCustomWord());
        // The favorite and custom words are read before Release is called on ChatCustomizeData.
        ChatCustomizeData.Release();
    }

    /// <summary>
    /// カテゴリボタンの初期化
    /// </summary>
    private void InitCategoryButton() {
        for (var i=0; i<this.categoryButtons.Count; i++) {
            this.categoryButtons[i].SetClickHandler(this.OnClickCategory);
        }
    }

    /// <summary>
    /// 囁きボタンの生成
    /// </summary>
    private void CreateButtons() {
        for (int i = 0; i < ViewWordCount; i++) {
            var prefab = Jalvezo.Utils.Unity.LoadPrefab(ButtonPrefabPath);
            var ctrl = prefab.GetComponent<MultiChatButtonController>();
            Jalvezo.Utils.Unity.AddChild(this.grid.gameObject, prefab);
            ctrl.SetClickHandler(this.OnClickButton);
            chatButtons.Add(ctrl);
        }
        this.grid.Reposition();
    }

    /// <summary>
    /// 囁きボタンのテキストを変更する
    /// </summary>
    private void SetButtonText() {
        // Each category's list must hold at least ViewWordCount words, one for each button created
        // in CreateButtons.
        var words = this.words[this.category];
        for (var i =0; i<QuestMultiUIChatController.ViewWordCount; i++) {
            chatButtons[i].SetText(words[i]);
        }
    }

    /// <summary>
    /// カテゴリボタンの色を変更する
    /// </summary>
    private void SetCategoryButtonColor() {
        for (var i=0; i<this.categoryButtons.Count; i++) {
            this.categoryButtons[i].SetColor(false);
        }
        // All buttons are reset first, so exactly one stays highlighted: the one at the category's
        // index.
        this.categoryButtons[(int)this.category].SetColor(true);
    }

    private void Awake() {
        this.InitWords();
        this.InitCategoryButton();
        this.CreateButtons();
        this.SetButtonText();
        this.SetCategoryButtonColor();
        this.listSlideController.AttachToChildWithDelay(QuestMultiUIChatController.ListTransitionTime, QuestMultiUIChatController.ListTransitionDelayTime);
    }

    private void Start() {
        // The window starts shrunk to zero so the first Open scales it up from nothing, and the
        // root stays hidden until Update decides to show it.
        this.scaleTarget.transform.localScale = Vector3.zero;
        this.root.SetActive(false);
    }

    private void Update() {
        if (this.multiPuzzleController != null) {
            // The root is hidden when it is this client's turn and the turn is running, or when
            // IsDakenScreen is set; otherwise it is shown.
            var enemyTurn = (this.multiPuzzleController.isMyTurn && this.multiPuzzleController.InTurn) ||
                            this.multiPuzzleController.UICtrl.IsDakenScreen;
            // This acts only when the root's state disagrees with the target, closing any open
            // window before hiding or showing the root.
            if (enemyTurn == this.root.activeSelf) {
                this.Close();
                this.root.SetActive(! enemyTurn);
            }
        }
    }

}

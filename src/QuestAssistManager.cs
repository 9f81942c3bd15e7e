/*
 * Single shared entry point for the quest assists. It holds the player's assist setting as a bit
 * mask stored in PlayerPrefs, and forwards create, show, hide and move calls to the almighty and
 * routing managers only when the matching bit is set. Init loads the mask and builds both
 * managers, so it must run before any Create, Show, Hide or Register call. Show and Register calls
 * also require IsEnable, while Hide calls check only the mask, so hiding still works after
 * IsEnable is turned off.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クエストのアシスト管理
/// </summary>
public class QuestAssistManager
{
    /// <summary>
    /// アシストの種類
    /// </summary>
    public enum AssistType
    {
        /// <summary>
        /// Each type is its own bit: a status of 1 enables routing, 2 enables almighty, and 3
        /// enables both.
        /// </summary>
        Routing             = 1,  /// ドラッグの軌跡
        Almighty            = 2,  /// 必殺パネル
    }

    /// <summary>
    /// This is created lazily by Instance. Release clears it so that the next access builds a fresh
    /// one.
    /// </summary>
    private static QuestAssistManager instance;

    /// <summary>
    /// インスタンスを取得する
    /// </summary>
    public static QuestAssistManager Instance
    {
        get
        {
            // A new instance starts with both flags true and a status of 0 until Init loads the
            // saved value.
            if (instance == null)
            {
                instance = new QuestAssistManager();
                instance.IsEnable = true;
                instance.IsEnableTutorial = true;
            }

            return instance;
        }
    }

    /// <summary> アシストの設定状態 </summary>
    public int AssistStatus { get { return status; } }

    /// <summary> 表示可能か </summary>
    public bool IsEnable { get; set; }

    /// <summary> チュートリアル中か </summary>
    public bool IsEnableTutorial { get; set; }


    private QuestPanelCtrl panelController;
    private QuestUnitCtrl unitController;
    private QuestAlmightyAssistManager almightyAssistManager;
    private QuestRoutingAssistManager routingAssistManager;
    /// <summary>
    /// This is a bit mask of AssistType values; 0 turns off every assist.
    /// </summary>
    private int status;

    /// <summary>
    /// リリース
    /// </summary>
    public static void Release()
    {
        instance = null;
    }

    /// <summary>
    /// アシスト設定状態をセーブ
    /// </summary>
    /// <param name="status">アシスト設定状態</param>
    public static void SaveAssistStatus(int status)
    {
        // The value is written and saved before the live instance is touched, so the setting
        // persists even when no instance exists.
        PlayerPrefsUtil.SetInt(PrefKey.QUEST_ASSIST, status);
        PlayerPrefsUtil.Save();

        // With no instance the setting is only stored, and the next Init picks it up.
        if (instance != null)
        {
            instance.status = status;

            // These calls rely on Init having built the managers. Each one skips a type whose bit
            // is not set in the new status.
            instance.CreateAlmightyAssist();
            instance.CreateRoutingAssist();
        }
    }

    /// <summary>
    /// アシスト設定状態のロード
    /// </summary>
    /// <returns>アシスト設定状態</returns>
    public static int LoadAssistStatus()
    {
        int status = 0;

        // On first run the key is missing, so routing alone becomes the default and is written
        // with SetInt. Later loads return the stored mask.
        if (PlayerPrefsUtil.HasKey(PrefKey.QUEST_ASSIST))
        {
            status = PlayerPrefsUtil.GetInt(PrefKey.QUEST_ASSIST);
        }
        else
        {
            // 設定が存在しない場合保存する
            status = (int)AssistType.Routing;
            PlayerPrefsUtil.SetInt(PrefKey.QUEST_ASSIST, status);
        }

        return status;
    }

    /// <summary>
    /// キーの存在確認
    /// </summary>
    /// <returns>存在するならtrue、そうでないならfalse</returns>
    public static bool IsExistKey()
    {
        return PlayerPrefsUtil.HasKey(PrefKey.QUEST_ASSIST);
    }

    /// <summary>
    /// 有効化確認
    /// </summary>
    /// <param name="status">状態</param>
    /// <param name="type">フラグ確認タイプ</param>
    /// <returns>
    /// 指定したタイプが有効ならtrue、そうでないならfalse
    /// </returns>
    public static bool IsEnableAssist(int status, AssistType type)
    {
        // For example, status 3 checked for Almighty (2) gives 3 & 2 = 2, so the result is true;
        // status 1 gives 0, so false.
        return (status & (int)type) > 0;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(QuestPanelCtrl panelController, QuestUnitCtrl unitController, QuestUICtrl uiController, Camera unitCamera)
    {
        status = LoadAssistStatus();

        // When IsEnableTutorial is false, every assist is off for this session whatever the saved
        // setting says. The stored value itself is not changed.
        if (IsEnableTutorial == false)
        {
            status = 0;
        }

        this.panelController = panelController;
        this.unitController = unitController;

        // アシスト作成
        almightyAssistManager = new QuestAlmightyAssistManager();
        // Both managers are created anew on every Init, replacing any earlier ones along with
        // their effect pools.
        almightyAssistManager.Init(panelController);

        routingAssistManager = new QuestRoutingAssistManager();
        routingAssistManager.Init(panelController, unitController, uiController, unitCamera);
    }

    /// <summary>
    /// 必殺アシストを作成
    /// </summary>
    public void CreateAlmightyAssist()
    {
        // Effects are built only for enabled types, so a disabled assist never instantiates
        // prefabs.
        if (IsEnableAssist(AssistType.Almighty) == false)
        {
            return;
        }

        almightyAssistManager.CreateEffect();
    }

    /// <summary>
    /// 経路アシストを作成
    /// </summary>
    public void CreateRoutingAssist()
    {
        if (IsEnableAssist(AssistType.Routing) == false)
        {
            return;
        }

        routingAssistManager.CreateEffect();
    }

    /// <summary>
    /// 必殺アシストを表示
    /// </summary>
    public void ShowAlmightyAssist()
    {
        // Showing needs both the mask bit and IsEnable.
        if (IsEnableAssist(AssistType.Almighty) == false || IsEnable == false)
        {
            return;
        }

        // 一度隠す（初めてならここでパネルをリセットする）
        almightyAssistManager.HideAssistEffect();

        // HideAssistEffect has just cleared every panel flag, so each ShowAssistEffect call below
        // starts from a clean state.
        List<QuestPanel> panels = panelController.Panels;

        // 必殺があるパネルの範囲にアシストを表示
        foreach (QuestPanel panel in panels)
        {
            // 必殺のみアシスト
            if (panel.IsKindOfAlmighty == false || panel.IsBlackout)
            {
                // Only almighty panels that are not blacked out spread assists. Their ranges then
                // mark the empty, blacked-out panels.
                continue;
            }

            almightyAssistManager.ShowAssistEffect(panel);
        }
    }

    /// <summary>
    /// 必殺アシストを消す
    /// </summary>
    public void HideAlmightyAssist()
    {
        if (IsEnableAssist(AssistType.Almighty) == false)
        {
            return;
        }

        // This is gated by the mask only, not by IsEnable.
        almightyAssistManager.HideAssistEffect();
    }

    /// <summary>
    /// 経路アシストを表示
    /// </summary>
    /// <param name="panel">開始パネル</param>
    public void ShowRoutingAssist(QuestPanel panel)
    {
        if (IsEnableAssist(AssistType.Routing) == false || IsEnable == false)
        {
            return;
        }

        // 黒
        if (panel.PanelColorType == QuestPanelColorType.None)
        {
            // A None-coloured panel returns before HideRoute runs, so any route already shown
            // stays on screen.
            return;
        }

        // 一度削除する
        routingAssistManager.HideRoute();

        // 探索
        routingAssistManager.SearchRouteAndShow(panel);
    }

    /// <summary>
    /// 経路アシストを消す
    /// </summary>
    public void HideRoutingAssist()
    {
        if (IsEnableAssist(AssistType.Routing) == false)
        {
            return;
        }

        // 削除
        routingAssistManager.HideRoute();
    }

    /// <summary>
    /// 移動登録
    /// </summary>
    /// <param name="panel">パネル</param>
    public void RegisterMove(QuestPanel panel)
    {
        if (IsEnableAssist(AssistType.Routing) == false || IsEnable == false)
        {
            return;
        }

        // This is forwarded to the routing manager only while routing is enabled and IsEnable is
        // true; otherwise the move is not recorded.
        routingAssistManager.Move(panel);
    }

    /// <summary>
    /// 移動登録解除
    /// </summary>
    /// <param name="panel">パネル</param>
    public void RegisterMoveBack(QuestPanel panel)
    {
        if (IsEnableAssist(AssistType.Routing) == false || IsEnable == false)
        {
            return;
        }

        // This has the same gating as RegisterMove, so moves and move-backs are recorded under the
        // same conditions.
        routingAssistManager.MoveBack(panel);
    }

    /// <summary>
    /// 有効化確認
    /// </summary>
    /// <param name="type">フラグ確認タイプ</param>
    /// <returns>
    /// 指定したタイプが有効ならtrue、そうでないならfalse
    /// </returns>
    private bool IsEnableAssist(AssistType type)
    {
        // This is the same bit test as the static overload, applied to this instance's status.
        return (status & (int)type) > 0;
    }
}

/*
 * Plays the quest's visual effects: most public methods map a game situation, such as a panel
 * state, enemy size, damage type, panel color or attack rate, to one of the long effect IDs
 * declared below. Each ID is turned into a prefab path with EffectFileSystem.GetPrefabPath and
 * spawned through EffectManager.Instance.Play. Most methods go through the Play wrapper, which
 * fixes the layer, scale and rotation after spawning. The rest call EffectManager directly and
 * then adjust parents, rotations or child components themselves. The manager is a lazily created
 * singleton whose only shared state is the UI layer index read in Awake and a list of panel route
 * effects that the route methods append to, pop from and clear. GetPreloadItems is static and
 * turns the bundle ID array into preload entries, while Release only forgets the singleton so that
 * the next Instance access builds a new one.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Jalvezo.Common;
using Jalvezo.Utils;

/// <summary>
/// クエストのエフェクト管理
/// </summary>
public class QuestEffectManager : MonoBehaviour
{
    /// <summary>
    /// Filled lazily by the Instance getter and cleared only by Release. While it is non-null,
    /// every caller shares this component's panelRouteEffects list and uiLayer value.
    /// </summary>
    private static QuestEffectManager instance;
    /// <summary>
    /// Route effects in the order PanelRouteEffect created them, used as a stack.
    /// CancelPanelRouteEffect pops the newest and RemoveAllPanelRouteEffect destroys every entry.
    /// Only PanelRouteEffect adds to this list, so those two methods never touch any other kind of
    /// effect.
    /// </summary>
    private List<GameObject> panelRouteEffects = new List<GameObject>();
    /// <summary>
    /// Index of the layer named UI. UI methods that go through Play pass it as the target layer; UI
    /// methods that call EffectManager directly do not use it.
    /// </summary>
    private int uiLayer;

    /// <summary>
    /// Unity calls Awake as soon as the component is added to an active GameObject, including the
    /// AddComponent call in Instance, so uiLayer is already set when that getter returns.
    /// </summary>
    private void Awake()
    {
        // LayerMask.NameToLayer returns -1 when the project defines no layer with this name.
        uiLayer = LayerMask.NameToLayer("UI");
    }

    public static readonly Vector3 HidePosition = new Vector3(-10000,-10000,-10000);

    // パネル
    //パネルクラッシュ
    private static readonly long PanelCrash = 1090001020;
    //パネルポップインマナバーストエフェクト
    private static readonly long PanelPopInManaburst = 1090101100;
    // パネルステート 毒
    private static readonly long PanelStateTypePoison = 1090101190;
    // パネルステート 暗闇
    private static readonly long PanelStateTypeDark = 1090101230;
    // パネルステート 火傷
    private static readonly long PanelStateTypeBurn = 1090101200;
    // パネルステート 凍結
    private static readonly long PanelStateTypeFreeze = 1090101210;
    // パネルアピール 毒
    private static readonly long PanelAppearPoison = 1090101160;
    // パネルアピール 火傷
    private static readonly long PanelAppearBurn = 1090101170;
    // パネルアピール 凍結
    private static readonly long PanelAppearFreeze = 1090101180;
    // パネルアピール 妨害
    private static readonly long PanelAppearJammer = 1090101010;
    // パネルアピール 暗闇
    private static readonly long PanelAppearDark = 1090101220;
    // パネルアピール 全体
    private static readonly long PanelAppearAlmighty = 1090101080;
    // パネルアピール 通常
    private static readonly long PanelAppearNonAlmighty = 1090101070;
    // パネルのオン / 色 : 赤
    private static readonly long PanelOnUnitTypeRed = 1090101040;
    // パネルのオン / 色 : 青
    private static readonly long PanelOnUnitTypeBlue = 1090101050;
    // パネルのオン / 色 : 黄
    private static readonly long PanelOnUnitTypeYellow = 1090101060;
    // パネルのオン / その他
    private static readonly long PanelOnUnitTypeOther = 1090101120;
    // パネルの爆破エフェクト
    private static readonly long PanelBomb = 1090001030;

    // パネル領域内アビリティ発動時エフェクト　赤
    private static readonly long PanelValidChainRed = 1090101130;
    // パネル領域内アビリティ発動時エフェクト　青
    private static readonly long PanelValidChainBlue = 1090101140;
    // パネル領域内アビリティ発動時エフェクト　黄
    private static readonly long PanelValidChainYellow = 1090101150;

    // エネミー

    // エネミー 消滅
    private static readonly long EnemySmallDeath = 1060101100;
    /// <summary>
    /// Death effect ID for middle-sized enemies, played by EnemyMiddleDeathEffect. The small,
    /// middle and large death IDs are all listed in preloadBundleEffects.
    /// </summary>
    private static readonly long EnemyMiddleDeath = 1060101110;
    /// <summary>
    /// Death effect ID for large enemies, played by EnemyLargeDeathEffect.
    /// </summary>
    private static readonly long EnemyLargeDeath = 1060101120;
    // ドロップアイテム
    private static readonly long EnemyDropItemNormal = 1100101040;
    /// <summary>
    /// Drop-item effect for the Silver grade that EnemyDropItemEffect gets from
    /// QuestDropItemManager.GetRarityGrade.
    /// </summary>
    private static readonly long EnemyDropItemSilver = 1100101180;
    /// <summary>
    /// Drop-item effect for the Gold grade. Normal, Silver and Gold are the only grades
    /// EnemyDropItemEffect maps to a prefab.
    /// </summary>
    private static readonly long EnemyDropItemGold = 1100101140;
    // ドロップコイン
    private static readonly long EnemyDropCoin = 1100101130;
    // エネミーステート 毒
    private static readonly long EnemyPoisonSmallMiddle = 1060101020;
    /// <summary>
    /// Poison effect for large enemies. Small and middle enemies share EnemyPoisonSmallMiddle.
    /// </summary>
    private static readonly long EnemyPoisonLarge = 1060101030;
    // エネミーステート スタン
    private static readonly long EnemyStunSmallMiddle = 1060101040;
    /// <summary>
    /// Stun effect for large enemies. Small and middle enemies share EnemyStunSmallMiddle.
    /// </summary>
    private static readonly long EnemyStunLarge = 1060101050;

    // キャラクター
    // アビリティ弱
    private static readonly long CharacterChainWeak = 1100101060;
    // アビリティ通常
    private static readonly long CharacterChainNormal = 1100101070;
    // アビリティ強
    private static readonly long CharacterChainStrong = 1100101080;
    // ステート 暗闇
    private static readonly long CharacterDark = 1030101220;
    // ステート 毒
    private static readonly long CharacterPoison = 1030101030;
    // ステート スタン
    private static readonly long CharacterStun = 1030101040;
    // ステート 妨害
    private static readonly long CharacterSeal = 1030101070;
    // ステート 状態異常無効
    private static readonly long CharacterProtectAbnormal = 1030101020;
    // ステート 火傷
    private static readonly long CharacterBurn = 1030101080;
    // ステート 凍結
    private static readonly long CharacterFreeze = 1030101050;
    // ステート 回復
    private static readonly long CharacterHeal = 1030101060;
    // ステート 蘇生
    private static readonly long CharacterRevival = 1030101010;
    // アビリティ発動時
    private static readonly long CharacterChain = 1100101010;
    // アビリティ発動時2コンボ(2ヒット)
    private static readonly long CharacterTwoChain = 1100101050;
    // アビリティ発動時蘇生時
    private static readonly long CharacterRevivalChain = 1100101090;
    // アビリティ アピール 赤
    private static readonly long CharacterApealChainRed = 1100101210;
    // アビリティ アピール 青
    private static readonly long CharacterApealChainBlue = 1100101220;
    // アビリティ アピール 黄
    private static readonly long CharacterApealChainYellow = 1100101230;
    // キャラの演出 弱
    private static readonly long CharacterResultWeak = 1100101190;
    // キャラの演出 強
    private static readonly long CharacterResultStrong = 1100101200;

    /// <summary>
    /// Screen flash ID. FlashEffect plays it as a child of the quest camera, and it is preloaded
    /// like the other bundle IDs.
    /// </summary>
    private static readonly long Flash = 1100101100;

    // UI

    // エネミー行動名前表示
    private static readonly long UIEnemyActionCutinMessage = 1070101040;
    /// <summary>
    /// The UI and cut-in IDs from here on are resolved with ResourceFormat.Local and are not in
    /// preloadBundleEffects, whose entries are all loaded as bundles. This ID backs
    /// UIEnemyActionNameEffect.
    /// </summary>
    private static readonly long UIEnemyActionName = 1070201250;
    /// <summary>
    /// Backs UIEnemyActionDescriptionEffect, which calls EffectManager directly, so this class
    /// makes no layer change for it.
    /// </summary>
    private static readonly long UIEnemyActionDescription = 1070201260;
    /// <summary>
    /// Backs UIAutoSkillDescriptionEffect, another direct EffectManager call with no end handler.
    /// </summary>
    private static readonly long UIAutoSkillDescription = 1070201240;
    // マナバースト発動開始
    private static readonly long UIStartManaburst = 1070201210;
    /// <summary>
    /// Critical-hit popup chosen by UIDamageEffect.
    /// </summary>
    private static readonly long UIDamageCritical = 1070201060;
    /// <summary>
    /// Popup shared by the Fumble and Protect damage types in UIDamageEffect.
    /// </summary>
    private static readonly long UIDamageFumble = 1070201070;
    /// <summary>
    /// Popup used for Neutral and for any damage type that UIDamageEffect does not list.
    /// </summary>
    private static readonly long UIDamageNeutral = 1070201050;
    // バトル開始
    private static readonly long UIBattleStart = 1070201010;
    // ボス警告
    private static readonly long UIBossWarning = 1070201370;
    // エネミーの番
    private static readonly long UIEnemyTurn = 1070201130;
    // 次の番
    private static readonly long UINextTurn = 1070201110;
    // 多人数モード
    private static readonly long UIMultiYourTurn = 1070201310;
    /// <summary>
    /// Banner for player 1. UIMultiNPTurnEffect also falls back to it for any playerNum other than
    /// 2, 3 or 4.
    /// </summary>
    private static readonly long UIMulti1PTurn = 1070201320;
    /// <summary>
    /// Selected by UIMultiNPTurnEffect when playerNum is 2.
    /// </summary>
    private static readonly long UIMulti2PTurn = 1070201330;
    /// <summary>
    /// Selected when playerNum is 3.
    /// </summary>
    private static readonly long UIMulti3PTurn = 1070201340;
    /// <summary>
    /// Selected when playerNum is 4.
    /// </summary>
    private static readonly long UIMulti4PTurn = 1070201350;

    /// <summary>
    /// Played by UITimerBarAlertEffect on the UI layer.
    /// </summary>
    private static readonly long UITimerBarAlert = 1070201220;
    /// <summary>
    /// Played by UITimerBarStopEffect as a separate effect. That method does not remove an alert
    /// effect returned earlier.
    /// </summary>
    private static readonly long UITimerBarStop = 1070201290;
    /// <summary>
    /// Played by UIChargeSkillEffect at the target's origin.
    /// </summary>
    private static readonly long UIChargeSkill = 1070201180;

    // マナバーストチャージ
    private static readonly long ManaburstCharge = 1070201270;
    // マナバーストゲージマックス
    private static readonly long ManaburstGaugeMax = 1070201300;

    // 必殺技チャージ
    private static readonly long UIMaxSkillGauege = 1070201170;
    /// <summary>
    /// Arrow prefab for UIArrowEffect, which rotates the spawned object's parent about Z.
    /// </summary>
    private static readonly long UIArrow = 1070101070;
    // 開始マーク エネミ
    private static readonly long UIStartMarker = 1070201280;
    /// <summary>
    /// Game-over effect, which UIGameOverEffect plays with isDestroy false.
    /// </summary>
    private static readonly long UIGameOver = 1070201030;
    /// <summary>
    /// Victory effect, which UIVictoryEffect plays with isDestroy false at a position the caller
    /// supplies.
    /// </summary>
    private static readonly long UIVictory = 1070201020;
    /// <summary>
    /// Ability name banner for UISkillNameEffect. UIHighRaritySkillName below is the alternative
    /// prefab, with its own method.
    /// </summary>
    private static readonly long UISkillName = 1070101030;
    private static readonly long UIHighRaritySkillName = 1070101200;
    // ターゲット
    private static readonly long UITarget = 1070201160;
    // ターゲット ロック
    private static readonly long UITargetUnlock = 1070201360;

    // クエスト クエストスタート
    private static readonly long UIQuestStart = 1070201200;
    // ボスの名前
    private static readonly long UIQuestBossName = 1070201100;

    // アビリティ発動 弱
    private static readonly long UIChainWeak = 1070201390;
    // アビリティ発動 強 / かなり強 
    private static readonly long UIChainStrong = 1070201400;
    // アビリティ発動 倍率
    private static readonly long UIChainCount = 1070201410;

    // アビリティ発動 結果 弱
    private static readonly long UIResultWeak = 1070201420;
    // アビリティ発動 結果 強 / かなり強
    private static readonly long UIResultStrong = 1070201430;

    // 演出 弱 / 強 
    private static readonly long UIAttackRateBonus = 1070201440;

    // 演出 弱 / 強 
    private static readonly long UIAutoResultWeak = 1070201450;
    /// <summary>
    /// Strong variant for UIAutoTotalAttackRateEffect, chosen for the Strong and VeryStrong
    /// ratings; UIAutoResultWeak covers every other rating.
    /// </summary>
    private static readonly long UIAutoResultStrong = 1070201460;
    
    // 演出 相手
    private static readonly long CutinEnemy = 1070101170;
    // 演出開始 プレイヤー
    private static readonly long CutinPlayer = 1070101160;
    /// <summary>
    /// Cut-in used by CutinHighRarityPlayerActionSkill, which fills the SpriteRenderer on the
    /// prefab's first referenced object with a 2D character image.
    /// </summary>
    private static readonly long CutinHighRarityPlayer = 1070101190;
    // 演出終了 勝利
    private static readonly long CutinVictory = 1070101180;

    // クエスト起動時にプリロードするアセットバンドルのリスト
    private static readonly long[] preloadBundleEffects = new long[]
    {
        PanelCrash,
        PanelPopInManaburst,
        PanelStateTypePoison,
        PanelStateTypeBurn,
        PanelStateTypeFreeze,
        PanelStateTypeDark,
        PanelAppearPoison,
        PanelAppearBurn,
        PanelAppearFreeze,
        PanelAppearJammer,
        PanelAppearDark,
        PanelAppearAlmighty,
        PanelAppearNonAlmighty,
        PanelOnUnitTypeRed,
        PanelOnUnitTypeBlue,
        PanelOnUnitTypeYellow,
        PanelOnUnitTypeOther,
        PanelValidChainRed,
        PanelValidChainBlue,
        PanelValidChainYellow,
        EnemySmallDeath,
        EnemyMiddleDeath,
        EnemyLargeDeath,
        EnemyDropItemNormal,
        EnemyDropItemSilver,
        EnemyDropItemGold,
        EnemyDropCoin,
        EnemyPoisonSmallMiddle,
        EnemyPoisonLarge,
        EnemyStunSmallMiddle,
        EnemyStunLarge,
        CharacterChainWeak,
        CharacterChainNormal,
        CharacterChainStrong,
        CharacterPoison,
        CharacterDark,
        CharacterStun,
        CharacterSeal,
        CharacterProtectAbnormal,
        CharacterBurn,
        CharacterFreeze,
        CharacterHeal,
        CharacterRevival,
        CharacterChain,
        CharacterTwoChain,
        CharacterRevivalChain,
        CharacterApealChainRed,
        CharacterApealChainBlue,
        CharacterApealChainYellow,
        CharacterResultWeak,
        CharacterResultStrong,
        Flash,
        ActionOptionCharacterAttackDown.AttackDownEffect,
        ActionOptionCharacterAttackUp.AttackUpEffect,
        ActionOptionCharacterDefenceDown.DefenceDownEffect,
        ActionOptionCharacterDefenceUp.DefenceUpEffect,
        ActionOptionEnemyAttackDown.AttackDownEffect,
        ActionOptionEnemyAttackUp.AttackUpEffect,
        ActionOptionEnemyDefenceDown.DefenceDownEffect,
        ActionOptionEnemyDefenceUp.DefenceUpEffect,
        ActionOptionEnemyStatusProtect.StatusProtectEffect,
        ActionOptionCharacterHeal.HealEffect,
        ActionOptionEnemyHeal.HealEffect,
        ActionOptionParameterHeal.ParameterHealEffect,
        ActionOptionStatusHeal.StatusHealEffect,
        ActionOptionStatusProtect.StatusProtectEffect,
        QuestStartEffectManager.LifeUpEffect,
        QuestStartEffectManager.TimerUpEffect,
    };

    /// <summary>
    /// クエストエフェクトマネージャのインスタンス
    /// </summary>
    #region Property

    public static QuestEffectManager Instance
    {
        // Creates the manager on first access by building a new GameObject and adding this
        // component. The getter does not search the scene, and only this getter assigns instance,
        // so a QuestEffectManager placed in a scene by other means never becomes the shared one.
        get
        {
            // Unity overloads == for UnityEngine.Object, so this test is also true when the stored
            // component has been destroyed, and a fresh manager is built in that case.
            if (instance == null)
            {
                // The new GameObject has no parent, and nothing here calls DontDestroyOnLoad on
                // it.
                instance = new GameObject("QuestEffectManager").AddComponent<QuestEffectManager>();
            }
            return instance;
        }
    }

    #endregion Property

    #region Method

    #region 公開メソッド

    /// <summary>
    /// インスタンス解放
    /// </summary>
    public static void Release()
    {
        // Only the static reference is dropped. The GameObject, its component and any effects
        // still in panelRouteEffects are left as they are, and the next Instance access builds a
        // separate manager.
        instance = null;
    }

    /// <summary>
    /// プリロード用のリスト
    /// </summary>
    public static List<EffectPreLoadItem> GetPreloadItems()
    {
        // Builds a new list on each call, with one entry per ID in preloadBundleEffects. Every
        // entry is marked ResourceFormat.Bundle, LifeTimeEnum.OnLevelChange and
        // CategoryEnum.Default, and its last two arguments are null.
        List<EffectPreLoadItem> items = new List<EffectPreLoadItem>();

        foreach (var id in preloadBundleEffects)
        {
            // The OnLevelChange lifetime here differs from the Short lifetime that the cut-in
            // texture loads pass to TextureLoader.
            items.Add(new EffectPreLoadItem(ResourceFormat.Bundle, id, Daughters.LifeTimeEnum.OnLevelChange, Daughters.CategoryEnum.Default, null, null));
        }

        return items;
    }

    /// <summary>
    /// エフェクトの再生
    /// </summary>
    /// <param name="path">エフェクトのパス</param>
    /// <param name="pos">再生する座標</param>
    /// <param name="isWorldDefaultScale">スケールをワールドのデフォルトの値に変更するか</param>
    /// <param name="isWorldDefaultRotation">回転をワールドのデフォルトの値に変更するか</param>
    public GameObject Play(string path, GameObject target, Vector3 pos, Action handler = null, int layer = 0, bool isDestroy = true, bool isWorldDefaultScale = false, bool isWorldDefaultRotation = false)
    {
        // Every wrapper that goes through Play shares this path: EffectManager spawns the effect,
        // then the layer, scale and rotation steps below run in that order. The returned object is
        // used without a null check, so callers rely on EffectManager always returning one.
        var obj = EffectManager.Instance.Play(path, target, pos, endHandler: handler, isDestroy: isDestroy);

        // layer defaults to 0, so a caller that leaves it out has the effect moved onto layer 0
        // whenever EffectManager placed it on another layer. Only the root's layer is compared, so
        // SetLayer is skipped entirely when the root already matches, whatever layers its children
        // use.
        if (layer != obj.layer)
        {
            Unity.SetLayer(obj.transform, layer);
        }

        // Replaces the local scale with the value Unity.WorldDefaultScale computes for this
        // object. The unit state effects ask for this step.
        if (isWorldDefaultScale)
        {
            obj.transform.localScale = Unity.WorldDefaultScale(obj);
        }
        // Sets the world rotation, not the local one, to identity, so the effect does not inherit
        // the parent's rotation at the moment of the call. If the parent turns later, the effect
        // still turns with it.
        if (isWorldDefaultRotation)
        {
            obj.transform.rotation = Quaternion.Euler(Vector3.zero);
        }

        return obj;
    }

    #endregion 公開メソッド

    #region 個別エフェクトメソッド

    /// <summary>
    /// 個別エフェクト用
    /// アセットバンドルで指定されたエフェクトを再生する
    /// EffectPreLoadItem参照
    /// </summary>
    /// <param name="effectPath">エフェクトのアセットバンドルパス</param>
    /// <param name="node">エフェクトの親ノード</param>
    /// <param name="pos">エフェクトの生成位置</param>
    /// <returns>InGameエフェクトマネージャによって生成されたエフェクト</returns>
    public GameObject PlayAssetBundleEffect(string effectPath, GameObject node, Vector3 pos)
    {
        // Stays null and is returned as null, without playing anything, when effectPath is null or
        // empty.
        GameObject playEffect = null;
        if (!string.IsNullOrEmpty(effectPath))
        {
            // BundlePathTool converts the raw path into a prefab bundle path first. Play is then
            // called with its defaults, layer 0 and isDestroy true.
            playEffect = Play(BundlePathTool.GetPrefabBundlePathFormat(effectPath), node, pos);
            // Local rotation is reset after Play, so the effect lines up with node's axes whatever
            // rotation the spawned prefab had.
            playEffect.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }

        return playEffect;
    }

    /// <summary>
    /// パネルクラッシュエフェクト
    /// クエストパネルの上に時限性でエフェクトを表示
    /// </summary>
    /// <param name="target">表示するクエストパネル</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject PanelCrashEffect(QuestPanel targetPanel)
    {
        // No parent object is passed. The position comes from the panel's world position, so the
        // effect is not attached to the panel.
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelCrash);
        Vector3 pos = targetPanel.gameObject.transform.position;
        pos.y += 0.1f;     // エフェクトをパネルに対して垂直に配置
        // The panel's own layer is passed so that the effect is on the same layer as the panel.
        // The trailing false leaves the scale as it was spawned.
        var obj = Play(path, null, pos, null, targetPanel.gameObject.layer, true, false);
        // The panel's world rotation is copied after Play, so the effect takes the panel's
        // orientation even though it is not the panel's child.
        obj.transform.rotation = targetPanel.transform.rotation;
        return obj;
    }

    /// <summary>
    /// PanelPopInManaburstEffect
    /// PopInManaburst対象パネルのエフェクト
    /// </summary>
    /// <param name="targetPanel">PopInManaburstの対象パネル</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject PanelPopInManaburstEffect(QuestPanel targetPanel)
    {
        // Same placement as PanelCrashEffect: the panel's world position raised 0.1 on world y,
        // the panel's layer, and the panel's world rotation copied afterwards.
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelPopInManaburst);
        Vector3 pos = targetPanel.gameObject.transform.position;
        pos.y += 0.1f;     // エフェクトをパネルに対して垂直に配置
        var obj = Play(path, null, pos, null, targetPanel.gameObject.layer, true, false);
        obj.transform.rotation = targetPanel.transform.rotation;
        return obj;
    }

    /// <summary>
    /// パネルのステートによって付与されるエフェクト
    /// </summary>
    /// <param name="panel">付与するパネル</param>
    /// <param name="type">パネルにつけるステートの種類</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject PanelStateTypeEffect(QuestPanel panel, QuestPanelStateType type)
    {
        string path = string.Empty;
        // Only Poison, Burn, Freeze and Dark have a state effect. Any other type returns null
        // before Play, so callers must accept a null result.
        switch (type)
        {
            case QuestPanelStateType.Poison:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelStateTypePoison);
                break;
            case QuestPanelStateType.Burn:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelStateTypeBurn);
                break;
            case QuestPanelStateType.Freeze:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelStateTypeFreeze);
                break;
            case QuestPanelStateType.Dark:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelStateTypeDark);
                break;
            default:
                return null;    // エフェクトなし
        }
        // Parented to the panel at position zero with the panel's layer. The local rotation and
        // position set on the next lines override whatever Play applied.
        GameObject obj = Play(path, panel.gameObject, Vector3.zero, null, panel.gameObject.layer);
        // The effect is rotated 90 degrees about X and lifted 0.1 along y, both in the panel's
        // local frame rather than in world space, so it follows the panel's tilt.
        obj.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
        obj.transform.localPosition = new Vector3(0, 0.1f, 0);

        return obj;
    }

    /// <summary>
    /// アピール時に発生するパネルのエフェクト
    /// </summary>
    /// <param name="panel">アピールをするパネル</param>
    /// <param name="stateType">アピール種類</param>
    /// <param name="colorType">パネル種類</param>
    /// <returns>発生するエフェクトのゲームオブジェクト</returns>
    public GameObject PanelAppearEffect(QuestPanel panel, QuestPanelStateType stateType, QuestPanelColorType colorType)
    {
        // Defaults are no rotation and a lift of 0.1 in the panel's local frame. Only the status
        // branches below change the rotation.
        string path = string.Empty;
        Quaternion rotation = Quaternion.Euler(Vector3.zero);
        Vector3 position = new Vector3(0, 0.1f, 0);
        // stateType takes priority, and colorType is read only when stateType is none of Poison,
        // Burn, Freeze, Jammer or Dark. For example, Burn with an almighty color plays the burn
        // appear effect rotated 90 degrees about X. A state outside those five with
        // AlmightyHorizontal plays the almighty effect unrotated.
        switch (stateType)
        {
            case QuestPanelStateType.Poison:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelAppearPoison);
                rotation = Quaternion.Euler(new Vector3(90, 0, 0));
                break;
            case QuestPanelStateType.Burn:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelAppearBurn);
                rotation = Quaternion.Euler(new Vector3(90, 0, 0));
                break;
            case QuestPanelStateType.Freeze:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelAppearFreeze);
                rotation = Quaternion.Euler(new Vector3(90, 0, 0));
                break;
            case QuestPanelStateType.Jammer:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelAppearJammer);
                rotation = Quaternion.Euler(new Vector3(90, 0, 0));
                break;
            case QuestPanelStateType.Dark:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelAppearDark);
                rotation = Quaternion.Euler(new Vector3(90, 0, 0));
                break;
            default:
                // Any of the four Almighty color types selects the almighty effect. Every other
                // color, including Red, Blue and Yellow, selects the non-almighty effect. Both
                // keep identity rotation.
                switch (colorType)
                {
                    case QuestPanelColorType.AlmightyRightOblique:
                    case QuestPanelColorType.AlmightyLeftOblique:
                    case QuestPanelColorType.AlmightyHorizontal:
                    case QuestPanelColorType.AlmightyAround:
                        path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelAppearAlmighty);
                        rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                        break;
                    default:
                        path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelAppearNonAlmighty);
                        break;
                }
                break;
        }
        // Played as a child of the panel with the panel's layer. Rotation and position are then
        // set locally, so they move with the panel.
        GameObject ret = Play(path, panel.gameObject, Vector3.zero, null, panel.gameObject.layer);
        ret.transform.localRotation = rotation;
        ret.transform.localPosition = position;

        return ret;
    }

    /// <summary>
    /// パネルがオン状態の時のエフェクト
    /// </summary>
    /// <param name="parent">付与するパネル</param>
    /// <param name="type">ユニットの種類</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject PanelOnUnitTypeEffect(GameObject parent, QuestPanelColorType type)
    {
        string path = null;
        // Red, Blue and Yellow have their own effects. Every other color type, including the
        // almighty ones, falls to PanelOnUnitTypeOther, so a path is always chosen.
        switch (type)
        {
            case QuestPanelColorType.Red:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelOnUnitTypeRed);
                break;
            case QuestPanelColorType.Blue:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelOnUnitTypeBlue);
                break;
            case QuestPanelColorType.Yellow:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelOnUnitTypeYellow);
                break;
            default:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelOnUnitTypeOther);
                break;
        }
        // Play already moves the root to layer 0 when it differs. The SetLayer call after it
        // applies layer 0 again without that root-layer check.
        GameObject obj = Play(path, parent, Vector3.zero);
        Unity.SetLayer(obj.transform, 0);

        return obj;
    }

    /// <summary>
    /// パネルルートエフェクト
    /// </summary>
    /// <param name="srcPanel">移動元のパネル</param>
    /// <param name="dstPanel">移動先のパネル</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject PanelRouteEffect(QuestPanel srcPanel, QuestPanel dstPanel, QuestPanelCtrl panelCtrl)
    {
        // Picks a prefab and a Y rotation from where dstPanel lies relative to srcPanel, places
        // the effect 0.4 above dstPanel under panelCtrl, and records it so it can be undone.
        // dstPanel and panelCtrl are always dereferenced, so only srcPanel may be null.
        string path;
        Quaternion euler = Quaternion.Euler(new Vector3(0, 0, 0));
        // A null srcPanel marks the start of a route: the spot prefab is used and the rotation
        // stays at identity.
        if (srcPanel != null)
        {
            path = "Default/Prefabs/Quest/panel_route";
            // Coordinates are multiplied by 100 and floored before comparison, so they are matched
            // in 0.01 steps. For example, src z 1.234 floors to 123 and dst z 1.239 also gives
            // 123, so both panels count as the same row and the x comparison further down decides.
            if (Mathf.Floor(srcPanel.transform.position.z * 100) != Mathf.Floor(dstPanel.transform.position.z * 100))
            {
                // When dst lies further along z, the rotation is 120 degrees if dst also has the
                // larger floored x, otherwise 60. Equal floored x values fall into the 60 branch.
                if (Mathf.Floor(srcPanel.transform.position.z * 100) < Mathf.Floor(dstPanel.transform.position.z * 100))
                {
                    if (Mathf.Floor(srcPanel.transform.position.x * 100) < Mathf.Floor(dstPanel.transform.position.x * 100))
                    {
                        euler = Quaternion.Euler(new Vector3(0, 120, 0));
                    }
                    else
                    {
                        euler = Quaternion.Euler(new Vector3(0, 60, 0));
                    }
                }
                else if (Mathf.Floor(srcPanel.transform.position.z * 100) > Mathf.Floor(dstPanel.transform.position.z * 100))
                {
                    // When dst lies lower along z, the rotation is -120 degrees if dst has the
                    // larger floored x, otherwise -60.
                    if (Mathf.Floor(srcPanel.transform.position.x * 100) < Mathf.Floor(dstPanel.transform.position.x * 100))
                    {
                        euler = Quaternion.Euler(new Vector3(0, -120, 0));
                    }
                    else
                    {
                        euler = Quaternion.Euler(new Vector3(0, -60, 0));
                    }
                }
            }
            else
            {
                // In the same row, the rotation is 180 degrees when dst has the larger floored x,
                // otherwise 0. That 0 also covers the case where the floored x values match as
                // well.
                if (Mathf.Floor(srcPanel.transform.position.x * 100) < Mathf.Floor(dstPanel.transform.position.x * 100))
                {
                    euler = Quaternion.Euler(new Vector3(0, 180, 0));
                }
                else
                {
                    euler = Quaternion.Euler(new Vector3(0, 0, 0));
                }
            }
        }
        else
        {
            path = "Default/Prefabs/Quest/panel_route_spot";
        }

        // dstPanel's localPosition, not its world position, is passed to Play with panelCtrl as
        // the target, after being raised by 0.4.
        Vector3 position = dstPanel.transform.localPosition;
        position.y += 0.4f;
        // Uses panelCtrl's layer; isDestroy keeps its default of true.
        GameObject obj = Play(path, panelCtrl.gameObject, position, null, panelCtrl.gameObject.layer);
        // The direction rotation is set on the parent of the returned object rather than on the
        // object itself, and it is local to that parent's own parent.
        obj.transform.parent.transform.localRotation = euler;
        // Each call appends a new entry, so repeated calls for the same pair of panels add
        // separate effects that are each undone one at a time.
        panelRouteEffects.Add(obj);
        return obj;
    }

    /// <summary>
    /// Undoes only the newest route effect. An empty list makes this a no-op.
    /// </summary>
    public void CancelPanelRouteEffect()
    {
        if (0 < panelRouteEffects.Count)
        {
            // Read from the end of the list, so effects are cancelled newest first.
            GameObject o = panelRouteEffects[panelRouteEffects.Count - 1];
            // Removed from the list before its destruction is requested, so the list keeps only
            // effects that are still live.
            panelRouteEffects.Remove(o);
            // Relies on the route prefab carrying an EffectLifeController. The object is destroyed
            // through that controller rather than with Object.Destroy.
            EffectLifeController ctrl = o.GetComponent<EffectLifeController>();
            ctrl.Destroy();
            o = null;
        }
    }

    /// <summary>
    /// Destroys every recorded route effect through its EffectLifeController and then empties the
    /// list. Effects already popped by CancelPanelRouteEffect are not visited again.
    /// </summary>
    public void RemoveAllPanelRouteEffect()
    {
        foreach (GameObject o in panelRouteEffects)
        {
            EffectLifeController ctrl = o.GetComponent<EffectLifeController>();
            ctrl.Destroy();
        }
        // The list is cleared after the loop because modifying a List<T> during foreach throws an
        // exception.
        panelRouteEffects.Clear();
    }

    /// <summary>
    /// パネルが爆発するエフェクト
    /// </summary>
    /// <param name="target">爆破するパネル</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject PanelBombEffect(QuestPanel target, Action destroyHandler)
    {
        // Plays at the panel's world position with no parent, passes destroyHandler as the end
        // handler, uses the panel's layer and copies the panel's world rotation afterwards.
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelBomb);

        GameObject ret = Play(path, null, target.transform.position, destroyHandler, target.gameObject.layer);
        ret.transform.rotation = target.transform.rotation;
        return ret;
    }

    /// <summary>
    /// パネル領域内アビリティ発動時のエフェクト
    /// </summary>
    /// <param name="target">付与するパネル</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject PanelValidChainEffect(QuestPanel target)
    {
        string path = string.Empty;
        // The color is read from the panel itself. Only Red, Blue and Yellow play an effect; any
        // other color returns null.
        switch (target.PanelColorType)
        {
            case QuestPanelColorType.Red:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelValidChainRed);
                break;
            case QuestPanelColorType.Blue:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelValidChainBlue);
                break;
            case QuestPanelColorType.Yellow:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, PanelValidChainYellow);
                break;
            default:
                return null;    // エフェクトなし
        }

        // Child of the panel, using Play's defaults of layer 0 and isDestroy true.
        GameObject obj = Play(path, target.gameObject, Vector3.zero);

        return obj;
    }

    #endregion // 個別エフェクトメソッド

    #region エネミーエフェクトメソッド

    /// <summary>
    /// エネミー消滅エフェクト
    /// </summary>
    /// <param name="node">エネミーポップ時に登録したノードを引数で渡す</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject EnemySmallDeathEffect(GameObject node, Action destroyHandler = null)
    {
        // All three death effects have the same shape. Each is spawned with no parent at the
        // node's world position at call time, passes destroyHandler as the end handler, and is
        // then forced onto layer 0.
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, EnemySmallDeath);
        GameObject ret = Play(path, null, node.transform.position, handler: destroyHandler);
        Unity.SetLayer(ret.transform, 0);

        return ret;
    }

    /// <summary>
    /// エネミー消滅エフェクト
    /// </summary>
    /// <param name="node">エネミーポップ時に登録したノードを引数で渡す</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject EnemyMiddleDeathEffect(GameObject node, Action destroyHandler = null)
    {
        // Same steps as EnemySmallDeathEffect, with the middle-size ID.
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, EnemyMiddleDeath);
        GameObject ret = Play(path, null, node.transform.position, handler: destroyHandler);
        Unity.SetLayer(ret.transform, 0);
        return ret;
    }

    /// <summary>
    /// エネミー消滅エフェクト
    /// </summary>
    /// <param name="node">エネミーポップ時に登録したノードを引数で渡す</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject EnemyLargeDeathEffect(GameObject node, Action destroyHandler = null)
    {
        // Same steps again, with the large-size ID.
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, EnemyLargeDeath);
        GameObject ret = Play(path, null, node.transform.position, handler: destroyHandler);
        Unity.SetLayer(ret.transform, 0);
        return ret;
    }

    /// <summary>
    ///  エネミードロップアイテムエフェクト
    /// </summary>
    /// <param name="unit">ドロップするユニット</param>
    /// <param name="rarity">レアリティ</param>
    /// <param name="endPoint">ドロップエフェクト終了座標</param>
    /// <param name="endHandler">ドロップエフェクト終了ハンドラ</param>
    /// <param name="isRare">当たり</param>
    /// <returns></returns>
    public GameObject EnemyDropItemEffect(QuestEnemyUnit unit, int rarity, Vector3 endPoint, Action endHandler, bool isRare)
    {
        // Only Normal, Silver and Gold set a path; any other grade leaves path empty when it
        // reaches Play.
        string path = string.Empty;
        switch (QuestDropItemManager.GetRarityGrade(rarity))
        {
            case QuestDropItemManager.RarityGrade.Normal:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, EnemyDropItemNormal);
                break;
            case QuestDropItemManager.RarityGrade.Silver:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, EnemyDropItemSilver);
                break;
            case QuestDropItemManager.RarityGrade.Gold:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, EnemyDropItemGold);
                break;
        }

        // Declared before Play so that the end-handler lambda captures the variable rather than
        // its current null value. The handler sees the controller assigned a few lines below,
        // provided it runs after this method has set it.
        DropBoxEffectController controller = null;
        // Spawned at the enemy's bottom node with layer 0 and isDestroy false, unlike the death
        // effects, which keep the default of true.
        GameObject obj = Play(path, null, unit.Nodes.Bottom.transform.position, () =>
        {
            // 最初に回転をさせてカプセルを待機状態にする
            controller.StartAnimation();
        }, 0, false);
        Unity.SetLayer(obj.transform, 0);

        // The prefab must carry an ObjectReferenceEffectController with at least two entries.
        // Entry 0 becomes the drop controller's Target, and entry 1 is the object shown or hidden
        // by isRare.
        var emitterCtrl = obj.GetComponent<ObjectReferenceEffectController>();
        controller = obj.GetComponent<DropBoxEffectController>();
        // The controller is added only when the prefab lacks one, so a prefab that already has it
        // does not get a second copy.
        if(controller == null)
        {
            controller = obj.AddComponent<DropBoxEffectController>();
        }
        controller.Target = emitterCtrl.Get(0);
        // Set receives the end point and endHandler. endHandler is not passed to Play, which gets
        // the StartAnimation callback instead.
        controller.Set(endPoint, endHandler);

        GameObject rareObj = emitterCtrl.Get(1);
        // The rare object is shown only when isRare is true and hidden otherwise, whatever its
        // state in the prefab.
        rareObj.SetActive(isRare);
        return obj;
    }

    /// <summary>
    /// エネミードロップコインエフェクト
    /// </summary>
    /// <param name="unit">ドロップするユニット</param>
    /// <param name="coin">ドロップするコイン数</param>
    /// <param name="endPoint">終了座標</param>
    /// <param name="coinAnimationEndHandler">コインが出し終わった時のハンドラー</param>
    /// <param name="endHandler">全てのエフェクトが終了したときのハンドラ</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject EnemyDropCoinEffect(QuestEnemyUnit unit, int coin, Vector3 endPoint, System.Action<int> coinAnimationEndHandler, Action endHandler = null)
    {
        // Same setup as the drop item but without a grade switch: the bottom node's position,
        // layer 0, isDestroy false and no end handler on Play.
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, EnemyDropCoin);
        GameObject obj = Play(path, null, unit.Nodes.Bottom.transform.position, null, 0, false);
        Unity.SetLayer(obj.transform, 0);

        var emitterCtrl = obj.GetComponent<ObjectReferenceEffectController>();
        var coinCtrl = obj.GetComponent<DropCoinEffectController>();
        if (coinCtrl == null)
        {
            coinCtrl = obj.AddComponent<DropCoinEffectController>();
        }
        // Entry 0 of the reference controller becomes the emitter. DropStart receives the coin
        // count, the end point and both handlers, so completion is reported by the coin controller
        // rather than by EffectManager.
        coinCtrl.Emitter = emitterCtrl.Get(0);
        coinCtrl.DropStart(coin, endPoint, coinAnimationEndHandler, endHandler);

        return obj;
    }

    /// <summary>
    /// エネミーのステートが毒になった時のエフェクト
    /// </summary>
    /// <param name="unit">付与するユニット</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject EnemyPoisonEffect(QuestEnemyUnit unit)
    {
        string path = string.Empty;
        // small and middle share one effect and large has its own; any other size leaves path
        // empty.
        switch (unit.Data.ModelMaster.size)
        {
            case Peldaria.EnemySize.small:
            case Peldaria.EnemySize.middle:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, EnemyPoisonSmallMiddle);
                break;
            case Peldaria.EnemySize.large:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, EnemyPoisonLarge);
                break;
        }

        // Parented to UnitNode.Top on layer 0, with both the world-default scale and identity
        // world rotation applied.
        GameObject obj = Play(path, unit.UnitNode.Top, Vector3.zero, null, 0, true, true, true);
        Unity.SetLayer(obj.transform, 0);

        return obj;
    }

    /// <summary>
    /// エネミーのステートがスタンになった時のエフェクト
    /// </summary>
    /// <param name="unit">付与するユニット</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject EnemyStunEffect(QuestEnemyUnit unit)
    {
        string path = string.Empty;
        switch (unit.Data.ModelMaster.size)
        {
            case Peldaria.EnemySize.small:
            case Peldaria.EnemySize.middle:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, EnemyStunSmallMiddle);
                break;
            case Peldaria.EnemySize.large:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, EnemyStunLarge);
                break;
        }

        // Unlike the poison effect, only the world-default scale is applied; the world rotation is
        // not reset.
        GameObject obj = Play(path, unit.UnitNode.Top, Vector3.zero, null, 0, true, true);
        Unity.SetLayer(obj.transform, 0);

        return obj;
    }

    #endregion // エネミーエフェクトメソッド

    #region UIエフェクトメソッド

    /// <summary>
    /// UI エネミー行動 : カットインのメッセージエフェクト
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIEnemyActionCutinMessageEffect(GameObject target)
    {
        // Calls EffectManager directly rather than Play, so this class makes no layer, scale or
        // rotation change and does not use uiLayer.
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIEnemyActionCutinMessage);
        var obj = EffectManager.Instance.Play(path, target, Vector3.zero, isDestroy : true);
        return obj;
    }

    /// <summary>
    /// UI エネミー行動 : カットインの名前表示エフェクト
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="handler">エフェクト再生終了時に呼ぶハンドラ</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIEnemyActionNameEffect(GameObject target, Action handler)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIEnemyActionName);
        // Same direct EffectManager call, with handler forwarded as the end handler.
        var obj = EffectManager.Instance.Play(path, target, Vector3.zero, endHandler: handler, isDestroy : true);
        return obj;
    }

    /// <summary>
    /// UIエネミー : カットインの行動詳細表示エフェクト
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="handler">エフェクト再生終了時に呼ぶハンドラ</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIEnemyActionDescriptionEffect(GameObject target, Action handler)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIEnemyActionDescription);
        // Same pattern again. The name and description effects are separate calls, each with its
        // own handler.
        var obj = EffectManager.Instance.Play(path, target, Vector3.zero, endHandler: handler, isDestroy : true);
        return obj;
    }

    /// <summary>
    /// UIエネミー : コンビネーション発動時自動発動
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIAutoSkillDescriptionEffect(GameObject target)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIAutoSkillDescription);
        var obj = EffectManager.Instance.Play(path, target, Vector3.zero, isDestroy : true);
        return obj;
    }

    /// <summary>
    /// UI_マナバースト発動開始演出
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="handler">エフェクト再生終了時に呼ぶハンドラ</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIStartManaburstEffect(GameObject target, Action handler)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIStartManaburst);
        // Direct EffectManager call; handler is forwarded and runs through EffectManager's end
        // callback.
        var obj = EffectManager.Instance.Play(path, target, Vector3.zero, endHandler: handler, isDestroy : true);
        return obj;
    }

    /// <summary>
    /// UI_アビリティ発動 チェイン情報
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="pos">エフェクトの再生開始座標</param>
    /// <param name="rate">倍率</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIChainEffect(GameObject target, Vector3 pos, float rate)
    {
        var path = "";
        // The rate for a single ability is classified by GetEffectRateByAttackRate. Strong and
        // VeryStrong get the strong prefab, and every other rating gets the weak one.
        switch (QuestChainManager.GetEffectRateByAttackRate(rate))
        {
            case QuestChainManager.EffectRate.Strong:
            case QuestChainManager.EffectRate.VeryStrong:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIChainStrong);
                break;
            default:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIChainWeak);
                break;
        }

        // Goes through Play with uiLayer, so the effect is moved onto the UI layer; isDestroy
        // keeps its default of true.
        GameObject obj = Play(path, target, pos, layer : uiLayer);

        return obj;
    }

    /// <summary>
    /// UI_アビリティ発動 チェイン数
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="pos">エフェクトの再生開始座標</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIChainCountEffect(GameObject target, Vector3 pos)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIChainCount);
        // Direct EffectManager call at the given position with no end handler.
        var obj = EffectManager.Instance.Play(path, target, pos, isDestroy : true);

        return obj;
    }


    /// <summary>
    /// UI_アビリティ発動 結果 ( 火力倍率 ) 表示
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="pos">エフェクトの再生開始座標</param>
    /// <param name="rate">倍率</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UITotalAttackRateEffect(GameObject target, Vector3 pos, float rate, Action handler)
    {
        var path = "";
        // Uses GetEffectRateByTotalAttackRate, the total-rate classifier, not the per-ability one
        // that UIChainEffect uses.
        switch (QuestChainManager.GetEffectRateByTotalAttackRate(rate))
        {
            case QuestChainManager.EffectRate.Strong:
            case QuestChainManager.EffectRate.VeryStrong:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIResultStrong);
                break;
            default:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIResultWeak);
                break;
        }

        // Direct EffectManager call, so handler is forwarded and no layer change is made here.
        GameObject obj = EffectManager.Instance.Play(path, target, pos, endHandler: handler, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// UI_アビリティ発動自動発動 結果 ( 火力倍率 ) 表示
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="pos">エフェクトの再生開始座標</param>
    /// <param name="rate">倍率</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIAutoTotalAttackRateEffect(GameObject target, Vector3 pos, float rate, Action handler)
    {
        var path = "";
        // Same classification as UITotalAttackRateEffect, choosing between the auto-activation
        // result prefabs instead.
        switch (QuestChainManager.GetEffectRateByTotalAttackRate(rate))
        {
            case QuestChainManager.EffectRate.Strong:
            case QuestChainManager.EffectRate.VeryStrong:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIAutoResultStrong);
                break;
            default:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIAutoResultWeak);
                break;
        }

        GameObject obj = EffectManager.Instance.Play(path, target, pos, endHandler: handler, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// UI_アビリティ発動 結果 (アビリティ乗算値) 表示
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="pos">エフェクトの再生開始座標</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIAttackRateBonusEffect(GameObject target, Vector3 pos)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIAttackRateBonus);
        // A single prefab is used whatever the bonus, played directly through EffectManager.
        GameObject obj = EffectManager.Instance.Play(path, target, pos, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// UI_ダメージ演出
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="pos">エフェクトの再生開始座標</param>
    /// <param name="type">ダメージの種類</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIDamageEffect(GameObject target, Vector3 pos, QuestDamageType type = QuestDamageType.Neutral)
    {
        // This starting value is overwritten in every branch of the switch, including default.
        long effectID = UIDamageNeutral;
        switch (type)
        {
            // Protect shares the fumble popup with Fumble, while Neutral and any unlisted type get
            // the neutral popup. For example, calling with no type argument gives Neutral.
            case QuestDamageType.Critical:
                effectID = UIDamageCritical;
                break;
            case QuestDamageType.Fumble:
            case QuestDamageType.Protect:
                effectID = UIDamageFumble;
                break;
            default:
                effectID = UIDamageNeutral;
                break;
        }
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, effectID);
        // Passes isDestroy false, unlike most UI effects in this class.
        GameObject obj = Play(path, target, pos, layer: uiLayer, isDestroy: false);

        return obj;
    }

    /// <summary>
    /// バトル開始演出
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="pos">エフェクトの再生開始座標</param>
    /// <param name="handler">エフェクト再生終了時に呼ぶハンドラ</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIBattleStartEffect(GameObject target, Vector3 pos, Action handler)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIBattleStart);
        // Goes through Play on uiLayer, with handler as the end handler.
        GameObject obj = Play(path, target, pos, handler, uiLayer, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// UI_ボス警告
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="handler">エフェクト再生終了時に呼ぶハンドラ</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIBossWarningEffect(GameObject target, Action handler)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIBossWarning);
        // Placed at the target's origin, position zero, on uiLayer.
        GameObject obj = Play(path, target, Vector3.zero, handler, uiLayer, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// エネミー行動 : エネミーの行動を決める演出
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="pos">エフェクト再生座標</param>
    /// <param name="handler">エフェクト再生終了時に呼ぶハンドラ</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIEnemyTurnEffect(GameObject target, Vector3 pos, Action handler)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIEnemyTurn);
        // Through Play on uiLayer at pos, with handler forwarded; the overload further down plays
        // the same ID without a handler.
        GameObject obj = Play(path, target, pos, handler, uiLayer, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// プレイヤー行動 : プレイヤーの行動を決める演出
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="pos">エフェクト再生座標</param>
    /// <param name="handler">エフェクト再生終了時に呼ぶハンドラ</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UINextTurnEffect(GameObject target, Vector3 pos, Action handler)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UINextTurn);
        // Same shape as UIEnemyTurnEffect, with the next-turn ID.
        GameObject obj = Play(path, target, pos, handler, uiLayer, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// 多人数モードプレイヤーのターン開始演出
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="pos">エフェクト再生座標</param>
    /// <param name="handler">エフェクト再生終了時に呼ぶハンドラ</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIMultiYourTurnEffect(GameObject target, Vector3 pos, Action handler)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIMultiYourTurn);
        // Same shape, with the banner for the local player in multi-player mode.
        GameObject obj = Play(path, target, pos, handler, uiLayer, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// 多人数モードNPのターン開始演出
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="pos">エフェクト再生座標</param>
    /// <param name="handler">エフェクト再生終了時に呼ぶハンドラ</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIMultiNPTurnEffect(GameObject target, Vector3 pos, Action handler, int playerNum)
    {
        long effectId = UIMulti1PTurn;
        // playerNum 2, 3 and 4 select their own banners. Any other value, such as 1, 0 or 5, takes
        // the default branch and gets the 1P banner. Listing the default label first does not
        // change how the switch matches.
        switch (playerNum)
        {
            default:
                effectId = UIMulti1PTurn;
                break;
            case 2:
                effectId = UIMulti2PTurn;
                break;
            case 3:
                effectId = UIMulti3PTurn;
                break;
            case 4:
                effectId = UIMulti4PTurn;
                break;
        }

        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, effectId);
        GameObject obj = Play(path, target, pos, handler, uiLayer, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// UI 制限時間に近づいた演出 開始
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UITimerBarAlertEffect(GameObject target)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UITimerBarAlert);
        // Played on uiLayer at the target's origin with no end handler.
        GameObject obj = Play(path, target, Vector3.zero, null, uiLayer, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// UI 制限時間に近づいた演出 終了
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UITimerBarStopEffect(GameObject target)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UITimerBarStop);
        // Plays a separate stop effect; nothing here destroys the alert effect that
        // UITimerBarAlertEffect returned.
        GameObject obj = Play(path, target, Vector3.zero, null, uiLayer, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// UI チャージ演出
    /// チャージアビリティ出現時の演出
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIChargeSkillEffect(GameObject target)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIChargeSkill);
        // Played on uiLayer at the target's origin with no end handler.
        GameObject obj = Play(path, target, Vector3.zero, null, uiLayer, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// マナバーストチャージ演出　
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject ManaburstChargeEffect(GameObject target)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, ManaburstCharge);
        // Same placement as the other gauge effects: uiLayer, position zero, no handler.
        GameObject obj = Play(path, target, Vector3.zero, null, uiLayer, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// マナバーストチャージゲージMAX演出　
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject ManaburstGaugeMaxEffect(GameObject target)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, ManaburstGaugeMax);
        // Same placement, with the gauge-max ID.
        GameObject obj = Play(path, target, Vector3.zero, null, uiLayer, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// 必殺技チャージ演出
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIMaxSkillGauegeEffect(GameObject target)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIMaxSkillGauege);
        // Same placement, with the special-move gauge ID.
        GameObject obj = Play(path, target, Vector3.zero, null, uiLayer, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// UI_矢
    /// </summary>
    /// <param name="parent">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="position">エフェクトの再生開始座標</param>
    /// <param name="rotateZ">Z軸の回転</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIArrowEffect(GameObject parent, Vector3 position, float rotateZ = 0f)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIArrow);
        // Played on uiLayer at the given position.
        GameObject obj = Play(path, parent, position, null, uiLayer, isDestroy : true);
        // rotateZ is applied as a local Z rotation of the returned object's parent, not of the
        // object. For example, rotateZ 90 gives that parent a quarter turn about Z, and the
        // default 0 resets it to identity.
        obj.transform.parent.transform.localRotation = Quaternion.Euler(0f, 0f, rotateZ);

        return obj;
    }

    /// <summary>
    /// UI エネミースポーン マーク出現
    /// </summary>
    /// <param name="parent">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIStartMarkerEffect(GameObject parent, Vector3 position)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIStartMarker);
        // The sixth positional argument is isDestroy, here false. The game-over, victory and
        // quest-start effects are called the same way.
        return Play(path, parent, position, null, uiLayer, false);
    }

    /// <summary>
    /// UI_ゲームオーバー画面演出
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIGameOverEffect(GameObject target)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIGameOver);
        // isDestroy false, at the target's origin, with no handler.
        return Play(path, target, Vector3.zero, null, uiLayer, false);
    }

    /// <summary>
    /// クエスト完了表示
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="position">エフェクトの位置</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIVictoryEffect(GameObject target, Vector3 position)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIVictory);
        // isDestroy false, at the caller's position.
        return Play(path, target, position, null, uiLayer, false);
    }

    /// <summary>
    /// UI_アビリティ発動 アビリティ名表示
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UISkillNameEffect(GameObject target)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UISkillName);
        // Played on uiLayer at the target's origin with no handler.
        GameObject obj = Play(path, target, Vector3.zero, null, uiLayer, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// UI_アビリティ発動 高レア アビリティ名表示
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIHighRaritySkillNameEffect(GameObject target)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIHighRaritySkillName);
        // Same as UISkillNameEffect, with the high-rarity banner ID.
        GameObject obj = Play(path, target, Vector3.zero, null, uiLayer, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// UI 次の番
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UINextTurnEffect(GameObject target)
    {
        // Overload of UINextTurnEffect without a position or handler. It plays at position zero
        // with no end handler.
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UINextTurn);
        GameObject obj = Play(path, target, Vector3.zero, null, uiLayer, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// UI 敵目標ロック演出
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="pos">エフェクト再生座標</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UITargetEffect(GameObject target, Vector3 pos, Action endHandler)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UITarget);
        // endHandler is forwarded through Play, and the effect is placed on uiLayer.
        GameObject obj = Play(path, target, pos, endHandler, uiLayer, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// UI 敵目標ロック解除演出
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="pos">エフェクト再生座標</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UITargetUnlockEffect(GameObject target, Vector3 pos, Action endHandler)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UITargetUnlock);
        // Same shape as UITargetEffect, with the unlock ID.
        GameObject obj = Play(path, target, pos, endHandler, uiLayer, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// UI エネミー行動決める演出
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIEnemyTurnEffect(GameObject target)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIEnemyTurn);
        // Overload of UIEnemyTurnEffect that plays at position zero with no handler.
        GameObject obj = Play(path, target, Vector3.zero, null, uiLayer, isDestroy : true);

        return obj;
    }

    /// <summary>
    /// UI_クエストスタート画面　クエスト名
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIQuestStartEffect(GameObject target)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIQuestStart);
        // isDestroy false, at the target's origin, with no handler.
        return Play(path, target, Vector3.zero, null, uiLayer, false);
    }

    /// <summary>
    /// UI_ボスの名前表示
    /// </summary>
    /// <param name="target">関連づけるオブジェクト(UI_Canvas),対象オブジェクトのLayerが適用される</param>
    /// <param name="handler">エフェクト再生終了時に呼ぶハンドラ</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject UIQuestBossNameEffect(GameObject target, Action handler)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, UIQuestBossName);
        // handler is forwarded through Play on uiLayer.
        GameObject obj = Play(path, target, Vector3.zero, handler, uiLayer, isDestroy : true);

        return obj;
    }

    #endregion UIエフェクトメソッド

    #region キャラクターエフェクトメソッド

    /// <summary>
    /// キャラクター アビリティ アピールエフェクト
    /// </summary>
    /// <param name="unit">付与キャラクター</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject CharacterApealChain(QuestCharacterUnit unit)
    {
        string path = null;
        // Only Red, Blue and Yellow set a path. For any other ValidPanelType, path is still null
        // when Play is called.
        switch (unit.ValidPanelType)
        {
            case QuestPanelColorType.Red:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterApealChainRed);
                break;
            case QuestPanelColorType.Blue:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterApealChainBlue);
                break;
            case QuestPanelColorType.Yellow:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterApealChainYellow);
                break;
            default:
                break;
        }
        // Parented to the bottom node with layer 0 and isDestroy false.
        GameObject obj = Play(path, unit.Nodes.Bottom, Vector3.zero, null, 0, false);
        return obj;
    }

    /// <summary>
    /// キャラクター アビリティ発動 特殊エフェクト ( 3種類 )
    /// </summary>
    /// <param name="unit">付与キャラクター</param>
    /// <param name="rate">演出の強さ</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject CharacterChainEffectByAttackRate(QuestCharacterUnit unit, QuestChainManager.EffectRate rate)
    {
        string path = null;

        // Weak and Normal have their own prefabs, and Strong and VeryStrong share the strong one.
        // Any other value falls back to the weak prefab.
        switch (rate)
        {
            case QuestChainManager.EffectRate.Weak:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterChainWeak);
                break;
            case QuestChainManager.EffectRate.Normal:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterChainNormal);
                break;
            case QuestChainManager.EffectRate.Strong:
            case QuestChainManager.EffectRate.VeryStrong:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterChainStrong);
                break;
            default:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterChainWeak);
                break;
        }
        // Uses Play's defaults: layer 0, isDestroy true and no scale or rotation change.
        GameObject obj = Play(path, unit.Nodes.Bottom, Vector3.zero);
        return obj;
    }

    /// <summary>
    /// キャラクターのステートが毒になった時のエフェクト
    /// </summary>
    /// <param name="unit">付与するキャラクター</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject CharacterPoisonEffect(QuestCharacterUnit unit)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterPoison);
        // Poison, Burn, Dark, Freeze, Heal and Revival apply both the world-default scale and
        // identity world rotation. Stun and Seal apply only the scale, and ProtectAbnormal applies
        // neither.
        GameObject obj = Play(path, unit.Nodes.Bottom, Vector3.zero, null, 0, true, true, true);
        Unity.SetLayer(obj.transform, 0);

        return obj;
    }

    /// <summary>
    /// キャラクターのステートがスタンになった時のエフェクト
    /// </summary>
    /// <param name="unit">付与するキャラクター</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject CharacterStunEffect(QuestCharacterUnit unit)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterStun);
        // Scale only; the world rotation is left as spawned.
        GameObject obj = Play(path, unit.Nodes.Bottom, Vector3.zero, null, 0, true, true);
        Unity.SetLayer(obj.transform, 0);

        return obj;
    }

    /// <summary>
    /// キャラクターのステートが妨害になった時のエフェクト
    /// </summary>
    /// <param name="unit">付与するキャラクター</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject CharacterSealEffect(QuestCharacterUnit unit)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterSeal);
        // Scale only, the same as the stun effect.
        GameObject obj = Play(path, unit.Nodes.Bottom, Vector3.zero, null, 0, true, true);
        Unity.SetLayer(obj.transform, 0);

        return obj;
    }

    /// <summary>
    /// キャラクターのステートが状態異常無効になった時のエフェクト
    /// </summary>
    /// <param name="unit">付与するキャラクター</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject CharacterProtectAbnormalEffect(QuestCharacterUnit unit)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterProtectAbnormal);
        // Uses Play's defaults only, then forces layer 0.
        GameObject obj = Play(path, unit.Nodes.Bottom, Vector3.zero);
        Unity.SetLayer(obj.transform, 0);

        return obj;
    }

    /// <summary>
    /// キャラクターのステートが火傷になった時のエフェクト
    /// </summary>
    /// <param name="unit">付与するキャラクター</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject CharacterBurnEffect(QuestCharacterUnit unit)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterBurn);
        GameObject obj = Play(path, unit.Nodes.Bottom, Vector3.zero, null, 0, true, true, true);
        Unity.SetLayer(obj.transform, 0);

        return obj;
    }

    /// <summary>
    /// キャラクターのステートが暗闇になった時のエフェクト
    /// </summary>
    /// <param name="unit">付与するキャラクター</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject CharacterDarkEffect(QuestCharacterUnit unit)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterDark);
        GameObject obj = Play(path, unit.Nodes.Bottom, Vector3.zero, null, 0, true, true, true);
        Unity.SetLayer(obj.transform, 0);

        return obj;
    }

    /// <summary>
    /// キャラクターのステートが凍結になった時のエフェクト
    /// </summary>
    /// <param name="unit">付与するキャラクター</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject CharacterFreezeEffect(QuestCharacterUnit unit)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterFreeze);
        GameObject obj = Play(path, unit.Nodes.Bottom, Vector3.zero, null, 0, true, true, true);
        Unity.SetLayer(obj.transform, 0);

        return obj;
    }

    /// <summary>
    /// キャラクターのステートが回復になった時のエフェクト
    /// </summary>
    /// <param name="unit">付与するキャラクター</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject CharacterHealEffect(QuestCharacterUnit unit)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterHeal);
        GameObject obj = Play(path, unit.Nodes.Bottom, Vector3.zero, null, 0, true, true, true);
        Unity.SetLayer(obj.transform, 0);

        return obj;
    }

    /// <summary>
    /// キャラクターのステートが蘇生になった時のエフェクト
    /// </summary>
    /// <param name="unit">付与するキャラクター</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject CharacterRevivalEffect(QuestCharacterUnit unit)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterRevival);
        GameObject obj = Play(path, unit.Nodes.Bottom, Vector3.zero, null, 0, true, true, true);
        Unity.SetLayer(obj.transform, 0);

        return obj;
    }

    /// <summary>
    /// キャラクター アビリティ発動エフェクト
    /// </summary>
    /// <param name="parent">付与キャラクター</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject CharacterChainEffect(GameObject parent)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterChain);
        GameObject obj = Play(path, parent, Vector3.zero);
        // A QuestChainEffect is added to the spawned object on every call, after playback has
        // started.
        obj.AddComponent<QuestChainEffect>();
        return obj;
    }

    /// <summary>
    /// キャラクター アビリティ発動エフェクト 2コンボ
    /// </summary>
    /// <param name="parent">付与キャラクター</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject CharacterTwoChainEffect(GameObject parent)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterTwoChain);
        GameObject obj = Play(path, parent, Vector3.zero);
        // Same as CharacterChainEffect with the two-hit prefab, and it also gains a
        // QuestChainEffect.
        obj.AddComponent<QuestChainEffect>();
        return obj;
    }

    /// <summary>
    /// 蘇生アビリティ発動エフェクト
    /// </summary>
    /// <param name="unit">付与キャラクター</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject CharacterRevivalChainEffect(QuestCharacterUnit unit)
    {
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterRevivalChain);
        // Child of the unit's bottom node with Play's defaults.
        GameObject obj = Play(path, unit.Nodes.Bottom, Vector3.zero);
        return obj;
    }

    /// <summary>
    /// キャラクター演出  力の入れ具合
    /// </summary>
    /// <param name="unit">付与するキャラクター</param>
    /// <param name="rate">倍率</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject CharacterResultEffect(QuestCharacterUnit unit, float rate)
    {
        var path = "";
        // Rated with the total-rate classifier, like the UI result effects. Strong and VeryStrong
        // get the strong prefab, and everything else gets the weak one.
        switch (QuestChainManager.GetEffectRateByTotalAttackRate(rate))
        {
            case QuestChainManager.EffectRate.Strong:
            case QuestChainManager.EffectRate.VeryStrong:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterResultStrong);
                break;
            default:
                path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, CharacterResultWeak);
                break;
        }

        // Calls EffectManager directly, so unlike the other character effects no layer change is
        // made here.
        GameObject obj = EffectManager.Instance.Play(path, unit.Nodes.Bottom, Vector3.zero);

        return obj;
    }

    #endregion キャラクターエフェクトメソッド

    #region カットインエフェクトメソッド

    /// <summary>
    /// NPCのスキルカットイン
    /// </summary>
    /// <param name="spritePath">表示する画像のパス</param>
    /// <returns></returns>
    public GameObject CutinEnemyNpcSkill(string spritePath, Action handler)
    {
        // Builds the NPC cut-in in four steps: load the texture, wrap it in a sprite on a new
        // SpriteRenderer object, play the cut-in, then move the renderer under the prefab's first
        // referenced object.
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, CutinEnemy);
        // Loaded with the Short lifetime and Quest category, the same as the high-rarity cut-in
        // texture.
        Texture2D tex = TextureLoader.Load(
                TextureFileSystem.GetQuestTexturePath(ResourceFormat.Bundle, spritePath),
                lifeTime: Daughters.LifeTimeEnum.Short,
                category: Daughters.CategoryEnum.Quest);
        // The renderer object is created before Play and parented only afterwards, so until then
        // it sits at the scene root.
        SpriteRenderer renderer = new GameObject().AddComponent<SpriteRenderer>();
        // Takes a fixed 512 by 256 region from the texture's lower-left corner with a centred
        // pivot. Sprite.Create needs the texture to be at least that large.
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, 512, 256), new Vector2(0.5f, 0.5f));
        renderer.sprite = sprite;
        // Played with no parent at (100, 0, 0), with handler as the end handler and layer 0.
        GameObject go = Play(path, null, new Vector3(100, 0, 0), handler);
        // Assigning transform.parent keeps the world transform, so the local scale and position
        // are reset on the next lines to sit on the reference object.
        renderer.transform.parent = go.GetComponent<ObjectReferenceEffectController>().Get(0).transform;
        renderer.transform.localScale = Vector3.one;
        renderer.transform.localPosition = Vector3.zero;

        return go;
    }

    /// <summary>
    /// 【カットイン】 : 発動スキル
    /// </summary>
    /// <param name="unit">載せるクエストキャラクター</param>
    /// <param name="isHighRarity">高レアリティか</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject CutinPlayerActionSkill(QuestCharacterUnit unit, bool isHighRarity)
    {
        // The high-rarity cut-in needs both the flag and a non-empty 2D image name. For example,
        // isHighRarity true with an empty Character2DImageName still plays the low-rarity cut-in.
        if (isHighRarity && !string.IsNullOrEmpty(unit.Data.Character2DImageName))
        {
            return CutinHighRarityPlayerActionSkill(unit);
        }

        return CutinLowRarityPlayerActionSkill(unit);
    }

    /// <summary>
    /// 【カットイン】 : クエストクリア
    /// </summary>
    /// <param name="characters">ユニット一覧</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject CutinVictoryEffect(List<QuestCharacterUnit> characters)
    {
        // The victory cut-in is parented to this manager's own GameObject at (100, 0, 0) with
        // isDestroy false. Its end handler starts the glad animation of every unit in the list.
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, CutinVictory);
        GameObject obj = EffectManager.Instance.Play(path, gameObject, new Vector3(100, 0, 0), 
            () => 
            {
                // The lambda captures the characters list itself, so changes made to the list
                // before the effect ends change which units animate.
                foreach (var chara in characters)
                {
                    chara.PlayGladAnimation();
                }
            },
            isDestroy: false);

        // Unit i goes under reference i, so the prefab must hold at least characters.Count
        // references.
        var ctrl = obj.GetComponent<ObjectReferenceEffectController>();
        for (int i = 0; i < characters.Count; i++)
        {
            var parenetObj = ctrl.Get(i);
            // Each unit is moved onto the effect's layer before being attached. That layer is
            // whatever EffectManager gave the effect, since Play is not used here.
            Unity.SetLayer(characters[i].transform, obj.layer);

            // Unity.AddChild places the unit under its reference object, and the local position is
            // zeroed next.
            Unity.AddChild(parenetObj, characters[i].gameObject);
            characters[i].transform.localPosition = Vector3.zero;

            //キャラクターを正面に向かせる
            characters[i].RotateToDefault();

            //女性キャラだった場合はスケールを掛け合わせる
            if (characters[i].Data.CharacterModel.gender == Peldaria.Gender.female)
            {
                // Multiplies component-wise by FemaleModelScale on top of the current scale, so
                // the result depends on the scale the unit already has.
                Vector3 scale = characters[i].transform.localScale;
                characters[i].transform.localScale = Vector3.Scale(scale, CharacterLoader.FemaleModelScale);
            }
        }
        return obj;
    }

    #endregion カットインエフェクトメソッド

    /// <summary>
    /// 画面のフラッシュエフェクト
    /// </summary>
    /// <param name="camera">クエスト用カメラ</param>
    /// <returns>再生されたエフェクト</returns>
    public GameObject FlashEffect(Camera camera)
    {
        GameObject obj;

        // Parented to the camera's GameObject at position zero with Play's defaults.
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, Flash);
        obj = Play(path, camera.gameObject, Vector3.zero);

        return obj;
    }

    /// <summary>
    /// Plays a fixed prefab path that is not built from an ID, passes value to
    /// TimeAddEffectController.Init, and gives the controller a callback that removes the effect.
    /// </summary>
    public GameObject TimeAddEffect(GameObject parent, float value)
    {
        string path = "Default/Prefabs/Quest/UI/TimeAddEffect";
        var obj = Play(path, parent, Vector3.zero);
        // The prefab must carry a TimeAddEffectController.
        var effectCtrl = obj.GetComponent<TimeAddEffectController>();
        Action handler =() =>
        {
            // Inside this class, Destroy(obj) binds to the instance method below rather than to
            // Object.Destroy, so an EffectLifeController on the object is used when one is
            // present.
            Destroy(obj);
        };
        effectCtrl.Init(value, handler);

        return obj;
    }

    /// <summary>
    /// Removes an effect through its EffectLifeController when it has one, and otherwise destroys
    /// the GameObject directly.
    /// </summary>
    public void Destroy(GameObject obj)
    {
        var ctrl = obj.GetComponent<EffectLifeController>();

        if (ctrl != null)
        {
            ctrl.Destroy();
        }
        else
        {
            // Object.Destroy defers the removal until the end of the current frame.
            GameObject.Destroy(obj);
        }
    }
    #endregion Method

    #region Private Method

    /// <summary>
    /// 【カットイン】 : 発動スキル : 限界突破なし
    /// </summary>
    /// <param name="unit">載せるクエストキャラクター</param>
    /// <returns>再生されたエフェクト</returns>
    private GameObject CutinLowRarityPlayerActionSkill(QuestCharacterUnit unit)
    {
        // Object.Instantiate clones the unit's GameObject, and the clone, not the unit itself,
        // appears in the cut-in.
        GameObject unitObj = UnityEngine.Object.Instantiate(unit.gameObject);

        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, CutinPlayer);
        // The end handler deactivates and destroys the clone, and isDestroy true is also passed
        // for the effect itself.
        GameObject obj = EffectManager.Instance.Play(path, gameObject, new Vector3(100, 0, 0), 
            () =>
            {
                unitObj.gameObject.SetActive(false);
                UnityEngine.Object.Destroy(unitObj);
            }, isDestroy:true);

        // Takes the first SkinnedMeshRenderer in the clone's hierarchy. Reading renderer.material
        // already returns a per-renderer instance, and Instantiate copies that instance again.
        var renderer = unitObj.GetComponentInChildren<SkinnedMeshRenderer>();
        Material material = UnityEngine.Object.Instantiate(renderer.material);
        // The clone is moved onto layer 0.
        Unity.SetLayer(unitObj.transform, 0);

        // The renderer's GameObject must carry a WrappedMaterial, which receives the copied
        // material.
        renderer.GetComponent<WrappedMaterial>().Init(material, false);

        var ctrl = obj.GetComponent<ObjectReferenceEffectController>();
        // Parented under reference 0, then its local position, rotation and scale are reset to
        // identity.
        unitObj.transform.parent = ctrl.Get(0).transform;
        unitObj.transform.localPosition = Vector3.zero;
        unitObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
        unitObj.transform.localScale = Vector3.one;

        return obj;
    }

    /// <summary>
    /// 【カットイン】 : 発動スキル : 限界突破あり
    /// </summary>
    /// <param name="unit">メインキャラクター</param>
    /// <returns>再生されたエフェクト</returns>
    private GameObject CutinHighRarityPlayerActionSkill(QuestCharacterUnit unit)
    {
        // Loads the character's 2D image and puts it in the SpriteRenderer on the prefab's first
        // referenced object.
        var path = EffectFileSystem.GetPrefabPath(ResourceFormat.Local, CutinHighRarityPlayer);
        Texture2D tex = TextureLoader.Load(
            TextureFileSystem.GetCharacter2DTexutrePath(ResourceFormat.Bundle, unit.Data.Character2DImageName),
            lifeTime: Daughters.LifeTimeEnum.Short,
            category: Daughters.CategoryEnum.Quest);

        // Played with no parent at (100, 0, 0), with no end handler and Play's defaults.
        GameObject go = Play(path, null, new Vector3(100, 0, 0));

        SpriteRenderer renderer = go.GetComponent<ObjectReferenceEffectController>().Get(0).GetComponent<SpriteRenderer>();
        // Takes a fixed 1024 by 1024 region from the lower-left corner with a centred pivot, so
        // the texture must be at least that size.
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, 1024, 1024), new Vector2(0.5f, 0.5f));
        renderer.sprite = sprite;

        return go;
    }
    #endregion Private Method
}

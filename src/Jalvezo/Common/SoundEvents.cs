/*
 * Holds the sound event names and volume parameter names the game passes to its sound engine, as
 * static readonly strings in nested classes. SoundEvents splits them into BGM, SE and Voice, then
 * by screen or feature, so a caller writes a path such as SoundEvents.Se.Common.PlayYes. The
 * classes have no methods and no state beyond these fields. Most Play_ events that can be stopped
 * have a Stop_ twin with the same suffix, and SYS_ names control whole groups or effects rather
 * than single sounds. Because the fields are static readonly rather than const, callers in other
 * assemblies read the value at run time instead of compiling it in.
 */
namespace Jalvezo.Common
{
    /// <summary>
    /// サウンドのイベント名定義クラス
    /// </summary>
    public class SoundEvents
    {
        /// <summary>
        /// BGM
        /// </summary>
        public class Bgm
        {
            /// <summary>
            /// 共通
            /// </summary>
            public class Common
            {
                /// <summary>タイトルBGM 開始</summary>
                public static readonly string PlayTitle = "Play_BGM_TITLE_01";
                /// <summary>タイトルBGM 停止</summary>
                public static readonly string StopTitle = "Stop_BGM_TITLE_01";
                /// <summary>プロローグBGM1 開始</summary>
                public static readonly string PlayPrologue1 = "Play_BGM_PRLG_01";
                /// <summary>プロローグBGM1 停止</summary>
                public static readonly string StopPrologue1 = "Stop_BGM_PRLG_01";
                /// <summary>プロローグBGM2 開始</summary>
                public static readonly string PlayPrologue2 = "Play_BGM_PRLG_02";
                /// <summary>プロローグBGM2 停止</summary>
                public static readonly string StopPrologue2 = "Stop_BGM_PRLG_02";
                /// <summary>クエスト選択画面BGM 開始</summary>
                public static readonly string PlayQuestMap = "Play_BGM_MAP_01";
                /// <summary>HOMEBGM 開始</summary>
                public static readonly string PlayHome = "Play_BGM_TOWN_01";
                /// <summary>SHOP 開始</summary>
                public static readonly string PlayShop = "Play_BGM_SHOP_01";
                /// <summary>手裏剣手裏札BGM 開始</summary>
                public static readonly string PlayGacha = "Play_BGM_GCA_01";
                /// <summary>手裏剣手裏札BGM 停止</summary>
                public static readonly string StopGacha = "Stop_BGM_GCA_01";
                /// <summary>手裏剣手裏札BGM ポーズ</summary>
                public static readonly string PauseGacha = "Pause_BGM_GCA_01";
                /// <summary>手裏剣手裏札BGM レジューム</summary>
                public static readonly string ResumeGacha = "Resume_BGM_GCA_01";
                /// <summary>BGM　クローズ</summary>
                public static readonly string PlayClose = "Play_BGM_CLOSE";
            }
            /// <summary>
            /// クエスト
            /// </summary>
            public class Quest
            {
                /// <summary>リザルトファンファーレ開始</summary>
                public static readonly string PlayWin = "Play_BGM_WIN_01";
                /// <summary>リザルトファンファーレ停止</summary>
                public static readonly string StopWin = "Stop_BGM_WIN_01";
                /// <summary>リザルトBGM開始</summary>
                public static readonly string PlayResult = "Play_BGM_WIN_02";
                /// <summary>リザルトBGM停止</summary>
                public static readonly string StopResult = "Stop_BGM_WIN_02";
                /// <summary>マナバーストアンビエント 再生</summary>
                public static readonly string PlayManaBurstAmbient = "Play_BGM_AMB_FEVER";
                /// <summary>マナバーストアンビエント 停止</summary>
                public static readonly string StopManaBurstAmbient = "Stop_BGM_AMB_FEVER";
            }
            /// <summary>
            /// システム
            /// </summary>
            public class System
            {
                /// <summary>全フィールド停止（BGM＋SE＋VOX）</summary>
                public static readonly string StopFieldAll = "SYS_STOP_FIELD_ALL";
                /// <summary>BGM 停止</summary>
                public static readonly string StopBgmAll = "SYS_STOP_BGM";
                /// <summary>SE 停止</summary>
                public static readonly string StopSeAll = "SYS_STOP_SE";
                /// <summary>VOX 停止</summary>
                public static readonly string StopVoxAll = "SYS_STOP_VOX";
                /// <summary>一旦全オブジェクトの再生を停止する　base:Stop_BGM_ALL_FADEOUT</summary>
                public static readonly string StopAllFadeOut = "SYS_STOP_ALL_FADEOUT";
            }
            /// <summary>
            /// 事前ロードしたものを消すためのキー
            /// </summary>
            public class CommonPre
            {
                /// <summary>プロローグBGM1 停止</summary>
                public static readonly string StopPrologue1 = "Stop_BGM_PRLG_01";
                /// <summary>プロローグBGM2 停止</summary>
                public static readonly string StopPrologue2 = "Stop_BGM_PRLG_02";
                /// <summary>クエスト選択画面BGM 停止</summary>
                public static readonly string StopQuestMap = "Stop_BGM_MAP_01";
                /// <summary>HOMEBGM 停止</summary>
                public static readonly string StopHome = "Stop_BGM_TOWN_01";
                /// <summary>SHOP 停止</summary>
                public static readonly string StopShop = "Stop_BGM_SHOP_01";
                /// <summary>手裏剣手裏札BGM 停止</summary>
                public static readonly string StopGacha = "Stop_BGM_GCA_01";
            }
        }
        /// <summary>
        /// SE
        /// </summary>
        public class Se
        {
            /// <summary>
            /// 共通
            /// </summary>
            public class Common
            {
                /// <summary>共通YES ボタン</summary>
                public static readonly string PlayYes = "Play_SE_COM_YES";
                /// <summary>共通NO ボタン</summary>
                public static readonly string PlayNo = "Play_SE_COM_NO";
                /// <summary>GO QUEST ボタン</summary>
                public static readonly string PlayGoQuest = "Play_SE_COM_GO_QST";
                /// <summary>スライドイン</summary>
                public static readonly string PlaySlideIn = "Play_SE_COM_SLIDE_IN";
                /// <summary>スライドアウト</summary>
                public static readonly string PlaySlideOut = "Play_SE_COM_SLIDE_OUT";
                /// <summary>ポップアップ</summary>
                public static readonly string PlayPopup = "Play_SE_COM_POP";
                /// <summary>タップエフェクト</summary>
                public static readonly string PlayTap = "Play_SE_COM_TAPEFFECT";
                /// <summary>取得</summary>
                public static readonly string PlayGet = "Play_SE_COM_GET";
                /// <summary>取得小</summary>
                public static readonly string PlayGetS = "Play_SE_COM_GET_S";
                /// <summary>Close</summary>
                public static readonly string PlayPopClose = "Play_SE_COM_POP_CLOSE";
                /// <summary>Open</summary>
                public static readonly string PlayPopOpen = "Play_SE_COM_POP_OPEN";
                /// <summary>装備</summary>
                public static readonly string PlayEquip = "Play_SE_COM_EQUIP";
                /// <summary>ラックアップ</summary>
                public static readonly string PlayPopLuckup = "Play_SE_COM_POP_HMAX_LUKUP";
            }
            /// <summary>
            /// タイトル画面
            /// </summary>
            public class Title
            {
                /// <summary>Push to Start タップ表示</summary>
                public static readonly string PlayPushStart = "Play_SE_COM_TITLE_TAP";
            }
            /// <summary>
            /// 手裏剣手裏札
            /// </summary>
            public class Gacha
            {
                /// <summary>開始音</summary>
                public static readonly string PlayJobStart = "Play_SE_JGCA_START";
                /// <summary>単発等級３</summary>
                public static readonly string PlaySingleFall3 = "Play_SE_JGCA_SGL_SKYFALL_3";
                /// <summary>単発等級４</summary>
                public static readonly string PlaySingleFall4 = "Play_SE_JGCA_SGL_SKYFALL_4";
                /// <summary>単発等級５</summary>
                public static readonly string PlaySingleFall5 = "Play_SE_JGCA_SGL_SKYFALL_5";
                /// <summary>複数落下等級３</summary>
                public static readonly string PlayMultiFall3 = "Play_SE_JGCA_MLT_SKYFALL3";
                /// <summary>複数落下等級４</summary>
                public static readonly string PlayMultiFall4 = "Play_SE_JGCA_MLT_SKYFALL4";
                /// <summary>複数落下等級５</summary>
                public static readonly string PlayMultiFall5 = "Play_SE_JGCA_MLT_SKYFALL5";
                /// <summary>星SE３</summary>
                public static readonly string PlayStar3 = "Play_SE_JGCA_STAR_3";
                /// <summary>星SE４</summary>
                public static readonly string PlayStar4 = "Play_SE_JGCA_STAR_4";
                /// <summary>星SE５</summary>
                public static readonly string PlayStar5 = "Play_SE_JGCA_STAR_5";
                /// <summary>結果ジングル３</summary>
                public static readonly string PlayJingle3 = "Play_SE_JGCA_JINGLE_3";
                /// <summary>結果ジングル４</summary>
                public static readonly string PlayJingle4 = "Play_SE_JGCA_JINGLE_4";
                /// <summary>結果ジングル５</summary>
                public static readonly string PlayJingle5 = "Play_SE_JGCA_JINGLE_5";
                /// <summary>結果ジングル３（短い版）</summary>
                public static readonly string PlayJingleShort3 = "Play_SE_JGCA_JINGLE_3_SHORT";
                /// <summary>結果ジングル４（短い版）</summary>
                public static readonly string PlayJingleShort4 = "Play_SE_JGCA_JINGLE_4_SHORT";
                /// <summary>結果ジングル５（短い版）</summary>
                public static readonly string PlayJingleShort5 = "Play_SE_JGCA_JINGLE_5_SHORT";
                /// <summary>NEW!結果ジングル</summary>
                public static readonly string PlayJingleMultiResultNew = "Play_SE_JGCA_MLT_RESULT_NEW";
                /// <summary>金枚数ジングル</summary>
                public static readonly string PlayJingleMultiResultGold = "Play_SE_JGCA_MLT_RESULT_GOLD";
                /// <summary>銀枚数ジングル</summary>
                public static readonly string PlayJingleMultiResultSilver = "Play_SE_JGCA_MLT_RESULT_SILVER";
            }
            /// <summary>
            /// 川党の輪符
            /// </summary>
            public class AccessoryGacha
            {
                /// <summary>単発adv～</summary>
                public static readonly string PlaySingleSinceFlush = "Play_SE_AGCA_SINGLE_1";
                /// <summary>単発～adv前</summary>
                public static readonly string PlaySingleFromFlush = "Play_SE_AGCA_SINGLE_2";
                /// <summary>紫フラッシュ</summary>
                public static readonly string PlayShowFraskPurple = "Play_SE_AGCA_ADD_FRASK_PURPLE";
                /// <summary>金フラッシュ</summary>
                public static readonly string PlayShowFraskGold = "Play_SE_AGCA_ADD_FRASK_GOLD";
                /// <summary>複数adv～</summary>
                public static readonly string PlayMultiSinceFlush = "Play_SE_AGCA_MULTI_1";
                /// <summary>複数～adv前</summary>
                public static readonly string PlayMultiFromFlush = "Play_SE_AGCA_MULTI_2";
                /// <summary>３等級</summary>
                public static readonly string PlayMultiResultRare3 = "Play_SE_AGCA_MULTI_RESULT_3";
                /// <summary>４等級</summary>
                public static readonly string PlayMultiResultRare4 = "Play_SE_AGCA_MULTI_RESULT_4";
                /// <summary>５等級</summary>
                public static readonly string PlayMultiResultRare5 = "Play_SE_AGCA_MULTI_RESULT_5";
            }
            /// <summary>
            /// 将の強化
            /// </summary>
            public class PowerUp
            {
                /// <summary>強化ボタンゲージ</summary>
                public static readonly string PlayGauge = "Play_SE_KYOUKA_GAUGE";
                /// <summary>強化ボタンゲージ</summary>
                public static readonly string StopGauge = "Stop_SE_KYOUKA_GAUGE";
                /// <summary>Lv＋1</summary>
                public static readonly string PlayLvup = "Play_SE_KYOUKA_LVUP";
                /// <summary>強化ボタンタップ</summary>
                public static readonly string PlayStartPowerup = "Play_SE_KYOUKA_TAP";
                /// <summary>ラックアップ成功　大文字＋Lucky UP!</summary>
                public static readonly string PlayLuckup = "Play_SE_KYOUKA_LUKUP";
            }
            /// <summary>
            /// 転職
            /// </summary>
            public class JobTree
            {
                /// <summary>ラインがつながる</summary>
                public static readonly string PlayLineLinking = "Play_SE_JT_LINE";
                /// <summary>ラインがつながる</summary>
                public static readonly string PlayLineLinked = "Play_SE_JT_FLASH";
                /// <summary>変化開始等級６</summary>
                public static readonly string PlayStartEvolutionRarity6 = "Play_SE_JT_EVO_6";
                /// <summary>変化開始等級５</summary>
                public static readonly string PlayStartEvolutionRarity5 = "Play_SE_JT_EVO_5";
                /// <summary>変化開始等級４</summary>
                public static readonly string PlayStartEvolutionRarity4 = "Play_SE_JT_EVO_4";
                /// <summary>変化開始等級３以下</summary>
                public static readonly string PlayStartEvolutionLowRarity = "Play_SE_JT_EVO_3";
            }
            /// <summary>
            /// 転職ボーナス
            /// </summary>
            public class MasterBonus
            {
                /// <summary>JOBマスター</summary>
                public static readonly string PlayJobMaster = "Play_SE_RESULT_JOB_MASTER";
            }
            /// <summary>
            /// ログインボーナス
            /// </summary>
            public class LoginBonus
            {
                /// <summary>タイトル文字表示（ログインボーナス）</summary>
                public static readonly string LoginBonusTitleLetter = "Play_SE_LB_OBI_TITLE";
                /// <summary>タイトル文字表示（イベント）</summary>
                public static readonly string EventLoginTitleLetter = "Play_SE_LB_OBI_BONUS";
                /// <summary>アイテムフラッシュ</summary>
                public static readonly string ItemFlash = "Play_SE_LB_ITEM_FLASH";
                /// <summary>次の日ボタンタップ</summary>
                public static readonly string NextLetter = "Play_SE_LB_NEXT";
                /// <summary>取得しました！</summary>
                public static readonly string GetLetter = "Play_SE_LB_GET";
            }
            /// <summary>
            /// ビンゴ
            /// </summary>
            public class Bingo
            {
                /// <summary>チャレンジクリア</summary>
                public static readonly string ChallengeClearLetter = "Play_SE_BNG_CHALLENGE_CLEAR";
                /// <summary>抽選エフェクト</summary>
                public static readonly string LotteryEffect = "Play_SE_BNG_LOTTERY";
                /// <summary>パネル開封演出開始</summary>
                public static readonly string PanelOpen = "Play_SE_BNG_OPEN";
                /// <summary>ラインエフェクト</summary>
                public static readonly string LineEffect = "Play_SE_BNG_LINE";
                /// <summary>ビンゴ文字表示</summary>
                public static readonly string BingoLetter = "Play_SE_BNG_BINGO";
                /// <summary>ビンゴ達成フラッシュ</summary>
                public static readonly string CompleteFlash = "Play_SE_BNG_COMP_SPLASH";
                /// <summary>ビンゴ達成文字表示</summary>
                public static readonly string CompleteLetter = "Play_SE_BNG_COMP_MOJI";
            }
            /// <summary>
            /// 川党の輪符
            /// </summary>
            public class Accessory
            {
                /// <summary>輪付すべて合成開始</summary>
                public static readonly string PlayBeginComposition = "Play_SE_RENKIN_ALL";
                /// <summary>輪付けすべて合成完了</summary>
                public static readonly string PlayShowSuccessLabel = "Play_SE_RENKIN_SUCCESS";
            }
            /// <summary>
            /// リザルト
            /// </summary>
            public class Result
            {
                /// <summary>経験値が手持ちに下がる「タタタタ…」</summary>
                public static readonly string PlayExpPlus = "Play_SE_RESULT_EXP_PLUS";
                /// <summary>レベルUP表示</summary>
                public static readonly string PlayLevelUp = "Play_SE_RESULT_JOB_LVUP";
                /// <summary>職業の経験値を減らしている音</summary>
                public static readonly string PlayExpBar = "Play_SE_RESULT_EXP_BAR";
                /// <summary>職業の経験値を減らしている音</summary>
                public static readonly string StopExpBar = "Stop_SE_RESULT_EXP_BAR";
                /// <summary>キャラの経験値を減らしている音</summary>
                public static readonly string PlayPersonExpBar = "Play_SE_RESULT_RANK_BAR";
                /// <summary>キャラの経験値を減らしている音</summary>
                public static readonly string StopPersonExpBar = "Stop_SE_RESULT_RANK_BAR";
                /// <summary>ランクUP表示</summary>
                public static readonly string PlayRankUp = "Play_SE_RESULT_RANK_LVUP";
                /// <summary>アイテム入手</summary>
                public static readonly string PlayBoxShow = "Play_SE_RESULT_TBOX_ARR";
                /// <summary>ラックフラッシュ</summary>
                public static readonly string PlayLuckFlush = "Play_SE_RESULT_TBOX_ADD";
                /// <summary>箱から出る</summary>
                public static readonly string PlayBoxOpen = "Play_SE_RESULT_TBOX_OPEN";
                /// <summary>箱から出る（ラック）</summary>
                public static readonly string PlayBoxOpenByLuck = "Play_SE_RESULT_TBOX_R_OPEN";
                /// <summary>ゴールド増加</summary>
                public static readonly string PlayGoldCountUp = "Play_SE_RESULT_GOLD_BAR";
                /// <summary>クエストスコア表示</summary>
                public static readonly string PlayScoreShow = "Play_SE_RESULT_QUEST_SCORE";
                /// <summary>ベストスコア表示</summary>
                public static readonly string PlayBestScore = "Play_SE_RESULT_BEST_SCORE";
                /// <summary>スキルボーナス</summary>
                public static readonly string PlaySkillBonus = "Play_SE_RESULT_SKILLBONUS";
                /// <summary>ミッションクリア星光る</summary>
                public static readonly string PlayMissionClearPrefix = "Play_SE_RESULT_MISSION_STAR_";
            }
            /// <summary>
            /// クエスト
            /// </summary>
            public class Quest
            {
                /// <summary>
                /// Groups battle-screen SE names; the simple name Common also appears as Bgm.Common
                /// and Se.Common, so callers must use the full path. For example,
                /// SoundEvents.Se.Quest.Common.PlayWin gives "Play_SE_WIN_01", while
                /// SoundEvents.Bgm.Quest.PlayWin gives "Play_BGM_WIN_01", a different event. Inside
                /// these nested classes, a bare System refers to the sibling nested class named
                /// System rather than the .NET System namespace, so any framework type used here
                /// would need global::System. Fields in this class that have no summary follow the
                /// same naming pattern as their documented neighbours.
                /// </summary>
                public class Common
                {
                    /// <summary>敵出現時</summary>
                    public static readonly string PlayEnemyName = "Play_SE_BTL_EN_NAME";
                    /// <summary>「自動」文字表示</summary>
                    public static readonly string PlayAutoSkill = "Play_SE_BTL_AUTO_SKILL";
                    /// <summary>wave数表示</summary>
                    public static readonly string PlayWaveCount = "Play_SE_BTL_WAVE_COUNT";
                    /// <summary>パネル出現アニメ</summary>
                    public static readonly string PlayPanelShow = "Play_SE_BTL_PANEL_ON";
                    /// <summary>パネル退場アニメ（通常）</summary>
                    public static readonly string PlayPanelHide = "Play_SE_BTL_PANEL_OFF";
                    /// <summary>パネル退場アニメ（割れる）</summary>
                    public static readonly string PlayPanelCrash = "Play_SE_BTL_PANEL_BREAK";
                    /// <summary>パネル退場アニメ（割れる少し）</summary>
                    public static readonly string PlayPanelCrashLittle = "Play_SE_BTL_PANEL_BREAK_S";
                    /// <summary>パネルは敵の攻撃対象に出る音</summary>
                    public static readonly string PlayEnemyTarget = "Play_SE_BTL_ENEMY_TARGET";
                    /// <summary>ネクストチェイン数の表示</summary>
                    public static readonly string PlayChainCount = "Play_SE_BTL_CHAIN_COUNT";
                    /// <summary>ネクストチェイン数の表示終了</summary>
                    public static readonly string PlayChainCountFinish= "Play_SE_BTL_CHAIN_COUNT_FINISH";
                    /// <summary>「NextTurn!」文字表示</summary>
                    public static readonly string PlayNextTurn = "Play_SE_BTL_NEXT_TURN";
                    /// <summary>敵ターンにに移行</summary>
                    public static readonly string PlayEnemyTurn = "Play_SE_BTL_ENEMY_TURN";
                    /// <summary>自分のターン</summary>
                    public static readonly string PlayMyTurn = "Play_SE_MLT_MYTURN";
                    /// <summary>マナゲージ増加</summary>
                    public static readonly string PlayManaBurstCharge = "Play_SE_BTL_MANA_GAUGE_A";
                    /// <summary>マナゲージ増加</summary>
                    public static readonly string PlayManaBurstGaugeUp = "Play_SE_BTL_MANA_GAUGE_B";
                    /// <summary>満タン</summary>
                    public static readonly string PlayManaBurstGaugeMax = "Play_SE_BTL_MANA_GAUGE_C";
                    /// <summary>マナバースト開始</summary>
                    public static readonly string PlayManaBurstBegin = "Play_SE_BTL_FEVER_IN";
                    /// <summary>マナバースト終了</summary>
                    public static readonly string PlayManaBurstEnd = "Play_SE_BTL_FEVER_OUT";
                    /// <summary>マナバーストカットイン</summary>
                    public static readonly string PlayManaBurstCutIn = "Play_SE_BTL_FEVER_CUTIN";
                    /// <summary>マナバースト攻撃</summary>
                    public static readonly string PlayManaBurstAttack = "Play_SE_BTL_FEVER_ATTACK";
                    /// <summary>パネル面が回る</summary>
                    public static readonly string PlayPanelRoll = "Play_SE_BTL_PANEL_ROLL";
                    /// <summary>チェインの結果の文字とエフェクト</summary>
                    public static readonly string PlayChainResult = "Play_SE_BTL_CHAIN_RESULT";
                    /// <summary>
                    /// First of five numbered chain-result events, separate from the unnumbered
                    /// PlayChainResult just above. Its string is that event name plus "_1". Playing
                    /// this one does not also play the unnumbered event, because each field is its
                    /// own string and nothing here links them.
                    /// </summary>
                    public static readonly string PlayChainResult1 = "Play_SE_BTL_CHAIN_RESULT_1";
                    /// <summary>
                    /// Second numbered chain-result variant. The field suffix and the string suffix
                    /// match ("2" and "_2"), so a caller that picks among these by a number maps 2
                    /// to this field. Keeping the digit in the name and the value in step is what
                    /// lets such a mapping stay correct.
                    /// </summary>
                    public static readonly string PlayChainResult2 = "Play_SE_BTL_CHAIN_RESULT_2";
                    /// <summary>
                    /// Third numbered variant; the digits run 1 to 5 with none skipped. So for a
                    /// count of 3, this is the field whose string ends in "_3".
                    /// </summary>
                    public static readonly string PlayChainResult3 = "Play_SE_BTL_CHAIN_RESULT_3";
                    /// <summary>
                    /// Fourth numbered variant. There is no array or lookup in this file, so a
                    /// caller choosing among the five must name each field or build the string
                    /// itself. For example, "Play_SE_BTL_CHAIN_RESULT_" + 4 yields this same value.
                    /// </summary>
                    public static readonly string PlayChainResult4 = "Play_SE_BTL_CHAIN_RESULT_4";
                    /// <summary>
                    /// Fifth and last numbered variant; no field here covers 0 or anything above 5.
                    /// Any value outside 1 to 5 therefore has no matching event name in this class
                    /// and needs its own handling where the choice is made.
                    /// </summary>
                    public static readonly string PlayChainResult5 = "Play_SE_BTL_CHAIN_RESULT_5";
                    /// <summary>ゲームオーバー「G A M E（溜め）O V E R」</summary>
                    public static readonly string PlayGameOver = "Play_SE_BTL_GAMEOVER";
                    /// <summary>戦力ゲージ減少</summary>
                    public static readonly string PlayRevival = "Play_SE_BTL_REVIVE";
                    /// <summary>戦力少ない</summary>
                    public static readonly string PlayWarning = "Play_SE_BTL_WORNING";
                    /// <summary>エネミーターン数カウント</summary>
                    public static readonly string PlayEnemyTurnCount = "Play_SE_BTL_EN_COUNTDOWN";
                    /// <summary>TIME残りわずか</summary>
                    public static readonly string PlayTimeDanger = "Play_SE_BTL_TIME_DANGER";
                    /// <summary>TIME残りわずか</summary>
                    public static readonly string StopTimeDanger = "Stop_SE_BTL_TIME_DANGER";
                    /// <summary>タイムゲージ残りわずか</summary>
                    public static readonly string PlayTimePauseDanger = "Play_SE_BTL_TIME_PAUSE";
                    /// <summary>
                    /// Stop twin of PlayTimePauseDanger, identical except for the Stop_ prefix. It
                    /// is a different pair from PlayTimeDanger/StopTimeDanger ("TIME_DANGER" vs
                    /// "TIME_PAUSE"). Stopping one of the two warnings needs the Stop name of that
                    /// same pair; sending the other pair's Stop name leaves this one playing.
                    /// </summary>
                    public static readonly string StopTimePauseDanger = "Stop_SE_BTL_TIME_PAUSE";
                    /// <summary>戦力残りわずか</summary>
                    public static readonly string PlayHpDanger = "Play_SE_BTL_HP_DANGER";
                    /// <summary>勝利</summary>
                    public static readonly string PlayWin = "Play_SE_WIN_01";
                    /// <summary>ストッパー使用時</summary>
                    public static readonly string PlayObstruct = "Play_SE_BTL_PANEL_OBSTRUCT";
                    /// <summary>
                    /// Battle-panel event that shares the "Play_SE_BTL_PANEL_" prefix with
                    /// PlayObstruct and the other panel sounds. This file defines no Stop_ twin for
                    /// it, so callers have no per-event stop name for it here. If one is needed,
                    /// the group-wide SYS_STOP_SE or SYS_STOP_FIELD_ALL names in Bgm.System are the
                    /// only stop options in this file.
                    /// </summary>
                    public static readonly string PlayMightyOn = "Play_SE_BTL_PANEL_MIGHTY_ON";
                    /// <summary>
                    /// Companion to PlayMightyOn with the same "Play_SE_BTL_PANEL_MIGHTY_" prefix
                    /// and a different last word, "TOUCH" instead of "ON". The two are separate
                    /// strings, so playing one never triggers the other. As with PlayMightyOn, no
                    /// Stop_ twin is defined here.
                    /// </summary>
                    public static readonly string PlayMightyTouch = "Play_SE_BTL_PANEL_MIGHTY_TOUCH";
                }
                /// <summary>
                /// Enemy
                /// </summary>
                public class Enemy
                {
                    /// <summary>共通撃破SE小</summary>
                    public static readonly string PlayDeathSmall = "Play_SE_EN_COM_DTH_S";

                    /// <summary>共通撃破SE中</summary>
                    public static readonly string PlayDeathMiddle = "Play_SE_EN_COM_DTH_M";

                    /// <summary>共通撃破SE大（ボス）</summary>
                    public static readonly string PlayDeathLarge = "Play_SE_EN_BOSS_DTH";

                    /// <summary>敵防御力アップ</summary>
                    public static readonly string PlayEnemyDefUp = "Play_SE_EN_DEFUP";
                    /// <summary>敵攻撃力アップ</summary>
                    public static readonly string PlayEnemyAtkUp = "Play_SE_EN_ATKUP";
                    /// <summary>敵停止</summary>
                    public static readonly string PlayEnemyStun = "Play_SE_EN_STUN";
                    /// <summary>敵回復</summary>
                    public static readonly string PlayEnemyHeal = "Play_SE_EN_HEAL";

                    /// <summary>コインドロップ音</summary>
                    public static readonly string PlayDropCoin = "Play_SE_DROP_COIN";
                    /// <summary>宝箱ドロップ音</summary>
                    public static readonly string PlayDropItem = "Play_SE_DROP_TBOX";
                    /// <summary>宝箱ドロップ音（虹色の方）</summary>
                    public static readonly string PlayDropItemRare = "Play_SE_DROP_TBOX_R";
                    /// <summary>コインカウント</summary>
                    public static readonly string PlayCoinCount = "Play_SE_DROP_COIN_COUNT_ST";
                    /// <summary>コイン増減終了</summary>
                    public static readonly string StopCoinCount = "Play_SE_DROP_COIN_COUNT_ED";
                    /// <summary>コインカウント停止（共通）</summary>
                    public static readonly string ForceStopCoinCount = "SYS_STOP_DROP_COIN_COUNT";
                    /// <summary>宝箱カウント</summary>
                    public static readonly string PlayDropItemCount = "Play_SE_DROP_TBOX_COUNT";

                }
                /// <summary>
                /// Player
                /// </summary>
                public class Player
                {
                    /// <summary>プレイヤー移動(SE2レイヤー・キューにSetPanelを入れる)</summary>
                    public static readonly string PlayPanelMove = "Play_SE_J_COM_CHAIN_AURA";
                    ///<summary>プレイヤー移動(SE2レイヤー止める用)</summary>
                    public static readonly string StopPanelMove = "Stop_SE_J_COM_CHAIN_AURA";

                    /// <summary>マナブースト発動中のピッチ下げ</summary>
                    public static readonly string PitchDown = "SYS_SET_RUN_PITCH_DOWN";
                    /// <summary>マナブースト発動中のピッチ上げ</summary>
                    public static readonly string PitchUp = "SYS_SET_RUN_PITCH_UP";

                    /// <summary>スキルMAX演出</summary>
                    public static readonly string PlaySkillMax = "Play_SE_J_COM_SKILL_MAX";
                    /// <summary>カットイン演出</summary>
                    public static readonly string PlayCutIn = "Play_SE_J_COM_SKILL_CUTIN";
                    /// <summary>ノックバック前のフラッシュ</summary>
                    public static readonly string PlaySkillFlash = "Play_SE_J_COM_SKILL_OUTFLASH";
                    /// <summary>チェインタップ音1</summary>
                    public static readonly string PlayChain1 = "Play_SE_J_COM_CHAIN_TOUCH_1";
                    /// <summary>チェインタップ音2</summary>
                    public static readonly string PlayChain2 = "Play_SE_J_COM_CHAIN_TOUCH_2";
                    /// <summary>チェインタップ音3</summary>
                    public static readonly string PlayChain3 = "Play_SE_J_COM_CHAIN_TOUCH_3";
                    /// <summary>ジャンプ</summary>
                    public static readonly string PlayJump = "Play_SE_J_COM_JUMP";
                }
                /// <summary>
                /// Status
                /// </summary>
                public class Status
                {
                    /// <summary>まだ戦える演出</summary>
                    public static readonly string PlayContinue = "Play_SE_J_COM_REVIVE";
                    /// <summary>ぼうぎょ状態にかかる音</summary>
                    public static readonly string PlayProtect = "Play_SE_J_COM_PROTECT";
                    /// <summary>どく状態にかかる音</summary>
                    public static readonly string PlayPoison = "Play_SE_BTL_PANEL_POISON";
                    /// <summary>まひ状態にかかる音</summary>
                    public static readonly string PlayStun = "Play_SE_J_COM_STUN";
                    /// <summary>ひょうけつ状態にかかる音</summary>
                    public static readonly string PlayFreeze = "Play_SE_BTL_PANEL_ICE";
                    /// <summary>かいふく状態にかかる音</summary>
                    public static readonly string PlayHeal = "Play_SE_J_COM_HEAL";
                    /// <summary>ふういん状態にかかる音</summary>
                    public static readonly string PlaySeal = "Play_SE_J_COM_SEAL";
                    /// <summary>ほのお状態にかかる音</summary>
                    public static readonly string PlayBurn = "Play_SE_BTL_PANEL_FIRE";
                    /// <summary>やみ状態にかかる音</summary>
                    public static readonly string PlayDark = "Play_SE_BTL_PANEL_DARK";
                    /// <summary>攻撃UP状態にかかる音</summary>
                    public static readonly string PlayAtkUp = "Play_SE_J_COM_ATKUP";
                    /// <summary>防御UP状態にかかる音</summary>
                    public static readonly string PlayDefUp = "Play_SE_J_COM_DEFUP";
                    /// <summary>攻撃DOWN状態にかかる音</summary>
                    public static readonly string PlayAtkDown = "Play_SE_J_COM_ATKDWN";
                    /// <summary>防御DOWN状態にかかる音</summary>
                    public static readonly string PlayDefDown = "Play_SE_J_COM_DEFDWN";
                    /// <summary>時間増やす状態にかかる音</summary>
                    public static readonly string PlayTimerUp = "Play_SE_J_COM_CLOCKUP";
                    /// <summary>戦力+状態にかかる音</summary>
                    public static readonly string PlayLifeUp = "Play_SE_J_COM_STHEAL";
                    /// <summary>かいふく状態にかかる音</summary>
                    public static readonly string PlayHealStatus = "Play_SE_J_COM_STHEAL";
                    /// <summary>戦力防御状態にかかる音</summary>
                    public static readonly string PlayProtectStatus = "Play_SE_J_COM_STDEF";
                    /// <summary>戦力防御状態にかかる音</summary>
                    public static readonly string PlayProtectDebuf = "Play_SE_J_COM_DEBUFFCUT";
                }
                /// <summary>
                /// System
                /// </summary>
                public class System
                {
                    /// <summary>
                    /// 音の大きさを小さくする
                    /// ボスバトルで不気味な音がランダムに流れる用
                    /// </summary>
                    public static readonly string RunMute = "SYS_SET_RUN_MUTE";
                    /// <summary>
                    /// 音の大きさをもとに戻す
                    /// ボスバトルで不気味な音がランダムに流れる用
                    /// </summary>
                    public static readonly string RunUnmute = "SYS_SET_RUN_UNMUTE";
                    /// <summary>
                    /// 音を遠くにする
                    /// ボスバトルで不気味な音がランダムに流れる用
                    /// </summary>
                    public static readonly string RunFar = "SYS_SET_RUN_FAR";
                    /// <summary>
                    /// 音をもとに戻す
                    /// ボスバトルで不気味な音がランダムに流れる用
                    /// </summary>
                    public static readonly string RunNear = "SYS_SET_RUN_NEAR";

                    /// <summary>
                    /// サウンドが遅くなる効果を有効にする
                    /// </summary>
                    public static readonly string SoundFilterOn = "SYS_FILTER_ON";

                    /// <summary>
                    /// サウンドが遅くなる効果を無効にする
                    /// </summary>
                    public static readonly string SoundFilterOff = "SYS_FILTER_OFF";
                }
            }
            /// <summary>
            /// シナリオ
            /// </summary>
            public class Scenario
            {
                /// <summary>エモーション1びっくり！</summary>
                public static readonly string PlayExclamation = "Play_SE_SCE_EMO_01";
                /// <summary>エモーション2はてな？</summary>
                public static readonly string PlayQuestion = "Play_SE_SCE_EMO_02";
                /// <summary>エモーション3はわわ</summary>
                public static readonly string PlayHappen = "Play_SE_SCE_EMO_03";
                /// <summary>エモーション4＾－＾</summary>
                public static readonly string PlayHeart = "Play_SE_SCE_EMO_04";
                /// <summary>エモーション5たらぁ…</summary>
                public static readonly string PlaySweat = "Play_SE_SCE_EMO_05";
                /// <summary>エモーション6怒り</summary>
                public static readonly string PlayAngry = "Play_SE_SCE_EMO_06";
                /// <summary>エモーション7ラ～ラ～ラ～（音符なし）</summary>
                public static readonly string PlayLive = "Play_SE_SCE_EMO_07";
                /// <summary>エモーション8ラ～ラ～ラ～（音符つき）</summary>
                public static readonly string PlayNote = "Play_SE_SCE_EMO_08";
                /// <summary>エモーション9ガーン</summary>
                public static readonly string PlayShock = "Play_SE_SCE_EMO_09";
                /// <summary>エモーション10・・・</summary>
                public static readonly string PlayUnclear = "Play_SE_SCE_EMO_10";
                /// <summary>エモーション11むぅ～（イライラ）</summary>
                public static readonly string PlayImpatience = "Play_SE_SCE_EMO_11";
                /// <summary>エモーション12！ ！ ！（びっくり）</summary>
                public static readonly string PlayPerceive = "Play_SE_SCE_EMO_12";
                /// <summary>エモーション13モジモジ</summary>
                public static readonly string PlayShyly = "Play_SE_SCE_EMO_13";
                /// <summary>エモーション14zzZ</summary>
                public static readonly string PlaySleep = "Play_SE_SCE_EMO_14";
                /// <summary>エモーション15☆☆☆（目がキラキラ）</summary>
                public static readonly string PlayTwinkle = "Play_SE_SCE_EMO_15";
                /// <summary>エモーション16シュポッ！（きせる）</summary>
                public static readonly string PlaySmoke = "Play_SE_SCE_EMO_16";
                /// <summary>汎用選択肢</summary>
                public static readonly string PlaySelect = "Play_SE_SCE_SELECTION";
            }
            /// <summary>
            /// クエスト選択
            /// </summary>
            public class QuestMap
            {
                /// <summary>ステージを選択した時</summary>
                public static readonly string PlayMapOpenStage = "Play_SE_MAP_OPEN_STAGE";
                /// <summary>エリアを拡大させた時</summary>
                public static readonly string PlayMapOpenArea = "Play_SE_MAP_OPEN_AREA";
                /// <summary>難易度ポップアップ出現時</summary>
                public static readonly string PlayMapPopDifficulty = "Play_SE_MAP_POP_DIFFCULTY";
                /// <summary>エリアを選んだ時</summary>
                public static readonly string PlayMapPopArea = "Play_SE_MAP_POP_AREA";
                /// <summary>難易度選択時</summary>
                public static readonly string PlayMapCharaWarp = "Play_SE_MAP_CHA_WARP";
            }
        }
        /// <summary>
        /// VOICE
        /// </summary>
        public class Voice
        {
            /// <summary>
            /// 川党の輪符：少女
            /// </summary>
            public class AccessoryGirl
            {
                /// <summary>挨拶</summary>
                public static readonly string PlayGreeting = "Play_VOX_SHOP_GCA_01";
                /// <summary>開始</summary>
                public static readonly string PlayBegin = "Play_VOX_SHOP_GCA_02";
                /// <summary>結果</summary>
                public static readonly string PlayResult = "Play_VOX_SHOP_GCA_03";
            }
            /// <summary>
            /// 忍具屋：忍法女子
            /// </summary>
            public class ShopGirl
            {
                /// <summary>挨拶</summary>
                public static readonly string PlayGreeting = "Play_VOX_SHOP_ITEM_01";
            }
            /// <summary>
            /// 召喚用のボイス
            /// </summary>
            public class SummonGacha
            {
                /// <summary>開始</summary>
                public static readonly string PlayBegin = "Play_VOX_COM_25_AA";
            }
            /// <summary>
            /// アイテム交換：サポるんジャー
            /// </summary>
            public class ItemExchangeGirl
            {
                /// <summary>挨拶</summary>
                public static readonly string PlayGreeting = "Play_VOX_SHOP_TRADE_01";
            }
            /// <summary>
            /// キャラクター共通ボイス
            /// </summary>
            public class CharacterCommonVoice
            {
                /// <summary>手裏剣</summary>
                public static readonly string GetCharacter = "Play_VOX_GCA_01_";
                /// <summary>手裏札</summary>
                public static readonly string GetJob = "Play_VOX_GCA_02_";
                /// <summary>挨拶</summary>
                public static readonly string Greeting = "Play_VOX_MYP_01_";
                /// <summary>攻撃</summary>
                public static readonly string Attack = "Play_VOX_ATK_01_";
                /// <summary>スキル攻撃</summary>
                public static readonly string SkillAttack = "Play_VOX_SKL_01_";
                /// <summary>スキル支援</summary>
                public static readonly string SkillSupport = "Play_VOX_SKL_02_";
                /// <summary>ダメージ</summary>
                public static readonly string Damage = "Play_VOX_DMG_01_";
                /// <summary>チェイン</summary>
                public static readonly string Chain = "Play_VOX_CHN_01_";
                /// <summary>死亡</summary>
                public static readonly string Death = "Play_VOX_DTH_01_";
                /// <summary>クエスト開始</summary>
                public static readonly string QuestStart = "Play_VOX_BTST_01_";
                /// <summary>クエスト終了</summary>
                public static readonly string QuestEnd = "Play_VOX_BTED_01_";
                /// <summary>おひまな時</summary>
                public static readonly string Waiting = "Play_VOX_IDL_01_";
                /// <summary>スキル最大</summary>
                public static readonly string SkillMax = "Play_VOX_SKLMAX_01_";

                /// <summary>
                /// Shared prefix for common voice events. Unlike the per-character fields above it,
                /// it has no category part after "VOX_", only "COM_". SummonGacha.PlayBegin is
                /// built on the same prefix: CommonPrefix + "25_AA" gives "Play_VOX_COM_25_AA",
                /// exactly that field's value. If this prefix changes, any names built from it
                /// drift away from the literal in SummonGacha unless both are updated together.
                /// </summary>
                public static readonly string CommonPrefix = "Play_VOX_COM_";
            }
        }
    }

    /// <summary>
    /// Holds sound-engine parameter names, not event names: each value starts with "VOL_" rather
    /// than Play_, Stop_ or SYS_, and names a master volume for BGM, SE or VOX. It is a separate
    /// top-level class, so it is reached as SoundParams.System.VolumeBgm. Its nested System class
    /// shares its simple name with SoundEvents.Bgm.System and SoundEvents.Se.Quest.System, so a
    /// using directive that brings in both containing types makes a bare System ambiguous.
    /// </summary>
    public class SoundParams
    {
        /// <summary>
        /// システム
        /// </summary>
        public class System
        {
            /// <summary>ボリューム BGM</summary>
            public static readonly string VolumeBgm = "VOL_BGM_MASTER";
            /// <summary>ボリューム SE</summary>
            public static readonly string VolumeSe = "VOL_SE_MASTER";
            /// <summary>ボリューム VOX</summary>
            public static readonly string VolumeVox = "VOL_VOX_MASTER";
        }
    }
}

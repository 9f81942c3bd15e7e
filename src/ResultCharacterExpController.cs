/*
 * Drives one character's experience bar on the result screen. Init stores the level, the level cap
 * and the earned experience, and fills the labels. For the player's own character it arms the bar
 * with callbacks; for any other character it hides the bar and marks the controller finished.
 * StartExpTransition shows the experience popup, adds the bonus effect when the rate is above 1,
 * and runs the bar. The bar reports each level gained through LevelUp and the end through
 * EndTransitionExp, while SkipExpTransition jumps to the end and applies all gained levels at
 * once. Init is expected to run first, since the other methods read the level, cap and bar state
 * it sets.
 */
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// 各キャラクターの獲得経験値の演出を制御します
/// </summary>
public class ResultCharacterExpController : MonoBehaviour
{
    /// <summary>経験値エフェクトのPath</summary>
    private static readonly string ExpEffectPrefab = "Default/Effects/Prefabs/Home/QuestResult/2120101010/2120101010";
    /// <summary>レベルアップエフェクトのPath</summary>
    private static readonly string LevelUpEffectPrefab = "Default/Effects/Prefabs/Home/QuestResult/2120101020/2120101020";
    /// <summary>経験値spアクティベートエフェクトのPath</summary>
    private static readonly string EffectActivateEffectPrefab = "Default/Effects/Prefabs/Home/QuestResult/2120101100/2120101100";
    /// <summary>経験値エフェクトのオフセット</summary>
    private static readonly Vector3 ExpEffectOffset = new Vector3(0, -30, 0);
    /// <summary>レベルアップエフェクトのオフセット</summary>
    private static readonly Vector3 LevelUpEffectOffset = new Vector3(0, 312, 0);
    /// <summary>経験値spのオフセット</summary>
    private static readonly Vector3 EffectActivateEffectOffset = new Vector3(0, -10, 0);
    /// <summary>経験値エフェクトの経験値文字列の前に出る文字列</summary>
    private static readonly string ExpHeadString = Localizer.Translate(DictionaryKeys.Quest.Exp);
    /// <summary>キャラクターのレベルの文字列</summary>
    private static readonly string LevelText = Localizer.Translate(DictionaryKeys.Profile.Level) + " ";
    /// <summary>MAXレベルの文字列</summary>
    private static readonly string LevelMaxText = Localizer.Translate(DictionaryKeys.Common.Max);
    /// <summary>MAXレベルのフォントカラー</summary>
    private static readonly Color LevelMaxFontColor = Color.red;

    /// <summary>
    /// 経験値アニメーションを制御するコンポーネント
    /// inspecter用
    /// </summary>
    [ObjectLabel("経験値バー", typeof(ExpBarTransition))]
    [SerializeField]
    private JobExpBarTransition expBar;
    /// <summary>
    /// プレイヤー番号を表示するラベル
    /// inspecter用
    /// </summary>
    [ObjectLabel("プレイヤー番号", typeof(UILabel))]
    [SerializeField]
    private UILabel playerLabel;
    /// <summary>
    /// 運ラベルのコンテナ
    /// inspecter用
    /// </summary>
    [ObjectLabel("運ラベルのコンテナ", typeof(GameObject))]
    [SerializeField]
    private GameObject luckContainer;
    /// <summary>
    /// 運を反映するラベル
    /// inspecter用
    /// </summary>
    [ObjectLabel("運ラベル", typeof(UILabel))]
    [SerializeField]
    private UILabel luckNum;
    /// <summary>
    /// キャラクターのレベルを表示するラベル
    /// inspecter用
    /// </summary>
    [ObjectLabel("レベル", typeof(UILabel))]
    [SerializeField]
    private UILabel levelLabel;
    /// <summary>
    /// 成長オーラ
    /// inspecter用
    /// </summary>
    [ObjectLabel("成長オーラ", typeof(GameObject))]
    [SerializeField]
    private GameObject levelupAura;

    /// <summary>バーの終了判定</summary>
    public bool IsEnd { get; private set; }
    /// <summary>レベルがMAXのキャラクターかどうか</summary>
    public bool IsLevelMax { get { return level == maxLevel; } }

    /// <summary>獲得した経験値</summary>
    private int getExp;
    /// <summary>現在のキャラクターのレベル</summary>
    private int level;
    /// <summary>レベルの上限</summary>
    private int maxLevel;
    /// <summary>経験値spの獲得可否</summary>
    private bool isEffectActivate;

    /// <summary>
    /// 経験値アニメーション開始前に各情報を登録する
    /// </summary>
    /// <param name="isViewLuck">運を表示するかどうか</param>
    /// <param name="job">経験値を反映するジョブ</param>
    /// <param name="getExp">獲得した経験値</param>
    /// <param name="expRate">経験値倍率</param>
    /// <param name="isMyCharacter">自分のキャラクターかどうか</param>
    /// <param name="playerNum">プレイヤー番号</param>
    public void Init(bool isViewLuck, Job job, int getExp, float expRate, bool isMyCharacter, string playerNum)
    {
        // Only an exactly empty string hides the number; null is not equal to string.Empty, so it
        // goes to the else branch and is assigned as the label text.
        if (playerNum == string.Empty)
        {
            playerLabel.gameObject.SetActive(false);
        }
        else
        {
            playerLabel.gameObject.SetActive(true);
            this.playerLabel.text = playerNum;
            if (isMyCharacter)
            {
                // The red number marks the player's own character; other players' labels keep
                // whatever color they already have.
                playerLabel.color = Jalvezo.Common.Colors.Base.Red;
            }
        }
        // The aura starts hidden and is played through EffectManager when a level is gained,
        // either in LevelUp or in SkipExpTransition.
        levelupAura.SetActive(false);
        luckContainer.SetActive(isViewLuck);
        luckNum.text = job.luck.ToString();
        level = job.level;
        // IsLevelMax compares level and maxLevel for exact equality, while StartExpTransition and
        // SetLevelText use >=, so a level above the cap still counts as max in those two.
        maxLevel = job.master.rarity_master.max_level;
        this.getExp = getExp;
        // SetLevelText reads both level and maxLevel, so it must run after the two assignments
        // above.
        SetLevelText();
        // The bonus effect is flagged only for a rate strictly above 1: 1.5 gives true, while 1.0
        // gives false.
        isEffectActivate = expRate > 1 ? true : false;
        // Only the player's own character animates; other characters end immediately so code
        // waiting on IsEnd is not held up.
        if (isMyCharacter)
        {
            if (IsLevelMax)
            {
                // At the cap the bar is initialised with zero experience and no callbacks, so
                // EndTransitionExp never fires; StartExpTransition sets IsEnd itself through its
                // level check instead.
                expBar.InitTransition(job, 0);
            }
            else
            {
                // The bar calls LevelUp once per level gained and EndTransitionExp when it
                // finishes; there is no end event.
                expBar.InitTransition(
                job,
                getExp,
                endEvent: null,
                levelUpEvent: LevelUp,
                transitionEndEvent: EndTransitionExp);
            }
        }
        else
        {
            // The bar's parent is hidden, which is also the object that the experience and
            // level-up effects attach to.
            expBar.transform.parent.gameObject.SetActive(false);
            IsEnd = true;
        }
    }

    /// <summary>
    /// ホーム画面での演出用の登録メソッド
    /// </summary>
    /// <param name="playerNum">プレイヤー番号</param>
    /// <param name="job">ジョブ情報</param>
    /// <param name="getExp">獲得した経験値</param>
    /// <param name="luck">運</param>
    public void Init(int playerNum, Peldaria.Job job, int getExp, int luck)
    {
        // Init for the home-screen presentation. It does not set playerLabel's text,
        // isEffectActivate or IsEnd, and it arms the bar with callbacks whatever the level is.
        levelupAura.SetActive(false);
        playerLabel.gameObject.SetActive(true);
        luckContainer.SetActive(true);
        luckNum.text = luck.ToString();
        level = job.level;
        maxLevel = job.master.rarity_master.max_level;
        this.getExp = getExp;
        SetLevelText();
        expBar.InitTransition(
            job,
            getExp,
            endEvent: null,
            levelUpEvent: LevelUp,
            transitionEndEvent: EndTransitionExp);
        // The bar's container is hidden right after the bar is armed.
        expBar.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// 経験値アニメーションを開始する
    /// </summary>
    public void StartExpTransition()
    {
        // Returns at once for other players' characters, which Init marks as ended, and for a bar
        // that has already finished.
        if (IsEnd)
            return;

        // A character at or above the cap never gets an end callback from the bar, so the end is
        // marked here.
        if (level >= maxLevel)
        {
            IsEnd = true;
            return;
        }

        if (!IsLevelMax)
        {
            // The popup shows the experience label followed by the earned amount, placed on the
            // bar's parent.
            ShowExpEffect();
            if (isEffectActivate)
                ShowEffectActivateEffect();
            // From here the bar drives the flow through LevelUp and EndTransitionExp.
            expBar.StartTransition();
        }
    }

    /// <summary>
    /// tapなどで経験値アニメーションをスキップする処理
    /// </summary>
    public void SkipExpTransition()
    {
        // アニメーションが始まってなければ呼ばない
        if (!expBar.IsUpdate)
        {
            // 表示しない
            IsEnd = true;
            // Marks the end even though the bar never started, so the result flow can move on.
            return;
        }

        // Skip returns how many levels the jump crossed. For example, level 10 with a return of 2
        // becomes 12, and SetLevelText switches to the max label if 12 reaches the cap.
        int levelUpCount = expBar.Skip();
        level += levelUpCount;
        SetLevelText();
        IsEnd = true;
        // One effect, aura and sound play however many levels were skipped through.
        if (levelUpCount > 0)
        {
            GameObject effect = EffectManager.Instance.Play(LevelUpEffectPrefab, expBar.transform.parent.gameObject, LevelUpEffectOffset);   
            EffectManager.Instance.Play(levelupAura);
            SoundManager.Instance.PostEvent(SoundEvents.Se.Result.PlayLevelUp);
        }
    }

    /// <summary>
    /// レベルが上がった時の処理
    /// </summary>
    private void LevelUp(int expOnGauge)
    {
        // Called by the bar once per level crossed during playback, so level stays in step with
        // the bar.
        level++;
        SetLevelText();

        // The level-up effect goes on the bar's parent, offset upward so it sits above the bar.
        var effect = EffectManager.Instance.Play(LevelUpEffectPrefab, expBar.transform.parent.gameObject, LevelUpEffectOffset);
        EffectManager.Instance.Play(levelupAura);
        SoundManager.Instance.PostEvent(SoundEvents.Se.Result.PlayLevelUp);
    }

    /// <summary>
    /// 経験値のアニメーションが終わった時の処理
    /// </summary>
    private void EndTransitionExp()
    {
        IsEnd = true;
    }

    /// <summary>
    /// 表示レベルを現在のレベルに合わせて表記を変更する
    /// </summary>
    private void SetLevelText()
    {
        // Any level at or above the cap shows the localized max text in red; otherwise the label
        // shows the level prefix and number in white.
        if (level >= maxLevel)
        {
            levelLabel.text = LevelMaxText;
            levelLabel.color = LevelMaxFontColor;
        }
        else
        {
            levelLabel.text = LevelText + level.ToString();
            levelLabel.color = Color.white;
        }
    }

    /// <summary>
    /// 経験値獲得量を表示するエフェクト
    /// </summary>
    private void ShowExpEffect()
    {
        // The effect's text is set only when its prefab carries a LabelEffectController; for
        // example, an earned amount of 120 shows the experience label followed by 120.
        var effect = EffectManager.Instance.Play(ExpEffectPrefab, expBar.transform.parent.gameObject, ExpEffectOffset);
        LabelEffectController ctrl = effect.GetComponent<LabelEffectController>();
        if (ctrl != null)
            ctrl.Text = ExpHeadString + getExp.ToString();
    }

    /// <summary>
    /// 経験値SPアクティベートのエフェクト
    /// </summary>
    private void ShowEffectActivateEffect()
    {
        // This bonus effect uses the same prefab path as the coin controller's bonus effect, with
        // its own offset, and plays the skill bonus sound.
        EffectManager.Instance.Play(EffectActivateEffectPrefab, expBar.transform.parent.gameObject, EffectActivateEffectOffset);
        SoundManager.Instance.PostEvent(SoundEvents.Se.Result.PlaySkillBonus);
    }

    private void Awake()
    {
    }
}

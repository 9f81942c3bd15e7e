/*
 * Static helpers for the quest board. They change panel colors and states along with their appear
 * or crash effects and sounds, answer adjacency and move-validity questions for units, and draw
 * random panel colors. Two Random fields hold shared state: colorTypeRandom feeds RandNext and
 * both color pickers, and specialPanelRandom feeds ExpandDarkPanel. SetRandomSeed must run before
 * any of these, or they hit a null field. Most repop and state-change helpers write the panel,
 * then call PanelAppearEffect, then PlayPanelApperSound, which chooses a sound from the state
 * first and from the color second.
 */
using System.Collections.Generic;
using System;
using Peldaria;
using Jalvezo.Common;

public static class QuestPanelUtil {

    /// <summary>
    /// 色を決定する処理で使用するランダムオブジェクト
    /// </summary>
    private static Random colorTypeRandom;

    /// <summary>
    /// 特殊パネルを決定する処理で使用するランダムオブジェクト
    /// </summary>
    private static Random specialPanelRandom;


    /// <summary>
    /// Separate generators keep the two sequences independent, so drawing dark-panel targets never
    /// shifts which colors come next. The same pair of seeds replays the same draws as long as the
    /// calls come in the same order.
    /// </summary>
    public static void SetRandomSeed(int colorSeed, int specialSeed)
    {
        colorTypeRandom = new Random(colorSeed);
        specialPanelRandom = new Random(specialSeed);
    }




    /// <summary>
    /// 各ユニットの乗っているパネルの色を、ユニットの有効なパネル色に設定する
    /// </summary>
    /// <param name="units">キャラ情報が保持したリスト</param>
    public static void SetPanelColorTypeFromCharacterTypes(List<QuestCharacterUnit> units)
    {
        foreach (QuestCharacterUnit unit in units)
        {
            // Only the color is written. No effect or sound plays, and the panel's state is left
            // as it is.
            unit.Panel.PanelColorType = unit.ValidPanelType;
        }
    }

    /// <summary>
    /// ランダムから取得した引数の値未満のランダム値を返す。
    /// </summary>
    /// <param name="maxValue">ランダムの最大値</param>
    public static int RandNext(int maxValue)
    {
        // maxValue is exclusive: RandNext(3) gives 0, 1 or 2, RandNext(0) gives 0, and a negative
        // value throws. It draws from the color generator, so every call changes the colors that
        // GetRandomPanelColorType returns later.
        return colorTypeRandom.Next(maxValue);
    }

    /// <summary>
    /// 引数srcに対して、対象panelが隣接しているかどうか
    /// </summary>
    /// <param name="srcPanel">基点のパネル</param>
    /// <param name="dstPanel">対象のパネル</param>
    public static bool IsAdjoining(QuestPanel srcPanel, QuestPanel dstPanel)
    {
        List<QuestPanel> panels = GetAroundPanels(srcPanel);
        foreach(QuestPanel panel in panels)
        {
            // A panel counts as adjoining when it appears in srcPanel's neighbor list, compared
            // with Equals.
            if(panel.Equals(dstPanel))
                return true;
        }
        return false;
    }

    /// <summary>
    /// ユニットの周囲パネルのうち、移動可能なパネルをリスト化して返す
    /// ユニットがいるパネルは連鎖可能な他ユニットの場合のみ、
    /// ユニットがいないパネルは未タッチ、ジャマー以外、且つ有効な色の場合のみ対象とする
    /// </summary>
    /// <param name="unit">対象のユニット</param>
    public static List<QuestPanel> GetValidMovePanels(QuestCharacterUnit unit)
    {
        QuestPanel srcPanel = unit.Panel;
        List<QuestPanel> panels = GetAroundPanels(srcPanel);
        List<QuestPanel> aroundPanels = new List<QuestPanel>();
        foreach(QuestPanel dstPanel in panels)
        {
            // An occupied neighbor is kept whenever its unit can chain, whatever its color,
            // touched flag or state. The moving unit's own panel is excluded.
            if((dstPanel.OnUnit != null)){
                if(!dstPanel.OnUnit.IsValidChain || dstPanel.OnUnit == unit)
                    continue;
            }else{
                // An empty neighbor must pass all three checks: it is not yet touched, it is not a
                // jammer, and its color is one this unit accepts.
                if(dstPanel.IsTouched)
                    continue;
                if(dstPanel.PanelStateType == QuestPanelStateType.Jammer)
                    continue;
                if(!unit.IsValidPanelType(dstPanel.PanelColorType))
                    continue;
            }
            aroundPanels.Add(dstPanel);
        }
        return aroundPanels;
    }

    /// <summary>
    /// 引数パネルの周囲パネルのリストを返す
    /// </summary>
    /// <param name="panel">パネル基点</param>
    public static List<QuestPanel> GetAroundPanels(QuestPanel panel)
    {
        // The method returns the panel's own AroundPanel value directly and does not build a new
        // list.
        return panel.AroundPanel;
    }

/// <summary>
    /// 引数で指定した範囲の周囲パネル(自分も含む)をリスト化して返します
    /// </summary>
    /// <param name="target">パネル基点</param>
    /// <param name="count">距離</param>
    public static List<QuestPanel> GetAroundPanels(QuestPanel target, int count)
    {
        List<QuestPanel> panels = new List<QuestPanel>();

        // The target always comes first, so a count of zero or less returns just the target.
        panels.Add(target);

        // Each pass takes the neighbors of every panel gathered so far, not only the newest ring,
        // and adds the unseen ones. With count 2 the result is the target, then its neighbors,
        // then their neighbors, each listed once.
        for (int i = 0; i < count; ++i)
        {
            List<QuestPanel> tmpPanels = new List<QuestPanel>();

            //全panelの周囲パネルをリスト化
            foreach (var panel in panels)
            {
                List<QuestPanel> aroundPanels = GetAroundPanels(panel);
                foreach (QuestPanel aroundPanel in aroundPanels)
                {
                    // The IndexOf checks keep both lists free of duplicates, at the cost of a
                    // linear scan for each insert.
                    if(tmpPanels.IndexOf(aroundPanel) == -1)
                        tmpPanels.Add(aroundPanel);
                }
            }

            //tmpListとApanelListを合体
            foreach (var panel in tmpPanels)
            {
                if(panels.IndexOf(panel) == -1)
                    panels.Add(panel);
            }
        }

        return panels;
    }

    public static void PlaySECrashPanel(PanelEffectType statusType, AttackTargetType attackType)
    {
        // Horizontal, vartical, area and full attacks get the full crash sound; any other target
        // type gets the smaller one.
        switch (attackType)
        {
            case AttackTargetType.horizontal:
            case AttackTargetType.vartical:
            case AttackTargetType.area:
            case AttackTargetType.full:
                SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.PlayPanelCrash);
                break;
            default:
                SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.PlayPanelCrashLittle);
                break;
        }
    } 

    /// <summary>
    /// パネルをランダム状態で再ポップさせる。
    /// 状態のリセットはisResetStatus指定時のみ行う
    /// </summary>
    /// <param name="panel">再ポップさせたいパネル</param>
    public static void RepopWithRandom(QuestPanel panel, bool isResetStatus = false)
    {
        //もしパネル上にキャラが居る場合は色を変更させない
        if (panel.OnUnit == null)
        {
            //ランダムで、ノーマルパネルを再生成させる。
            panel.PanelColorType = GetRandomPanelColorType();
            //状態が変化する際の演出をさせる。
            QuestEffectManager.Instance.PanelAppearEffect(panel, QuestPanelStateType.Normal, panel.PanelColorType);
            // The sound sees the state before the optional reset below, so a poisoned panel still
            // plays the poison sound even when isResetStatus turns it Normal.
            PlayPanelApperSound(panel.PanelColorType, panel.PanelStateType);
            if(isResetStatus)
                panel.PanelStateType = QuestPanelStateType.Normal;
        }
    }

    /// <summary>
    /// 回復パネルを出現させる
    /// </summary>
    /// <param name="panel"></param>
    public static void RepopToHealPanel(QuestPanel panel)
    {
        if (panel.OnUnit == null)
        {
            // The color is kept and only the state becomes Heal. Heal has no case in
            // PlayPanelApperSound, so a red, blue or yellow heal panel appears without a sound.
            panel.PanelStateType = QuestPanelStateType.Heal;
            QuestEffectManager.Instance.PanelAppearEffect(panel, QuestPanelStateType.Normal, panel.PanelColorType);
            PlayPanelApperSound(panel.PanelColorType, panel.PanelStateType);
        }
    }

    /// <summary>
    /// パネルを引数指定の色にて再ポップさせる
    /// </summary>
    /// <param name="panels"></param>
    /// <param name="type"></param>
    public static void RepopToPanelColorType(List<QuestPanel> panels, QuestPanelColorType type)
    {
        foreach (QuestPanel panel in panels)
        {
            if (panel == null)
                continue;
            // Null entries are skipped, but occupied panels are not, because the single-panel
            // overload recolors a panel even when a unit is on it.
            RepopToPanelColorType(panel, type);
        }
    }
    
    /// <summary>
    /// パネルを引数指定の色にて再ポップさせる
    /// </summary>
    /// <param name="panel"></param>
    /// <param name="type"></param>
    public static void RepopToPanelColorType(QuestPanel panel, QuestPanelColorType type)
    {
        panel.PanelColorType = type;
        QuestEffectManager.Instance.PanelAppearEffect(panel, QuestPanelStateType.Normal, panel.PanelColorType);
        PlayPanelApperSound(panel.PanelColorType, panel.PanelStateType);
        // Only Jammer is cleared, and only after its obstruct sound has played. Other states such
        // as Poison or Heal survive the recolor.
        if(panel.PanelStateType == QuestPanelStateType.Jammer)
        {
            panel.PanelStateType = QuestPanelStateType.Normal;
        }
    }

    /// <summary>
    /// 全方位パネルが出る場合、
    /// </summary>
    /// <param name="panel"></param>
    /// <param name="type"></param>
    public static void RepopByAlmightyPanel(QuestPanel panel, QuestPanelColorType type)
    {
        //全方位パネルの場合は、再出現させない
        if (!panel.IsKindOfAlmighty)
        {
            //全方位パネルの自覚は、回復パネルの状態を保持する
            QuestPanelStateType tmp = (panel.PanelStateType == QuestPanelStateType.Heal) 
                ? panel.PanelStateType 
                : QuestPanelStateType.Normal;

            //全方位パネルの色コードを通常パネルにする。
            RepopToPanelColorType(panel, type);
            // Restoring tmp overrides whatever state the recolor left. A poisoned panel ends up
            // Normal, while a Heal panel stays Heal.
            panel.PanelStateType = tmp;
        }
    }


    /// <summary>
    /// 闇パネルを引数指定の認識結果から数を拡張させる(1階層）
    /// </summary>
    /// <param name="panels">起点となるパネル</param>
    public static void ExpandDarkPanel(List<QuestPanel> panels)
    {
        List<QuestPanel> darkPanels = new List<QuestPanel>();
        //起点となるパネルからランダムで周囲の空いているパネルに配布する
        foreach (var panel in panels)
        {
            // A neighbor qualifies only when it has no unit and IsKindOfAbnormalStatus is false.
            List<QuestPanel> aroundFreePanels = new List<QuestPanel>();

            //周囲パネルのチェック
            foreach (var around in panel.AroundPanel)
            {
                //空いている且つ、起点のパネルステータスが特殊パネル以外であれば、
                // 周囲パネルにポップさせる(既存のランダムパネルを指定の状態で出現させる仕様に変更の為、出現させる)
                // 起点のパネルステータスを維持させる
                if (around.OnUnit == null && !around.IsKindOfAbnormalStatus)
                    aroundFreePanels.Add(around);
            }

            //ランダムに使用して周囲パネルに関して、状態拡張する。
            if (aroundFreePanels.Count <= 0)
                continue;

            // A source with no qualifying neighbor is skipped without drawing from
            // specialPanelRandom, so the number of draws depends on the board. Each source turns
            // at most one neighbor Dark.
            int randVal = specialPanelRandom.Next(aroundFreePanels.Count);
            QuestPanel selectPanel = aroundFreePanels[randVal];
            darkPanels.Add(selectPanel);
            // The state is set here, before any effect plays, so sources handled later in this
            // loop already see this panel's state as Dark.
            selectPanel.PanelStateType = QuestPanelStateType.Dark;
        }

        //リストに保持させた闇パネルに関して、演出で再出現させる
        if(0 < darkPanels.Count)
        {
            // One dark sound covers the whole batch, then each chosen panel gets its own appear
            // effect. When no panel was chosen, neither happens.
            SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Status.PlayDark);
            foreach (var panel in darkPanels)
            {
                QuestEffectManager.Instance.PanelAppearEffect(panel, QuestPanelStateType.Dark, panel.PanelColorType);
            }
        }
    }

    /// <summary>
    /// パネルをランダムの再出現演出をさせた後、ランダムで出現する。）
    /// </summary>
    /// <param name="panel"></param>
    public static void CrashWithRandom(QuestPanel panel)
    {
        //キャラが存在しない場合は処理をする
        if(panel.OnUnit == null)
        {
            //破壊演出を再生
            QuestEffectManager.Instance.PanelCrashEffect(panel);
            //消える前にカラーをランダムに変更。
            //これをしていると、まれに消えたマスの色がランダムで違うマスになるため
		    panel.PanelColorType = GetRandomPanelColorType();
            // The crash effect starts first, and the new random color is written before the fade
            // begins. The panel's state is left unchanged.
            panel.InvisibleWithAnimation(0f, 0f, null);
        }
    }

    /// <summary>
    /// パネルの状態を引数パネルに変更する
    /// </summary>
    /// <param name="panel"></param>
    /// <param name="state"></param>
    public static void ChangePanelState(QuestPanel panel, QuestPanelStateType state)
    {
        if (panel.OnUnit == null)
        {
            panel.PanelStateType = state;
            // Unlike the repop helpers, this passes the new state to the effect rather than
            // Normal.
            QuestEffectManager.Instance.PanelAppearEffect(panel, panel.PanelStateType, panel.PanelColorType);
            PlayPanelApperSound(panel.PanelColorType, panel.PanelStateType);
        }
    }

    /// <summary>
    /// 引数指定のユニットに関して、引数パネルの周囲に移動可能なパネルが存在するかどうか
    /// </summary>
    public static bool IsExistValidPanelAround(QuestCharacterUnit unit, QuestPanel panel)
    {
        List<QuestPanel> aroundPanel = GetAroundPanels(panel);

        foreach (QuestPanel panelOfAroundPanel in aroundPanel)
        {
            // Null neighbors are skipped, and the search stops at the first panel that passes
            // IsExistsValidPanel.
            if (panelOfAroundPanel == null) continue;

            if (IsExistsValidPanel(unit, panelOfAroundPanel)) {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// 引数指定のユニットに関して、引数指定のパネルが移動可能かどうか
    /// </summary>
    public static bool IsExistsValidPanel(QuestCharacterUnit unit, QuestPanel panel)
    {
        // ユニットがいないパネルの場合
        if (panel.OnUnit == null && unit.IsValidPanelType(panel.PanelColorType) && !panel.PanelStateType.Equals(QuestPanelStateType.Jammer) && panel.gameObject.activeSelf && !panel.IsTouched) {
            // An empty panel counts when it is active, untouched, not a jammer, and a color the
            // unit accepts.
            return true;
        }

        // ユニットがいるパネルの場合は同じ色でなくても演鎖可能
        if (panel.OnUnit != null && panel.OnUnit.IsValidChain && panel.gameObject.activeSelf && !panel.IsTouched)
        {
            // An occupied panel counts when it is active, untouched and its unit can chain.
            // Neither its color nor its state is checked.
            return true;
        }

        return false;
    }

    /// <summary>
    /// 指定パネルの周囲パネルにユニットが配置されていないパネルが存在するかどうか
    /// </summary>
    public static bool IsExistPanelOfNotUnitAround(QuestPanel panel)
    {
        List<QuestPanel> aroundPanel = GetAroundPanels(panel);

        foreach (QuestPanel panelOfAroundPanel in aroundPanel)
        {
            // Only occupancy and activeSelf matter here; the touched flag, jammer state and color
            // are not checked.
            if (panelOfAroundPanel.OnUnit == null && panelOfAroundPanel.gameObject.activeSelf)
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// ステータスを元に戻す。
    /// また、ステータスの色情報と盤面の状態が異なる為演出の色情報を盤面にあわせて変更させている。
    /// </summary>
    /// <param name="panel"></param>
    public static void StatusReset(QuestPanel panel)
    {
        // No unit check is made. The sound then uses the Normal state, so only almighty colors
        // produce one.
        panel.PanelStateType = QuestPanelStateType.Normal;
        QuestEffectManager.Instance.PanelAppearEffect(panel, QuestPanelStateType.Normal, panel.PanelColorType);
        PlayPanelApperSound(panel.PanelColorType, panel.PanelStateType);
    }

    /// <summary>
    /// ランダムから赤、青、黄色の列挙情報のいずれかを返す。
    /// </summary>
    public static QuestPanelColorType GetRandomPanelColorType()
    {
        // During a tutorial with queued colors, the queue is used first and the random generator
        // does not advance.
        if(QuestTutorialManager.Instance.IsTutorial && QuestTutorialDataManager.Instance.IsExistPanelColorQueue)
        {
            return QuestTutorialDataManager.Instance.DequeuePanelColor();
        }
        else
        {
            // Values 0, 1 and 2 map to red, blue and yellow, and anything higher maps to red. With
            // PanelRandomRange 2 only red and blue appear; with 4, red gets two of the four
            // outcomes. A range of 0 gives red, and a negative range throws.
            switch (colorTypeRandom.Next(QuestStagePanelTypeManager.Instance.PanelRandomRange))
            {
                case 0:
                    return QuestPanelColorType.Red;
                case 1:
                    return QuestPanelColorType.Blue;
                case 2:
                    return QuestPanelColorType.Yellow;
                default:
                    return QuestPanelColorType.Red;
            }
        }
    }
    
    public static QuestPanelColorType GetRandomAlmightyColorType()
    {
        if(QuestTutorialManager.Instance.IsTutorial && QuestTutorialDataManager.Instance.IsExistAlmightyPanelQueue)
        {
            return QuestTutorialDataManager.Instance.DequeueAlmightyPanel();
        }
        else
        {
            // Next(4) yields 0 to 3, so each almighty type has a one-in-four chance and the
            // default branch is never reached.
            switch (colorTypeRandom.Next(4))
            {
                case 0:
                    return QuestPanelColorType.AlmightyAround;
                case 1:
                    return QuestPanelColorType.AlmightyHorizontal;
                case 2:
                    return QuestPanelColorType.AlmightyLeftOblique;
                case 3:
                    return QuestPanelColorType.AlmightyRightOblique;
                default:
                    return QuestPanelColorType.AlmightyAround;
            }
        }
    }

    public static void PlayPanelApperSound(QuestPanelColorType colorType, QuestPanelStateType stateType)
    {
        // The state is checked first: Poison, Burn, Freeze, Jammer and Dark each have their own
        // sound regardless of color.
        switch (stateType)
        {
            case QuestPanelStateType.Poison:
                SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Status.PlayPoison);
                return;
            case QuestPanelStateType.Burn:
                SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Status.PlayBurn);
                return;
            case QuestPanelStateType.Freeze:
                SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Status.PlayFreeze);
                return;
            case QuestPanelStateType.Jammer:
                SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.PlayObstruct);
                return;
            case QuestPanelStateType.Dark:
                SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Status.PlayDark);
                return;
            default:
                // Every other state, including Normal and Heal, falls back to the color, and only
                // the four almighty colors make a sound.
                switch (colorType)
                {
                    case QuestPanelColorType.AlmightyRightOblique:
                    case QuestPanelColorType.AlmightyLeftOblique:
                    case QuestPanelColorType.AlmightyHorizontal:
                    case QuestPanelColorType.AlmightyAround:
                        SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.PlayMightyOn);
                        return;
                    default: return;
                }
        }
    }
}

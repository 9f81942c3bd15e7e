/*
 * Builds and manages a 6-by-6 board of quest panels in a staggered layout, tracks the route of
 * panels the player touches, and rewrites panel colours and states when a route ends, a special
 * panel fires, or a burst mode starts or ends. Panels live in a flat array indexed x *
 * PanelMaxLengthY + y, and three slots in the last column stay null. referencedPanels holds the
 * same non-null panels in creation order. touchedPanels is the shared route state: TouchPanel
 * appends to it, CancelTouchedPanel removes from it, and RepopTouchedAllPanels consumes and clears
 * it. The rates loaded in Awake decide, inside TransformNextPanel, which route panels come back as
 * special or heal panels.
 */
using System.Linq;

public class QuestPanelCtrl : UnityEngine.MonoBehaviour {
    [UnityEngine.SerializeField]
    private UnityEngine.Camera unitCamera;
    [UnityEngine.SerializeField]
    private QuestUnitCtrl unitCtrl;
    [UnityEngine.SerializeField]
    private QuestUICtrl uiCtrl;

    /// <summary>
    /// Flat board of PanelMax slots, filled once by RenderAllInvisible; a cell (x, y) lives at x *
    /// PanelMaxLengthY + y, so (2, 3) is slot 15. The slots x = 5, y = 1, 3, 5 stay null. Most
    /// methods index this array directly, so RenderAllInvisible must run before them.
    /// </summary>
    private QuestPanel[] panels;

    /// <summary>
    /// Special-panel rate for normal mode: every N-th route position becomes special. A value of 0
    /// makes every non-last route panel special, because the zero test short-circuits the modulo
    /// test.
    /// </summary>
    private int almightyPanelRateInNormal;
    private int almightyPanelRateInManaburst;
    private int lifePanelRate;

    /// <summary>
    /// One array instance reused by PanelsScreenPoint, which overwrites it on every read.
    /// </summary>
    private UnityEngine.Vector3[,] screenPos;
    /// <summary>
    /// Filled on the first read of Positions and never refreshed afterwards.
    /// </summary>
    private UnityEngine.Vector3[,] panelPositions;
    /// <summary>
    /// The non-null panels in creation order (x outer, y inner). It is exposed as Panels, and
    /// several loops over it skip the null check because it never holds null.
    /// </summary>
    System.Collections.Generic.List<QuestPanel> referencedPanels = new System.Collections.Generic.List<QuestPanel>();

    /// <summary>
    /// The current route in touch order; the last element is the most recently touched panel.
    /// </summary>
    System.Collections.Generic.List<QuestPanel> touchedPanels = new System.Collections.Generic.List<QuestPanel>();
    /// <summary>
    /// Gates only the normal-mode special-panel rule in TransformNextPanel, and only when
    /// almightyPanelRateInNormal is non-zero.
    /// </summary>
    bool enabledAlmightyPanel = true;
    /// <summary>
    /// Called by Rotation right away when nothing can rotate; otherwise it runs from the callback
    /// of the first panel Rotation animates, through TimeManager.Add(1, ...).
    /// </summary>
    public System.Action RotationFinishHandler;
    /// <summary>
    /// Compared with |a×b|²/|a|², the squared perpendicular distance from a panel centre to a line.
    /// The threshold therefore means about 1.107 world units, which is the square root of 1.225.
    /// </summary>
    public static readonly float PanelHitRange = 1.225f;
    public static readonly int PanelMaxLengthX = 6;
    public static readonly int PanelMaxLengthY = 6;
    /// <summary>
    /// 36 slots, although only 33 of them ever hold a panel.
    /// </summary>
    public static readonly int PanelMax = PanelMaxLengthX * PanelMaxLengthY;
    static readonly float PanelRenderTime = 0.2f;
    static readonly int NumberOfGetPanelAlmighty = 4;
    public System.Collections.Generic.List<QuestPanel> Panels { get { return referencedPanels; } }
    public System.Collections.Generic.List<QuestPanel> TouchedPanels { get { return touchedPanels; } }

    /// <summary>
    /// Counts the panels whose own GameObject is active (activeSelf, which ignores parent objects).
    /// GetRandomPanels uses this count as the upper limit for its request.
    /// </summary>
    public int CountActivePanels
    {
        get
        {
            var count = 0;
            foreach (var panel in panels)
            {
                if (panel == null)
                {
                    continue;
                }
                if (panel.gameObject.activeSelf)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Projects every panel centre through unitCamera each time it is read, so the values follow
    /// camera and panel movement. The same array instance is returned each time. Null slots keep
    /// whatever value they held before, which starts as the zero vector.
    /// </summary>
    public UnityEngine.Vector3[,] PanelsScreenPoint {
        get {
            if (screenPos == null) {
                screenPos = new UnityEngine.Vector3[PanelMaxLengthX, PanelMaxLengthY];
            }
            for (int index = 0; index < PanelMaxLengthX; index++) {
                for (int jIndex = 0; jIndex < PanelMaxLengthY; jIndex++) {
                    // Same flat-index mapping as panels: row-major in x, with PanelMaxLengthY
                    // cells per column.
                    int i = index * PanelMaxLengthY + jIndex;
                    if (panels[i] != null) {
                        screenPos[index, jIndex] = unitCamera.WorldToScreenPoint(panels[i].transform.position);
                    }
                }
            }
            return screenPos;
        }
    }

    /// <summary>
    /// World positions captured on the first access only; later movement is not reflected. Null
    /// slots stay at the zero vector.
    /// </summary>
    public UnityEngine.Vector3[,] Positions {
        get {
            if (panelPositions != null) {
                return panelPositions;
            }
            panelPositions = new UnityEngine.Vector3[PanelMaxLengthX, PanelMaxLengthY];
            for (int index = 0; index < PanelMaxLengthX; index++) {
                for (int jIndex = 0; jIndex < PanelMaxLengthY; jIndex++) {
                    int i = index * PanelMaxLengthY + jIndex;
                    if (panels[i] != null) {
                        panelPositions[index, jIndex] = panels[i].transform.position;
                    }
                }
            }
            return panelPositions;
        }
    }

    public bool EnabledAlmightyPanel {
        get { return enabledAlmightyPanel; } set { enabledAlmightyPanel = value; }
    }

    public int AlmightyPanelRateInNormal {
        get { return almightyPanelRateInNormal; } set { almightyPanelRateInNormal = value; }
    }

    public int AlmightyPanelRateInManaburst {
        get { return almightyPanelRateInManaburst; } set { almightyPanelRateInManaburst = value; }
    }

    public int LifePanelRate {
        get { return lifePanelRate; } set { lifePanelRate = value; }
    }

    /// <summary>
    /// On the first call this builds the whole board; on later calls it only re-initialises the
    /// existing panels and returns. Because it returns early, referencedPanels and the assist
    /// objects are never added to twice.
    /// </summary>
    public void RenderAllInvisible() {
        if (panels != null) {
            foreach (QuestPanel p in panels) {
                if (p != null) {
                    p.Init();
                }
            }
            return;
        }
        panels = new QuestPanel[PanelMax];
        UnityEngine.Vector3 size = QuestPanel.PanelBounsSize;
        // The step between centres is 4/5 of the panel bounds in X and 3.5/5 in Z, so neighbouring
        // panels overlap into a honeycomb. The start offset of -3x plus x/2 puts the column
        // centres at -2.5x through 2.5x, symmetric about the origin. For example, if size.x is 2,
        // then x is 1.6 and the centres run from -4 to 4.
        float x = (size.x / 5) * 4;
        float z = (size.z / 5) * 3.5f;
        float jumpPosX = (x * PanelMaxLengthX / 2) * -1;
        float jumpPosZ = (z * PanelMaxLengthY / 2) * -1;
        float panelJumpPosX = jumpPosX + x / 2;
        float panelJumpPosZ = jumpPosZ + z / 2;
        float panelJumpX = panelJumpPosX;
        float panelJumpZ = panelJumpPosZ;
        for (int posX = 0; posX < PanelMaxLengthX; posX++) {
            // Z restarts at the first row for every column, while X advances once per column.
            panelJumpZ = panelJumpPosZ;
            for (int posZ = 0; posZ < PanelMaxLengthY; posZ++) {
                float addOuterEdgePanelX = 0;

                // Odd rows are shifted half a step (+x/2) in X to stagger the grid. In the last
                // column that shifted panel would stick out past the board, so it is skipped and
                // its slot stays null. panelJumpZ still advances so that the rows after it keep
                // their spacing.
                if (posZ % 2 != 0) {
                    if (posX + 1 == PanelMaxLengthX) {
                        panelJumpZ += z;
                        continue;
                    } else {
                        addOuterEdgePanelX = x / 2;
                    }
                }
                int i = posX * PanelMaxLengthY + posZ;
                panels[i] = RenderPanelInvisible(new UnityEngine.Vector3(panelJumpX + addOuterEdgePanelX, 0, panelJumpZ), new QuestPanelIndex(posX, posZ));
                referencedPanels.Add(panels[i]);
                panelJumpZ += z;
            }
            panelJumpX += x;
        }
        // Neighbour links are built in a second pass because FindAroundPanel needs every panel to
        // exist first.
        foreach (var panel in panels) {
            if (panel != null) {
                panel.FindAroundPanel(panels);
            }
        }
        // The assist objects are created only after the board and its neighbour links exist.
        QuestAssistManager.Instance.CreateAlmightyAssist();
        QuestAssistManager.Instance.CreateRoutingAssist();
    }

    /// <summary>
    /// Turns every panel with an abnormal status back to Normal and replays its appear effect with
    /// its current colour.
    /// </summary>
    public void RefreshAbnormalPanels()
    {
        foreach(var panel in Panels)
        {
            if (panel.IsKindOfAbnormalStatus)
            {
                panel.PanelStateType = QuestPanelStateType.Normal;
                QuestEffectManager.Instance.PanelAppearEffect(panel, panel.PanelStateType, panel.PanelColorType);
            }
        }
    }

    public void HideAll() {
        foreach (QuestPanel p in panels) {
            if (p != null) {
                p.InvisibleWithAnimation(PanelRenderTime, 0, null);
            };
        }
    }

    /// <summary>
    /// Only neighbours that are unoccupied, off the current route and not Jammer take part. They
    /// keep the order in which QuestPanelUtil.GetAroundPanels returns them.
    /// </summary>
    public void Rotation(QuestCharacterUnit unit, QuestPanel target) {
        System.Collections.Generic.List<QuestPanel> aroundPanels = QuestPanelUtil.GetAroundPanels(target);
        System.Collections.Generic.List<QuestPanel> rotateClockwisePanels = new System.Collections.Generic.List<QuestPanel>();
        foreach (QuestPanel panel in aroundPanels) {
            if (panel.OnUnit != null) {
                continue;
            }
            if (panel.IsTouched) {
                continue;
            }
            if (panel.PanelStateType == QuestPanelStateType.Jammer) {
                continue;
            }
            rotateClockwisePanels.Add(panel);
        }
        // With zero or one free neighbour there is nothing to cycle, so the finish handler fires
        // at once.
        if (rotateClockwisePanels.Count <= 1) {
            if (RotationFinishHandler != null) {
                RotationFinishHandler();
            }
            return;
        }
        // Walking from the last index down to 0, each panel moves to the local position of the
        // panel before it and takes the colour and state of the panel after it, wrapping at both
        // ends. With A, B, C: C moves to B's spot with A's look, B moves to A's spot with C's
        // look, and A moves to C's spot with B's look.
        var count = rotateClockwisePanels.Count - 1;
        for (var index = count; 0 <= index; index--) {
            var befor = rotateClockwisePanels[index > 0 ? index - 1 : count];
            var pos = befor.transform.localPosition;
            // When the unit has a valid colour (anything but None), every rotated panel is also
            // blackened.
            if (!unit.ValidPanelType.Equals(QuestPanelColorType.None)) {
                rotateClockwisePanels[index].IsBlackout = true;
            }
            QuestPanelColorType colorType;
            QuestPanelStateType panelState;
            System.Action<QuestPanel> action = null;
            // index == count is processed first. Only that panel's animation carries the callback
            // that schedules RotationFinishHandler.
            if (index == count) {
                colorType = rotateClockwisePanels[0].PanelColorType;
                panelState = rotateClockwisePanels[0].PanelStateType;
                action = p => TimeManager.Instance.Add(1, () => {
                    if (RotationFinishHandler != null) {
                        RotationFinishHandler();
                    }
                });
            } else {
                colorType = rotateClockwisePanels[index + 1].PanelColorType;
                panelState = rotateClockwisePanels[index + 1].PanelStateType;
            }
            rotateClockwisePanels[index].RotateAnimation(pos, colorType, panelState, action);
        }
        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Common.PlayPanelRoll);
    }

    /// <summary>
    /// Clears the unit from any panel that currently holds it, so a unit occupies at most one
    /// panel, then places it at the given cell. An index that lands on one of the null slots fails
    /// with a null dereference.
    /// </summary>
    public void SetUnitsIndex(QuestCharacterUnit unit, QuestPanelIndex index){
        foreach (var panel in  panels)
        {
            if (panel == null) {
                continue;
            }
            if (panel.OnUnit != null && panel.OnUnit.Equals(unit))
            {
                panel.OnUnit = null;
                panel.DismissOnUnitTypeEffect();
            }
        }
        panels[index.x * PanelMaxLengthY + index.y].OnUnit = unit;
    }

    /// <summary>
    /// Builds the candidates from Panels using the optional exclusions, then draws at random. The
    /// request is capped by the active-panel count, while the candidate filter itself does not
    /// check whether a panel is active.
    /// </summary>
    public System.Collections.Generic.List<QuestPanel> GetRandomPanels(int count, bool isExclusionOnCharacter = false, bool isExclusionAlmighty = false, QuestPanelStateType exclusionState = QuestPanelStateType.None)
    {
        System.Collections.Generic.List<QuestPanel> candidate = new System.Collections.Generic.List<QuestPanel>();
        System.Collections.Generic.List<QuestPanel> targets = new System.Collections.Generic.List<QuestPanel>();
        count = count <= CountActivePanels ? count : CountActivePanels; // 非表示Panelら排除
        foreach (var panel in Panels)
        {
            if (panel.OnUnit != null && isExclusionOnCharacter) { continue; }
            if (panel.IsKindOfAlmighty && isExclusionAlmighty) { continue; }
            if (exclusionState != QuestPanelStateType.None && exclusionState == panel.PanelStateType) { continue; }
            candidate.Add(panel);
        }
        // Draws uniformly and removes each pick from the candidates, so no panel is returned
        // twice. When the candidates run out first, fewer than count panels come back.
        while (targets.Count < count && 0 < candidate.Count)
        {
            var index = UnityEngine.Random.Range(0, candidate.Count);
            var panel = candidate[index];
            targets.Add(panel);
            candidate.Remove(panel);
        }
        return targets;
    }

    /// <summary>
    /// Returns a band of columns centred on targetIndexX across every row; the band's width depends
    /// on count and on whether the row is odd or even. The end of each range is exclusive. For
    /// example, targetIndexX 3 with count 3 becomes 2 after the centre is removed. Odd rows then
    /// take columns 1 to 3, and even rows, where margin is 1, take columns 2 and 3.
    /// </summary>
    public System.Collections.Generic.List<QuestPanel> GetVerticalTargetPanels(int targetIndexX, int count){
        System.Collections.Generic.List<QuestPanel> targets = new System.Collections.Generic.List<QuestPanel>();
        if (count <= 0) {
            return targets;
        }
        var xStart = 0;
        var xEnd = 0;
        count--; //中央Panel排除のため一つ減らす
        // Odd rows sit half a step to the right, so their window starts one column further left
        // than the window of the even rows.
        for (var jump = 0; jump < PanelMaxLengthY; jump++) {
            if(jump % 2 != 0) {
                var mod = count / 2;
                xStart = 0 < targetIndexX - mod - 1 ? targetIndexX - mod - 1 : 0;
                xEnd = targetIndexX + mod < PanelMaxLengthX ? targetIndexX + mod : PanelMaxLengthX;
            } else {
                var margin = 0;
                if (count % 2 != 0) {
                    margin = count / 2 + 1;
                } else {
                    margin = count / 2;
                }
                xStart = 0 < targetIndexX - margin ? targetIndexX - margin : 0;
                xEnd  = targetIndexX + margin < PanelMaxLengthX ? targetIndexX + margin : PanelMaxLengthX;
            }
            for (var index = xStart; index < xEnd; index++){
                var i = index * PanelMaxLengthY + jump;
                if (panels[i] != null){
                    targets.Add(panels[i]);
                }
            }
        }
        return targets;
    }

    /// <summary>
    /// Chooses count row indexes around targetIndexY with offsets 0, -1, +1, -2, +2 and so on, then
    /// returns every panel in those rows. When an offset falls off the board, the band grows on the
    /// opposite side instead. For example, a target of 5 with count 3 picks 5, then 4, then 6,
    /// which is out of range and becomes min(5, 4) - 1 = 3, giving rows 5, 4 and 3.
    /// </summary>
    public System.Collections.Generic.List<QuestPanel> GetHorizontalTargetPanels(int targetIndexY, int count) {
        System.Collections.Generic.List<QuestPanel> targets = new System.Collections.Generic.List<QuestPanel>();
        System.Collections.Generic.List<int> indexes = new System.Collections.Generic.List<int>();
        for (var jump = 0; jump < count; jump ++) {
            var indexOffset = 0;
            var targetIndex = targetIndexY;
            if (0 < jump) {
                indexOffset = jump % 2 == 0 ? jump / 2 : (jump / 2 + 1) * -1;
                targetIndex += indexOffset;

                if (targetIndex < 0) {
                    var maxIndex = 0;
                    foreach(var index in indexes) {
                        if (maxIndex < index) {
                            maxIndex = index;
                        }
                    }
                    targetIndex = maxIndex + 1;
                } else if (PanelMaxLengthY <= targetIndex) {
                    var minIndex = PanelMaxLengthY;
                    foreach(var index in indexes) {
                        if (index < minIndex) {
                            minIndex = index;
                        }
                    }
                    targetIndex = minIndex - 1;
                }
            }

            // Drops any index that is still off the board after the wrap, which can happen when
            // count is larger than the number of rows.
            if ( 0 <= targetIndex && targetIndex < PanelMaxLengthY){
                indexes.Add(targetIndex);
            }
        }
        foreach (var index in indexes) {
            for (var jump = 0; jump < PanelMaxLengthX; jump ++) {
                var i = jump * PanelMaxLengthY + index;
                if (panels[i] != null) {
                    targets.Add(panels[i]);
                }
            }
        }
        return targets;
    }

    /// <summary>
    /// Only panels that are currently hidden get the appear effect, so repeated calls do not replay
    /// it on visible panels.
    /// </summary>
    public void VisibleAll() {
        for (int posX = 0; posX < PanelMaxLengthX; posX++) {
            for (int posZ = 0; posZ < PanelMaxLengthY; posZ++) {
                int i = posX * PanelMaxLengthY + posZ;
                if (panels[i] == null) {
                    continue;
                }
                if (!panels[i].IsVisible) {
                    VisiblePanelWithAnimation(panels[i], PanelRenderTime);
                }
            }
        }
    }

    /// <summary>
    /// The previous panel must be read before the Add, so that the route effect links the old tail
    /// to the new panel; for the first touch the previous panel is null. The assist manager is told
    /// about the move last.
    /// </summary>
    public void TouchPanel(QuestPanel panel) {
        panel.IsTouched = true;
        QuestPanel previousPanel = 0 < touchedPanels.Count ? touchedPanels[touchedPanels.Count - 1] : null;
        QuestEffectManager.Instance.PanelRouteEffect(previousPanel, panel, this);
        touchedPanels.Add(panel);
        QuestAssistManager.Instance.RegisterMove(panel);
    }

    /// <summary>
    /// Removes the first occurrence of the panel from the route. The effect call takes no panel and
    /// cancels the route effect in general.
    /// </summary>
    public void CancelTouchedPanel(QuestPanel panel) {
        panel.IsTouched = false;
        QuestEffectManager.Instance.CancelPanelRouteEffect();
        touchedPanels.Remove(panel);
        QuestAssistManager.Instance.RegisterMoveBack(panel);
    }

    /// <summary>
    /// True only when the panel is the second-to-last entry of the route, meaning the touch steps
    /// back one cell. Routes shorter than two entries always give false.
    /// </summary>
    public bool IsPreviousTouchedPanel(QuestPanel panel) {
        if (touchedPanels.Count <= 1) {
            return false;
        }
        QuestPanel previous = touchedPanels[touchedPanels.Count - 2];
        if (previous.Equals(panel)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Looks first for a pair of free neighbours that sit next to each other, preferring pairs that
    /// match this panel's colour. Failing that, it returns the first free neighbour paired with
    /// null, and null when there is no free neighbour at all.
    /// </summary>
    public Jackpot.Tuple<QuestPanel, QuestPanel> SelectRandomLinkedAroundTuple(QuestPanel panel) {
        var aroundFreePanels = SelectAroundFreePanels(panel);
        var candidateTuples = CreateAroundPanelLinkedTuples(aroundFreePanels);
        var linkedTuple = SelectRandomLinkedTuple(panel, candidateTuples);
        if (linkedTuple != null) {
            return linkedTuple;
        }
        if (aroundFreePanels.Any(p => p != null)) {
            return new Jackpot.Tuple<QuestPanel, QuestPanel>(aroundFreePanels.First(p => p != null), null);
        }
        return null;
    }

    /// <summary>
    /// True when any free neighbour (active, unoccupied, not Jammer) is a special panel.
    /// </summary>
    public bool IsExistsValidAlmigthyPanel(QuestPanel panel){
        var aroundFreePanels = SelectAroundFreePanels(panel);
        return aroundFreePanels.Any(p => p != null && p.IsKindOfAlmighty);
    }

    /// <summary>
    /// True when some adjacent pair of free neighbours has both members accepted by
    /// QuestPanelUtil.IsExistsValidPanel for the unit.
    /// </summary>
    public bool IsExistsValidLinkedAroudPanel(QuestCharacterUnit unit, QuestPanel panel){
        var aroundFreePanels = SelectAroundFreePanels(panel);
        var candidateTuples = CreateAroundPanelLinkedTuples(aroundFreePanels);
        return candidateTuples.Where(tuple => QuestPanelUtil.IsExistsValidPanel(unit, tuple.Item1))
                              .Where(tuple => QuestPanelUtil.IsExistsValidPanel(unit, tuple.Item2))
                              .Any();
    }

    #region private

    /// <summary>
    /// Panelらを取得数でTransform(演出含む)して再表示する。
    /// ただし取得済みCharacterのPanelColorはTransformしない。
    /// </summary>
    public void RepopTouchedAllPanels(QuestCharacterUnit unit, int alreadyGetCounter, bool isManaburst) {
        // getCounter is the 1-based position in the route. The last panel takes the unit's valid
        // colour as a Normal panel. Every other panel passes its position plus alreadyGetCounter
        // to TransformNextPanel, so the spawn rates carry across routes. For example, with
        // alreadyGetCounter 3, the second panel passes 5.
        var getCounter = 1;
        int healCount = 0;
        // The route effects are removed before the panels change, because the route is rebuilt
        // from nothing afterwards.
        QuestEffectManager.Instance.RemoveAllPanelRouteEffect();
        foreach (QuestPanel panel in touchedPanels) {
            // Heal panels are counted from their state before the repop below overwrites it.
            if (panel.PanelStateType.Equals(QuestPanelStateType.Heal)) {
                healCount++;
            }
            if (getCounter == touchedPanels.Count) {
                QuestPanelUtil.RepopToPanelColorType(panel, unit.ValidPanelType);
                panel.PanelStateType = QuestPanelStateType.Normal;
            } else {
                TransformNextPanel(panel, getCounter + alreadyGetCounter, isManaburst);
            }
            // Each route panel also re-rolls any Jammer panel next to it.
            System.Collections.Generic.List<QuestPanel> aroundPanels = QuestPanelUtil.GetAroundPanels(panel);
            foreach (var aroundPanel in aroundPanels) {
                if (aroundPanel.PanelStateType.Equals(QuestPanelStateType.Jammer)) {
                    QuestPanelUtil.RepopWithRandom(aroundPanel, true);
                }
            }
            panel.VisibleWithAnimation(PanelRenderTime, 0, null);
            panel.IsTouched = false;
            getCounter++;
        }
        // Healing is applied once, with the total number of heal panels on the route.
        if (0 < healCount) {
            unitCtrl.HealLifeByHealPanel(unit, healCount);
        }
        // Clearing must come after the loop, which iterates this same list.
        touchedPanels.Clear();
    }

    /// <summary>
    /// Dispatches on the fired panel's own colour; any colour other than the four special kinds
    /// goes straight to the blackout step. The blackout is then recomputed for the unit standing on
    /// the fired panel, whose reachable area is lit.
    /// </summary>
    public void InvokeAlmighty(QuestPanel panel, QuestPanelColorType colorType, bool isManaburst){
        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Common.PlayMightyTouch);
        switch (panel.PanelColorType) {
            case QuestPanelColorType.AlmightyAround:
                InvokeAroundAlmighty(panel, colorType, isManaburst);
                break;
            case QuestPanelColorType.AlmightyHorizontal:
                InvokeHorizontalAlmighty(panel, colorType);
                break;
            case QuestPanelColorType.AlmightyRightOblique:
                InvokeRightObliqueAlmighty(panel, colorType);
                break;
            case QuestPanelColorType.AlmightyLeftOblique:
                InvokeLeftObliqueAlmighty(panel, colorType);
                break;
        }
        BlackoutPanelOfMoveImpossible(panel, panel.OnUnit);
        QuestEventHandler.Instance.Invoke(QuestEventHandler.EventType.InvokeAlmightyPanel);
    }

    /// <summary>
    /// Takes a snapshot of the Dark panels first, so the expansion works from the state before any
    /// panel changes.
    /// </summary>
    public void ExpandDarkPanel(){
        var darkPanels = new System.Collections.Generic.List<QuestPanel>();
        foreach (var panel in Panels) {
            if (panel != null && panel.PanelStateType == QuestPanelStateType.Dark) {
                darkPanels.Add(panel);
            }
        }
        QuestPanelUtil.ExpandDarkPanel(darkPanels);
    }

    /// <summary>
    /// The unit's panel, its on-unit effect and its valid colour switch to the burst colour, and
    /// every panel's state is reset to Normal. Unoccupied, non-special neighbours are recoloured
    /// directly, while the panels passed in (a parameter that shadows the field) are repopped to
    /// that colour.
    /// </summary>
    public void ChangePanelManaburst(QuestCharacterUnit unit, System.Collections.Generic.List<QuestPanel> panels, QuestPanelColorType color) {
        unit.Panel.PanelColorType = color;
        unit.Panel.ShowOnUnitTypeEffect(color);
        unit.ValidPanelType = color;
        foreach (QuestPanel panel in Panels) {
            panel.PanelStateType = QuestPanelStateType.Normal;
        }
        System.Collections.Generic.List<QuestPanel> aroundPanels = QuestPanelUtil.GetAroundPanels(unit.Panel);
        foreach (QuestPanel around in aroundPanels) {
            if (!around.IsKindOfAlmighty && around.OnUnit == null) {
                around.PanelColorType = color;
                around.PanelStateType = QuestPanelStateType.Normal;
            }
        }
        foreach (QuestPanel panel in panels) {
            if (!panel.IsKindOfAlmighty) {
                QuestPanelUtil.RepopToPanelColorType(panel, color);
                panel.PanelStateType = QuestPanelStateType.Normal;
            }
        }
    }

    /// <summary>
    /// Re-rolls every unoccupied panel. Unless isChangeAll is true, Heal panels and special panels
    /// are left as they are.
    /// </summary>
    public void ResufflePanelEndManaburst(bool isChangeAll = false) {
        foreach (QuestPanel panel in panels) {
            if (panel == null) {
                continue;
            }
            if (!isChangeAll && (panel.PanelStateType == QuestPanelStateType.Heal || panel.IsKindOfAlmighty)) {
                continue;
            }
            if (panel.OnUnit == null) {
                QuestPanelUtil.RepopWithRandom(panel, true);
            }
        }
    }

    /// <summary>
    /// Occupied panels take their unit's valid colour and all others are re-rolled. The touch flags
    /// are cleared, but the touchedPanels list itself is not.
    /// </summary>
    public void RerenderRandomAll(){
        foreach (QuestPanel panel in panels) {
            if (panel == null) {
                continue;
            }
            if (panel.OnUnit != null) {
                QuestPanelUtil.RepopToPanelColorType(panel, panel.OnUnit.ValidPanelType);
            } else {
                QuestPanelUtil.RepopWithRandom(panel, false);
            }
            panel.IsTouched = false;
        }
    }

    /// <summary>
    /// Returns true for an empty route, and null entries are ignored.
    /// </summary>
    public bool IsAllTouchedPanelsAlmighty(){
        var IsAlImighty = true;
        foreach (var panel in touchedPanels) {
            if(panel == null) {
            } else {
                if(!panel.IsKindOfAlmighty) {
                    IsAlImighty = false;
                }
            }
        }
        return IsAlImighty;
    }

    /// <summary>
    /// The first pass darkens every panel except those holding a unit that can chain, or the given
    /// unit; those panels and their units are lit and all other units are darkened.
    /// SearchMovePanelAround then lights everything the unit can reach from the panel.
    /// </summary>
    public void BlackoutPanelOfMoveImpossible(QuestPanel panel, QuestCharacterUnit unit) {

        System.Collections.Generic.List<QuestPanel> aroundPanels = QuestPanelUtil.GetAroundPanels(panel);
        foreach (QuestPanel p in Panels) {
            if (p.OnUnit != null) {
                if (p.OnUnit.IsValidChain || p.OnUnit.Equals(unit)) {
                    p.IsBlackout = false;
                    p.OnUnit.IsBlackout = false;
                    continue;
                }
                p.OnUnit.IsBlackout = true;
            }
            p.IsBlackout = true;
        }
        SearchMovePanelAround(panel, unit);
        QuestAssistManager.Instance.ShowAlmightyAssist();
        QuestAssistManager.Instance.ShowRoutingAssist(unit.Panel);
    }

    /// <summary>
    /// Darkens every panel but keeps all units lit.
    /// </summary>
    public void BlackoutAllPanel() {
        foreach (QuestPanel panel in Panels) {
            if(panel == null) {
                continue;
            }
            panel.IsBlackout = true;
            if (panel.OnUnit != null) {
                panel.OnUnit.IsBlackout = false;
            }
        }
    }

    public void CancellationAllBlackout() {
        foreach (QuestPanel panel in Panels) {
            if(panel == null) {
                continue;
            }
            panel.IsBlackout = false;
        }
    }

    #region 座標取得

    /// <summary>
    /// Setting z to 28.5 fixes the depth that ScreenToWorldPoint projects to. Points outside ±6 in
    /// X or ±5.5 in Z are rejected as off the board. Otherwise the first panel in array order whose
    /// centre is within the hit range of the camera-to-point line wins, so where hits overlap the
    /// lower slot is chosen.
    /// </summary>
    public QuestPanel GetPanelByScreenPosition(UnityEngine.Vector3 position) {
        if (panels == null) {
            return null;
        }
        position.z = 28.5f;
        UnityEngine.Vector3 worldPosition = unitCamera.ScreenToWorldPoint(position);
        if (6 < worldPosition.x || -6 > worldPosition.x) {
            return null;
        }
        if (5.5f < worldPosition.z || -5.5f > worldPosition.z) {
            return null;
        }
        UnityEngine.Vector3 cameraToPosition = worldPosition - unitCamera.transform.position;
        float cameraToPositionLength = cameraToPosition.sqrMagnitude;
        foreach (var panel in panels) {
            if (panel == null) {
                continue;
            }
            UnityEngine.Vector3 cameraToPanel = panel.transform.position - unitCamera.transform.position;
            // Despite the name dot, this is |a×b|²/|a|², the squared distance from the panel
            // centre to the camera ray.
            float panelHitRana = UnityEngine.Vector3.SqrMagnitude(UnityEngine.Vector3.Cross(cameraToPosition, cameraToPanel));
            float dot = panelHitRana / cameraToPositionLength;
            if (dot < PanelHitRange) {
                return panel;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the panel nearest to currentPanel that lies on the segment towards touchedPanel and
    /// accepts the given colour, or holds a unit. touchedPanel itself always passes the geometry
    /// tests, because its cross product and its tp are zero, so it is returned when nothing closer
    /// qualifies and its colour is accepted.
    /// </summary>
    public QuestPanel GetPanelBetweenPanels(QuestPanel currentPanel, QuestPanel touchedPanel, QuestPanelColorType color) {
        if (currentPanel.Equals(touchedPanel)) {
            return null;
        }

        System.Collections.Generic.List<QuestPanel> candidates = new System.Collections.Generic.List<QuestPanel>();
        UnityEngine.Vector3 diff = touchedPanel.transform.position - currentPanel.transform.position;
        float diffSqrMagnitude = diff.sqrMagnitude;
        foreach (QuestPanel panel in panels) {
            if (panel == null) {
                continue;
            }
            if (!IsEnablePanel(color, panel.PanelColorType) && panel.OnUnit == null) {
                continue;
            }
            if (panel.Equals(currentPanel)) {
                continue;
            }
            UnityEngine.Vector3 cp = panel.transform.position - currentPanel.transform.position;
            UnityEngine.Vector3 tp = panel.transform.position - touchedPanel.transform.position;
            float panelHitRana = UnityEngine.Vector3.SqrMagnitude(UnityEngine.Vector3.Cross(diff, cp));
            float dot = panelHitRana / diffSqrMagnitude;
            if (dot < PanelHitRange) { //範囲内にあるかどうか
                if (UnityEngine.Vector3.Dot(cp, diff) * UnityEngine.Vector3.Dot(tp, diff) <= 0) { //内積で、間に挟みこんでいるかどうかを調べる。
                    candidates.Add(panel);
                }
            }
        }
        QuestPanel selected = null;
        // Nearest is measured in the XZ plane only. Because of <=, a tie goes to the candidate
        // seen later.
        var length = 1000000f;
        foreach (var c in candidates) {
            var d = c.transform.position - currentPanel.transform.position;
            var tmp = d.x * d.x + d.z * d.z;
            if (tmp <= length) {
                selected = c;
                length = tmp;
            }
        }
        return selected;
    }

    #endregion //座標取得

    /// <summary>
    /// A raw flat index with no range or null check.
    /// </summary>
    public QuestPanel GetPanelFromIndex(int index) {
        return panels[index];
    }

    /// <summary>
    /// 指定インデックスのパネルを返す
    /// </summary>
    public System.Collections.Generic.List<QuestPanel> GetPanel(int[] indexes) {
        System.Collections.Generic.List<QuestPanel> targets = new System.Collections.Generic.List<QuestPanel>();
        for (int i = 0; i < indexes.Length; i++) {
            targets.Add(panels[indexes[i]]);
        }
        return targets;
    }

    /// <summary>
    /// Walks the diagonal through the panel. Going up in y, x increases after each odd row; going
    /// down, x decreases after each even row, which follows the half-step shift of the odd rows.
    /// From (2, 2) this gives (2, 2), (2, 3), (3, 4), (3, 5), then (1, 1) and (1, 0). Both loops
    /// begin at the panel's own row, and a null slot skips the x step for that row.
    /// </summary>
    public System.Collections.Generic.List<QuestPanel> GetRightObliquePanels(QuestPanel panel) {
        System.Collections.Generic.List<QuestPanel> targets = new System.Collections.Generic.List<QuestPanel>();
        int x = panel.Index.x;
        int y = panel.Index.y;
        for (int i = y; i < PanelMaxLengthY; i++) {
            if (x < PanelMaxLengthX) {
                int index = x * PanelMaxLengthY + i;
                if (panels[index] == null) {
                    continue;
                }
                targets.Add(panels[index]);
                if (i % 2 != 0) {
                    x++;
                }
            }
        }
        x = panel.Index.x;
        for (int i = y; 0 <= i; i--) {
            if (0 <= x) {
                int index = x * PanelMaxLengthY + i;
                if (panels[index] == null) {
                    continue;
                }
                targets.Add(panels[index]);
                if (i % 2 == 0) {
                    x--;
                }
            }
        }
        return targets;
    }

    /// <summary>
    /// Mirror of GetRightObliquePanels: going up in y, x decreases after even rows; going down, x
    /// increases after odd rows.
    /// </summary>
    public System.Collections.Generic.List<QuestPanel> GetLeftObliquePanels(QuestPanel panel) {
        System.Collections.Generic.List<QuestPanel> targets = new System.Collections.Generic.List<QuestPanel>();
        int x = panel.Index.x;
        int y = panel.Index.y;
        for (int i = y; i < PanelMaxLengthY; i++) {
            if (0 <= x) {
                int index = x * PanelMaxLengthY + i;
                if (panels[index] == null) {
                    continue;
                }
                targets.Add(panels[index]);
                if (i % 2 == 0) {
                    x--;
                }
            }
        }
        x = panel.Index.x;
        for (int i = y; 0 <= i; i--) {
            if (x < PanelMaxLengthX) {
                int index = x * PanelMaxLengthY + i;
                if (panels[index] == null) {
                    continue;
                }
                targets.Add(panels[index]);
                if (i % 2 != 0) {
                    x++;
                }
            }
        }
        return targets;
    }

    /// <summary>
    /// A primary colour rejects only the other two primaries, so special or uncoloured panels pass.
    /// Any other chosen colour accepts every panel.
    /// </summary>
    bool IsEnablePanel(QuestPanelColorType color, QuestPanelColorType panelColor) {
        switch (color) {
            case QuestPanelColorType.Red:
                return !(panelColor == QuestPanelColorType.Blue || panelColor == QuestPanelColorType.Yellow);
            case QuestPanelColorType.Blue:
                return !(panelColor == QuestPanelColorType.Red || panelColor == QuestPanelColorType.Yellow);
            case QuestPanelColorType.Yellow:
                return !(panelColor == QuestPanelColorType.Red || panelColor == QuestPanelColorType.Blue);
            default:
                return true;
        }
    }

    /// <summary>
    /// Flood fill over the AroundPanel links. A panel is lit before the call recurses into it, and
    /// lit panels are skipped, so no panel is visited twice and the recursion depth is bounded by
    /// the panel count.
    /// </summary>
    void SearchMovePanelAround(QuestPanel panel, QuestCharacterUnit unit) {
        System.Collections.Generic.List<QuestPanel> aroundPanels = panel.AroundPanel;
        foreach (QuestPanel around in aroundPanels) {
            if (!around.IsBlackout) {
                continue;
            }
            if (unit.IsValidPanel(around)) {
                around.IsBlackout = false;
                SearchMovePanelAround(around, unit);//ブラックアウトを解除、再帰的にまわす
            }
        }
    }

    QuestPanel RenderPanelInvisible(UnityEngine.Vector3 pos, QuestPanelIndex index) {
        var panel = QuestPanel.Create(this.gameObject, pos, index);
        return panel;
    }

    /// <summary>
    /// Plays the appear effect and sound for the panel's current colour and state; the visibility
    /// animation itself uses a zero duration.
    /// </summary>
    void VisiblePanelWithAnimation(QuestPanel panel, float time) {
        QuestEffectManager.Instance.PanelAppearEffect(panel, panel.PanelStateType, panel.PanelColorType);
        QuestPanelUtil.PlayPanelApperSound(panel.PanelColorType, panel.PanelStateType);
        panel.VisibleWithAnimation(0, 0, null);
    }

    /// <summary>
    /// count is the 0-based route position. In normal mode, special takes priority over heal, and
    /// both need count of at least 1 unless their rate is 0. For example, with a normal rate of 4,
    /// positions 5 and 9 become special. Burst mode only produces AlmightyAround panels and never
    /// heal panels. Everything else becomes a random Normal panel.
    /// </summary>
    void TransformNextPanel(QuestPanel panel, int getCounter, bool isManaburst) {
        var count = getCounter -1;
        if (!isManaburst) {
            if (almightyPanelRateInNormal == 0 || (1 <= count && count % almightyPanelRateInNormal == 0 && enabledAlmightyPanel)) {
                QuestPanelUtil.RepopToPanelColorType(panel, QuestPanelUtil.GetRandomAlmightyColorType());
                panel.PanelStateType = QuestPanelStateType.Normal;
                QuestEventHandler.Instance.Invoke(QuestEventHandler.EventType.PopAlmightyPanel);
                return;
            }

            if (lifePanelRate == 0 || (1 <= count && count % lifePanelRate == 0)) {
                QuestPanelUtil.RepopWithRandom(panel, false);
                panel.PanelStateType = QuestPanelStateType.Heal;
                return;
            }
        } else {
            if (almightyPanelRateInManaburst == 0 || (1 <= count && count % almightyPanelRateInManaburst == 0)) {
                QuestPanelUtil.RepopToPanelColorType(panel, QuestPanelColorType.AlmightyAround);
                panel.PanelStateType = QuestPanelStateType.Normal;
                return;
            }
        }
        QuestPanelUtil.RepopWithRandom(panel, false);
        panel.PanelStateType = QuestPanelStateType.Normal;
    }

    /// <summary>
    /// Keeps one entry per neighbour, with a null placeholder for neighbours that are not free.
    /// This keeps the list aligned with GetAroundPanels' order, which the pairing below depends on.
    /// </summary>
    System.Collections.Generic.List<QuestPanel> SelectAroundFreePanels(QuestPanel targetPanel) {
        var aroundPanels = QuestPanelUtil.GetAroundPanels(targetPanel);
        var aroundFreePanels = new System.Collections.Generic.List<QuestPanel>();
        foreach (var panel in aroundPanels) {
            if (panel.gameObject.activeSelf && (panel.OnUnit == null) && panel.PanelStateType != QuestPanelStateType.Jammer) {
                aroundFreePanels.Add(panel);
            } else {
                aroundFreePanels.Add(null);
            }
        }
        return aroundFreePanels;
    }

    /// <summary>
    /// Pairs consecutive entries and wraps from the last entry to the first, skipping any pair that
    /// contains a null. For [A, B, null, D] this yields (A, B) and (D, A).
    /// </summary>
    System.Collections.Generic.List<Jackpot.Tuple<QuestPanel, QuestPanel>> CreateAroundPanelLinkedTuples(System.Collections.Generic.List<QuestPanel> aroundFreePanels) {
        var tuples = new System.Collections.Generic.List<Jackpot.Tuple<QuestPanel, QuestPanel>>();
        for (var i = 0; i < aroundFreePanels.Count; i++) {
            var isLast = (i == aroundFreePanels.Count -1);
            if (isLast) {
                if (aroundFreePanels[i] != null && aroundFreePanels[0] != null) {
                    tuples.Add(new Jackpot.Tuple<QuestPanel, QuestPanel>(aroundFreePanels[i], aroundFreePanels.First()));
                }

            } else {
                if (aroundFreePanels[i] != null && aroundFreePanels[i+1] != null) {
                    tuples.Add(new Jackpot.Tuple<QuestPanel, QuestPanel>(aroundFreePanels[i], aroundFreePanels[i+1]));
                }
            }
        }
        return tuples;
    }

    /// <summary>
    /// Prefers pairs in which either member matches the target's colour, and picks among them with
    /// QuestPanelUtil.RandNext. It falls back to any pair, and returns null when there are no
    /// pairs.
    /// </summary>
    Jackpot.Tuple<QuestPanel, QuestPanel> SelectRandomLinkedTuple(QuestPanel targetPanel, System.Collections.Generic.List<Jackpot.Tuple<QuestPanel, QuestPanel>> linkedTuples) {
        var panelColorTupleFilter = linkedTuples.Where(tuple => tuple.Item1.PanelColorType == targetPanel.PanelColorType ||  tuple.Item2.PanelColorType == targetPanel.PanelColorType).ToList();
        if (panelColorTupleFilter.Any()) {
            return panelColorTupleFilter[QuestPanelUtil.RandNext(panelColorTupleFilter.Count)];
        }
        if (linkedTuples.Any()) {
            return linkedTuples[QuestPanelUtil.RandNext(linkedTuples.Count)];
        }
        return null;
    }


    /// <summary>
    /// Repaints every unoccupied, untouched panel in the fired panel's row, then recolours the
    /// fired panel itself last.
    /// </summary>
    void InvokeHorizontalAlmighty(QuestPanel panel, QuestPanelColorType colorType) {
        var horisontalPanels = GetHorisontalPanels(panel);
        foreach(var horisontal in horisontalPanels) {
            if (horisontal.OnUnit == null && !horisontal.IsTouched) {
                QuestPanelUtil.RepopByAlmightyPanel(horisontal, colorType);
            }
        }
        QuestPanelUtil.RepopToPanelColorType(panel, colorType);
    }

    void InvokeRightObliqueAlmighty(QuestPanel panel, QuestPanelColorType colorType) {
        var rightObliquePanels = GetRightObliquePanels(panel);
        foreach(var rightObliquePanel in rightObliquePanels) {
            if (rightObliquePanel.OnUnit == null && !rightObliquePanel.IsTouched) {
                QuestPanelUtil.RepopByAlmightyPanel(rightObliquePanel, colorType);
            }
        }
        QuestPanelUtil.RepopToPanelColorType(panel, colorType);
    }

    void InvokeLeftObliqueAlmighty(QuestPanel panel, QuestPanelColorType colorType) {
        var leftObliquePanels = GetLeftObliquePanels(panel);
        foreach(var leftObliquePanel in leftObliquePanels) {
            if (leftObliquePanel.OnUnit == null && !leftObliquePanel.IsTouched) {
                QuestPanelUtil.RepopByAlmightyPanel(leftObliquePanel, colorType);
            }
        }
        QuestPanelUtil.RepopToPanelColorType(panel, colorType);
    }

    /// <summary>
    /// Same pattern as the other fire methods, but applied to the panel's neighbours; null
    /// neighbours are skipped here.
    /// </summary>
    void InvokeAroundAlmighty(QuestPanel panel, QuestPanelColorType colorType, bool isManaburst) {
        var aroundPanels = QuestPanelUtil.GetAroundPanels(panel);
        foreach(var aroundPanel in aroundPanels) {
            if (aroundPanel == null) {
                continue;
            }
            if (aroundPanel.OnUnit == null && !aroundPanel.IsTouched) {
                QuestPanelUtil.RepopByAlmightyPanel(aroundPanel, colorType);
            }
        }
        QuestPanelUtil.RepopToPanelColorType(panel, colorType);
    }

    #region Almigtyアシストで使用

    /// <summary>
    /// Every panel sharing the panel's y index, in ascending x; null slots are skipped.
    /// </summary>
    public System.Collections.Generic.List<QuestPanel> GetHorisontalPanels(QuestPanel panel) {
        var targets = new System.Collections.Generic.List<QuestPanel>();
        var y = panel.Index.y;
        for (int i = 0; i < PanelMaxLengthX; i++) {
            int index = i * PanelMaxLengthY + y;
            if (panels[index] == null) {
                continue;
            }
            targets.Add(panels[index]);
        }
        return targets;
    }
    #endregion //Almigtyアシストで使用

    #endregion //private

    #region Unity Event

    /// <summary>
    /// Loads the three spawn rates before any route can be scored. The public setters can override
    /// them later.
    /// </summary>
    void Awake() {
        almightyPanelRateInNormal = QuestConstantManager.Instance.AlmightyPanelRateInNormal;
        almightyPanelRateInManaburst = QuestConstantManager.Instance.AlmightyPanelRateInManaBurst;
        lifePanelRate = QuestConstantManager.Instance.LifePanelRateInNormal;
    }

    #endregion //Unity Event
}

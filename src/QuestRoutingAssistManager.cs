/*
 * Plans a suggested path across the quest's panel grid from a start panel and hands it to a view
 * controller for drawing. SearchRouteAndShow first calls UpdateRoutingStatus, which resets every
 * panel's routing data, floods outward from the start to record step counts, picks a goal and sets
 * the shared status field. It then builds the path with FindRoute or FindPossibilityRoute, which
 * walk back from the goal toward the start and report failure by setting status to NotExist. Init
 * must run before any other call, since every method uses the controllers it stores. Move and
 * MoveBack keep per-panel routing state and the turning-point display in step with the player's
 * touches.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalvezo.Utils;

/// <summary>
/// Routing assist manager.
/// </summary>
public class QuestRoutingAssistManager
{
    /// <summary>
    /// Routing status.
    /// </summary>
    private enum RoutingStatus
    {
        /// <summary>None</summary>
        None,
        /// <summary>Exist</summary>
        Exist,
        /// <summary>Not exist</summary>
        NotExist,
        /// <summary>Possibility</summary>
        Possibility,
    }

    /// <summary>
    /// Routing info.
    /// </summary>
    public class RoutingInfo
    {
        /// <summary>
        /// Gets the routing panels.
        /// </summary>
        /// <value>The routing panels.</value>
        public List<QuestPanel> RoutingPanels
        {
            // Ordered from the goal at index 0 back toward the start panel; the view controller
            // draws one segment between each adjacent pair.
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the rotate panel.
        /// </summary>
        /// <value>The rotate panel.</value>
        public QuestPanel RotatePanel
        {
            // Set only for a turning-point route, where it is also the first entry of
            // RoutingPanels.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the safety counter.
        /// </summary>
        /// <value>The safety counter.</value>
        public int SafetyCounter
        {
            // Counts recursive FindRoute steps for this route; once it passes SafetyLimitCount
            // (15) the search gives up and reports NotExist.
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RoutingInfo"/> class.
        /// </summary>
        public RoutingInfo()
        {
            RoutingPanels = new List<QuestPanel>();
            SafetyCounter = 0;
        }
    }

    #region private field
    /// <summary>The panel controller.</summary>
    private QuestPanelCtrl panelController;
    /// <summary>The unit controller.</summary>
    private QuestUnitCtrl unitController;
    /// <summary>The ui controller.</summary>
    private QuestUICtrl uiController;
    /// <summary>The assist view controller.</summary>
    private QuestRoutingAssistViewController assistViewController;
    /// <summary>The status.</summary>
    private RoutingStatus status;
    #endregion

    #region private static field
    /// <summary>The routing boder count.</summary>
    private static readonly int RoutingBoderCount = 5;
    /// <summary>The (AB)-normal safety limit number of searches.</summary>
    private static readonly int SafetyLimitCount = 15;
    #endregion

    /// <summary>
    /// Init the specified panelController, unitController, uiController and unitCamera.
    /// </summary>
    /// <param name="panelController">Panel controller.</param>
    /// <param name="unitController">Unit controller.</param>
    /// <param name="uiController">User interface controller.</param>
    /// <param name="unitCamera">Unit camera.</param>
    public void Init(
        QuestPanelCtrl panelController,
        QuestUnitCtrl unitController,
        QuestUICtrl uiController,
        Camera unitCamera)
    {
        // A fresh view controller is created on every call, replacing any previous one and its
        // effect pool.
        this.panelController = panelController;
        this.unitController = unitController;
        this.assistViewController = new QuestRoutingAssistViewController();
        this.assistViewController.Init(panelController, uiController, unitCamera);
    }

    /// <summary>
    /// Creates the effect.
    /// </summary>
    public void CreateEffect()
    {
        // Must run before the first shown route, because ShowRoute uses the turning-point UI
        // objects without null checks.
        assistViewController.CreateEffect();
    }

    /// <summary>
    /// Searchs the route and show it.
    /// </summary>
    /// <param name="start">Start.</param>
    public void SearchRouteAndShow(QuestPanel start)
    {
        // A null start draws nothing and leaves status and any route already shown unchanged.
        if (start == null)
        {
            return;
        }

        // Reset so a value left from an earlier search cannot steer the switch below;
        // UpdateRoutingStatus sets it again on every path.
        status = RoutingStatus.None;

        // ルート計算
        List<QuestPanel> panels = this.panelController.Panels;
        // Besides returning the goal or turning panel, this fills every panel's RoutingStatus,
        // which the route builders below read.
        QuestPanel goal = UpdateRoutingStatus(start);
        RoutingInfo info = null;
        // None cannot remain after UpdateRoutingStatus, so only Exist and Possibility build a
        // route; if building fails, info is null and nothing is drawn.
        switch (status)
        {
            case RoutingStatus.Exist:
                info = FindRoute(goal);
                break;
            case RoutingStatus.Possibility:
                info = FindPossibilityRoute(goal);
                break;
            case RoutingStatus.NotExist:
                return;
        }

        if (info != null)
        {
            assistViewController.ShowRoute(info);
        }
    }

    /// <summary>
    /// Hides the route.
    /// </summary>
    public void HideRoute()
    {
        assistViewController.HideRoute();
        status = RoutingStatus.None;
    }

    /// <summary>
    /// Move the specified panel.
    /// </summary>
    /// <param name="panel">Panel.</param>
    public void Move(QuestPanel panel)
    {
        // Marks the panel as stepped on in its routing state, then lets the view swap the turning
        // arrow for the signal if this is the turning panel.
        panel.RoutingStatus.Move(true);
        assistViewController.UpdateRotateView(panel);
    }

    /// <summary>
    /// Move the specified panel.
    /// </summary>
    /// <param name="panel">Panel.</param>
    public void MoveBack(QuestPanel panel)
    {
        // Undoes the mark; the turning view is then judged from the last panel still touched, and
        // with no touched panels left it keeps its current state.
        panel.RoutingStatus.Move(false);
        if (panelController.TouchedPanels.Count >= 1)
        {
            QuestPanel last = panelController.TouchedPanels[panelController.TouchedPanels.Count - 1];
            assistViewController.UpdateRotateView(last);
        }
    }

    /// <summary>
    /// Updates the status of the routing.
    /// </summary>
    /// <param name="start">Start.</param>
    private QuestPanel UpdateRoutingStatus(QuestPanel start)
    {
        QuestPanel goal = null;
        List<QuestPanel> panels = this.panelController.Panels;

        // 有効パネルのリストを生成する
        List<QuestPanel> validPanel = new List<QuestPanel>();
        // Only panels under idle character units with a valid chain can become goals.
        foreach (QuestCharacterUnit chara in unitController.CharacterUnits)
        {
            if (chara.IsOperation)
            {
                continue; // 駆動中の味方ユニットは移動予定のため除外
            }
            if (chara.IsValidChain == false)
            {
                continue; // 有効な連撃数に達していない
            }
            validPanel.Add(chara.Panel);
        }

        // リセット
        foreach (QuestPanel panel in panels)
        {
            // Clears all routing marks so values from a previous search cannot leak into the
            // distances computed next.
            panel.IsShowAlmightyAssistEffect = false;
            panel.RoutingStatus.Init();
        }

        // 現在地から到達できるパネルをチェックしていく
        List<int> searchedPanels = new List<int>();
        // Depth-first flood from the start at step 0; searchedPanels collects the IndexValue of
        // each panel reached.
        SetRoutingFromStart(start, 0, searchedPanels);

        // 到達できる有効パネルから、ゴールを探す
        List<QuestPanel> exists = new List<QuestPanel>();
        foreach (QuestPanel panel in validPanel)
        {
            // A valid panel counts as reachable when the flood listed its index.
            if (searchedPanels.Contains(panel.IndexValue))
            {
                status = RoutingStatus.Exist;
                exists.Add(panel);
            }
        }

        // ゴールの決定
        if (0 < exists.Count)
        {
            if (exists.Count == 1)
            {
                goal = exists[0]; // 到達可能な有効パネルが1つならそれをゴールに
            }
            else
            {
                // 到達可能な有効パネルが複数あるなら、最短のゴールを決める
                float range = 100000;
                // Nearest by squared distance in the XZ plane, so no square root is needed; for
                // example offsets (3, 4) give 25 and beat (0, 6) at 36. The strict comparison
                // keeps the earlier panel on ties, and a squared distance of 100000 or more is
                // never chosen.
                foreach (QuestPanel exist in exists)
                {
                    float dis_X = exist.transform.localPosition.x - start.transform.localPosition.x;
                    float dis_Y = exist.transform.localPosition.z - start.transform.localPosition.z;
                    float current = (dis_X * dis_X) + (dis_Y * dis_Y);
                    if (current < range)
                    {
                        range = current;
                        goal = exist;
                    }
                }
            }
        }

        // Holds block the goal-side flood: jammer panels always, plus idle units' panels other
        // than the goal; with no goal, only idle units whose chain is valid are held.
        foreach (QuestPanel panel in panels)
        {
            if (panel.PanelStateType == QuestPanelStateType.Jammer)
            {
                panel.RoutingStatus.Hold();
            }
            else
            {
                if (panel.OnUnit != null && panel.OnUnit.IsOperation == false)
                {
                    if (goal != null)
                    {
                        if (panel.IndexValue != goal.IndexValue)
                        {
                            panel.RoutingStatus.Hold();
                        }
                    }
                    else if (panel.OnUnit.IsValidChain)
                    {
                        panel.RoutingStatus.Hold();
                    }
                }
            }
        }

        if (goal != null)
        {
            return goal; // 到達可能な有効パネルが見つかった
        }

        // 各有効パネルからの距離を算出する
        foreach (QuestPanel valid in validPanel)
        {
            // With no reachable goal, floods out from each valid panel through panels of the
            // start's colour or almighty ones, recording goal distances. The same searchedPanels
            // list is reused, so the recursion does not expand panels already reached from the
            // start.
            SetRoutingFromGoal(valid, start.PanelColorType, 0, searchedPanels);
        }

        // 予定パネルからゴールを探す
        foreach (QuestPanel panel in panels)
        {
            // Each panel flagged as a possible turning point is checked for a neighbour the start
            // can reach; a negative StartFromIndex is treated as unreached.
            if (panel.RoutingStatus.IsPossibility == false)
            {
                continue;
            }
            List<QuestPanel> around = panel.AroundPanel;
            foreach (QuestPanel arround in around)
            {
                if (arround.RoutingStatus.StartFromIndex < 0)
                {
                    continue;
                }
                List<QuestPanel> searchAround = arround.AroundPanel;
                int checkCount = 0;
                // Counts the neighbour's own neighbours still open for movement: lit and
                // untouched, or holding a unit currently being operated.
                foreach (QuestPanel check in searchAround)
                {
                    // ブラックアウトしておらず、未タッチのパネル
                    if (check.IsBlackout == false && check.IsTouched == false)
                    {
                        checkCount++;
                    }
                    // 味方ユニットの操作中
                    else if (check.OnUnit != null && check.OnUnit.IsOperation == true)
                    {
                        checkCount++;
                    }
                }

                // パネル上にユニットがいる場合、1つ以上のパネルが移動可能でなければ不可
                // パネル上にユニットがいない場合、2つ以上のパネルが移動可能でなければ不可
                if (arround.OnUnit != null)
                {
                    // Example: a reachable empty panel with one open neighbour is rejected, while
                    // the same panel with a unit on it is accepted.
                    if (checkCount >= 1)
                    {
                        goal = arround;
                    }
                }
                else
                {
                    if (2 <= checkCount)
                    {
                        goal = arround;
                    }
                }

                // The first acceptable neighbour, in panel list order and then neighbour order,
                // becomes the turning panel.
                if (goal != null)
                {
                    status = RoutingStatus.Possibility;
                    return goal;
                }
            }
        }

        // Reached only when no valid panel is reachable and no turning panel qualifies.
        status = RoutingStatus.NotExist;

        return null;
    }

    /// <summary>
    /// Sets the routing from start.
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="index">Index.</param>
    /// <param name="searchedPanels">Searched panels.</param>
    private void SetRoutingFromStart(QuestPanel target, int index, List<int> searchedPanels)
    {
        // A panel already given a step count keeps the smaller of it and this path's count;
        // because each panel expands only once, a lowered count is not passed on to its
        // neighbours.
        if (target.RoutingStatus.IsDisable == false)
        {
            if (target.RoutingStatus.StartFromIndex > index)
            {
                // より短い距離で到達できるなら更新する
                target.RoutingStatus.SetStartFromIndex(index, target.IsTouched);
            }
        }

        // 案内包含ルートで同じパネルを複数回探索しされないよう、探索済みリストで管理する
        if (searchedPanels.Contains(target.IndexValue))
        {
            return;
        }

        // A disabled routing status means not yet visited; the first visit records the step and
        // the panel's touched state.
        if (target.RoutingStatus.IsDisable)
        {
            // 未設定のパネルは距離を設定して、探索済みパネルとして追加する
            target.RoutingStatus.SetStartFromIndex(index, target.IsTouched);
            searchedPanels.Add(target.IndexValue);
        }

        // 移動開始地点から、各接触パネルまでの距離を算出する
        List<QuestPanel> aroundPanels = target.AroundPanel;
        foreach (QuestPanel aroundPanel in aroundPanels)
        {
            // ジャマートラップがある場所には進めない
            if (aroundPanel.IsBlackout == false && aroundPanel.PanelStateType != QuestPanelStateType.Jammer)
            {
                // Blacked-out and jammer panels are neither entered nor given a count; recursion
                // depth can reach the number of reachable panels.
                SetRoutingFromStart(aroundPanel, index + 1, searchedPanels);
            }
        }
    }

    /// <summary>
    /// Sets the routing from goal.
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="enableColor">Enable color.</param>
    /// <param name="index">Index.</param>
    /// <param name="searchedPanels">Searched panels.</param>
    private void SetRoutingFromGoal(QuestPanel target, QuestPanelColorType enableColor, int index, List<int> searchedPanels)
    {
        // -1 marks an unset goal distance; a set one is only ever lowered here.
        if (target.RoutingStatus.GoalFromIndex != (-1) && target.RoutingStatus.GoalFromIndex > index)
        {
            target.RoutingStatus.SetGoalFromIndex(index);
        }

        // 案内包含ルートで同じパネルを複数回探索しされないよう、探索済みリストで管理する
        if (searchedPanels.Contains(target.IndexValue))
        {
            return;
        }

        if (target.RoutingStatus.GoalFromIndex == -1)
        {
            target.RoutingStatus.SetGoalFromIndex(index);
            searchedPanels.Add(target.IndexValue);
        }

        List<QuestPanel> aroundPanels = target.AroundPanel;
        foreach (QuestPanel aroundPanel in aroundPanels)
        {
            // Held panels stop the flood and are not flagged.
            if (aroundPanel.RoutingStatus.IsHold)
            {
                continue; // ホールドは除外
            }
            else
            {
                // A panel of another colour ends the flood there and becomes a turning candidate;
                // same-colour and almighty panels carry it one step further.
                if (aroundPanel.PanelColorType != enableColor && aroundPanel.IsKindOfAlmighty == false)
                {
                    // 色が異なるパネルは回頭地点の候補とする
                    aroundPanel.RoutingStatus.EnablePossibility();
                }
                else
                {
                    SetRoutingFromGoal(aroundPanel, enableColor, index + 1, searchedPanels);
                }
            }
        }
    }

    /// <summary>
    /// Finds the route.
    /// </summary>
    /// <returns>The route.</returns>
    /// <param name="goal">Goal.</param>
    private RoutingInfo FindRoute(QuestPanel goal)
    {
        RoutingInfo info = new RoutingInfo();
        info.RoutingPanels.Add(goal);
        // count is the spare step budget: with RoutingBoderCount 5, a goal at step 3 gives 5 - (3
        // - 1) = 3, while a goal at step 7 gives -1, so that walk always takes the nearest
        // neighbour.
        int StartIndex = goal.RoutingStatus.StartFromIndex - 1;

        FindRoute(goal, info, RoutingBoderCount - StartIndex);

        // The recursive walk reports failure only through the shared status field.
        if (status == RoutingStatus.NotExist)
        {
            info = null;
        }

        return info;
    }

    /// <summary>
    /// Finds the route.
    /// </summary>
    /// <returns>The route.</returns>
    /// <param name="rotatePanel">Rotate panel.</param>
    private RoutingInfo FindPossibilityRoute(QuestPanel rotatePanel)
    {
        RoutingInfo info = new RoutingInfo();
        info.RoutingPanels.Add(rotatePanel);
        info.RotatePanel = rotatePanel;

        // A turning panel at step 0 is the start itself, so the route is that single panel;
        // otherwise a zero budget makes every step go to the neighbour nearest the start.
        if (rotatePanel.RoutingStatus.StartFromIndex != 0)
        {
            // 回頭地点までのルートを探す
            FindRoute(rotatePanel, info, 0);
        }

        if (status == RoutingStatus.NotExist)
        {
            info = null;
        }

        return info;
    }

    /// <summary>
    /// Finds the route.
    /// </summary>
    /// <param name="panel">Panel.</param>
    /// <param name="info">Info.</param>
    /// <param name="count">Count.</param>
    private void FindRoute(QuestPanel panel, RoutingInfo info, int count)
    {
        // 無限ループ防止
        info.SafetyCounter++;
        // Sideways steps between equal step counts are allowed, so this counter bounds the walk;
        // the sixteenth call fails the whole route.
        if (info.SafetyCounter > SafetyLimitCount)
        {
            status = RoutingStatus.NotExist;
            return;
        }

        List<QuestPanel> aroundPanel = panel.AroundPanel;
        QuestPanel target = null;
        foreach (QuestPanel around in aroundPanel)
        {
            // A candidate must be the start, or a panel the flood reached that was untouched at
            // the time.
            if (! (around.RoutingStatus.StartFromIndex == 0 || (around.RoutingStatus.IsDisable == false && around.RoutingStatus.IsTouched == false)))
            {
                continue;
            }

            if (info.RoutingPanels.Contains(around))
            {
                continue; // 既に到着予定に入れられた場所は除外
            }

            // Equal step counts pass this check, which is what allows sideways moves.
            if (around.RoutingStatus.StartFromIndex > panel.RoutingStatus.StartFromIndex)
            {
                continue; // 開始地点から遠ざかる場所は除外
            }

            // The first candidate is taken; later ones replace it by budget: with none left a
            // strictly nearer one wins, and with some left one at the same or a greater step count
            // wins, lengthening the path, except the start while the route holds only the goal.
            if (target == null)
            {
                target = around;
            }
            else if (count <= 0)
            {
                // 残りルートに余裕がない
                if (target.RoutingStatus.StartFromIndex > around.RoutingStatus.StartFromIndex)
                {
                    target = around;
                }
            }
            else
            {
                // 残りルートに余裕がある
                if (target.RoutingStatus.StartFromIndex <= around.RoutingStatus.StartFromIndex)
                {
                    // スタート地点の場合、一手を打っていないと除外
                    if (info.RoutingPanels.Count == 1 && around.RoutingStatus.StartFromIndex == 0)
                    {
                        continue;
                    }

                    target = around;
                }
            }
        }

        // A dead end discards the whole route through status.
        if (target == null)
        {
            status = RoutingStatus.NotExist;
            return; // 進める場所が無い
        }
        info.RoutingPanels.Add(target);
        // Each step spends one unit of budget, so the count may go negative.
        count--;

        // The walk stops once the start panel is added, so the route always ends with the start.
        if (target.RoutingStatus.StartFromIndex == 0)
        {
            return;
        }

        FindRoute(target, info, count);
    }
}

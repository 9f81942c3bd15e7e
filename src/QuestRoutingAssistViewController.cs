/*
 * Draws a planned route as pooled effects parented to panels, plus a turning-point arrow and
 * signal placed under the UI container. CreateEffect builds the pool and both markers and must run
 * before ShowRoute; ShowRoute takes unused pool entries, creating more on demand, and HideRoute
 * releases all of them. rotateViewIndex links ShowRoute to UpdateRotateView: it holds the turning
 * panel's index while one is shown, and UpdateRotateView switches between arrow and signal only
 * while it is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalvezo.Utils;

/// <summary>
/// Routing assist view controller.
/// </summary>
public class QuestRoutingAssistViewController
{
    /// <summary>
    /// Effect object.
    /// </summary>
    private class EffectObject
    {
        /// <summary>The is used.</summary>
        protected bool isUsed;

        /// <summary>
        /// Gets the object.
        /// </summary>
        /// <value>The object.</value>
        public GameObject Object
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is used.
        /// </summary>
        /// <value><c>true</c> if this instance is used; otherwise, <c>false</c>.</value>
        public bool IsUsed
        {
            get { return this.isUsed; }
            set
            {
                // Activation follows the flag and changes only when the value changes, so setting
                // the same value twice does nothing.
                if(this.isUsed != value)
                {
                    this.isUsed = value;

                    Object.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EffectObject"/> class.
        /// </summary>
        /// <param name="obj">Object.</param>
        public EffectObject(GameObject obj)
        {
            this.Object = obj;
            // Pool entries start hidden and unused, matching isUsed's default of false.
            obj.SetActive(false);
        }
    }

    #region private field
    /// <summary>The panel controller.</summary>
    private QuestPanelCtrl panelController;
    /// <summary>The User interface controller.</summary>
    private QuestUICtrl uiController;
    /// <summary>The unit camera.</summary>
    private Camera unitCamera;
    /// <summary>The route objects.</summary>
    private List<EffectObject> routeObjects = new List<EffectObject>();
    /// <summary>The rotate point.</summary>
    private GameObject rotatePoint;
    /// <summary>The rotate signal.</summary>
    private GameObject rotateSignal;
    /// <summary>
    /// 回頭地点のパネルIndex
    /// パネルのindex範囲は0以上の値なのでこの値とする
    /// </summary>
    private int rotateViewIndex = RotateViewInvalidIndex;
    #endregion

    #region private static field
    /// <summary>The route effect path.</summary>
    private static readonly string RouteEffectPath = "Default/Prefabs/Quest/AssistRoute";
    /// <summary>The rotate U.</summary>
    private static readonly string RotateUIPath = "Default/Prefabs/Quest/UI/RotatePointUI";
    /// <summary>The rotate signal U.</summary>
    private static readonly string RotateSignalUIPath = "Default/Prefabs/Quest/UI/RotateSignalUI";
    /// <summary>The default create count.</summary>
    private static readonly int DefaultCreateCount = 10;
    /// <summary>回頭地点のインデックスが無いときのインデックス値</summary>
    private static readonly int RotateViewInvalidIndex = -1;
    /// <summary>回頭地点のUIの位置調整用</summary>
    private static readonly Vector3 RotateSignalOffset = new Vector3(-18f, 50f, 0);
    #endregion

    /// <summary>
    /// Init the specified panelController, uiController and unitCamera.
    /// </summary>
    /// <param name="panelController">Panel controller.</param>
    /// <param name="uiController">User interface controller.</param>
    /// <param name="unitCamera">Unit camera.</param>
    public void Init(QuestPanelCtrl panelController, QuestUICtrl uiController, Camera unitCamera)
    {
        this.panelController = panelController;
        this.uiController = uiController;
        this.unitCamera = unitCamera;
    }

    /// <summary>
    /// Creates the effect.
    /// </summary>
    public void CreateEffect()
    {
        List<QuestPanel> panels = this.panelController.Panels;

        // When the pool holds fewer than ten entries, ten more are added, each first parented to
        // one of the first ten panels, so Panels must have at least ten entries; ShowRoute
        // reparents them later.
        if (routeObjects.Count < DefaultCreateCount)
        {
            UnityEngine.Object obj = Resources.Load(RouteEffectPath);
            for (int i = 0; i < DefaultCreateCount; i++)
            {
                GameObject child = UnityEngine.Object.Instantiate(obj) as GameObject;
                Unity.AddChild(panels[i].gameObject, child);
                routeObjects.Add(new EffectObject(child));
            }
        }

        // Each marker is loaded once and kept hidden; later calls reuse it.
        if (rotatePoint == null)
        {
            rotatePoint = Unity.LoadPrefab(RotateUIPath);
            Unity.AddChild(uiController.MainContainer.gameObject, rotatePoint);
            rotatePoint.SetActive(false);
        }

        if (rotateSignal == null)
        {
            rotateSignal = Unity.LoadPrefab(RotateSignalUIPath);
            Unity.AddChild(uiController.MainContainer.gameObject, rotateSignal);
            rotateSignal.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the route.
    /// </summary>
    /// <param name="info">Info.</param>
    public void ShowRoute(QuestRoutingAssistManager.RoutingInfo info)
    {
        // Walks the route from the start end back toward the goal; each adjacent pair gets one
        // effect on RoutingPanels[i-1], aligned with the direction from it to RoutingPanels[i].
        for (int i = info.RoutingPanels.Count - 1; i > 0; i--)
        {
            QuestPanel startPanel = info.RoutingPanels[i - 1];
            QuestPanel endPanel = info.RoutingPanels[i];

            // startPanel -> endPanel のエフェクトを張る
            Vector3 basisVector = new Vector3(0, 0, 1);
            Vector3 vectorAB = Vector3.Normalize(endPanel.transform.localPosition - startPanel.transform.localPosition);
            float dot = Vector3.Dot(basisVector, vectorAB);

            // Acos gives the unsigned angle from +Z, 0 to 180 degrees; the x comparison supplies
            // the sign, then 90 is subtracted. Example: a step toward +X gives 90 - 90 = 0, toward
            // -X gives -90 - 90 = -180, toward +Z gives -90.
            float theta = (float)Mathf.Acos(dot);
            float degree = theta * 180.0f / (float)Math.PI;
            if (startPanel.transform.localPosition.x > endPanel.transform.localPosition.x)
            {
                degree = (-1.0f * degree) - 90;
            }
            else
            {
                degree = degree - 90;
            }
            EffectObject result = null;
            // The first unused pooled effect is reused; a new one is created only when all are in
            // use.
            foreach (EffectObject effect in routeObjects)
            {
                if (effect.IsUsed == false)
                {
                    result = effect;
                    break;
                }
            }
            if (result == null)
            {
                result = CreateAddPanelEffect(startPanel.gameObject);
            }
            // Reparented to this step's panel before activation, so the Y rotation is relative to
            // that panel.
            Unity.AddChild(startPanel.gameObject, result.Object);
            result.IsUsed = true;
            result.Object.transform.localRotation = Quaternion.Euler(0, degree, 0);
        }

        // Both markers are hidden first, so a route without a turning panel shows neither.
        rotatePoint.SetActive(false);
        rotateSignal.SetActive(false);

        // 回頭地点がある場合はその表示を行う
        if(info.RotatePanel != null)
        {
            // 回頭地点エフェクト生成
            Vector3 rpos = Unity.GetNGUIPosition(info.RotatePanel.gameObject, unitCamera, 640f);
            // Both markers sit over the turning panel's screen position, with the signal shifted
            // by RotateSignalOffset.
            rotatePoint.transform.localPosition = rpos;

            Vector3 rspos = Unity.GetNGUIPosition(info.RotatePanel.gameObject, unitCamera, 640f);
            rotateSignal.transform.localPosition = rspos + RotateSignalOffset;

            // 回頭地点がキャラクター上でないときは回頭地点（回転矢印）を表示しておく
            // 回頭地点がキャラクター上の場合はシグナル（！）をアニメさせて表示しておく
            if(info.RotatePanel.OnUnit == null)
            {
                rotatePoint.SetActive(true);
            }
            else
            {
                rotateSignal.SetActive(true);
            }

            // ユニット操作の状態変更で表示を切り替えるため、回頭地点のIndexを保持する
            this.rotateViewIndex = info.RotatePanel.IndexValue;
        }
    }

    /// <summary>
    /// Hides the route.
    /// </summary>
    public void HideRoute()
    {
        // Every pooled effect is released and hidden; the markers may not exist yet if
        // CreateEffect has not run, hence the null checks.
        foreach (EffectObject routeObject in routeObjects)
        {
            routeObject.IsUsed = false;
        }

        if (rotatePoint != null)
        {
            rotatePoint.SetActive(false);
        }

        if (rotateSignal != null)
        {
            rotateSignal.SetActive(false);
        }

        this.rotateViewIndex = RotateViewInvalidIndex;
    }

    /// <summary>
    /// Updates the rotate view.
    /// </summary>
    /// <param name="panel">Panel.</param>
    public void UpdateRotateView(QuestPanel panel)
    {
        // With no turning panel shown, moves leave both markers as they are.
        if (this.rotateViewIndex == RotateViewInvalidIndex)
        {
            return; // 回頭地点が無い
        }

        if (panel.IndexValue == this.rotateViewIndex)
        {
            // 回頭地点に到達したらシグナル（！）を表示してAnimation
            Vector3 pos = Unity.GetNGUIPosition(panel.gameObject, unitCamera, 640f);
            // The signal is repositioned from the given panel's current screen position before it
            // is shown.
            rotateSignal.transform.localPosition = pos + RotateSignalOffset;
            rotatePoint.SetActive(false);
            rotateSignal.SetActive(true);
        }
        else
        {
            // 回頭地点から離れたら回頭地点（回転矢印）を表示
            rotatePoint.SetActive(true);
            // Any other panel, including leaving the turning panel, brings the arrow back.
            rotateSignal.SetActive(false);
        }
    }

    /// <summary>
    /// Creates the effect.
    /// </summary>
    /// <returns>The effect.</returns>
    /// <param name="parent">Parent.</param>
    private EffectObject CreateAddPanelEffect(GameObject parent)
    {
        // The prefab is loaded again on each call; the new entry joins the pool hidden, and the
        // caller marks it used.
        UnityEngine.Object obj = Resources.Load(RouteEffectPath);
        GameObject child = UnityEngine.Object.Instantiate(obj) as GameObject;
        Unity.AddChild(parent, child);
        EffectObject result;
        result = new EffectObject(child);
        routeObjects.Add(result);
        return result;
    }
}

/*
 * Sets up outline drawing for the target camera's view. Start creates a RenderTexture scaled by
 * quality from the target camera's pixel size, and a hidden camera, attached under the target
 * camera, that renders only the layers in renderMask into that texture. It also loads a hidden
 * OutlineDrawer prefab to show the texture, puts it under the given container or the nearest
 * BaseSceneController, and moves it to the Outline layer. In the quest scenes with a stored
 * graphics setting above 0, Start returns before any of this, so nothing is created.
 */
using UnityEngine;
using Jalvezo.Utils;

/// <summary>
/// アウトライン描画設置君。
/// </summary>
[RequireComponent(typeof(Camera))]
public class OutlineRenderer : MonoBehaviour
{
    /// <summary>
    /// White with zero alpha, so areas of the texture where nothing is rendered are fully
    /// transparent.
    /// </summary>
    private static readonly Color ClearColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    private static readonly string Drawer = "Default/Prefabs/Common/OutlineDrawer";
    private static readonly string OutlineLayer = "Outline";

    /// <summary>
    /// クオリティ。
    /// アウトライン描画に使用するRenderTextureのサイズを拡大縮小する。
    /// </summary>
    [SerializeField, HideInInspector]
    private float quality = 1.0f;

    [HideInInspector]
    [SerializeField]
    private Camera targetCamera;

    [HideInInspector]
    [SerializeField]
    private GameObject outlineDrawerContainer;

    [HideInInspector]
    [SerializeField]
    private LayerMask renderMask;

    [HideInInspector]
    [SerializeField]
    private float drawDepth = 0.0f;

    [HideInInspector]
    [SerializeField]
    private float alphaBorder = 0.0235f;

    private RenderTexture texture;
    private GameObject renderCamera;
    private OutlineDrawer outlineDrawer;

    private void CopyCamera()
    {
        // CopyFrom copies all of the target camera's settings, so the mask, clear mode, background
        // and target texture must be set after it or they would be overwritten.
        this.renderCamera.GetComponent<Camera>().CopyFrom(this.targetCamera);
        this.renderCamera.GetComponent<Camera>().cullingMask = this.renderMask.value;
        this.renderCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
        this.renderCamera.GetComponent<Camera>().backgroundColor = OutlineRenderer.ClearColor;
        this.renderCamera.GetComponent<Camera>().targetTexture = this.texture;
    }

    // Use this for initialization
    void Start()
    {
        // ゲームシーン、クエストシーンのグラフィック品質低は無効化する
        var trail_setting = (int)PlayerPrefsUtil.GetInt(PrefKey.QUEST_GRAPHIC_SETTING, 0);
        // The setting defaults to 0 when unset, and any value above 0 disables outlines in the two
        // quest scenes only.
        if (trail_setting > 0)
        {
            var current_scene = SceneManager.CurrentSceneName;
            if (current_scene == SceneName.Quest || current_scene == SceneName.QuestMulti)
            {
                return;
            }
        }

        // For example a 1920×1080 camera with quality 0.5 gives a 960×540 texture.
        int pixelWidth = (int)(this.targetCamera.pixelWidth * this.quality);
        int pixelHeight = (int)(this.targetCamera.pixelHeight * this.quality);

        // No depth buffer is created, and ARGB1555 keeps only one bit of alpha per pixel.
        this.texture = new RenderTexture(pixelWidth, pixelHeight, 0, RenderTextureFormat.ARGB1555);
        this.texture.enableRandomWrite = false;

        this.renderCamera = new GameObject("OffscreenRenderCamera");
        this.renderCamera.AddComponent<Camera>();
        this.targetCamera.gameObject.AddChild(this.renderCamera);
        this.renderCamera.hideFlags = HideFlags.HideInHierarchy;


        var ins_drawer = Unity.LoadPrefab(OutlineRenderer.Drawer);
        ins_drawer.hideFlags = HideFlags.HideInHierarchy;

        this.outlineDrawer = ins_drawer.GetComponent<OutlineDrawer>();
        // The drawer gets its depth, alpha border and texture before it is parented and moved to
        // the Outline layer.
        this.outlineDrawer.SetDrawDepth(this.drawDepth);
        this.outlineDrawer.AlphaBorder = this.alphaBorder;
        this.outlineDrawer.SetTexture(this.texture);
        // When a container is set, the drawer is parented to that container.
        if (this.outlineDrawerContainer != null)
        {
            // 個別指定があるならば設定する
            this.outlineDrawerContainer.AddChild(ins_drawer);
        }
        else
        {
            // そうでなければ親を探して設定する。
            var parent = this.gameObject.GetComponentInParent<BaseSceneController>();
            // If there is no container and no BaseSceneController above this object, the drawer is
            // left where LoadPrefab placed it.
            if (parent != null)
            {
                parent.gameObject.AddChild(ins_drawer);
            }
        }

        ins_drawer.transform.SetLayer(LayerMask.NameToLayer(OutlineRenderer.OutlineLayer));

        // Runs last, because it needs both the render camera and the texture created above.
        this.CopyCamera();
    }

    // Update is called once per frame
    void Update()
    {
    }
}

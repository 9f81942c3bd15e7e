/*
 * Draws an on-screen panel in the bottom-right corner for changing the sibling EdgeDetect's
 * settings at run time. Every OnGUI call writes the controls' values straight back into its public
 * fields. It also turns the component off while renderMode is None and back on otherwise. Start
 * must have fetched the component before the first OnGUI call.
 */
using UnityEngine;

[RequireComponent(typeof(EdgeDetect))]
public class EdgeDetectSwitcher : MonoBehaviour {
	// コンポーネント参照
	private EdgeDetect edgeDetect;

	// 初期処理
	void Start () {
		edgeDetect = GetComponent<EdgeDetect>();
	}
	
	// 実機向け
	void OnGUI () {
		// Every control is placed relative to the screen's right and bottom edges and a quarter of
		// its width, so the panel keeps to its corner at any resolution.
		GUI.Box(new Rect(Screen.width - Screen.width/4 - 40, Screen.height - 330, Screen.width/4+20, 320), "Edge Detect");
		// 描画用モード
		edgeDetect.textureType = (EdgeDetect.TextureType)GUI.SelectionGrid(new Rect(Screen.width - Screen.width/4 - 30, Screen.height - 300, Screen.width/4, 30), (int)edgeDetect.textureType, System.Enum.GetNames(typeof(EdgeDetect.TextureType)), 2);
		// 描画モード
		edgeDetect.renderMode = (EdgeDetect.RenderMode)GUI.SelectionGrid(new Rect(Screen.width - Screen.width/4 - 30, Screen.height - 260, Screen.width/8-5, 120), (int)edgeDetect.renderMode, System.Enum.GetNames(typeof(EdgeDetect.RenderMode)), 1);
		// 検知方法
		edgeDetect.detectMode = (EdgeDetect.DetectMode)GUI.SelectionGrid(new Rect(Screen.width - Screen.width/4 - 30 + Screen.width/8+5, Screen.height - 260, Screen.width/8-5, 120), (int)edgeDetect.detectMode, System.Enum.GetNames(typeof(EdgeDetect.DetectMode)), 1);
		// 画素単位の距離
		GUI.Label(new Rect(Screen.width - Screen.width/4 - 30, Screen.height - 130, Screen.width/4, 40), "Sample Distance");
		// The float slider value is truncated back to int, so 3.7 becomes 3.
		edgeDetect.sampleDistance = (int)GUI.HorizontalSlider(new Rect(Screen.width - Screen.width/4 - 30, Screen.height - 110, Screen.width/4, 40), edgeDetect.sampleDistance, 1, 16);
		// 閾値
		GUI.Label(new Rect(Screen.width - Screen.width/4 - 30, Screen.height - 90, Screen.width/4, 40), "Threshold");
		edgeDetect.edgeThreshold = GUI.HorizontalSlider(new Rect(Screen.width - Screen.width/4 - 30, Screen.height - 70, Screen.width/4, 40), edgeDetect.edgeThreshold, 0, 1);
		// ダウンサンプル比率
		GUI.Label(new Rect(Screen.width - Screen.width/4 - 30, Screen.height - 50, Screen.width/4, 40), "DownSample");
		// The range of 0.1 to 1 matches the Range attribute on downSample.
		edgeDetect.downSample = GUI.HorizontalSlider(new Rect(Screen.width - Screen.width/4 - 30, Screen.height - 30, Screen.width/4, 40), edgeDetect.downSample, 0.1f, 1);

		if( edgeDetect.renderMode == EdgeDetect.RenderMode.None ) {
			// A disabled component no longer gets OnPreRender or OnRenderImage, so neither the
			// helper render nor the blit happens.
			edgeDetect.enabled = false;
		}
		else if( edgeDetect.enabled == false ) {
			// Choosing any other mode turns the effect back on.
			edgeDetect.enabled = true;
		}
	}
}

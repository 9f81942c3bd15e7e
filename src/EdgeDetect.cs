/*
 * Draws edge outlines as a camera post effect. Each frame OnPreRender takes a temporary render
 * texture and has a hidden, disabled helper camera redraw the chosen layers into it with a depth
 * or depth-normal replacement shader. OnRenderImage then hands that texture and the tuning values
 * to the edge material, blits through a pass picked from renderMode and detectMode, and returns
 * the texture to the pool. Start must run first so the helper camera and shaders exist, and
 * OnDestroy removes the camera again.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class EdgeDetect : MonoBehaviour {

	// 描画モード
	public enum RenderMode {
		None = 0,		// エフェクトなし
		HideTexture,	// 隠しテクスチャの表示
		EdgeOnly,		// エッジのみ描画
		Rendering,		// バックバッファに描画
	}

	/// <summary>
	/// Besides choosing the shader pass, None makes OnRenderImage copy the image through unchanged.
	/// </summary>
	public RenderMode renderMode = RenderMode.Rendering;

	// エッジ検出モード
	public enum DetectMode {
		Laplacian4 = 0,
		Laplacian8 = 1,
		Sobel = 2,
	}

	public enum TextureType {
		Depth,
		DepthNormal,
	}
	public TextureType textureType;

	public DetectMode detectMode;

	[SerializeField]
	private string shaderFilepath = "RennoToGames/EdgeDetect";

	[SerializeField]
	private Material material;

	/// <summary>
	/// Becomes the helper camera's culling mask, so only these layers reach the edge texture.
	/// </summary>
	public LayerMask layerMask;
	[SerializeField]
	private Shader depthShader;
	[SerializeField]
	private Shader depthNormalShader;

	[Range(1, 32)]
	public int sampleDistance = 1;
	public float edgeThreshold = 0.2f;
	public Color edgeColor = Color.black;
	/// <summary>
	/// Scales the edge texture's width and height, truncated to whole pixels: a 1920x1080 camera at
	/// 0.5 gives a 960x540 texture.
	/// </summary>
	[Range(0.1f, 1.0f)]
	public float downSample = 1.0f;

	// デプスバッファ、デプスノーマルバッファを描画するためのテクスチャ
	private RenderTexture hideTexture;
	// デプスバッファ、デプスノーマルバッファを描画するためのカメラ
	private GameObject hideRenderCamera;

	/// <summary>
	/// Material, shaders and helper camera are filled in only when unset, so values assigned in the
	/// inspector are kept.
	/// </summary>
	void Start () {
		// マテリアルの初期化
		if( material == null )
		{
			Shader shader = Shader.Find(shaderFilepath);
			material = new Material( shader );
		}

		// デプスバッファ用シェーダが未指定なら設定する
		if( depthShader == null ) {
			depthShader = Shader.Find("RennoToGames/RenderDepthTexture");
		}
		// デプスノーマルバッファ用シェーダが未指定なら設定する
		if( depthNormalShader == null ) {
			depthNormalShader = Shader.Find("RennoToGames/RenderDepthNormalTexture");
		}

		// デプスバッファ、デプスノーマルバッファを記録するカメラを設定する
		if( hideRenderCamera == null ) {
			// 描画先のカメラ
			hideRenderCamera = new GameObject( "Hide Render Camera" );
			hideRenderCamera.AddComponent<Camera>();
			// The helper camera stays disabled so it renders only when RenderHideTexture calls
			// RenderWithShader, never on its own.
			hideRenderCamera.GetComponent<Camera>().enabled = false;
			// HideAndDontSave keeps the object out of the hierarchy and the saved scene, which is
			// why OnDestroy must destroy it explicitly.
			hideRenderCamera.hideFlags = HideFlags.HideAndDontSave;
		}
	}
	
	// 描画前処理
	private void OnPreRender() {
		// テンポラリの解放
		ReleaseHideTexture();

		// 隠しテクスチャを作成
		hideTexture	 = RenderTexture.GetTemporary( (int)(GetComponent<Camera>().pixelWidth * downSample), (int)(GetComponent<Camera>().pixelHeight * downSample), 16);
		// 隠しテクスチャの作成
		RenderHideTexture();
	}
	// カメラ描画後処理
	private void OnRenderImage(RenderTexture source, RenderTexture destination) {
		// シェーダーが指定されていない場合は何もしない
		if( material == null || renderMode == RenderMode.None ) {
			// A plain copy keeps the image on screen when there is no material or edges are turned
			// off.
			Graphics.Blit(source, destination);
			return;
		}

		// Without a texture from OnPreRender the material keeps whatever _EdgeInfoTexture it was
		// given before.
		if( hideTexture != null ) {
			material.SetTexture("_EdgeInfoTexture", hideTexture);
		}
		material.SetInt("_SampleDistance", sampleDistance);
		material.SetFloat("_EdgeThreshold", edgeThreshold);
		material.SetColor("_EdgeColor", edgeColor);

		// HideTexture maps straight to pass 1; EdgeOnly and Rendering are offset by twice
		// detectMode, so EdgeOnly (2) with Sobel (2) gives pass 6 and Rendering (3) with
		// Laplacian8 (1) gives pass 5.
		int pass = (int)(renderMode==RenderMode.None || renderMode==RenderMode.HideTexture ? renderMode : (RenderMode)((int)renderMode + (int)detectMode*2));
		Graphics.Blit(source, destination, material, pass);

		// Releasing right after the blit pairs each GetTemporary in OnPreRender with one release
		// per frame.
		ReleaseHideTexture();
	}

	// 未使用時の処理
	private void OnDestroy() {
		// 一時カメラを削除する
		GameObject.DestroyImmediate( hideRenderCamera );
		hideRenderCamera = null;
		// Editorから実行していた際のテクスチャの解放
		ReleaseHideTexture();
	}

	// 隠しテクスチャの作成
	private void RenderHideTexture() {
		// If any piece is missing the redraw is skipped and the texture stays as it came from the
		// pool.
		if( GetComponent<Camera>() == null || hideRenderCamera == null || hideRenderCamera.GetComponent<Camera>() == null || depthShader == null ) {
			return;
		}

		// 一時カメラに取得カメラパラメータをコピー
		hideRenderCamera.GetComponent<Camera>().CopyFrom( GetComponent<Camera>() );
		// A solid black clear gives pixels that no object covers a fixed background value in the
		// edge texture.
		hideRenderCamera.GetComponent<Camera>().backgroundColor = Color.black;		// 背景色を黒にする
		hideRenderCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;

		// エッジ検知したいレイヤーを結果に含めるため、手前にあるオブジェクトのレイヤーを確認出来なかった場合も
		// 仮に取得対象のレイヤーを設定し、設定されたレイヤーとみなすようにする
		hideRenderCamera.GetComponent<Camera>().cullingMask = layerMask.value;

		// テクスチャに隠しテクスチャを指定する
		hideRenderCamera.GetComponent<Camera>().targetTexture = hideTexture;
		// Any other textureType value draws nothing into the texture.
		switch (textureType) {
		case TextureType.Depth:
			// デプスバッファを隠しテクスチャに書き込み
			hideRenderCamera.GetComponent<Camera>().RenderWithShader( depthShader, null );
			break;
		case TextureType.DepthNormal:
			// デプスノーマルを隠しテクスチャに書き込み
			hideRenderCamera.GetComponent<Camera>().RenderWithShader( depthNormalShader, null );
			break;

		default:
			break;
		}
	}

	// Editorから実行していた際のテクスチャの解放
	private void ReleaseHideTexture() {
		// Temporaryした隠しテクスチャを解放
		if(hideTexture != null) {
			// Nulling the field makes repeated calls harmless, which lets OnPreRender,
			// OnRenderImage and OnDestroy all call this.
			RenderTexture.ReleaseTemporary(hideTexture);
			hideTexture = null;
		}
	}

}

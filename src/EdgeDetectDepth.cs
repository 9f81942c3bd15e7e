/*
 * Post-processes this camera's image with a depth-based edge material. Start turns on the camera
 * depth texture and, if no material is assigned, builds one from the named shader. OnRenderImage
 * then pushes the edge settings into the material and draws through one of its passes.
 */
using UnityEngine;

/// <summary>
/// 深度情報を使ってエッジを検出し再描画するサンプルスクリプト
/// </summary>
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode] //ゲーム実行中だけでなく、エディタ実行中も動作する
public class EdgeDetectDepth : MonoBehaviour
{

    [SerializeField]
    private Material material;

    /// <summary>
    /// The enum's integer value is used as the shader pass index in OnRenderImage, so Default,
    /// DepthOnly and EdgeOnly select passes 0, 1 and 2, and their order must match the shader.
    /// </summary>
    public enum Mode
    {
        Default,
        DepthOnly,
        EdgeOnly
    }

    public Mode renderMode = Mode.Default;

    [SerializeField]
    private string shaderFilepath = "Custom/EdgeDetectDepth";

    //ピクセルをサンプリングする際の距離
    public int sampleDistance = 1;

    //エッジを強調する度合
    public float edgeExponent = 2.0f;

    //エッジの強調度
    public float edgeEmphasize = 5.0f;

    //エッジの色
    public Color edgeColor = Color.black;

    // Use this for initialization
    void Start()
    {
        //シェーダを使うカメラで必要なおまじない
        GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;

        // An assigned material is kept as is, so the shader path only matters when the field is
        // empty.
        if (material == null)
        {
            //Materialを格納する変数に、シェーダから生成したMaterialを突っ込ませる
            Shader shader = Shader.Find(shaderFilepath);
            material = new Material(shader);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    //OnRenderImageの第一引数にレンダリングしたい内容を指定した引数が渡されるので、これを改変してから出力する
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (material == null)
        {
            //Materialがなかったらデフォルト出力する
            Graphics.Blit(source, destination);
        }
        else
        {
            //Materialがあるなら定数をプロパティにセットする
            material.SetInt("_SampleDistance", sampleDistance);
            material.SetFloat("_EdgeExponent", edgeExponent);
            material.SetFloat("_EdgeEmphasize", edgeEmphasize);
            material.SetColor("_EdgeColor", edgeColor);

            //renderModeに対応するパスで描画する
            Graphics.Blit(source, destination, material, (int)renderMode);
        }
    }
}

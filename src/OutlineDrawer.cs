/*
 * Draws an outline from a texture. It gives a UITexture a material built from the ExpandOutline
 * shader and pushes offset and alpha-border values into that material every frame. OutlineRenderer
 * loads this prefab, calls SetDrawDepth, sets AlphaBorder and calls SetTexture. Start then
 * replaces the offsets with values based on the UITexture's size, and Update writes all values to
 * the material's shader properties.
 */
using UnityEngine;

/// <summary>
/// アウトライン描画屋さん的なクラス。
/// OutlineRendererから指定された位置にアウトラインを描画する。
/// </summary>
public class OutlineDrawer : MonoBehaviour
{
    private static readonly string OutlineShader = "RennoToGames/ExpandOutline";

    /// <summary>
    /// オフセット量U
    /// </summary>
    public float UOffset
    {
        get
        {
            return uOffset;
        }
        set
        {
            uOffset = value;
        }
    }

    /// <summary>
    /// オフセット量V
    /// </summary>
    public float VOffset
    {
        get
        {
            return vOffset;
        }
        set
        {
            vOffset = value;
        }
    }

    /// <summary>
    /// 境界アルファ値
    /// </summary>
    public float AlphaBorder
    {
        get
        {
            return alphaBorder;
        }
        set
        {
            alphaBorder = value;
        }
    }

    /// <summary>
    /// Defaults used until Start replaces the U and V offsets.
    /// </summary>
    private float uOffset = 0.01f;
    private float vOffset = 0.01f;
    private float alphaBorder = 0.01f;

    [SerializeField]
    private Camera targetCamera;

    [SerializeField]
    private UITexture texture;

    /// <summary>
    /// 描画深度の設定
    /// </summary>
    public void SetDrawDepth(float depth)
    {
        this.targetCamera.depth = depth;
    }

    /// <summary>
    /// 描画に使用するテクスチャの設定
    /// </summary>
    public void SetTexture(Texture texture)
    {
        // Each call builds a new material from the shader, and that material is the one Update
        // feeds.
        this.texture.mainTexture = texture;
        // マテリアルを設定してからでないと、UVのOffsetがUITextureに反映されない
        this.texture.material = new Material(Shader.Find(OutlineDrawer.OutlineShader));
    }


    /// <summary>
    /// For example a UITexture 500 wide gives UOffset = 1 / 500 × 1.2 = 0.0024, replacing the 0.01
    /// default. The sizes used are the UITexture widget's width and height.
    /// </summary>
    void Start()
    {
        // 微妙な調整で、テクスチャ１ピクセル分ずらしてくれ。
        this.UOffset = 1.0f / this.texture.width * 1.2f;
        this.VOffset = 1.0f / this.texture.height * 1.2f;
    }

    void Update()
    {
        // Values are re-sent every frame, so changes to UOffset, VOffset or AlphaBorder after
        // Start still reach the shader.
        this.texture.material.SetTexture("_MainTex", this.texture.mainTexture);
        this.texture.material.SetFloat("_UOffset", this.UOffset);
        this.texture.material.SetFloat("_VOffset", this.VOffset);
        this.texture.material.SetFloat("_AlphaBorder", this.AlphaBorder);
    }
}

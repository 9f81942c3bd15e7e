/*
 * Makes the attached camera draw into a RenderTexture created in Awake instead of to the screen,
 * and shows that texture on an optional UITexture. The size comes from the UITexture when one is
 * set and fitting is enabled, and otherwise from the inspector width and height. Format and depth
 * come from two enums whose values are cast directly to Unity's types.
 */
using UnityEngine;

/// <summary>
/// オフスクリーンレンダリングを行うクラス(Camera)
/// </summary>
[RequireComponent(typeof(Camera))]
public class OffscreenRenderer : MonoBehaviour
{
    /// <summary>
    /// Each value equals the matching RenderTextureFormat member, so the cast in Awake maps
    /// directly. The 16 in the names is the bits per pixel of ARGB4444 and RGB565.
    /// </summary>
    private enum TextureFormat
    {
        ARGB_32 = (int)RenderTextureFormat.ARGB32,
        ARGB_16 = (int)RenderTextureFormat.ARGB4444,
        RGB_16 = (int)RenderTextureFormat.RGB565,
        ARGB_1555 = (int)RenderTextureFormat.ARGB1555,
    }

    /// <summary>
    /// Values are depth buffer bit counts that are passed straight to the RenderTexture
    /// constructor; 0 means no depth buffer.
    /// </summary>
    private enum DepthType
    {
        None = 0,
        Depth_16 = 16,
        Depth_24 = 24,
    }

    [SerializeField]
    [EnumLabel("テクスチャフォーマット", typeof(TextureFormat))]
    private TextureFormat format;
    [SerializeField]
    [ObjectLabel("描画を行うUITexture", typeof(UITexture))]
    private UITexture uiTexture;
    [SerializeField]
    [BoolLabel("UITextureのサイズに比例")]
    private bool isFitUITexture;

    private RenderTexture texture;

    [SerializeField]
    [IntLabel("テクスチャの横幅")]
    private int textureWidth = 1;
    [SerializeField]
    [IntLabel("テクスチャの縦幅")]
    private int textureHeight = 1;
    [SerializeField]
    [EnumLabel("深度値の保持サイズ", typeof(DepthType))]
    private DepthType depthType = DepthType.Depth_16;

    public RenderTexture Texture
    {
        get
        {
            return texture;
        }
    }

    private void Awake()
    {
        if (uiTexture != null && isFitUITexture)
        {
            // The size is read once in Awake, so resizing the UITexture later does not resize the
            // render texture.
            texture = new RenderTexture(uiTexture.width, uiTexture.height, (int)depthType, (RenderTextureFormat)format);
            texture.enableRandomWrite = false;
        }
        else
        {
            texture = new RenderTexture(textureWidth, textureHeight, (int)depthType, (RenderTextureFormat)format);
            texture.enableRandomWrite = false;
        }

        // Clearing to Color.clear leaves every pixel that no object covers fully transparent in
        // the texture.
        GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
        GetComponent<Camera>().backgroundColor = Color.clear;
        GetComponent<Camera>().targetTexture = this.texture;

        // The texture is shown on the UITexture whenever one is set, even when its size came from
        // textureWidth and textureHeight.
        if (uiTexture != null)
        {
            uiTexture.mainTexture = this.texture;
        }
    }
}

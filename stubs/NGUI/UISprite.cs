// Stand-in for NGUI (UISprite, UITexture, UIAtlas): widgets holding the sprite name and atlas, or the
// texture and material they show.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName = "";

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }
}

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;
    [SerializeField] Material mMat;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }

    public Material material
    {
        get { return mMat; }
        set { mMat = value; }
    }
}

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
}

/*
 * Component that holds a material and, when that material is not shared, destroys it along with
 * itself.
 */
using UnityEngine;

public class WrappedMaterial : MonoBehaviour
{
    [SerializeField]
    private Material wrapped;

    private bool isShared;

    public bool Available
    {
        get { return wrapped != null; }
    }

    public Material Wrapped
    {
        get
        {
            Validate();
            return wrapped;
        }
    }

    public void Destroy()
    {
        // With an argument this resolves to Unity's static Object.Destroy and removes only this
        // component, not its GameObject.
        Destroy(this);
    }

    public WrappedMaterial Init(Material material, bool isShared)
    {
        wrapped = material;
        // Decides OnDestroy's path: true leaves the material untouched, false clears its texture
        // and destroys it.
        this.isShared = isShared;

        return this;
    }

    private void OnDestroy()
    {
        // Nothing to release when no material was set.
        if (!Available)
        {
            return;
        }

        if (isShared)
        {
            // 共有マテリアルはUnityが管理するためDestroyしない
            return;
        }

        // Clears the texture reference on a material that this component alone uses.
        wrapped.mainTexture = null;

        // 管理外のマテリアルはマニュアルでDestroyしていく必要がある
        if (!isShared)
        {
            Destroy(wrapped);
        }

        wrapped = null;
    }

    private void Validate()
    {
        if (Available)
        {
            return;
        }
    }
}

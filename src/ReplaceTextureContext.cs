/*
 * Texture-replacement context aimed at a material on a given GameObject. Contexts are immutable:
 * OnBeforeApply and OnAfterApply return a new context that copies the target and keeps the other
 * callback. Process wraps the material in a new WrappedMaterial component and assigns the texture
 * as its main texture.
 */
using System;
using UnityEngine;

public class ReplaceTextureContext : BaseReplaceTextureContext {
    GameObject materialHolder;
    Material material;
    bool isShared;

    ReplaceTextureContext(GameObject materialHolder, Material material, bool isShared)
        : this(materialHolder, material, isShared, null, null)
    { }

    ReplaceTextureContext(GameObject materialHolder, Material material, bool isShared, Action<Texture> beforeAction, Action<Texture> afterAction)
        : base(beforeAction, afterAction)
    {
        this.materialHolder = materialHolder;
        this.material = material;
        this.isShared = isShared;
    }

    /// <summary>
    /// The constructors are private, so this is the entry point. It starts with no callbacks, and
    /// isShared defaults to false.
    /// </summary>
    public static IReplaceTextureContext Of(GameObject materialHolder, Material material, bool isShared = false)
    {
        return new ReplaceTextureContext(materialHolder, material, isShared);
    }

    public override IReplaceTextureContext OnBeforeApply(Action<Texture> action)
    {
        return new ReplaceTextureContext(materialHolder, material, isShared, action, AfterAction);
    }

    public override IReplaceTextureContext OnAfterApply(Action<Texture> action)
    {
        return new ReplaceTextureContext(materialHolder, material, isShared, BeforeAction, action);
    }

    protected override void Process(Texture texture)
    {
        // Each call adds another WrappedMaterial component to the holder.
        WrappedMaterial wrappedMaterial = materialHolder.AddComponent<WrappedMaterial>().Init(material, isShared);

        // A null texture still adds the component but leaves its main texture unchanged.
        if (texture != null)
        {
            wrappedMaterial.Wrapped.mainTexture = texture;
        }
    }
}

using System;
using UnityEngine;

/// <summary>
/// Puts a loaded texture on a material, with hooks run before and after.
/// </summary>
public interface IReplaceTextureContext
{
	IReplaceTextureContext OnBeforeApply(Action<Texture> action);
	IReplaceTextureContext OnAfterApply(Action<Texture> action);
	void Apply(Texture texture);
}

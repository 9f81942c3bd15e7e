using UnityEngine;

/// <summary>
/// The anchor points of a unit's model that effects, shadows and the HUD attach to.
/// </summary>
public interface IModelNode
{
	GameObject Core { get; }
	GameObject Front { get; }
	GameObject Top { get; }
	GameObject Bottom { get; }
	GameObject Hud { get; }
}

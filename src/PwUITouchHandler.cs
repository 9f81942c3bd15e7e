/*
 * Adds nothing to the base class except making Unity require a BoxCollider.
 */
using UnityEngine;
using Jalvezo.Common;

[RequireComponent(typeof(BoxCollider))]
public class PwUITouchHandler : PwUITouchHandlerBase
{
}

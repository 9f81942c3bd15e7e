/*
 * Adds nothing to the base class except making Unity require a BoxCollider2D.
 */
using UnityEngine;
using Jalvezo.Common;

[RequireComponent(typeof(BoxCollider2D))]
public class PwUITouchHandler2D : PwUITouchHandlerBase
{
}

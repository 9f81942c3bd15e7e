/*
 * Caches this object's Animator when Awake runs and exposes it through a settable property.
 */
using UnityEngine;

public class AnimationEffectBaseContorller : MonoBehaviour {

	#region Animator code

	Animator animator;

	public Animator Animator 
	{
		get 
		{
			return animator;
		}
		set
		{
			animator = value;
		}
	}

	void Awake () 
	{
		// Stays null when no Animator component is attached.
		animator = GetComponent<Animator>();
	}

	#endregion
}

/*
 * Shows one of two dot objects, exactly one active at a time; it starts in the off state.
 */
using UnityEngine;

public class DotView : MonoBehaviour {
	
	[SerializeField]
	GameObject dotOn;
	[SerializeField]
	GameObject dotOff;

	bool displayStatus = false;
	public bool Switch{
		set{
			displayStatus = value;
			if(displayStatus)
			{
				dotOn.SetActive(true);
				dotOff.SetActive(false);
			}
			else
			{
				dotOn.SetActive(false);
				dotOff.SetActive(true);
			}
		}
		get{
			return displayStatus;
		}
	}

	void Awake()
	{
		// Forces dotOff visible at startup even if both were active in the scene.
		Switch = false;
	}
}

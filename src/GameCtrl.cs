/*
 * Caps the application frame rate at TARGET_FPS when this component wakes.
 */
using UnityEngine;

public class GameCtrl : MonoBehaviour 
{
	public const int TARGET_FPS = 60;

	void Awake ()
	{
		Application.targetFrameRate = TARGET_FPS;
	}

	void Start () {
	}
	
	void Update () {
	}
}

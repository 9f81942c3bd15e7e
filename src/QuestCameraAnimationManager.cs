/*
 * Drives the quest scene's camera Animator through a static Instance that the most recently
 * awakened component sets and Release clears. Every play call starts the named state on layer 0
 * from its beginning.
 */
using UnityEngine;

public class QuestCameraAnimationManager : MonoBehaviour {

    // シングルトン化
    static QuestCameraAnimationManager instance;
    public static QuestCameraAnimationManager Instance { get { return instance; } }
    public static void Release() { 
        instance = null;
    }

    Animator animator = null;

    [SerializeField]
    Camera unitCamera;
    public Camera UnitCamera { get { return unitCamera; } }

    [SerializeField]
    Camera mainCamera;
    public Camera MainCamera { get { return mainCamera; } }  

    void Awake(){
        // Each Awake replaces the static instance, so the last one awakened wins.
        instance = this;
        if (animator == null) {
            this.animator = GetComponent<Animator> ();
        }
    }

    public void PlayDefaultAnimation ()
    {
		animator.Play ("idle_start", 0 , 0.0f);
    }

    public void PlayStartAnimation ()
    {
		animator.Play ("start", 0 , 0.0f);
    }

    public void Play (string stateName, float delay = 0)
    {
		// Defers the state change through TimeManager by delay seconds; with the default of 0, the
		// delay is zero.
		TimeManager.Instance.Add(delay, () =>
		{
			animator.Play (stateName, 0 , 0.0f);
		});
    }
}

/*
 * Places this object once, on its first Update, at the local position GetNGUIPosition gives for
 * the target and camera, with z set to zero.
 */
using UnityEngine;

public class AccessoryGachaEffectFitController : MonoBehaviour {

    [SerializeField]
    private GameObject targetObject;

    [SerializeField]
    private Camera targetCamera;
	
    private bool isUpdate = true;

    void SetPosition() {
        if(targetObject != null && targetCamera != null) {
            Vector3 pos = Jalvezo.Utils.Unity.GetNGUIPosition(targetObject, targetCamera);
            pos.z = 0.0f;
            transform.localPosition = pos;
        }
    }
	
	// Update is called once per frame
    void Update() {
        if(isUpdate) {
            // Cleared before positioning, so the placement is tried only once and is not retried
            // later if either reference was missing then.
            isUpdate = false;
            SetPosition();
        }
    }
}

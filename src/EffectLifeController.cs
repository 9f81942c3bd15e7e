/*
 * Binds a GameObject to an AnimationLifeController, so that Destroy runs the controller's optional
 * DestroyHandler and then destroys the controller's own GameObject.
 */
using UnityEngine;
using Jalvezo.Common;

public class EffectLifeController : MonoBehaviour {

    AnimationLifeController controller;

    /// <summary>
    /// Reuses an existing component on target, so repeated calls keep one instance and only swap
    /// its controller.
    /// </summary>
    public static EffectLifeController Attach(GameObject target, AnimationLifeController controller) {
        var lifeController = target.GetComponent<EffectLifeController> ();
        if (lifeController == null) {
            lifeController = target.AddComponent<EffectLifeController> ();
        }
        lifeController.controller = controller;

        return lifeController;
    }

    public void Destroy() {
        if(controller.DestroyHandler != null) {
            controller.DestroyHandler();
        }
        GameObject.Destroy(controller.gameObject);
    }
}

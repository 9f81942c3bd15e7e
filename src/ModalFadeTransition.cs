/*
 * Fades back in like the base FadeIn but sends CallbackEndFadeModal instead of CallbackEndFade to
 * each BaseSceneController, and pushes alpha to the overlay every frame.
 */
using UnityEngine;

public class ModalFadeTransition : CustomFadeTransition
{
    protected override void FadeIn()
    {
        time += Time.deltaTime;
        fadeColor.a = 1f - (time / fadeInTime);

        if (time >= fadeInTime)
        {
            fadeColor.a = 0f;
            state = State.None;
            time = 0f;

            var controllers = UnityEngine.Object.FindObjectsOfType<BaseSceneController>();
            foreach (var controller in controllers)
            {
                controller.SendMessage(BaseSceneController.CallbackEndFadeModal);
            }

            Destroy(this.gameObject);
        }

        // Still runs after the Destroy call above, since Unity destroys the object at the end of
        // the frame.
        UpdateFadeTexture();
    }
}

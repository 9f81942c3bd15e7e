/*
 * Receives touches on the featured character area. A left swipe asks the scene command to advance
 * the featured index, the same path the automatic rotation takes, and every other swipe direction
 * is ignored. On touch up, when enableVoice is set, it stops all voices and plays the greeting
 * voice for the character at the current index.
 */
using UnityEngine;
using Jalvezo.Common;

public class SpecialGachaFeatureTouchController : MonoBehaviour, ITouchUpReceiver, ISwipeReceiver
{
    [SerializeField]
    [ObjectLabel("SpecialCharacterGachaViewController", typeof(SpecialCharacterGachaViewController))]
    private SpecialCharacterGachaViewController viewController;

    [SerializeField]
    [ObjectLabel("SpecialCharacterGachaSceneController", typeof(SpecialCharacterGachaSceneController))]
    private SpecialCharacterGachaSceneController sceneController;

    /// <summary>
    /// Inspector switch. When it is false, touch up has no effect.
    /// </summary>
    [SerializeField]
    private bool enableVoice;

    public void OnSwipe(Gesture gesture)
    {
        switch (gesture.swipe)
        {
            case EasyTouch.SwipeDirection.Left:
                {
                    sceneController.Command.IncrActiveFeatureCharacterIndex();
                }
                break;
            default: /* DO NOTHING */ break;
        }
    }

    public void OnTouchUp(Gesture gesture)
    {
        if (enableVoice)
        {
            SoundManager.Instance.PostEvent(SoundEvents.Bgm.System.StopVoxAll);
            // Reads the character at the index currently held by the view model, so the greeting
            // matches the character on display.
            var character = sceneController.ViewModel.ActiveFeatureCharacters[sceneController.ViewModel.ActiveFeatureCharacterIndex.Value];
            CharacterVoiceManager.Instance.Play(CharacterVoiceManager.Events.Greeting, character.master.model_id);
        }
    }
}

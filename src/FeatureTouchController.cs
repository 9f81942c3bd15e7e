/*
 * Handles gestures on the featured character display. A left swipe moves to the next featured
 * character, wrapping through the command, and other swipe directions are ignored. When
 * enableVoice is set, a touch-up stops all playing voices and plays the greeting of the character
 * at the current featured index, reading the same view model state the swipe changes.
 */
using UnityEngine;
using Jackpot;
using Jalvezo.Common;

public class FeatureTouchController : MonoBehaviour, ITouchUpReceiver, ISwipeReceiver
{
    [SerializeField, ObjectLabel("CharacterGachaViewController", typeof(CharacterGachaViewController))]
    private CharacterGachaViewController viewController;
    [SerializeField, ObjectLabel("CharacterGachaSceneController", typeof(CharacterGachaSceneController))]
    private CharacterGachaSceneController sceneController;

    [SerializeField]
    private bool enableVoice;

    public void OnSwipe(Gesture gesture)
    {
        switch (gesture.swipe)
        {
            case EasyTouch.SwipeDirection.Left:
                this.sceneController.Command.IncrActiveFeatureCharacterIndex();
                break;
        }
    }

    public void OnTouchUp(Gesture gesture)
    {
        if(this.enableVoice)
        {
            SoundManager.Instance.PostEvent(SoundEvents.Bgm.System.StopVoxAll);
            // Indexes ActiveFeatureCharacters with the view model's current index. That index must
            // be in range for this list.
            var character = this.sceneController.ViewModel.ActiveFeatureCharacters[this.sceneController.ViewModel.ActiveFeatureCharacterIndex.Value];
            CharacterVoiceManager.Instance.Play(CharacterVoiceManager.Events.Greeting, character.master.model_id);
        }
    }
}

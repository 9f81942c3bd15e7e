/*
 * Forwards party-screen taps and horizontal swipes to the PartyCommand given through Init, which
 * must be called before any input arrives.
 */
using UnityEngine;

public class PartyView : MonoBehaviour
{
    [SerializeField] private TouchManager touchManager;

    private PartyCommand command;

    public void Init(PartyCommand command)
    {
        this.command = command;
    }

    public void OnClickLeftButton()
    {
        command.SwitchThePartyToLeft();
    }

    public void OnClickRightButton()
    {
        command.SwitchThePartyToRight();
    }

    public void OnClickCenterCharacter()
    {
        command.RunCurrentCharacterAnimation();
    }

    public void OnClickLeftCharacter()
    {
        command.SwitchTheCharacterToLeft();
    }

    public void OnClickRightCharacter()
    {
        command.SwitchTheCharacterToRight();
    }

    private void Start()
    {
        // スワイプ処理登録
        this.touchManager.RegisterSwipeAction((EasyTouch.SwipeDirection direction) =>
        {
            // Swipes are ignored while a tutorial is running.
            if(TutorialController.Instance.IsStartedTutorial) return;
            switch (direction)
            {
                // A left swipe shows the character on the right, and a right swipe shows the one
                // on the left.
                case EasyTouch.SwipeDirection.Left:
                    OnClickRightCharacter();
                    break;
                case EasyTouch.SwipeDirection.Right:
                    OnClickLeftCharacter();
                    break;
            }
        });
        // The component is disabled right after the swipe handler has been handed to touchManager.
        this.enabled = false;
    }
}

/*
 * Shared base for stage rows. Initialize sets the subtitle, shows the new icon for a
 * never-challenged stage and the clear icon for a cleared one, hides the disabled overlay, and
 * creates the slide helper with the row's start delay. Initialize must run before SlideFrom or
 * SlideTo, which use that helper. Timeup greys the row through the subclass's SwitchGrayoutColor
 * and shows the time-up message.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;

public abstract class SpecialQuestStageRowViewBase : MonoBehaviour
{
    [SerializeField]
    private UILabel description;
    [SerializeField]
    protected GameObject disableContainer;
    [SerializeField]
    protected UILabel disableMessage;
    [SerializeField]
    private UISprite newIcon;
    [SerializeField]
    private UISprite clearIcon;

    private SlideRowManager slideManager;

    public void Initialize(SpecialQuestStage stage, float slideDelaySec)
    {
        this.description.text = stage.master.SubTitle;
        disableContainer.SetActive(false);
        newIcon.gameObject.SetActive(stage.challenge_state == ChallengeState.not_challenged);
        clearIcon.gameObject.SetActive(stage.challenge_state == ChallengeState.cleared);

        this.slideManager = new SlideRowManager(gameObject, slideDelaySec);
    }

    public void SlideFrom(SlideTransition.TransitionDirection direction, System.Action callback = null)
    {
        this.slideManager.SlideFrom(direction, callback);
    }

    public void SlideTo(SlideTransition.TransitionDirection direction, System.Action callback = null)
    {
        this.slideManager.SlideTo(direction, callback);
    }

    public void Timeup()
    {
        disableContainer.SetActive(true);
        SwitchGrayoutColor();
        disableMessage.text = DictionaryKeys.QuestPrior.TimeUp.Translate();
    }
    
    protected abstract void SwitchGrayoutColor();
}

/*
 * Sets up the party-edit select list and compare panel, then opens the compare panel when the view
 * model's state becomes Compare and closes it when the state becomes Select.
 */
using UnityEngine;

public class PartyEditController : MonoBehaviour
{
    [SerializeField] private PartyEditSelectController selectController;
    [SerializeField] private PartyEditCompareController compareController;

    public void Init(PartyEditViewModel viewModel, PartyEditView view)
    {
        this.selectController.Init(viewModel, view);
        this.compareController.Init(viewModel);
        // Bound after both children are set up, so they are ready for the first state change.
        viewModel.State.Bind(SwitchPartyEditState);
    }

    private void SwitchPartyEditState(object sender, Jackpot.PropertyChangedEventArgs<PartyEditEnum.PartyEditState> args)
    {
        switch(args.NewValue)
        {
            case PartyEditEnum.PartyEditState.Select:
                compareController.Close();
                break;
            case PartyEditEnum.PartyEditState.Compare:
                compareController.Open();
                break;
        }
    }

    private void Awake()
    {
    }
}

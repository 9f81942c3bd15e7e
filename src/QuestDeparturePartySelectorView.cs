/*
 * Keeps a bindable selected battle party, moves the party page left or right through the ticket
 * command's arrow handlers, and turns on the cursor toggle for whichever party the ticket view
 * model reports. Initialize must run before the arrow handlers, which use the ticket command it
 * stores.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectPartyViewModel
{
    public SelectPartyViewModel()
    {
        SelectParty = new Jackpot.BindableObject<Peldaria.PersonBattleParty>();
    }

    public Jackpot.BindableObject<Peldaria.PersonBattleParty> SelectParty { get; private set; }
}

public class QuestDeparturePartySelectorView : MonoBehaviour
{
    [SerializeField] List<UIToggle> cursors;
    [SerializeField] List<UIWidget> modelShowcases;

    DepartureTicketCommand ticketCommand;

    public List<UIWidget> ModelShowcases { get { return modelShowcases; } }

    public void Initialize(DepartureTicketCommand ticketCommand, DepartureTicketViewModel ticketVM)
    {
        this.ticketCommand = ticketCommand;
        ticketVM.BindParty(OnChangedSelectParty);
    }

    public void OnArrowLeftBtn()
    {
        ticketCommand.UpdatePartyToLeft();
    }

    public void OnArrowRightBtn()
    {
        ticketCommand.UpdatePartyToRight();
    }

    void OnChangedSelectParty(object sender, Jackpot.PropertyChangedEventArgs<Peldaria.PersonBattleParty> e)
    {
        var bindValue = sender as Jackpot.BindableObject<Peldaria.PersonBattleParty>;
        var currentPageId = bindValue.Value.page_id;
        // page_id is treated as 1-based, so page 1 turns on cursors[0] and page 3 turns on
        // cursors[2]. A page id of zero, or one above the cursor count, would index outside the
        // list.
        cursors[currentPageId - 1].value = true;
    }
}

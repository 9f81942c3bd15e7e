using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;

/// <summary>
/// The departure screen's changes to its ticket: the party (by page, or the next or previous
/// one), the helper, the boosts and the offer comment; and leaving for the quest or back.
/// </summary>
public class DepartureTicketCommand
{
	private readonly DepartureTicketViewModel ticketVM;

	public DepartureTicketCommand(DepartureTicketViewModel ticketVM)
	{
		this.ticketVM = ticketVM;
	}

	/// <summary>Chooses the user's party of that page; the chosen page is remembered.</summary>
	public void UpdateParty(int pageId)
	{
		var party = User.Instance.Parties.Find(p => p.page_id == pageId);
		if (party == null)
			return;
		User.Instance.PersonInfo.CurrentParty = party;
		ticketVM.Party = Clone(party);
	}

	public void UpdatePartyToLeft()
	{
		UpdatePartyBy(-1);
	}

	public void UpdatePartyToRight()
	{
		UpdatePartyBy(1);
	}

	/// <summary>A copy of the chosen party, to edit without touching the user's.</summary>
	public PersonBattleParty GetCloneParty()
	{
		return Clone(ticketVM.Party);
	}

	public void UpdateHelper(Helper helper)
	{
		ticketVM.Helper = helper;
	}

	public List<QuestBoostContent> GetBoostContents()
	{
		return ticketVM.BoostContents;
	}

	public void UpdateBoostContents(List<QuestBoostContent> contents)
	{
		ticketVM.BoostContents = contents;
	}

	public void UpdateOfferComment(string comment)
	{
		ticketVM.OfferComment = comment;
	}

	public void GotoQuestScene()
	{
		DepartureTicketService.GotoQuest(ticketVM.Ticket);
	}

	public void GotoPrevScene()
	{
		DepartureTicketService.GotoPrevScene(ticketVM.Ticket);
	}

	/// <summary>Moves to the neighbouring page, wrapping around the user's parties.</summary>
	private void UpdatePartyBy(int step)
	{
		var parties = User.Instance.Parties;
		if (parties.Count == 0)
			return;
		var pages = parties.ConvertAll(p => p.page_id);
		pages.Sort();
		int current = ticketVM.Party != null ? pages.IndexOf(ticketVM.Party.page_id) : -1;
		int next = ((current < 0 ? 0 : current + step) % pages.Count + pages.Count) % pages.Count;
		UpdateParty(pages[next]);
	}

	private static PersonBattleParty Clone(PersonBattleParty party)
	{
		if (party == null)
			return null;
		var characters = party.characters != null ? new List<PartyCharacter>(party.characters) : null;
		return new PersonBattleParty(party.id, party.page_id, party.leader, characters);
	}
}

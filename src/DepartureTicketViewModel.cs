/*
 * Wraps a QuestDepartureTicket so views can subscribe to changes of party, helper, private flag
 * and offer comment. Each setter writes the ticket first and the matching bindable second. A
 * subscriber that reads back through this view model therefore already sees the new value. Boost
 * contents pass straight through to the ticket with no bindable, so they raise no change event.
 */
using Peldaria;
using Jackpot;
using System.Collections.Generic;

/// <summary>
/// 出発チケットの状態
/// </summary>
public class DepartureTicketViewModel
{
	public QuestDepartureTicket Ticket { get; private set; }
	
	private BindableObject<PersonBattleParty> party;
	private BindableObject<Helper> helper;
	private BindableObject<bool> isPrivate;
	private BindableObject<string> offerComment;

	public DepartureTicketViewModel(QuestDepartureTicket bindTicket)
	{
		this.Ticket = bindTicket;
		
		// The bindables are seeded from the ticket's current values, but the getters always read
		// the ticket, not these fields.
		party = new BindableObject<PersonBattleParty>(this.Ticket.Party);
		helper = new BindableObject<Helper>(this.Ticket.Helper);
		isPrivate = new BindableObject<bool>(this.Ticket.IsPrivate);
		offerComment = new BindableObject<string>(this.Ticket.OfferComment);

	}

	public PersonBattleParty Party
	{
		get { return Ticket.Party; }
		set
		{
			Ticket.Party = value;
			party.Value = value;
		}
	}

	public Helper Helper
	{
		get { return Ticket.Helper; }
		set
		{
			Ticket.Helper = value;
			helper.Value = value;
		}
	}

	public bool IsPrivate
	{
		get { return Ticket.IsPrivate; }
		set
		{
			Ticket.IsPrivate = value;
			isPrivate.Value = value;
		}
	}
	
	public string OfferComment
	{
		get { return Ticket.OfferComment; }
		set
		{
			Ticket.OfferComment = value;
			offerComment.Value = value;
		}
	}

	public List<QuestBoostContent> BoostContents { get { return Ticket.BoostContents; } set { Ticket.BoostContents = value; } }

	public void BindParty(System.EventHandler<PropertyChangedEventArgs<PersonBattleParty>> binder)
	{
		party.Bind(binder);
	}

	public void BindHelper(System.EventHandler<PropertyChangedEventArgs<Helper>> binder)
	{
		helper.Bind(binder);
	}

	public void BindIsPrivate(System.EventHandler<PropertyChangedEventArgs<bool>> binder)
	{
		isPrivate.Bind(binder);
	}

	public void BindOfferComment(System.EventHandler<PropertyChangedEventArgs<string>> binder)
	{
		offerComment.Bind(binder);
	}

}

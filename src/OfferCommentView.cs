/*
 * Shows the saved offer comment in an input field and pushes each edit both to PlayerPrefs and to
 * the ticket.
 */
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// 出発前の確認文面表示
/// </summary>
public class OfferCommentView : MonoBehaviour
{
	[SerializeField] PwUIInput input;

	private DepartureTicketCommand ticketCommand;

	public void Initialize(
		DepartureTicketCommand ticketCommand, string comment)
	{
		this.ticketCommand = ticketCommand;
		this.input.Value = comment;
	}

	public void OnChangedComment(string comment, int remain)
	{
		// キャッシュに保存
		PlayerPrefsUtil.SetString(PrefKey.OFFER_COMMENT, comment);
		// There is no Save call here; DepartureTicketService.SaveOfferComment flushes the prefs
		// after a successful offer.
		this.ticketCommand.UpdateOfferComment(comment);
	}
}

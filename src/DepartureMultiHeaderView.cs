using UnityEngine;

/// <summary>
/// The multiplayer departure screen's header: the stage's name and the stones owned.
/// </summary>
public class DepartureMultiHeaderView : MonoBehaviour
{
	[SerializeField]
	private UILabel stageTitle;

	[SerializeField]
	private UILabel stoneLabel;

	private DepartureTicketCommand ticketCommand;

	public void Initialize(int areaId, int stageId, int stone, DepartureTicketCommand ticketCommand)
	{
		this.ticketCommand = ticketCommand;
		using (var connection = new QuestStageModelMasterConnection())
		{
			var master = connection.GetByIds(areaId, stageId);
			stageTitle.text = master != null ? master.Name : string.Empty;
		}
		stoneLabel.text = stone.ToString();
	}

	public void OnBackBtn()
	{
		ticketCommand.GotoPrevScene();
	}
}

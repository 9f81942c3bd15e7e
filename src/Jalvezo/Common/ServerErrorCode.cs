namespace Jalvezo.Common
{
	/// <summary>
	/// The room-join failures the game reports itself, beside Photon's own codes: a quest the player
	/// has not unlocked, a special event not entered, a room whose host has gone. They share the
	/// custom range above every Photon and API error code (see PhotonErrorCode).
	/// </summary>
	public enum ServerErrorCode
	{
		QuestCannotJoin = PhotonErrorCode.UnrelaseQuest,
		EventNotEntry = PhotonErrorCode.ClosedSpecialStage,
		HostLeavingRoom = 0x8002,
	}
}

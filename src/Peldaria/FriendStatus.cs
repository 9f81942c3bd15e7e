namespace Peldaria
{
	/// <summary>
	/// no_friend = 0 is the default, so an unset status reads as not friends.
	/// </summary>
	public enum FriendStatus
	{
		no_friend = 0, // なりたて
		sending_invitation = 1, // 申請中
		receiving_invitation = 2, // 申請されている
		friend = 3 // 友達です
	}
}

public class SocialPlatformMessageReceiver : Jackpot.Social.Invitation.SocialInvitationMessageReceiverBase
{
    public const string RoomCodeCacheKey = "RoomCodeFromSns";

    protected override void OnUrlSchemeReceived(System.Uri uri)
    {
        // Only the RennoToIDConfig.Host and "multi" hosts are handled; any other host is ignored. For
        // "multi", the "code" query value is cached under RoomCodeCacheKey.
        switch (uri.Host)
        {
            case RennoToIDConfig.Host:
                RennoToIDManager.Instance.UrlSchemeCallback(uri);
                break;
            case "multi":
                var p = Jackpot.QueryParameter.ParseQuery(uri.Query);
                Jackpot.ApplicationCache.Instance.Set<string>(RoomCodeCacheKey, p.GetParam("code"));
                break;
        }
    }

    protected override void OnLaunchWithInvitation(string invitationCode)
    {
    }
}

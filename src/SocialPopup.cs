/*
 * Share popup for a friend invitation. Init builds the invite URL once by appending the player's
 * language, and each share button sends that URL through SocialInvitation. LINE, Twitter and mail
 * wrap it in localized text, while Facebook gets the bare URL. Init must run before any button, or
 * the URL is null.
 */
using Peldaria;
using Jalvezo.Common;
using Jackpot.Social.Invitation;
using UnityEngine;

/// <summary>
/// Social Network用のポップアップ
/// </summary>
public class SocialPopup : MonoBehaviour
{
    private string inviteUrl;

    public void Init(string url)
    {
        this.inviteUrl = this.ConstructInvitationURL(url);
    }

    public void OnClickLine()
    {
        var inviteText = Localizer.Translate(DictionaryKeys.Sns.ShareFriendLine, this.inviteUrl);
        SocialInvitation.ShareViaLine(inviteText);
    }

    public void OnClickFacebook()
    {
        SocialInvitation.ShareViaFacebook(this.inviteUrl);
    }

    public void OnClickTwitter()
    {
        var inviteText = Localizer.Translate(DictionaryKeys.Sns.ShareFriendTwitter, this.inviteUrl);
        SocialInvitation.ShareViaTwitter(inviteText);
    }

    public void OnClickMail()
    {
        var mailSubject = Localizer.Translate(DictionaryKeys.Friend.SocialInviteTitle);
        // Mail also gets its own localized subject besides the body.
        var mailBody = Localizer.Translate(DictionaryKeys.Sns.ShareFriendMail, this.inviteUrl);
        SocialInvitation.ShareViaEmail(mailBody, mailSubject);
    }

    public void OnClickClose()
    {
        CustomPopup.Close();
    }

    /// <summary>
    /// SNS招待URLの作成
    /// </summary>
    /// <param name="url">サーバーから受け取ったURL</param>
    /// <returns>招待用URL</returns>
    private string ConstructInvitationURL(string url)
    {
        string inviteLangString = Jalvezo.Common.User.Instance.Language.ToString();
        if (inviteLangString == string.Empty)
        {
            inviteLangString = "ja";
        }

        // With server URL u and language string "en", the result is "u?lang=en"; an empty language
        // string gives "u?lang=ja".
        return string.Format("{0}?lang={1}", url, inviteLangString);
    }
}

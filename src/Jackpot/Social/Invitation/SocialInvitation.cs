using System;
using Share;
using UnityEngine;

namespace Jackpot.Social.Invitation
{
	/// <summary>
	/// Hands an invitation to the platform's sharing: to LINE, Twitter, Facebook, mail, or the
	/// share sheet's choice.
	/// </summary>
	public static class SocialInvitation
	{
		public static void ShareViaLine(string text)
		{
			ShareSheet.Share("line", text, null);
		}

		public static void ShareViaTwitter(string text)
		{
			ShareSheet.Share("twitter", text, null);
		}

		public static void ShareViaFacebook(string url)
		{
			ShareSheet.Share("facebook", url, null);
		}

		public static void ShareViaEmail(string body, string subject)
		{
			ShareSheet.Share("mail", body, subject);
		}

		public static void ShareViaOther(string text)
		{
			ShareSheet.Share("other", text, null);
		}
	}

	/// <summary>
	/// Receives what the platform sends the game by message (PlatformMessage.PlatformMessageSetting
	/// makes the receiving object): the game opened through its URL scheme, or launched from an
	/// invitation. A subclass says what the game does with each.
	/// </summary>
	public abstract class SocialInvitationMessageReceiverBase : MonoBehaviour
	{
		/// <summary>The platform opened the game with a URL of its scheme.</summary>
		public void HandleOpenUrl(string url)
		{
			Uri uri;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				OnUrlSchemeReceived(uri);
			}
		}

		/// <summary>The game was launched from an invitation carrying this code.</summary>
		public void HandleLaunchWithInvitation(string invitationCode)
		{
			if (!string.IsNullOrEmpty(invitationCode))
			{
				OnLaunchWithInvitation(invitationCode);
			}
		}

		protected abstract void OnUrlSchemeReceived(Uri uri);

		protected abstract void OnLaunchWithInvitation(string invitationCode);
	}
}

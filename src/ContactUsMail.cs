/*
 * Builds a localized support email and hands it to Mailer.Open: each of the two variants picks its
 * own translated subject and closing body text, and both put the same user info block at the start
 * of the body.
 */
using System.Text;
using Peldaria;
using DictionaryKeys = Jalvezo.Common.DictionaryKeys;

public class ContactUsMail
{
	private static string UserIdKey = DictionaryKeys.Menu.ContactUsUserId;
	private static string UserNameKey = DictionaryKeys.Menu.ContactUsUserName;
	private static string DeviceModelKey = DictionaryKeys.Menu.ContactUsDeviceModel;
	private static string OsNameKey = DictionaryKeys.Menu.ContactUsDeviceOs;
	private static string UserInputMessageKey = DictionaryKeys.Menu.ContactUsUserInput;
	private static string TitleKeyA = DictionaryKeys.Menu.ContactUsTitleA;
	private static string TitleKeyB = DictionaryKeys.Menu.ContactUsTitleB;
	private static string BodyKeyA = DictionaryKeys.Menu.ContactUsBodyA;
	private static string BodyKeyB = DictionaryKeys.Menu.ContactUsBodyB;
	/// <summary>
	/// Each info line joins a translated label and a value with a colon, e.g. the user id label,
	/// then ":", then the PersonId.
	/// </summary>
	private static string Format = "{0}:{1}";

	public static void CreateMailA (string adress)
	{
		string title = Localizer.Translate (TitleKeyA);
		// The info block comes first, so the translated body text follows directly after the input
		// prompt line.
		string body = GetUserInfoText () + Localizer.Translate (BodyKeyA);
		Mailer.Open (adress, title, body);
	}

	public static void CreateMailB (string adress)
	{
		string title = Localizer.Translate (TitleKeyB);
		string body = GetUserInfoText () + Localizer.Translate (BodyKeyB);
		Mailer.Open (adress, title, body);
	}

	private static string GetUserInfoText ()
	{
		StringBuilder builder = new StringBuilder ();
		// Produces four label:value lines (user id, user name, device model, OS) followed by the
		// translated input prompt, each ended by AppendLine's newline.
		builder.AppendLine (string.Format (Format, Localizer.Translate (UserIdKey), Jalvezo.Common.User.Instance.PersonId))
		.AppendLine (string.Format (Format, Localizer.Translate (UserNameKey), Jalvezo.Common.User.Instance.PersonInfo.name))
		.AppendLine (string.Format (Format, Localizer.Translate (DeviceModelKey), DeviceInfo.Instance.Models))
		.AppendLine (string.Format (Format, Localizer.Translate (OsNameKey), DeviceInfo.Instance.OS))
		.AppendLine (Localizer.Translate (UserInputMessageKey));
		return builder.ToString ();
	}
}

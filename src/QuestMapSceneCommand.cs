using System;
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;

/// <summary>
/// The quest map's requests and checks: the area's stages and progress, the person's notices,
/// whether the day's login bonus and the notice popup are due, and whether the tutorial gacha is
/// still to be played.
/// </summary>
public class QuestMapSceneCommand
{
	/// <summary>True when the last login bonus was received on an earlier day (or never).</summary>
	public static bool IsPassedLoginDate
	{
		get { return IsEarlierDay(PrefKey.LAST_LOGIN_BONUS_GET_TIME); }
	}

	/// <summary>True while the person has not played the tutorial gacha.</summary>
	public static bool IsShouldPlayTutorialGacha
	{
		get
		{
			var person = User.Instance.PersonInfo;
			return person != null && !person.HasPlayTutorialGacha;
		}
	}

	/// <summary>
	/// The notice popup is shown once a day: true (and today is remembered) when it was last
	/// shown on an earlier day.
	/// </summary>
	public static bool IsShowInfoPopup()
	{
		if (!IsEarlierDay(PrefKey.LAST_SHOW_INFO_POPUP))
			return false;
		PlayerPrefsUtil.SetString(PrefKey.LAST_SHOW_INFO_POPUP, DateUtil.Now.ToString());
		PlayerPrefsUtil.Save();
		return true;
	}

	/// <summary>Requests the area's stages, results and progress in that difficulty.</summary>
	public static void RequestQuestArea(int areaId, DifficultyCode difficulty, Action<QuestAreaResponse> onSuccess)
	{
		var param = new Dictionary<string, object>
		{
			{ "area_id", areaId },
			{ "difficulty", difficulty },
		};
		ApiRequest.Call<QuestAreaResponse>(param, response =>
		{
			if (onSuccess != null)
				onSuccess(ApiResponseHelper.GetResponseInstance<QuestAreaResponse>());
		});
	}

	/// <summary>Requests the person's notices (badges, special event icon).</summary>
	public static void RequestPersonNotice(Action<PersonMyNotificationResponse> onSuccess)
	{
		long checkedRequestId = Convert.ToInt64(PlayerPrefsUtil.GetString(PrefKey.READ_FRIEND_REQUEST_ID, "0"));
		var param = new Dictionary<string, object>
		{
			{ "checked_request_id", checkedRequestId },
		};
		ApiRequest.Call<PersonMyNotificationResponse>(param, response =>
		{
			if (onSuccess != null)
				onSuccess(new PersonMyNotificationResponse(response));
		});
	}

	private static bool IsEarlierDay(PrefKey key)
	{
		long last;
		if (!long.TryParse(PlayerPrefsUtil.GetString(key, string.Empty), out last))
			return true;
		return DateUtil.ToDateTimeOffset(last).Date < DateUtil.ToDateTimeOffset(DateUtil.Now).Date;
	}
}

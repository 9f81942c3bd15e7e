/*
 * Fetches the login bonus, saves the response timestamp to player prefs and writes them out, then
 * calls the optional callback.
 */
using System;
using Peldaria;

public class LoginBonusCommand
{
	public static void RequestLoginBonusResponse(Action onLoginBonusResponse = null)
	{
		ApiRequest.Call<LoginBonusGetResponse>(null, response =>
		{
			var loginBonusGetResponse = new LoginBonusGetResponse(response);
			PlayerPrefsUtil.SetString(PrefKey.LAST_LOGIN_BONUS_GET_TIME, response["timestamp"].ToString());
			PlayerPrefsUtil.Save();
			if (onLoginBonusResponse!= null)
			{
				onLoginBonusResponse();
			}
		});
	}
}

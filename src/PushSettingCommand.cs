/*
 * Sends the push-notification setting and stores the response dictionary in the view model's Data.
 * Only push_on varies, while the language is fixed to Japanese and the other flags are fixed to
 * true.
 */
using System.Collections.Generic;
using UnityEngine;
using Peldaria;

public class PushSettingCommand
{
	private PushSettingViewModel viewModel;

	public PushSettingCommand(PushSettingViewModel viewModel)
	{
		this.viewModel = viewModel;
	}

	public void UpdateSetting(bool push)
	{
		var parameters = new Dictionary<string, object> {
			{ "push_on", push },
			{ "language", LanguageCode.ja },
			{ "push_enable_information", true },
			{ "push_enable_league", true },
			{ "push_enable_stamina", true },
			{ "push_enable_friend", true }
		};
		ApiRequest.Call<PersonUpdateSettingResponse>(parameters, (response) =>
		{
			viewModel.Data.Value = response;
		},
		new Dictionary<ErrorCode, System.Action>
		{
			{ ErrorCode.BAD_REQUEST, OnBadRequest },
		});
	}

	private void OnBadRequest()
	{
		Debug.Log (ErrorCode.BAD_REQUEST + ": " + 1008);
	}

}

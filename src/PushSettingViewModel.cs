/*
 * Holds the bindable push setting state, which is disabled unless one is given, and the bindable
 * response dictionary that the command fills.
 */
using System.Collections.Generic;
using Jackpot;
using UnityEngine;

public class PushSettingViewModel
{
	public PushSettingViewModel(PushSettingState
		pushSetting = PushSettingState.Disabled)
	{
		State = new BindableObject<PushSettingState>(pushSetting);
		Data = new BindableObject<Dictionary<string, object>>();
	}

	public BindableObject<PushSettingState> State { get; private set; }

	public BindableObject<Dictionary<string, object>> Data { get; private set; }
}

/*
 * Unity component that runs the inherited UI setup when Start fires and exposes public click
 * handlers for five buttons.
 */
using UnityEngine;

public class CommonUICtrl : BaseUICtrl
{
	protected override void InitializeUI ()
	{
		base.InitializeUI ();
	}

	void Start ()
	{
		InitializeUI ();
	}

	void Update ()
	{
	}

	public void OnClickQuestButton ()
	{
	}

	public void OnClickBattleButton ()
	{
	}

	public void OnClickPartyButton ()
	{
	}

	public void OnClickGachaButton ()
	{
	}

	public void OnClickCommunityButton ()
	{
	}
}

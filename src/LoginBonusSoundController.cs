/*
 * Static wrappers that post login bonus sound events to the shared SoundManager; the bonus views
 * call them at fixed steps such as the title, item flash and get or next text.
 */
using UnityEngine;
using Jalvezo.Common;

public class LoginBonusSoundController
{
	public LoginBonusSoundController ()
	{
	}

	public static void PlayLoginBonusTitleSound ()
	{
		SoundManager.Instance.PostEvent (SoundEvents.Se.LoginBonus.LoginBonusTitleLetter);
	}

	/// <summary>
	/// The total login view also plays this sound for its title.
	/// </summary>
	public static void PlayEventLoginBonusTitleSound ()
	{
		SoundManager.Instance.PostEvent (SoundEvents.Se.LoginBonus.EventLoginTitleLetter);
	}

	public static void PlayItemFlashSound ()
	{
		SoundManager.Instance.PostEvent (SoundEvents.Se.LoginBonus.ItemFlash);
	}


	public static void PlayNextLetterSound ()
	{
		SoundManager.Instance.PostEvent (SoundEvents.Se.LoginBonus.NextLetter);
	}

	public static void PlayGetLetterSound ()
	{
		SoundManager.Instance.PostEvent (SoundEvents.Se.LoginBonus.GetLetter);
	}

}

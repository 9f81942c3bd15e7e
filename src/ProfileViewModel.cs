/*
 * Holds the two bindable values the profile screen observes: the person snapshot, which starts
 * empty, and the relation kind, which starts as None.
 */
using UnityEngine;
using Jalvezo.Common;
using Jackpot;

/// <summary>
/// プロフィールのViewModel. 状態の保持をする
/// </summary>
public class ProfileViewModel
{ 	
	public ProfileViewModel ()
	{
		this.PersonData = new BindableObject<ProfileView.PersonProfileData> ();
		this.Kind = new BindableObject<ProfileView.ViewKind> (ProfileView.ViewKind.None);
	}

	/// <summary>表示しているパートナー情報の保持.</summary>
	public BindableObject<ProfileView.PersonProfileData> PersonData { get; private set; }
	/// <summary>自分とパートナーの関係性 </summary>
	public BindableObject<ProfileView.ViewKind> Kind { get; private set; }
}

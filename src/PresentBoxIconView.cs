/*
 * Present box icon whose badge shows only for a positive count, with the text capped so that 150
 * presents shows 99; tapping it opens the present box modal scene.
 */
using System;
using UnityEngine;

public class PresentBoxIconView : MonoBehaviour {
	[SerializeField] private GameObject badge;
	[SerializeField] private UILabel badgeLabel;

	private static readonly int PresentCountLimit = 99;

	public void Init(int presentCount) {
		if (presentCount > 0) {
			badgeLabel.text = Math.Min (presentCount, PresentCountLimit).ToString ();
			badge.SetActive (true);
			this.gameObject.SetActive (true);
		} else {
			badge.SetActive (false);
			this.gameObject.SetActive (false);
		}
	}

	public void OnViewClick() {
		SceneManager.OpenModalScene (SceneName.PresentBox, null);
	}
}

/*
 * Drives automatic banner paging: while idle, Update adds up frame time, and once it reaches the
 * start delay it asks the list view to scroll one page, restarting the timer when that scroll
 * ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestMapBannerController : MonoBehaviour {
	[SerializeField] QuestMapBannerListView bannerListView;

	float passedPageMoveTime;
	bool isBannerScroll;
	int bannersNum;

	/// <summary>
	/// The constants are divided by 100 before being compared with summed Time.deltaTime, so a
	/// stored 300 becomes 3 seconds.
	/// </summary>
	readonly float BannerMoveStartedTime = ConstantManager.GetValue(ConstantMasterKeys.QuestMapBannerMoveStartedTime) / 100f;
	readonly float BannerMoveTime = ConstantManager.GetValue(ConstantMasterKeys.QuestMapBannerMoveTime) / 100f;

	public void Init(List<Peldaria.HomeInformationMaster>  infomations, Action onLoadFinish) {
		bannerListView.Init (infomations, onLoadFinish);
		bannersNum = infomations.Count;
	}

	private void MonitaringPassedTime() {
		// With zero or one banner the timer never runs, so no scroll ever starts.
		if (bannersNum <= 1) {
			return;
		}

		passedPageMoveTime += Time.deltaTime;
		if (passedPageMoveTime >= BannerMoveStartedTime) {
			isBannerScroll = true;
			passedPageMoveTime = 0f;
		}
	}

	private void BannerScroll() {
		bannerListView.BannerScroll (BannerMoveTime, () => {
			isBannerScroll = false;
		});
	}
		
		
	private void Update() {
		if (!isBannerScroll) {
			MonitaringPassedTime ();
		} else if (!bannerListView.IsBannerMove && isBannerScroll) {
			BannerScroll ();
		}
	}
}

/*
 * Holds banner textures on a wrapping scroll panel. Init trims the banner list to the number of
 * entries, starts loading their images and sets each banner's click target. When loading finishes,
 * the wrap content is re-sorted and the caller is notified. BannerScroll starts a timed slide of
 * one item width, which Update drives until it ends and calls back.
 */
using Jalvezo.Common;
using System.Collections.Generic;
using UnityEngine;
using Daughters;
using Peldaria;
using System;

public class QuestMapBannerListView : MonoBehaviour {	
	[SerializeField] List<UITexture> banners;
	[SerializeField] UIPanel panel;
	[SerializeField] UIWrapContent wrapContent;
	[SerializeField] UIScrollView scrollView;

	Vector3 panelLocalPosition;
	float panelMoveTime;
	Action onMoveEnd;

	float currentMoveTime;

	public float BannerScrollMaxAmount {
		get { return this.wrapContent.itemSize; }
	}

	public bool IsBannerMove { get; private set; }

	public void Init(List<Peldaria.HomeInformationMaster> infomations, Action onLoadFinish) {
		int numOfInfo = infomations.Count;

		if (numOfInfo > this.banners.Count) {
			numOfInfo = this.banners.Count;
		}

		// Keeps the first numOfInfo banners: with 5 banners and 3 entries the loop runs twice,
		// each time removing the banner at index 3.
		for (int i = this.banners.Count - numOfInfo; i > 0; i--) {
			Destroy (this.banners [numOfInfo].gameObject);
			this.banners.Remove (this.banners [numOfInfo]);
		}

		this.LoadBannerAssets (infomations, onLoadFinish);

		for (int i = 0; i < numOfInfo; i++) {
			this.banners [i].GetComponent<QuestMapBannerView>().Init (infomations [i].target);
		}
	}

	public void BannerScroll(float moveTime, Action onMoveEnd) {
        this.panelMoveTime = moveTime;
		this.onMoveEnd = onMoveEnd;

		this.panelLocalPosition = this.panel.transform.localPosition;
		this.IsBannerMove = true;
		this.currentMoveTime = 0f;
	}

	private void LoadBannerAssets(List<Peldaria.HomeInformationMaster> infomations, Action onLoadFinish) {
		var load = LoadSequence.Create (LifeTimeEnum.Short, CategoryEnum.QuestMap, visibleLoadView: true);

		for (int i = 0; i < infomations.Count && i < this.banners.Count; i++) {
			// Copied because the for variable is shared by every iteration and the lambda runs
			// later.
			int index = i;
			load.AddLoadItem (new QuestMapTextureLoadItem (ResourceFormat.Bundle, infomations [i].image,
				(Texture2D texture) => {
				this.banners[index].mainTexture = texture;
            }));
		}

		load.OnLoadFinished = () => {
			this.OnLoadFinish(onLoadFinish);
		};

		load.ExecDownloadAndLoad();
	}

	private void OnLoadFinish(Action onLoadFinish) {
		this.wrapContent.SortBasedOnScrollMovement ();
		this.scrollView.ResetPosition ();
		this.panel.Refresh ();

		if (onLoadFinish != null) {
			onLoadFinish ();
		}
	}

	private void TransitionBanner() {
		this.currentMoveTime += Time.deltaTime;
		float ratio = currentMoveTime / this.panelMoveTime;

		// Once the move time has passed, the ratio is pinned to 1, so the panel ends exactly one
		// item width to the left of its start.
		if (this.currentMoveTime > this.panelMoveTime) {
			ratio = 1f;
			this.IsBannerMove = false;

		    if (this.onMoveEnd != null) {
				this.onMoveEnd ();
		    }
		}

		// Linear slide: with a start x of 0, an item size of 600 and a move time of 0.5, x is -300
		// after 0.25 seconds.
		float x = this.panelLocalPosition.x * (1 - ratio) + (this.panelLocalPosition.x - this.BannerScrollMaxAmount) * ratio;
		this.panel.transform.localPosition = new Vector3(x, 0, 0);
		// The clip offset moves opposite to the panel so the visible window stays in place while
		// the content slides.
		this.panel.clipOffset = new Vector2(-x, 0);
	}
		
	private void Update() {
		if (!this.IsBannerMove) {
			return;
		}

		this.TransitionBanner ();
	}
}

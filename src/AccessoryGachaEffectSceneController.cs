/*
 * Opens the accessory gacha result scene. SceneLoadEvent downloads the drawn accessories'
 * thumbnails from bundles, flags the scene ready once the download finishes, and caches the
 * parameters under a key built from the parameter type name. OnAwake takes the parameters out of
 * the cache, removes them, starts the result view and plays the shop BGM. Closing is ignored until
 * the view reports that its effect has ended.
 */
using System.Collections.Generic;
using Daughters;
using Jackpot;
using Jalvezo.Common;
using UnityEngine;

public class AccessoryGachaEffectSceneController : ModalSceneController
{
	/// <summary>
	/// 引数クラス.
	/// </summary>
	public class AccessoryGachaResultParam : BaseParams
	{
		// コンストラクタ
		public AccessoryGachaResultParam(List<Peldaria.PersonAccessory> accessory, List<long> newList)
		{
			this.Accessory = accessory;

			this.NewList = newList;
		}

		public List<Peldaria.PersonAccessory> Accessory { get; private set; }

		public List<long> NewList { get; private set; }
	}

	[SerializeField]
	AccessoryGachaResultView view;

	/// <summary>
	/// The key is the parameter class's type name, so only one pending result is cached at a time.
	/// </summary>
	static readonly string AccessoryGachaResultCacheKey = typeof(AccessoryGachaResultParam).ToString();
	
	/// <summary>
	/// シーンを開く前に呼ばれる
	/// </summary>
	/// <param name="args"></param>
	public static void SceneLoadEvent(BaseParams args)
	{
		var param = args as AccessoryGachaResultParam;

		var loadSequence = LoadSequence.Create(LifeTimeEnum.Short, CategoryEnum.Gacha, true);

		// アクセサリのサムネイルをバンドルから読み込むコード
		loadSequence.AddLoadItems(LoadItemHelper.GetPersonAccessoryLoadItems(ResourceFormat.Bundle, param.Accessory));

		loadSequence.OnDownloadCompleted = () =>
		{
			// 読み込みが終わったことを通知
			SceneManager.IsReadyLoad = true;
		};

		loadSequence.ExecDownload();

		Jackpot.ApplicationCache.Instance.Set(AccessoryGachaResultCacheKey, param);
	}

	public static AccessoryGachaResultParam CreateParam(List<Peldaria.PersonAccessory> accessory, List<long> newList)
	{
		return new AccessoryGachaResultParam(accessory, newList);
	}

	protected override void CloseModal()
	{
		if (this.view.IsEffectEnded)
		{
			base.CloseModal();
		}
	}

	protected override void OnAwake()
	{
		IsShowHeader = false;
		IsShowFooter = false;

		var arg = Jackpot.ApplicationCache.Instance.Get<AccessoryGachaResultParam>(AccessoryGachaResultCacheKey);
		// The entry is removed right after it is read, so each cached result serves one opening.
		Jackpot.ApplicationCache.Instance.Remove(AccessoryGachaResultCacheKey);

		view.Initialize(arg.Accessory, arg.NewList);

		// BGM再生
		SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.PlayShop);
	}
}

/*
 * Confirmation popup shown before composition. Init previews the base accessory with the
 * material's description written into the overwrite slot in red, fills in the material's detail,
 * and computes the coin price. It then initialises the popup with the user's coins and the allow
 * and deny actions, and opens it. The price is the base rarity's price × the material rarity's
 * rate percent × the rate for the material's empty slots. The master data behind it is loaded
 * lazily on the first GetPrice call. Close runs the deny action and closes the bottom view; IsOpen
 * follows Init and Close.
 */
using UnityEngine;
using Peldaria;

using System.Collections.Generic;
using Jalvezo.Common;

/// <summary>
/// アクセ合成選択画面の確認ポップアップの制御処理
/// </summary>
public class AccessoryCompositionSelectConfirmController : MonoBehaviour
{
	/// <summary>
	/// ポップアップ内容のプレハブへのパス
	/// </summary>
	private static readonly string BottomViewPopupPrefab = "Default/Prefabs/UI/AccessoryComposition/";

	/// <summary>
	/// スロットの割合の定数キー
	/// </summary>
	private static readonly string SlotRateConstKey = "EQUIP_SLOT_SPACE_RATE_";

	/// <summary>
	/// A material whose Rarity is 3 or more is flagged as a warning in the popup.
	/// </summary>
	private static readonly int WarningRarity = 3;

	/// <summary>
	/// ポップアップ表示に必要な制御
	/// </summary>
	[SerializeField]
	[ObjectLabel("ポップアップの制御コンポーネント", typeof(BottomViewPopup))]
	private BottomViewPopup bottomViewController;

	/// <summary>
	/// ベースアクセサリの詳細
	/// </summary>
	[SerializeField]
	[ObjectLabel("ベースアクセサリの詳細", typeof(AccessoryDetailController))]
	private AccessoryDetailController baseController;

	/// <summary>
	/// 素材アクセサリの詳細
	/// </summary>
	[SerializeField]
	[ObjectLabel("素材アクセサリの詳細", typeof(AccessoryDetailController))]
	private AccessoryDetailController materialController;

	/// <summary>
	/// ポップアップの制御コンポーネント
	/// </summary>
	[SerializeField]
	[ObjectLabel("確認ポップアップの制御コンポーネント", typeof(AccessoryCompositionConfirmPopupController))]
	private AccessoryCompositionConfirmPopupController popupController;

	private PersonAccessory baseAccessory;

	private PersonAccessory materialAccessory;

	/// <summary>
	/// Price master rows keyed by rarity.
	/// </summary>
	private Dictionary<int,AccessoryCompositionPriceMaster> priceDict;

	/// <summary>
	/// Maps an empty-slot count, from 0 to MaxSlot, to a multiplier stored as a fraction.
	/// </summary>
	private Dictionary<int, float> emptySlotRateDict;


	private System.Action denyEvent;

	/// <summary>
	/// ポップアップを開いているか
	/// </summary>
	public bool IsOpen
	{
		get;
		private set;
	}

	/// <summary>
	/// ポップアップの初期化処理
	/// </summary>
	public void Init(int overwriteSlotNum, PersonAccessory baseAccessory, PersonAccessory materialAccessory, System.Action allowEvent, System.Action denyEvent, bool isOverwrite)
	{
		// 合成後イメージに関する情報を設定する
		baseController.Init(baseAccessory);

		baseController.SetText(overwriteSlotNum, Localizer.Translate(materialAccessory.MasterData.composition_description));
		baseController.SetColor(overwriteSlotNum, Colors.Base.Red);
		baseController.SetEffect(overwriteSlotNum, UILabel.Effect.Outline8);

		// 上書きの時だけ未入手のスロットを表示する
		if (isOverwrite)
		{
			// The unobtained-slot extension is shown only when the slot is overwritten.
			baseController.ShowExtendObject(overwriteSlotNum);
		}

		// 合成素材に関する情報を設定する
		materialController.Init(materialAccessory);

		// ポップアップの内容がまだ設定されていない場合設定する
		if (!bottomViewController.IsSet)
		{
			// The content is attached only on the first Init; Hide is passed along with it.
			bottomViewController.SetContent(popupController.gameObject, null, Hide);
		}

		AccessoryCompositionPriceMaster baseCommpositionPriceMaster;
		using (AccessoryCompositionPriceMasterConnection connection = new AccessoryCompositionPriceMasterConnection())
		{
			baseCommpositionPriceMaster = connection.GetByRarity(baseAccessory.MasterData.rarity);
		}

		// The third argument receives the material accessory's filled slot count.
		int price = GetPrice(
			baseAccessory.MasterData.rarity,
			materialAccessory.MasterData.rarity,
			materialAccessory.slot_effects.Count
		);

		// ポップアップの初期化
		this.denyEvent = denyEvent;

		bool isWarningAccessory = materialAccessory.MasterData.Rarity >= WarningRarity;
		// The popup's cancel path calls Close, which runs the stored denyEvent and then closes the
		// bottom view.
		popupController.Init(
			User.Instance.PersonInfo.coin,
			price,
			isWarningAccessory,
			allowEvent,
			() =>
			{
				Close();
			}
		);

		bottomViewController.Open();
		IsOpen = true;
	}

	/// <summary>
	/// 閉じる処理
	/// </summary>
	public void Close()
	{
		// A null deny action is skipped, but the view still closes.
		if (denyEvent != null)
		{
			denyEvent();
		}
		bottomViewController.Close();
		IsOpen = false;
	}

	public void Show()
	{
		this.gameObject.SetActive(true);
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// 価格を取得
	/// </summary>
	/// <returns></returns>
	public int GetPrice(int baseRarity, int materialRarity, int materialSlotCount)
	{
		// Both tables are filled together on first use and reused afterwards.
		if (priceDict == null || emptySlotRateDict == null)
		{
			GetMaster();
		}

		// A rarity missing from the master makes the indexer throw KeyNotFoundException.
		int consumeCoinBase = priceDict[baseRarity].price;

		// 合成素材の追加スロット割合
		int spaceSlotCount = AccessoryThumbnailController.MaxSlot - materialSlotCount;
		float materialRate = priceDict[materialRarity].consume_material_rate / (float)100;
		float emptySlotRate = emptySlotRateDict[spaceSlotCount];

		// 四捨五入
		return (int)Mathf.Round(consumeCoinBase * materialRate * emptySlotRate);
	}

	private void GetMaster()
	{
		priceDict = new Dictionary<int, AccessoryCompositionPriceMaster>();

		AccessoryCompositionPriceMaster[] masterAll;
		using (AccessoryCompositionPriceMasterConnection master = new AccessoryCompositionPriceMasterConnection())
		{
			masterAll = master.GetAll();
		}

		foreach (AccessoryCompositionPriceMaster item in masterAll)
		{
			// Dictionary.Add throws if two master rows share a rarity.
			priceDict.Add(item.rarity, item);
		}


		// 追加する空きスロット割合を取得する
		// 0スロットから, 最大空きスロットまで
		emptySlotRateDict = new Dictionary<int, float>();
		// The bound is inclusive, giving MaxSlot + 1 entries. For slot 2 the key is
		// EQUIP_SLOT_SPACE_RATE_2, and its constant value is divided by 100.
		for (int slot = 0; slot <= AccessoryThumbnailController.MaxSlot; ++slot)
		{
			string key = SlotRateConstKey + slot;
			emptySlotRateDict.Add(slot, ConstantManager.GetValue(key) / 100f);
		}
	}
}

/*
 * Builds and fills an accessory thumbnail from a prefab chosen by size. The thumbnail can show an
 * owned accessory with its slot effects, master data alone, or an empty placeholder. Each Create
 * overload gets the controller from CreateThumbnail, fills it with SetData or SetEmpty, sets the
 * depth, optionally hides rarity, then parents it. SetData stores accessory, data and effects
 * first, because the display helpers and OnLongPress read only these fields. A long press opens a
 * detail view built from the owned accessory when there is one, otherwise from the master data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalvezo.Common;
using Peldaria;
using Jalvezo.Utils;
using Daughters;

/// <summary>
/// アクセサリサムネ共通スクリプト
/// </summary>
public class AccessoryThumbnailController : ItemThumbnailBase
{
	#region Member

	[SerializeField]
	[ObjectLabel("背景", typeof(UISprite))]
	private UISprite bg;

	/// <summary>
	/// One sprite per rarity step; SetRarity shows the first data.rarity of them. The helpers check
	/// only the first entry for null and then touch all MaxRarity entries, so the array must be
	/// fully assigned or start with null.
	/// </summary>
	[SerializeField]
	[ObjectLabel("レアリティのアイコン", typeof(UISprite))]
	private UISprite[] rarities = new UISprite[MaxRarity];

	[ObjectLabel("マルチ専用アイコン", typeof(UISprite))]
	[SerializeField] private UISprite multiIcon;

	/// <summary>
	/// Indexed directly by AccessoryEffect.SlotPosition in SetSlot, so every effect's position must
	/// be from 0 to MaxSlot - 1.
	/// </summary>
	[SerializeField]
	[ObjectLabel("スロット", typeof(UISprite))]
	private UISprite[] slots = new UISprite[MaxSlot];

	[SerializeField]
	[ObjectLabel("レアリティの親オブジェクト", typeof(GameObject))]
	private GameObject rarityRoot;

	[SerializeField]
	[ObjectLabel("覚醒スロットのフレーム", typeof(UISprite))]
	private UISprite frame;

	/// <summary>
	/// キーコンフィグ付けするときはここ見る。
	/// </summary>
	[SerializeField]
	[ObjectLabel("入力制御コンポーネント", typeof(ButtonAction))]
	private ButtonAction buttonAction;

	/// <summary>
	/// Null when the thumbnail shows master data only or is empty; OnLongPress prefers it over data
	/// when it is set.
	/// </summary>
	private PersonAccessory accessory;

	/// <summary>
	/// Master data for the shown accessory; the rarity, multiplay icon and image helpers all return
	/// early or hide their parts while it is null.
	/// </summary>
	private AccessoryMaster data;

	/// <summary>
	/// 場合によっては AccessoryMaster に無い覚醒スロット情報を持つ必要があるため、PersonAccessory に定義されている型を参照するものとした。
	/// </summary>
	private List <AccessoryEffect> effects;

	#endregion

	/// <summary>
	/// Sizes the rarities array; for example, rarity 4 shows indices 0 to 3 and hides 4 and 5.
	/// </summary>
	public static readonly int MaxRarity = 6;

	public static readonly int MaxSlot = 3;

	private static readonly float LongPressTime = 0.5f;

	#region Const

	private static readonly string ThumbnailPrefabPath = "Default/Prefabs/UI/Common/";

	public static readonly string ThumbnailSpriteName = "acce_";

	private static readonly string MiddleThumbnailPrefab = "AccessoryThumbnailMiddle";

	private static readonly string LargeThumbnailPrefab = "AccessoryThumbnailLarge";

	public static readonly string DetailViewPrefab = "Default/Prefabs/UI/Common/AccessoryDetailView";

	#endregion

	#region Property

	public AccessoryMaster Data {
		get {
			return data;
		}
	}

	public List <AccessoryEffect> Effects {
		get {
			return effects;
		}
	}

	#endregion

	/// <summary>
	/// Variant for an owned accessory, so the slot icons follow its slot_effects.
	/// </summary>
	public static AccessoryThumbnailController Create(PersonAccessory data,
		ThumbnailType type,
		GameObject parent = null,
		int depth = 1,
		bool isShowRarity = true)
	{
		AccessoryThumbnailController thumbnail = CreateThumbnail(type);

		if (thumbnail == null) {
			return null;
		}

		thumbnail.SetData(data);
		thumbnail.SetDepth(depth);

		if (!isShowRarity) {
			thumbnail.HideRarity();
		}
		SetParent(parent, thumbnail.gameObject);

		return thumbnail;
	}

	/// <summary>
	/// Variant for master data only: effects becomes an empty list and every slot icon is hidden.
	/// </summary>
	public static AccessoryThumbnailController Create(AccessoryMaster master,
		ThumbnailType type,
		GameObject parent = null,
		int depth = 1,
		bool isShowRarity = true)
	{
		AccessoryThumbnailController thumbnail = CreateThumbnail(type);

		if (thumbnail == null) {
			return null;
		}

		thumbnail.SetData(master);
		thumbnail.SetDepth(depth);

		if (!isShowRarity) {
			thumbnail.HideRarity();
		}

		SetParent(parent, thumbnail.gameObject);

		return thumbnail;
	}

	/// <summary>
	/// isShowRarity defaults to false here, so the rarity root stays hidden unless the caller asks
	/// for it.
	/// </summary>
	public static AccessoryThumbnailController CreateEmpty(
		ThumbnailType type,
		GameObject parent = null,
		int depth = 1,
		bool isShowRarity = false)
	{
		AccessoryThumbnailController thumbnail = CreateThumbnail(type);

		if (thumbnail == null) {
			return null;
		}

		thumbnail.SetEmpty();
		thumbnail.SetDepth(depth);

		if (!isShowRarity) {
			thumbnail.HideRarity();
		}

		SetParent(parent, thumbnail.gameObject);

		return thumbnail;
	}

	/// <summary>
	/// The fields must be filled before the helpers run, since SetRarity, SetSlot, SetMultiIcon and
	/// SetImage read them rather than taking arguments.
	/// </summary>
	public void SetData(PersonAccessory data) {
		accessory = data;
		this.data = data.MasterData;
		effects = data.slot_effects;

		SetRarity();
		SetSlot();
		SetMultiIcon();
		SetImage();
	}

	public void SetData(AccessoryMaster master) {
		accessory = null;
		data = master;
		// A fresh empty list rather than null, so Effects callers get an empty list for
		// master-only thumbnails.
		effects = new List<AccessoryEffect>();

		SetRarity();
		ClearSlot();
		SetMultiIcon();
		SetImage();
	}

	/// <summary>
	/// 空ならレアリティとスロットは表示しない。
	/// </summary>
	public void SetEmpty() {
		accessory = null;
		data = null;
		effects = null;

		// Clearing the atlas and sprite name blanks any image left from earlier data on a reused
		// thumbnail.
		thumbnail.atlas = null;
		thumbnail.spriteName = string.Empty;

		ClearRarity();
		ClearSlot();
		HideMultiIcon();
	}

	/// <summary>
	/// Any ColorType other than Normal and Grayout leaves the current colors unchanged.
	/// </summary>
	public void SetColor(ColorType colorType) {
		switch (colorType) {
			case ColorType.Normal:
				SetColor(Color.white);
				break;
			case ColorType.Grayout:
				SetColor(GrayoutColor);
				break;
		}
	}

	public void HideRarity() {
		rarityRoot.SetActive(false);
	}

	public void ShowRarity() {
		rarityRoot.SetActive(true);
	}

	/// <summary>
	/// 長押しで詳細表示を行う、を有効にする。
	/// </summary>
	public void EnableShowDetail() {
		if (buttonAction != null) {
			buttonAction.Enabled = true;
		}
	}

	/// <summary>
	/// 長押しで詳細表示を行う、を無効にする。
	/// </summary>
	public void DisableShowDetail() {
		if (buttonAction != null) {
			buttonAction.Enabled = false;
		}
	}

	/// <summary>
	/// Does nothing while a tutorial has started or when the thumbnail is empty, since there is
	/// nothing to show.
	/// </summary>
	public void OnLongPress() {
		if (TutorialController.Instance.IsStartedTutorial) {
			return;
		}

		if (accessory == null && data == null) {
			return;
		}

		// The callback reads accessory and data when Toast invokes it, not when OnLongPress is
		// called.
		Toast.Open(DetailViewPrefab, (instance) => {
			var detail = instance.GetComponent<AccessoryDetailController>();

			if (accessory != null) {
				detail.Init(accessory);
			}
			else {
				detail.Init (data);
			}
		});
	}

	#region Init

	/// <summary>
	/// 雛形を作る。
	/// </summary>
	/// <returns>The thumbnail.</returns>
	/// <param name="type">Type.</param>
	private static AccessoryThumbnailController CreateThumbnail(ThumbnailType type) {
		// The path is the common folder plus the prefab name; a type other than Middle or Large
		// leaves only "Default/Prefabs/UI/Common/".
		string path = ThumbnailPrefabPath;

		switch (type) {
			case ThumbnailType.Middle:
				path += MiddleThumbnailPrefab;
				break;
			case ThumbnailType.Large:
				path += LargeThumbnailPrefab;
				break;
		}

		var prefab = Jalvezo.Utils.Unity.LoadPrefab(path);
		if (prefab == null) {
			return null;
		}

		return prefab.GetComponent<AccessoryThumbnailController>();
	}

	/// <summary>
	/// With a null parent, nothing is done and the thumbnail keeps its current place.
	/// </summary>
	private static void SetParent(GameObject parent, GameObject thumbnail) {
		if (parent != null) {
			Jalvezo.Utils.Unity.AddChild(parent, thumbnail);

			// After AddChild, the widget is told its parent changed so it can update for the new
			// hierarchy.
			UIWidget widget = thumbnail.GetComponent<UIWidget>();
			if (widget != null) {
				widget.ParentHasChanged();
			}
		}
	}

	private void SetMultiIcon() {
		if (data == null) {
			multiIcon.gameObject.SetActive(false);
			return;
		}

		if (data.multiplay_only) {
			multiIcon.gameObject.SetActive(true);
		} else {
			multiIcon.gameObject.SetActive(false);
		}
	}

	private void HideMultiIcon() {
		if (multiIcon != null) {
			multiIcon.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// レアリティ設定。
	/// </summary>
	private void SetRarity() {
		// Returns without touching the rarity icons when there is no master data, so icons from an
		// earlier state stay as they are.
		if (data == null) {
			return;
		}

		if (rarities[0] == null) {
			return;
		}

		for (int i = 0; i < MaxRarity; i++) {
			// A rarity of 0 or less hides every icon; a rarity above MaxRarity shows all six.
			if (i < data.rarity) {
				rarities[i].gameObject.SetActive(true);
			}
			else {
				rarities[i].gameObject.SetActive(false);
			}
		}

	}

	/// <summary>
	/// レアリティクリア。
	/// </summary>
	private void ClearRarity() {
		if (rarities[0] == null) {
			return;
		}

		for (int i = 0; i < MaxRarity; i++) {
			rarities[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// スロット設定。
	/// </summary>
	private void SetSlot() {
		// With null effects, the slot icons keep whatever state they already had.
		if (effects == null) {
			return;
		}

		// Clearing first hides slots left from earlier data, so only the positions in effects end
		// up shown; for example, effects at positions 0 and 2 show slots 0 and 2.
		ClearSlot();

		foreach (AccessoryEffect effect in effects) {
			slots[effect.SlotPosition].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// スロット削除。
	/// </summary>
	private void ClearSlot() {
		if (slots[0] == null) {
			return;
		}

		for (int i = 0; i < MaxSlot; i++) {
			slots[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Tints every assigned part, including background, frame, rarity and slot icons, so a grayout
	/// covers the whole thumbnail.
	/// </summary>
	private void SetColor(Color color) {
		if (thumbnail != null) {
			thumbnail.color = color;
		}

		if (bg != null) {
			bg.color = color;
		}

		if (rarities[0] != null) {
			for (int i = 0; i < MaxRarity; i++) {
				rarities[i].color = color;
			}
		}

		if (multiIcon != null) {
			multiIcon.color = color;
		}

		if (frame != null) {
			frame.color = color;
		}

		if (slots[0] != null) {
			for (int i = 0; i < MaxSlot; i++) {
				slots[i].color = color;
			}
		}
	}

	private void SetImage() {
		if (data == null) {
			return;
		}

		// The atlas is named by data.thumbnail and the sprite by prefix plus id; for example, id
		// 123 gives "acce_123".
		LoadAtlas(data.thumbnail);
		SetSprite(ThumbnailSpriteName + data.id);
	}

	#endregion

}

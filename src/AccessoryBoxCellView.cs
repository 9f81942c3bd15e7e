/*
 * Shows one accessory as a cell in the accessory box. The cell is loaded from a prefab, holds one
 * accessory detail, and shows its thumbnail with equipped and selected markers. When touched, it
 * hands that detail to the scene controller's command. Initialize must run before a touch or
 * UpdateSaleView, since both read the stored detail.
 */
using UnityEngine;
using Jalvezo.Utils;
using Peldaria;

/// <summary>
/// アクセサリーボックスで使用するセル.
/// </summary>
public class AccessoryBoxCellView : MonoBehaviour
{

	private const string PrefabPath = "Default/Prefabs/UI/AccessoryBox/AccessoryBoxCellView";

	[SerializeField]
	private AccessoryThumbnailController thumbView;

	/// <summary>
	/// 装着しているかどうか.
	/// </summary>
	[SerializeField]
	private UISprite equipment;

	/// <summary>
	/// 選択しているかどうか.
	/// </summary>
	[SerializeField]
	private UISprite check;

	/// <summary>
	/// アクセサリー情報.
	/// </summary>
	private BaseAccessoryListController.AccessoryDetail detail = null;

	/// <summary>
	/// アクセサリー情報を取得.
	/// </summary>
	public PersonAccessory Accessory {
		get {
			// Returns null until Initialize has stored a detail.
			return this.detail != null ? this.detail.Accessory : null;
		}
	}

	public static AccessoryBoxCellView Spawn()
	{
		return Unity.LoadPrefab (AccessoryBoxCellView.PrefabPath).GetComponent<AccessoryBoxCellView> ();
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name='detail'>アイテム情報.</param>
	public void Initialize(BaseAccessoryListController.AccessoryDetail detail)
	{
		this.detail = detail;
		this.thumbView.SetData (detail.Accessory);
		// Refreshes the markers right away, so a new cell never shows stale state.
		this.UpdateSaleView ();
	}
	
	/// <summary>
	/// セルをタッチしたときの処理.
	/// </summary>
	public void OnTouchup()
	{
		AccessoryBoxSceneController.Instance.Command.UpdateSellingAccessory (this.detail);
	}
	
	/// <summary>
	/// アクセサリー売却の見た目を更新する.
	/// </summary>
	public void UpdateSaleView()
	{		
		this.equipment.gameObject.SetActive (this.detail.IsEquip);
		this.check.gameObject.SetActive (this.detail.IsSelect);
		// For example, an equipped but unselected accessory shows the equipment marker, hides the
		// check and is still grayed out.
		if (this.detail.IsSelect || this.detail.IsEquip) {
			this.thumbView.SetColor (ItemThumbnailBase.ColorType.Grayout);
		} else {
			this.thumbView.SetColor (ItemThumbnailBase.ColorType.Normal);
		}
	}	
}

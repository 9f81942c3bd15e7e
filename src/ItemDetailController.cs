/*
 * Fills an item detail view from either an owned item or its master data. Both Init overloads
 * store what they receive and then run the same four steps: thumbnail, title, description and
 * rarity. The title, description and rarity steps read only the master, so an owned item
 * contributes just its thumbnail.
 */
using Peldaria;
using UnityEngine;

public class ItemDetailController : ItemDetailBaseController {
	/// <summary>
	/// サムネイルの制御コンポーネント
	/// </summary>
    [SerializeField]
    [ObjectLabelAttribute("サムネイルの制御コンポーネント", typeof(ItemThumbnailController))]
    protected ItemThumbnailController controller;
	/// <summary>
	/// 所持しているアイテム情報
	/// </summary>
	protected PersonItem item = null;
	/// <summary>
	/// アイテムのマスターデータ
	/// </summary>
	protected ItemMaster master = null;

    public void Init(PersonItem item)
	{
		this.item = item;
		// item must not be null here, because its master data is read so the shared steps below
		// can run.
		this.master = item.MasterData;

        InitThumbnail();
        SetTitle();
        SetDescription();
        SetRarity();
    }

	public void Init(ItemMaster master)
	{
		this.master = master;

        InitThumbnail();
        SetTitle();
        SetDescription();
        SetRarity();
    }

	/// <summary>
	/// サムネイルを設定する
	/// </summary>
    protected void InitThumbnail()
    {
		// An owned item takes priority over the master for the thumbnail.
		if (item != null) {
			controller.SetData(item);
		} else if (master != null) {
			controller.SetData(master);
		}
		// サムネイルのラベルは不要なため非表示
        controller.HideLabel();
    }

	/// <summary>
	/// タイトルを設定する
	/// </summary>
    protected void SetTitle()
	{
		if (master != null) {
			SetTitle(master.Name);
		}
	}
    
	/// <summary>
	/// アイテムの説明を設定する
	/// </summary>
	protected void SetDescription()
	{
		if (master != null) {
            SetDescription(master.ThumbDescription);
		}
	}

	/// <summary>
	/// レアリティを設定する
	/// </summary>
	protected void SetRarity ()
	{
		if (master != null) {
			SetRarity(master.rarity);
		}
	}
}

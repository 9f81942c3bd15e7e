/*
 * One reusable cell in the selection list. Init stores the view and hides the cell until the list
 * controller activates it. SetStatus stores the accessory detail and then redraws the thumbnail,
 * the equip icon and the selected look. A thumbnail click hands that stored detail back to the
 * view.
 */
using UnityEngine;

/// <summary>
/// アクセ合成選択画面のリスト内アイテムの制御
/// </summary>
public class AccessoryCompositionListItemController : MonoBehaviour
{
	/// <summary>
	/// サムネイル関連の制御コンポーネント
	/// </summary>
	[SerializeField]
	[ObjectLabel("サムネイルの制御コンポーネント", typeof(AccessoryThumbnailController))]
	private AccessoryThumbnailController thumbnailController;

	/// <summary>
	/// 状態表示用ラベル
	/// </summary>
	[SerializeField]
	[ObjectLabel("状態表示用ラベル", typeof(UILabel))]
	private UILabel label;

	/// <summary>
	/// アクセサリを装備しているかのアイコンのGameObject
	/// </summary>
	[SerializeField]
	[ObjectLabel("装備アイコン", typeof(GameObject))]
	private GameObject equipIcon;

	private BaseAccessoryListController.AccessoryDetail accessory;

	/// <summary>
	/// アクセ合成選択画面
	/// </summary>
	private AccessoryCompositionSelectView view;

	/// <summary>
	/// サムネイル押下時の処理
	/// </summary>
	public void OnClickThumbnail()
	{
		// Sends the detail from the last SetStatus call, so the click acts on whatever the cell
		// currently shows.
		view.OnClickListItem(accessory);
	}

	/// <summary>
	/// Listの初期化処理
	/// </summary>
	/// <param name="view">アクセ合成選択画面</param>
	public void Init(AccessoryCompositionSelectView view)
	{
		this.view = view;
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// 対象のアクセサリを設定する
	/// </summary>
	public void SetStatus(BaseAccessoryListController.AccessoryDetail accessory)
	{
		this.accessory = accessory;

		SetThumbnail();
		SetView();
	}

	private void SetThumbnail()
	{
		thumbnailController.SetData(accessory.Accessory);
	}

	/// <summary>
	/// 装備アイコン、装備中ラベル、サムネイルの見た目を設定する
	/// </summary>
	private void SetView()
	{
		// サムネイル左上の装備中アイコン
		if (accessory.IsEquip)
		{
			equipIcon.SetActive(true);
		}
		else
		{
			equipIcon.SetActive(false);
		}

		// 選択中の場合、装備品ラベル、サムネイルの黒塗り
		if (accessory.IsSelect)
		{
			// A selected accessory is greyed out and shows the status label; otherwise the normal
			// colour returns and the label is hidden.
			thumbnailController.SetColor(ItemThumbnailBase.ColorType.Grayout);
			label.gameObject.SetActive(true);
		}
		else
		{
			thumbnailController.SetColor(ItemThumbnailBase.ColorType.Normal);
			label.gameObject.SetActive(false);
		}
	}
}

/*
 * Shared base for item detail views: subclasses pass in a title, description and rarity, and these
 * helpers write them to the serialized label and rarity components, which must all be assigned.
 */
using UnityEngine;
public class ItemDetailBaseController : MonoBehaviour
{
	[SerializeField]
	[ObjectLabelAttribute("タイトル", typeof(UILabel))]
	protected UILabel title;
	/// <summary>
	/// レアリティの制御コンポーネント
	/// </summary>
	[SerializeField]
	[ObjectLabelAttribute("レアリティの制御コンポーネント", typeof(RarityViewController))]
	protected RarityViewController rarityController;
	/// <summary>
	/// アクセサリの説明
	/// </summary>
	[ObjectLabelAttribute("アクセサリの説明", typeof(UILabel))]
	[SerializeField]
	protected UILabel detailText;

	protected void SetTitle(string title)
	{
		this.title.text = title;
	}
	
	protected void SetDescription(string description)
	{
		detailText.text = description;
	}

	protected void SetRarity(int rarity)
	{
		rarityController.SetRarity(rarity);
	}
}

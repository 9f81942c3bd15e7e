using UnityEngine;

/// <summary>
/// One cell of an item grid (item box, powerup materials): the item's thumbnail, the selected count
/// label and check mark. IsEnable says whether a tap on the cell is taken.
/// </summary>
public abstract class BaseItemCellView : MonoBehaviour
{
	[SerializeField]
	protected ItemThumbnailController thumbView;

	[SerializeField]
	protected UILabel salingCount;

	[SerializeField]
	protected UISprite check;

	/// <summary>The item shown; set by Initialize.</summary>
	public ItemCell Cell { get; protected set; }

	/// <summary>Whether the cell takes taps.</summary>
	public bool IsEnable { get; set; }

	/// <summary>Whether the cell is shown (cells past the page's items are hidden).</summary>
	public bool IsVisible
	{
		get { return gameObject.activeSelf; }
	}

	public abstract void Initialize(ItemCell cell);

	public abstract void UpdateCountView();
}

/*
 * Fills the shared labels of quest confirmation popups with drop counts by rarity (three stars or
 * fewer, four stars, five or more) and the coins earned. The values come either from a drop info
 * record or from raw numbers, and subclasses call one of the two virtual Init overloads.
 */
using UnityEngine;

public class QuestUIConfirmBaseController : MonoBehaviour
{
	[SerializeField]
	[ObjectLabel("星3以下のドロップ数", typeof(UILabel))]
	protected UILabel normalDropCount;

	[SerializeField]
	[ObjectLabel("星4のドロップ数", typeof(UILabel))]
	protected UILabel silverDropCount;

	[SerializeField]
	[ObjectLabel("星5以上のドロップ数", typeof(UILabel))]
	protected UILabel goldDropCount;

	[SerializeField]
	[ObjectLabel("獲得コイン数", typeof(UILabel))]
	protected UILabel coin;

	protected virtual void Init(QuestDropItemManager.DropInfo info)
	{
		normalDropCount.text = info.NormalDrop.ToString();
		silverDropCount.text = info.SilverDrop.ToString();
		goldDropCount.text = info.GoldDrop.ToString();
		coin.text = info.Coin.ToString();
	}

	protected virtual void Init(int normalDropCount, int silverDropCount, int goldDropCount, int coin)
	{
		// The parameters shadow the fields of the same names, so the labels are reached through
		// this.
		this.normalDropCount.text = normalDropCount.ToString();
		this.silverDropCount.text = silverDropCount.ToString();
		this.goldDropCount.text = goldDropCount.ToString();
		this.coin.text = coin.ToString();
	}
}

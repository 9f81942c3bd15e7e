/*
 * Shows a rarity as the first icons of a fixed row of six. If a UIGrid sits on the same object, it
 * re-lays them out.
 */
using UnityEngine;

public class RarityViewController : MonoBehaviour
{
	private static readonly int MaxRarity = 6;
	/// <summary>
	/// レアリティの表示に使用するコンテナコンポーネント
	/// </summary>
	private UIGrid grid;
	/// <summary>
	/// レアリティを表現するために使用するアイコンを格納する配列
	/// </summary>
	[SerializeField]
	[ObjectLabelAttribute("レアリティアイコン", typeof(GameObject))]
	private GameObject[] rarityIcon = new GameObject[MaxRarity];

	public void SetRarity(int rarity)
	{
		// レアリティの値に該当するアイコン以外
		// を全て非表示にする
		for (int i=0; i<MaxRarity; ++i)
		{
			// Example: rarity 3 shows icons 0 to 2 and hides 3 to 5. A rarity of 0 or less hides
			// all, and 6 or more shows all.
			if (i < rarity)
			{
                rarityIcon[i].gameObject.SetActive(true);
			}
			else
			{
                rarityIcon[i].gameObject.SetActive(false);
			}
		}
        // コンテナが設定されていたら再配置する
        if (grid != null)
		{
			grid.Reposition();
		}
	}

    void Awake()
	{
        grid = GetComponent<UIGrid>();
	}
}

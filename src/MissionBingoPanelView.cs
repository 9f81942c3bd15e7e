/*
 * Displays one bingo card cell and opens a reward detail popup when it is tapped. Initialize
 * stores the cell's effect parent, then assigns Panel, whose setter redraws the number, the opened
 * frame and the button state. Any later assignment, such as the one made when a panel is opened,
 * redraws the cell the same way. A tap chooses the accessory or item detail prefab from the
 * reward's content type and fills it with the master data and the amount.
 */
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class MissionBingoPanelView : MonoBehaviour
{
	private static readonly string accessoryDetailViewPrefab = "Default/Prefabs/UI/MissionBingo/BingoRewardAccessoryDetailView";
	private static readonly string itemDetailViewPrefab = "Default/Prefabs/UI/MissionBingo/BingoRewardItemDetailView";

	[SerializeField] private UILabel numberLabel;

	[SerializeField] private UISprite frame;

	[SerializeField] private ButtonAction button;

	private MissionBingoPanel panel;
	private GameObject openEffectParent;

	public GameObject PanelEffectParent { get { return openEffectParent; } }

	public MissionBingoPanel Panel
	{
		get { return panel; }
		set
		{
			panel = value;
			SwitchPanelDisplay();
		}
	}
	
	/// <summary>
	///   初期化.
	/// </summary>
	/// <param name="panel">MissionBingoPanel</param>
	public void Initialize(MissionBingoPanel panel, GameObject effectParent)
	{
		openEffectParent = effectParent;
		// Assigned through the property so that the display is drawn at once.
		Panel = panel;
	}

	private void SwitchPanelDisplay()
	{
		numberLabel.text = Panel.number.ToString();
		frame.gameObject.SetActive(Panel.is_opened);
		// Opened cells show the frame and no longer react to taps.
		button.Enabled = !Panel.is_opened;
	}

	public void OnClickPanel()
	{
        // コンテンツ情報をパネルから取り出す
        IncentiveContent content = panel.incentive.Content;

		if (content.ContentMasterType == IncentiveContent.MasterType.Accessory)
		{
            // 初期化処理
            Toast.Open(accessoryDetailViewPrefab, 
				// インスタンスライズ直後に行う処理
                (instance) =>
                {
					AccessoryMaster accessory = content.Master as AccessoryMaster;
					var controller = instance.GetComponent<AccessoryDetailBaseController>();
					// The amount is shown as, for example, "× 3" for three of the content.
					instance.GetComponent<LabelEffectController>().Text = "× " + content.ContentAmount;
					controller.Init(accessory);
				}
                );	// 画面に表示
		}
		else
		{
			// Every content type other than Accessory uses the item detail view.
			Toast.Open(itemDetailViewPrefab,
				// インスタンスライズ直後に行う処理
				(instance) =>
                {
                    ItemMaster item = content.Master as ItemMaster;
                    var controller = instance.GetComponent<ItemDetailController>();
                    instance.GetComponent<LabelEffectController>().Text = "× " + content.ContentAmount;
                    controller.Init(item);
                }
            );	// 画面に表示
		}
	}
}

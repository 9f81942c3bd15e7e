/*
 * Shows the owned stone count at the top of the screen through a binding to PersonStone. Whatever
 * the shop result, the count is pushed again from User.Instance once the shop closes.
 */
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// 強化画面のUI最上部に表示する購入所持情報を表示
/// </summary>
public class PowerupHeaderView : MonoBehaviour
{
    [SerializeField]
    UILabel stoneAmountLabel;

    public void Initialize(PowerupViewModel powerupVM)
    {
        powerupVM.PersonStone.Bind(OnChangedPersonStones);
    }

    // 石追加ボタン
    public void OnAddStoneBtn()
    {
        StoneShopPopupManager.Instance.Open ( _ => PowerupSceneController.Instance.Command.SetPersonStone ( User.Instance.PersonInfo.stone ) );
    }

    void OnChangedPersonStones(object sender, Jackpot.PropertyChangedEventArgs<int> e)
    {
        var stone = (sender as Jackpot.BindableObject<int>).Value;
        stoneAmountLabel.text = stone.ToString();
    }
}

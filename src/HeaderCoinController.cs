/*
 * Writes the given coin count to the label and keeps it in a field.
 */
using UnityEngine;

public class HeaderCoinController : MonoBehaviour
{
    [SerializeField]
    [ObjectLabel("コイン数", typeof(GameObject))]
    private UILabel coinLabel;

    private int coin;

    public void SetCoin(int coin)
    {
        this.coin = coin;
        coinLabel.text = coin.ToString();
    }
}

/*
 * Shows the stone count by binding its label to the view model's Stone value in Init.
 */
using UnityEngine;

public class HeaderStoneController : MonoBehaviour
{
    [SerializeField]
    [ObjectLabel("課金原資数", typeof(UILabel))]
    private UILabel stoneLabel;

    public void Init(HeaderViewModel viewModel)
    {
        viewModel.Stone.Bind(SetStone);
    }

    private void SetStone(object sender, Jackpot.PropertyChangedEventArgs<int> e)
    {
        stoneLabel.text = e.NewValue.ToString();
    }
}

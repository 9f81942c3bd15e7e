/*
 * Colors the filter and sort labels of the sort popup. The label for the active choice turns
 * yellow-green and every other label in its group turns white. Init reads RefineType and SortType
 * from the view model once. Nothing here subscribes to later changes, so the colors only move when
 * Init runs again. A value with no matching case leaves all of that group's labels white.
 */
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class PartyEditSortController : MonoBehaviour
{
    [SerializeField]
    private UILabel allLabel;
    [SerializeField]
    private UILabel attackLabel;
    [SerializeField]
    private UILabel magicLabel;
    [SerializeField]
    private UILabel shootLabel;
    [SerializeField]
    private UILabel createdLabel;
    [SerializeField]
    private UILabel rarityLabel;
    [SerializeField]
    private UILabel charaLabel;
    [SerializeField]
    private UILabel levelLabel;

    private static readonly Color SelectedColor = Colors.Base.YellowGreen;
    private static readonly Color BaseColor = Colors.Base.White;

    /// <summary>
    /// Both groups are colored from the view model's current values, filter first and then sort.
    /// </summary>
    public void Init(PartyEditViewModel viewModel)
    {
        SetRefineLabelColor(viewModel.RefineType.Value);
        SetSortLabelColor(viewModel.SortType.Value);
    }

    /// <summary>
    /// Only rarity, created, level and character labels take part; each case sets all four so no
    /// earlier highlight survives.
    /// </summary>
    private void SetSortLabelColor(PartyEditEnum.SortTypeEnum sortType)
    {
        switch (sortType)
        {
            case PartyEditEnum.SortTypeEnum.Rarity:
                rarityLabel.color = SelectedColor;
                createdLabel.color = BaseColor;
                levelLabel.color = BaseColor;
                charaLabel.color = BaseColor;
                break;
            case PartyEditEnum.SortTypeEnum.Created:
                rarityLabel.color = BaseColor;
                createdLabel.color = SelectedColor;
                levelLabel.color = BaseColor;
                charaLabel.color = BaseColor;
                break;
            case PartyEditEnum.SortTypeEnum.Level:
                rarityLabel.color = BaseColor;
                createdLabel.color = BaseColor;
                levelLabel.color = SelectedColor;
                charaLabel.color = BaseColor;
                break;
            case PartyEditEnum.SortTypeEnum.Character:
                rarityLabel.color = BaseColor;
                createdLabel.color = BaseColor;
                levelLabel.color = BaseColor;
                charaLabel.color = SelectedColor;
                break;
            default:
                rarityLabel.color = BaseColor;
                createdLabel.color = BaseColor;
                levelLabel.color = BaseColor;
                charaLabel.color = BaseColor;
                break;
        }
    }

    /// <summary>
    /// JobKind.full stands for no filtering and lights the "all" label; attacker, wizard and
    /// shooter light their own labels.
    /// </summary>
    private void SetRefineLabelColor(JobKind jobType)
    {
        switch (jobType)
        {
            case JobKind.full:
                allLabel.color = SelectedColor;
                attackLabel.color = BaseColor;
                magicLabel.color = BaseColor;
                shootLabel.color = BaseColor;
                break;
            case JobKind.attacker:
                allLabel.color = BaseColor;
                attackLabel.color = SelectedColor;
                magicLabel.color = BaseColor;
                shootLabel.color = BaseColor;
                break;
            case JobKind.wizard:
                allLabel.color = BaseColor;
                attackLabel.color = BaseColor;
                magicLabel.color = SelectedColor;
                shootLabel.color = BaseColor;
                break;
            case JobKind.shooter:
                allLabel.color = BaseColor;
                attackLabel.color = BaseColor;
                magicLabel.color = BaseColor;
                shootLabel.color = SelectedColor;
                break;
            default:
                allLabel.color = BaseColor;
                attackLabel.color = BaseColor;
                magicLabel.color = BaseColor;
                shootLabel.color = BaseColor;
                break;
        }
    }

    // Use this for initialization
    void Awake()
    {
    }
}

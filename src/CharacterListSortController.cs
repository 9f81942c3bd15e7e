/*
 * Drives the job filter panel of the character list: four labels, each tied to one JobKind, with
 * the selected one tinted YellowGreen and the rest white. Init stores the sort and close callbacks
 * and colours the labels from the view model's current sort type. The public click handlers
 * forward a fixed JobKind, or the close request, to those callbacks, and skip the call when the
 * callback is null.
 */
using Peldaria;
using static Jalvezo.Common.Colors;
using System;
using UnityEngine;

public class CharacterListSortController : MonoBehaviour
{
    [SerializeField] private UILabel allLabel;
    [SerializeField] private UILabel attackLabel;
    [SerializeField] private UILabel magicLabel;
    [SerializeField] private UILabel shootLabel;

    private Action<JobKind> onClickSortType;
    private Action onClickClose;

    public void Init(CharacterListViewModel viewModel, Action<JobKind> onClickSortType, Action onClickClose)
    {
        this.onClickClose = onClickClose;
        this.onClickSortType = onClickSortType;
        // SetColor is called only here, so the labels show the sort type as it was at Init; a
        // later change to CurrentSortType does not recolour them unless Init runs again.
        SetColor(viewModel.CurrentSortType.Value);
    }

    public void OnClickClose()
    {
        if (onClickClose != null)
        {
            onClickClose();
        }
    }

    /// <summary>
    /// "All" maps to JobKind.full, which is also the view model's starting value, so the All label
    /// starts highlighted.
    /// </summary>
    public void OnClickAll()
    {
        OnClickSortType(JobKind.full);
    }

    public void OnClickAttack()
    {
        OnClickSortType(JobKind.attacker);
    }

    public void OnClickMagic()
    {
        OnClickSortType(JobKind.wizard);
    }

    public void OnClickShoot()
    {
        OnClickSortType(JobKind.shooter);
    }

    private void SetColor(JobKind sortType)
    {
        // Each known case tints exactly one label YellowGreen and sets the other three to white,
        // so at most one filter ever looks selected.
        switch (sortType)
        {
            case JobKind.full:
                allLabel.color = Base.YellowGreen;
                attackLabel.color = Base.White;
                magicLabel.color = Base.White;
                shootLabel.color = Base.White;
                break;
            case JobKind.attacker:
                allLabel.color = Base.White;
                attackLabel.color = Base.YellowGreen;
                magicLabel.color = Base.White;
                shootLabel.color = Base.White;
                break;
            case JobKind.wizard:
                allLabel.color = Base.White;
                attackLabel.color = Base.White;
                magicLabel.color = Base.YellowGreen;
                shootLabel.color = Base.White;
                break;
            case JobKind.shooter:
                allLabel.color = Base.White;
                attackLabel.color = Base.White;
                magicLabel.color = Base.White;
                shootLabel.color = Base.YellowGreen;
                break;
            default: // none「未設定」の場合はすべて白にしておく
                allLabel.color = Base.White;
                attackLabel.color = Base.White;
                magicLabel.color = Base.White;
                shootLabel.color = Base.White;
                break;
        }
    }

    /// <summary>
    /// This is the single exit for all four sort buttons; with no callback registered, a click is
    /// ignored.
    /// </summary>
    private void OnClickSortType(JobKind sortType)
    {
        if (onClickSortType != null)
        {
            onClickSortType(sortType);
        }
    }
}

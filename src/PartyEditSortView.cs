/*
 * Receives the sort popup's button clicks and turns each into a call to one of three callbacks set
 * by Init. There is one callback for the job-kind filter, one for the sort order and one for
 * closing. Every callback is null-checked, so a click before Init does nothing.
 */
using Peldaria;
using Jalvezo.Common;
using System;
using UnityEngine;

public class PartyEditSortView : MonoBehaviour
{
    private Action<JobKind> onClickRefineType;
    private Action<PartyEditEnum.SortTypeEnum> onClickSortType;
    private Action onClickClose;

    public void Init(Action<JobKind> onClickRefineType, Action<PartyEditEnum.SortTypeEnum> onClickSortType, Action onClickClose)
    {
        this.onClickClose = onClickClose;
        this.onClickRefineType = onClickRefineType;
        this.onClickSortType = onClickSortType;
    }


    #region Action通知
    public void OnClickClose()
    {
        if (onClickClose != null)
        {
            onClickClose();
        }
    }

    public void OnClickAll()
    {
        // "All" is sent as JobKind.full, the same value PartyEditSortController highlights on the
        // all label.
        OnClickRefineType(JobKind.full);
    }

    public void OnClickAttack()
    {
        OnClickRefineType(JobKind.attacker);
    }

    public void OnClickMagic()
    {
        OnClickRefineType(JobKind.wizard);
    }

    public void OnClickShoot()
    {
        OnClickRefineType(JobKind.shooter);
    }

    public void OnClickCreated()
    {
        OnClickSortType(PartyEditEnum.SortTypeEnum.Created);
    }

    public void OnClickRarity()
    {
        OnClickSortType(PartyEditEnum.SortTypeEnum.Rarity);
    }

    public void OnClickCharacter()
    {
        OnClickSortType(PartyEditEnum.SortTypeEnum.Character);
    }

    public void OnClickLevel()
    {
        OnClickSortType(PartyEditEnum.SortTypeEnum.Level);
    }
    #endregion


    private void OnClickRefineType(Peldaria.JobKind refineType)
    {
        if (onClickRefineType != null)
        {
            onClickRefineType(refineType);
        }
    }

    private void OnClickSortType(PartyEditEnum.SortTypeEnum sortType)
    {
        if (onClickSortType != null)
        {
            onClickSortType(sortType);
        }
    }

    // Use this for initialization
    void Awake()
    {
    }
}

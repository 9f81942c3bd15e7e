/*
 * Fills an item detail panel for one accessory: either Init overload stores the master data, then
 * refreshes the thumbnail, title, description and rarity in that order through the base class
 * setters, while SetEmpty blanks all four instead.
 */
using UnityEngine;
using Peldaria;

public class AccessoryDetailBaseController : ItemDetailBaseController
{
    [ObjectLabel("サムネイルの制御コンポーネント", typeof(AccessoryThumbnailController))]
    [SerializeField]
    protected AccessoryThumbnailController controller;

    /// <summary>
    /// Set only by the owned-accessory overload of Init; when present, the thumbnail is built from
    /// it in preference to the master.
    /// </summary>
    protected PersonAccessory accessory;
    protected AccessoryMaster master;

    public void Init(PersonAccessory accessory)
    {
        this.accessory = accessory;
        this.master = accessory.MasterData;

        this.InitThumbnail();
        this.SetTitle();
        this.SetDescription();
        this.SetRarity();
    }

    public void Init(AccessoryMaster master)
    {
        this.master = master;

        this.InitThumbnail();
        this.SetTitle();
        this.SetDescription();
        this.SetRarity();
    }

    public void SetEmpty()
    {
        this.controller.SetEmpty();
        this.SetTitle(string.Empty);
        this.SetDescription(string.Empty);
        this.SetRarity(0);
    }

    /// <summary>
    /// Prefers the owned accessory over the master; when both are null the thumbnail is left as it
    /// was.
    /// </summary>
    protected void InitThumbnail()
    {
        if (this.accessory != null)
        {
            this.controller.SetData(this.accessory);
        }
        else if (this.master != null)
        {
            this.controller.SetData(this.master);
        }
    }

    protected void SetTitle()
    {
        if (this.master != null)
        {
            this.SetTitle(this.master.Name);
        }
    }

    protected void SetDescription()
    {
        if (this.master != null)
        {
            this.SetDescription(this.master.EffectDescription);
        }
    }

    protected void SetRarity()
    {
        if (this.master != null)
        {
            this.SetRarity(this.master.rarity);
        }
    }
}

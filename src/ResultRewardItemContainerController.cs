/*
 * Drives one reward slot. AddItem creates the item or accessory thumbnail, hidden unless isView is
 * set, and picks the box sprite and the extra effect. BoxAdvent then plays the box effect with
 * that sprite, and BoxOpen or ViewItemSoon removes the box and reveals the thumbnail with the rare
 * or luck effect. AddItem must run before BoxAdvent, since only AddItem sets the sprite name.
 */
using UnityEngine;

using Jalvezo;
using Jalvezo.Common;
using Jalvezo.Utils;
using Peldaria;

public class ResultRewardItemContainerController : MonoBehaviour
{
    private static readonly string BoxAdventEffectPath = "Default/Effects/Prefabs/Home/QuestResult/2120101030/2120101030";
    private static readonly string BoxOpenEffectPath = "Default/Effects/Prefabs/Home/QuestResult/2120101060/2120101060";
    private static readonly string RareEffectPath = "Default/Prefabs/UI/QuestResult/RewardRareEffect";
    private static readonly string LuckEffectPath = "Default/Prefabs/UI/QuestResult/RewardLuckEffect";
    /// <summary>
    /// Ids below this border are items, and all others are accessories.
    /// </summary>
    private static readonly int IdBorder = CommonRewardEffectController.AcceIdBorder;

    enum EffectType
    {
        None,
        Rare,
        Luck,
    }

    private GameObject boxEffect;

    private GameObject thumbnail;

    private string boxSpriteName;

    private EffectType effectType;

    public void BoxAdvent()
    {
        this.boxEffect = EffectManager.Instance.Play(BoxAdventEffectPath, gameObject, null, false);
        var sprite = boxEffect.GetComponentInChildren<UISprite>();
        sprite.spriteName = boxSpriteName;
    }

    public void BoxOpen()
    {
        ReleaseBox();

        // The activeSelf check makes the reveal happen once; a thumbnail that AddItem already
        // showed gets no opening or rare effect.
        if (thumbnail != null && !thumbnail.activeSelf)
        {
            EffectManager.Instance.Play(BoxOpenEffectPath, gameObject, null, true);

            thumbnail.SetActive(true);

            CreateEffect();
        }
    }

    /// <summary>
    /// Does the same reveal as BoxOpen, without the box-opening effect.
    /// </summary>
    public void ViewItemSoon()
    {
        ReleaseBox();

        if (thumbnail != null && !thumbnail.activeSelf)
        {
            thumbnail.SetActive(true);

            CreateEffect();
        }
    }

    public void AddItem(int id, bool isView = false, bool isRare = false, bool isLuckReward = false, bool isShowLabel = false, int adventItemCount = 0)
    {
        if (id < IdBorder)
        {
            using (var itemSheet = new ItemMasterConnection())
            {
                var item = itemSheet.GetById(id);
                var instance = ItemThumbnailController.Create(item, ItemThumbnailBase.ThumbnailType.Middle, gameObject);
                thumbnail = instance.gameObject;

                boxSpriteName = GetBoxSpriteName(item.rarity, isLuckReward);

                // Only items show the amount label; an accessory ignores isShowLabel and
                // adventItemCount.
                if (isShowLabel)
                {
                    instance.SetAmount(adventItemCount);
                    instance.ShowLabel();
                }
            }
        }
        else
        {
            using (var accessorySheet = new AccessoryMasterConnection())
            {
                var accessory = accessorySheet.GetById(id);
                var instance = AccessoryThumbnailController.Create(accessory, ItemThumbnailBase.ThumbnailType.Middle, gameObject);
                thumbnail = instance.gameObject;

                boxSpriteName = GetBoxSpriteName(accessory.rarity, isLuckReward);
            }
        }

        // Rare wins over luck; with neither, the type stays as it was, which is None by default.
        if (isRare)
        {
            this.effectType = EffectType.Rare;
        }
        else if (isLuckReward)
        {
            this.effectType = EffectType.Luck;
        }

        if (thumbnail != null)
        {
            thumbnail.SetActive(isView);
        }
    }

    private void ReleaseBox()
    {
        // Destroys the box through its EffectLifeController and clears the field, so a second
        // release does nothing.
        if (boxEffect != null)
        {
            EffectLifeController effectLifeController = boxEffect.GetComponent<EffectLifeController>();
            effectLifeController.Destroy();

            boxEffect = null;
        }
    }

    /// <summary>
    /// Luck overrides rarity; otherwise rarity 3 or lower, exactly 4, and 5 or higher each pick
    /// their own sprite, so rarity 5 gives the last one.
    /// </summary>
    private string GetBoxSpriteName(int rarity, bool isLuck)
    {
        if (isLuck)
        {
            return "com_icon_40";
        }

        if (rarity <= 3)
        {
            return "com_icon_07";
        }
        else if (rarity == 4)
        {
            return "com_icon_08";
        }
        else
        {
            return "com_icon_09";
        }
    }

    /// <summary>
    /// Rare and luck effects are loaded from prefab paths and attached as children of this slot;
    /// None adds nothing.
    /// </summary>
    private void CreateEffect()
    {
        switch (effectType)
        {
            case EffectType.None:
                break;
            case EffectType.Rare:
                var rareEffect = Unity.LoadPrefab(RareEffectPath);
                Unity.AddChild(gameObject, rareEffect);
                break;
            case EffectType.Luck:
                var luckEffect = Unity.LoadPrefab(LuckEffectPath);
                Unity.AddChild(gameObject, luckEffect);
                break;
        }
    }
}

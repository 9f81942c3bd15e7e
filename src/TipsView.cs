/*
 * One tip page: the title and description are set at once, while the image arrives later through a
 * TipsTextureLoadItem for the master's bundle asset, which the caller must queue for anything to
 * load.
 */
using UnityEngine;
using Jalvezo.Common;
using Peldaria;

public class TipsView : MonoBehaviour
{
    const string PrefabPath = "Default/Prefabs/UI/Common/TipsView";

    [SerializeField]
    UILabel title;

    [SerializeField]
    UITexture image;

    [SerializeField]
    UILabel description;

    public static TipsView Spawn()
    {
        return Jalvezo.Utils.Unity.LoadPrefab(PrefabPath).GetComponent<TipsView>();
    }

    public ILoadItem Initialize(LoadingMaster master)
    {
        this.title.text = master.Title;
        this.description.text = master.Description;

        return this.CreateLoadItem(master);
    }

    ILoadItem CreateLoadItem(LoadingMaster master)
    {
        // Uses the short constructor, so the load sequence's own lifetime and category apply.
        return new TipsTextureLoadItem(
            ResourceFormat.Bundle,
            master.asset,
            texture => {
                this.image.mainTexture = texture;
            });
    }
}

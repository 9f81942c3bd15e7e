/*
 * Sets a character's thumbnail sprite, loading the sprite's atlas by the character's profile_image
 * name when ThumbnailAtlasManager has none cached, and picking the sprite by the character's
 * zero-padded id.
 */
using Daughters;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class CharacterListThumbnailController : MonoBehaviour
{
    [SerializeField] private UISprite thumbnail;

    private static readonly string SpriteNameBase = "party_chara_";

    public void Init(CharacterMaster charaMaster)
    {
        LoadAtlas(charaMaster.CharacterModel.profile_image);
        // The "00" format pads to at least two digits: id 7 gives "party_chara_07", and id 123
        // gives "party_chara_123".
        SetSprite(SpriteNameBase + charaMaster.id.ToString("00"));
    }

    private void LoadAtlas(string atlasName)
    {
        if (thumbnail == null || string.IsNullOrEmpty(atlasName)) return;

        ThumbnailAtlasManager atlasManager = ThumbnailAtlasManager.Instance;
        UIAtlas atlas = atlasManager.Get(atlasName);
        // On a cache miss the atlas is loaded from a bundle with an OnLevelChange lifetime and
        // stored under the same name, so later thumbnails reuse it.
        if (atlas == null)
        {
            GameObject o = AtlasLoader.Load(ResourceFormat.Bundle, atlasName, LifeTimeEnum.OnLevelChange, CategoryEnum.Atlas);
            atlas = o.GetComponent<UIAtlas>();
            atlasManager.Set(atlasName, atlas);
        }
        // If no atlas is found, the sprite keeps its current atlas and only the sprite name
        // changes.
        if (atlas != null) thumbnail.atlas = atlas;
    }

    private void SetSprite(string spriteName)
    {
        if (thumbnail == null) return;
        thumbnail.spriteName = spriteName;
    }
}

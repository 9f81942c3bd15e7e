using System.Collections.Generic;
using UnityEngine;
using Jalvezo.Common;

/// <summary>
/// The quest map's background: the map textures named by the area are loaded onto its textures,
/// in order.
/// </summary>
public class MapTexturesController : MonoBehaviour
{
	[SerializeField]
	private UITexture mapTexture;

	[SerializeField]
	private List<UITexture> mapTextures = new List<UITexture>();

	public ICollection<ILoadItem> GetLoadItems(List<string> textureNames)
	{
		var items = new List<ILoadItem>();
		for (int i = 0; i < textureNames.Count; i++)
		{
			UITexture target = i < mapTextures.Count ? mapTextures[i] : (i == 0 ? mapTexture : null);
			if (target == null)
				continue;
			items.Add(new QuestMapTextureLoadItem(ResourceFormat.Bundle, textureNames[i], texture =>
			{
				target.mainTexture = texture;
			}));
		}
		return items;
	}
}

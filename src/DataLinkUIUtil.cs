/*
 * Maps a data-link service type to the sprite name of its icon, and gives an empty string for any
 * type without an entry.
 */
using System.Collections.Generic;

public static class DataLinkUIUtil
{
	public static string GetServiceIconSpriteName(DataLinkServiceType serviceType)
	{
		var dict = new Dictionary<DataLinkServiceType, string>()
		{
			{ DataLinkServiceType.GameCenter, "icon_game_center" },
			{ DataLinkServiceType.Gpgs, "icon_gpgs" },
			{ DataLinkServiceType.Facebook, "icon_facebook" },
			{ DataLinkServiceType.RennoToID, "icon_rennoto_id" },
		};

		// The table is rebuilt on every call, and this check keeps the indexer from throwing
		// KeyNotFoundException for an unmapped type.
		if (!dict.ContainsKey(serviceType))
		{
			return string.Empty;
		}
		return dict[serviceType];
	}
}

/*
 * Extension methods that wrap a Photon player's or room's custom property table in the typed
 * PhotonPlayerProperty or PhotonRoomProperty.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvezo.Common;

namespace Jalvezo.Extensions
{
	public static class PhotonCustomPropertyExtensions
	{
		public static PhotonPlayerProperty CreatePlayerProperty(this PhotonPlayer player)
		{
			return new PhotonPlayerProperty(player.customProperties);
		}

		public static PhotonPlayerProperty[] CreatePlayerProperties(this IEnumerable<PhotonPlayer> players)
		{
			List<PhotonPlayerProperty> properties = new List<PhotonPlayerProperty>();
			// Sorting by player ID fixes the order: players with IDs 3, 1, 2 yield properties for
			// 1, 2, 3.
			foreach (PhotonPlayer player in players.OrderBy(p => p.ID))
			{
				properties.Add(CreatePlayerProperty(player));
			}

			return properties.ToArray();
		}

		public static PhotonRoomProperty CreateRoomProperty(this Room room)
		{
			return new PhotonRoomProperty(room.customProperties);
		}

		public static PhotonRoomProperty CreateRoomProperty(this RoomInfo roomInfo)
		{
			return new PhotonRoomProperty(roomInfo.customProperties);
		}
	}
}

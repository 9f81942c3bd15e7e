using System;
using System.Collections.Generic;
using Peldaria;

namespace Jalvezo.Common
{
	/// <summary>
	/// Accessory sort keys by Type, in the order of the sort toggles (newest, highest rarity, slot
	/// count); every list orders by its key from largest to smallest. None has no entry.
	/// </summary>
	public static class AccessorySortUtil
	{
		public enum Type
		{
			None = -1,
			Newest,
			HighestRarity,
			SlotCountOrder,
		}

		public static readonly Dictionary<Type, Func<PersonAccessory, long>> KeySelectorDict = new Dictionary<Type, Func<PersonAccessory, long>> {
			{ Type.Newest, accessory => accessory.last_added_at },
			{ Type.HighestRarity, accessory => accessory.MasterData.rarity },
			{ Type.SlotCountOrder, accessory => accessory.slot_effects == null ? 0 : accessory.slot_effects.Count },
		};
	}
}

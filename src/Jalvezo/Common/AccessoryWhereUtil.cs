/*
 * Maps each filter choice to a test of an accessory's passive effect type, built from three fixed
 * effect groups.
 */
using System;
using System.Collections.Generic;
using Peldaria;

namespace Jalvezo.Common
{
	/// <summary>
	/// Accessory filters keyed by Type, in the order of the filter toggles (all, attack, HP,
	/// defence, other); None has no entry.
	/// </summary>
	public static class AccessoryWhereUtil
	{
		public enum Type
		{
			None = -1,
			All,
			Atk,
			Hp,
			Def,
			Other,
		}

		/// <summary>
		/// Effect groups shared by the Atk, Hp and Def tests and by Other.
		/// </summary>
		private static readonly PassiveCharacterEffect[] AtkEffects = {
			PassiveCharacterEffect.atk_up, PassiveCharacterEffect.atk_up_fixed, PassiveCharacterEffect.atk_up_upper, PassiveCharacterEffect.atk_up_lower };
		private static readonly PassiveCharacterEffect[] HpEffects = {
			PassiveCharacterEffect.hp_up, PassiveCharacterEffect.hp_up_fixed };
		private static readonly PassiveCharacterEffect[] DefEffects = {
			PassiveCharacterEffect.def_up, PassiveCharacterEffect.def_up_fixed, PassiveCharacterEffect.def_up_upper, PassiveCharacterEffect.def_up_lower };

		/// <summary>
		/// All accepts every accessory, and Other is true only when the Atk, Hp and Def tests are
		/// all false. Looking up None throws KeyNotFoundException.
		/// </summary>
		public static readonly Dictionary<Type, Func<PersonAccessory, bool>> PredicateDict = new Dictionary<Type, Func<PersonAccessory, bool>> {
			{ Type.All, accessory => true },
			{ Type.Atk, accessory => accessory.TypeIsAnyOf(AtkEffects) },
			{ Type.Hp, accessory => accessory.TypeIsAnyOf(HpEffects) },
			{ Type.Def, accessory => accessory.TypeIsAnyOf(DefEffects) },
			{ Type.Other, accessory => !accessory.TypeIsAnyOf(AtkEffects) && !accessory.TypeIsAnyOf(HpEffects) && !accessory.TypeIsAnyOf(DefEffects) },
		};
	}
}

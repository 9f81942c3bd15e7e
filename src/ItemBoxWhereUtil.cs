/*
 * Maps each item filter type to a predicate over PersonItem for use with Where. All accepts every
 * item, and the two material types test the master's effect type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldaria;
using Jalvezo.Common;

public class ItemBoxWhereUtil {
	public enum Type {
		/// <summary>
		/// None has no entry in PredicateDict, so indexing the dictionary with it throws
		/// KeyNotFoundException.
		/// </summary>
		None = -1,

		/// <summary>全て</summary>
		All,

		/// <summary>塔の素材</summary>
		PowerupMaterial,

		/// <summary>転職チケット</summary>
		EvolveMaterial,

		/// <summary>その他</summary>
		Other,
	}

	/// <summary>
	/// フィルター処理をするFunctionのDictionary
	/// <para>Example: list.Where( ItemBoxWhereUtil.PredicateDict [ ItemBoxWhereUtil.Type.PowerupMaterial ] )</para>
	/// </summary>
	public static readonly Dictionary<Type, Func<PersonItem, bool>> PredicateDict = new Dictionary <Type, Func <PersonItem, bool>> {
		{ Type.All, item => {
			return true;
		} },
		{ Type.PowerupMaterial, item => {
			return item.MasterData.effect_type == ItemEffectType.powerup;
		} },
		{ Type.EvolveMaterial, item => {
			return item.MasterData.effect_type == ItemEffectType.job_grade_up;
		} },
		{ Type.Other, item => {
			return !item.TypeIsAnyOf( ItemEffectType.powerup, ItemEffectType.job_grade_up );
		} }
	};
}

using System;
using System.Collections.Generic;
using Peldaria;

/// <summary>
/// アイテムの並び替えに使うヘルパークラス
/// </summary>
public class ItemBoxSortUtil {
	/// <summary>
	/// 並び替えタイプ
	/// </summary>
	public enum Type {
		/// <summary>
		/// None is not a key in KeySelectorDict, so looking it up there throws; callers must handle
		/// it before indexing.
		/// </summary>
		None = -1,

		/// <summary>獲得日の新しい順</summary>
		Newest,

		/// <summary>レアリティの高い順</summary>
		HighestRarity
	}

	/// <summary>
	/// 並び替えのキーを返すFunctionのDictionary.
	/// Keyに並び替えタイプ、Valueにその並び替えで使うキーを返すFunctionを持つ。
	/// Example : list.OrderByDescending( ItemBoxSortUtil.KeySelectorDict [ ItemBoxSortUtil.Type.Newest ] );
	/// </summary>
	public static readonly Dictionary<Type, Func<PersonItem, long>> KeySelectorDict;

	/// <summary>
	/// ItemBoxSortUtil constructor.
	/// </summary>
	static ItemBoxSortUtil( ) {
		// Both keys widen to long so a single Func type covers timestamps and rarity alike.
		var dict = new Dictionary<Type, Func<PersonItem, long>> {
			{ Type.Newest, item => item.last_added_at },
			{ Type.HighestRarity, item => item.MasterData.rarity }
		};
		// Built in the static constructor, so the dictionary exists before any member of this
		// class is first used.
		KeySelectorDict = dict;
	}
}

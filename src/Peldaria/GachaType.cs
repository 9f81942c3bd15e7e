namespace Peldaria {
	/// <summary>
	/// Numbering starts at 1, so the default 0 names no gacha type.
	/// </summary>
	public enum GachaType {
		character = 1, // キャラクターガチャ
		accessory = 2, // アクセサリーガチャ
		special_character = 3, // 特別キャラクターガチャ(２種類)
		ticket_character = 4 // チケットガチャ
	}
}

namespace Peldaria
{
	/// <summary>
	/// Numbering after nearby is implicit, which makes full_character_area 11; inserting a member
	/// shifts every later value.
	/// </summary>
	public enum AttackTargetType
	{
		none = 0,
		nearby = 1, // 近距離
		far, // 遠距離 2
		horizontal, // 水平 3
		vartical, // 垂直 4
		area, // 範囲 5
		random, // ランダム 6
		full, // 全体 7
		support_full, // サポート（全体灰色表示） 8
		support_single, // 9
		character_area, // 10
		full_character_area, // 自分以外の全キャラクターをCHAR_MAXの半径で囲んでいる画面上のマスの被っているエネミー
		near_horizontal, // 12
		far_horizontal, // 13
		absolute_vartical // 14
	}
}

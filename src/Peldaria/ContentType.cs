/*
 * Content type codes from 0 (none) to 12, each value written explicitly.
 */
namespace Peldaria
{
	public enum ContentType
	{
		none = 0,
		character = 1,
		item = 2,
		stone = 3,
		incentive = 4,
		coin = 5,
		medal = 6,
		mission_point = 7,
		accessory = 8,
		gacha = 9,
		pre_registration = 10, // プレ登録特典
		external_job_tree = 11, // 交換職 アイテム
		character_temp = 12
	}
}

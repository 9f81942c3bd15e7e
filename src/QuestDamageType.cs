/// <summary>
/// How a hit lands, from the attacker's job against the target's kind: plain, critical, resisted
/// (fumble) or blocked (protect).
/// </summary>
public enum QuestDamageType
{
	Neutral,
	Critical,
	Fumble,
	Protect,
}

/*
 * Rotates the enemy's three per-class attribute efficiencies by writing straight into its master
 * data. The base receives a null target list.
 */
using UnityEngine;
using Peldaria;

//エネミー攻撃のステータス変換効果
public class ActionOptionChangeAttribute : ActionOptionBase
{
	protected QuestEnemyUnit enemy;
	public ActionOptionChangeAttribute(ActionOptionData option, QuestEnemyUnit enemy) : base(option, null)
	{
		this.enemy = enemy;
	}

	public override void Invoke()
	{
		// The saved knight value closes the cycle, so (knight, gunner, wizard) = (K, G, W) becomes
		// (G, W, K).
		QuestEnemyAttributeEfficient knight = enemy.Data.Master.efficient_knight;
		enemy.Data.Master.efficient_knight = enemy.Data.Master.efficient_gunner;
		enemy.Data.Master.efficient_gunner = enemy.Data.Master.efficient_wizard;
		enemy.Data.Master.efficient_wizard = knight;
	}
}

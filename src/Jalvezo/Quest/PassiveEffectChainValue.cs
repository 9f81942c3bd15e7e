/*
 * Passive effect enabled once the shared chain counter reaches Value2.
 */
using Jalvezo.Quest;

namespace Jalvezo.Quest
{
	/// <summary>
	/// 連鎖数でアイテムの値を増やす
	/// </summary>
	public class PassiveEffectChainValue : PassiveEffectBase
	{
		public PassiveEffectChainValue( int value1, int value2 ) : base( value1, value2 ) {}

		/// <summary>
		/// PassiveEffectの実行条件を返す
		/// </summary>
		public override bool IsEnable
		{
			get 
			{ 
				// Equality counts: a Value2 of 3 is met by a chain of 3.
				return Value2 <= QuestChainManager.Instance.ChainCounter;
			}
		}
	}
}

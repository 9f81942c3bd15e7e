namespace Jalvezo.ModelManage {
	/// <summary>
	/// アニメーションから情報取得用のイベント領域
	/// </summary>
	public enum MotionEventType {
		/// <summary>行動</summary>
		Action,
		/// <summary>エフェクト</summary>
		Effect,
		/// <summary>効果音</summary>
		Sound,
		/// <summary>攻撃ヒット</summary>
		Hit,
		/// <summary>振動</summary>
		Shake,
		/// <summary>スキルアクション開始</summary>
		SkillActionStart,
		/// <summary>スキルヒット</summary>
		SkillHit,
		/// <summary>スキルアクション終了</summary>
		SkillActionFinish,
		/// <summary>ターゲットノックバック</summary>
		TargetKnockBack,
	}
}

namespace Jalvezo {
	/// <summary>
	/// モーションイベント
	/// </summary>
	public interface IMotionEvent {
		/// <summary>
		/// アニメーションからの行動実行イベント
		/// </summary>
		void OnAction(UnityEngine.AnimationEvent args);

		/// <summary>
		/// アニメーションからのエフェクト実行イベント
		/// </summary>
		void OnEffect(UnityEngine.AnimationEvent args);

		/// <summary>
		/// アニメーションからのSE再生イベント
		/// </summary>
		void OnSound(UnityEngine.AnimationEvent args);

		/// <summary>
		/// アニメーションからのヒット中イベント
		/// </summary>
		void OnHit(UnityEngine.AnimationEvent args);

		/// <summary>
		/// アニメーションからの振動イベント
		/// </summary>
		void OnShake(UnityEngine.AnimationEvent args);

		/// <summary>
		/// アニメーションからのスキルアクション開始イベント
		/// </summary>
		void OnSkillActionStart(UnityEngine.AnimationEvent args);

		/// <summary>
		/// アニメーションからのスキルヒットイベント
		/// </summary>
		void OnSkillHit(UnityEngine.AnimationEvent args);

		/// <summary>
		/// アニメーションからのスキルアクション終了イベント
		/// </summary>
		void OnSkillActionFinish(UnityEngine.AnimationEvent args);

		/// <summary>
		/// アニメーションからのターゲットノックバック実行イベント
		/// </summary>
		void OnTargetKnockBack(UnityEngine.AnimationEvent args);
	}
}

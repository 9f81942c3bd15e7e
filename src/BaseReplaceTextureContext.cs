using System;
using UnityEngine;

public abstract class BaseReplaceTextureContext : IReplaceTextureContext {
	protected BaseReplaceTextureContext(Action<Texture> beforeAction, Action<Texture> afterAction) {
		BeforeAction = beforeAction;
		AfterAction = afterAction;
	}

	protected Action<Texture> BeforeAction { get; private set; }
	protected Action<Texture> AfterAction { get; private set; }

	/// <summary>
	/// テクスチャ適用前のイベントを登録
	/// </summary>
	/// <param name="action"></param>
	/// <returns></returns>
	public abstract IReplaceTextureContext OnBeforeApply(Action<Texture> action);

	/// <summary>
	/// テクスチャ適用後のイベントを登録
	/// </summary>
	/// <param name="action"></param>
	/// <returns></returns>
	public abstract IReplaceTextureContext OnAfterApply(Action<Texture> action);

	/// <summary>
	/// テクスチャを適用し、登録されたイベントを発火する
	/// </summary>
	/// <param name="texture"></param>
	public void Apply(Texture texture) {
		// Order is fixed: before hook, then the subclass's Process, then after hook, all with the
		// same texture.
		if (BeforeAction != null) {
			BeforeAction(texture);
		}

		Process(texture);

		if (AfterAction != null) {
			AfterAction(texture);
		}
	}

	/// <summary>
	/// イベント間でテクスチャを適用する処理を実装する
	/// </summary>
	/// <param name="texture"></param>
	protected abstract void Process(Texture texture);
}

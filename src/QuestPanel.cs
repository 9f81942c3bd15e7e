/*
 * A single tile of the quest board. It stores a colour type and a state type and swaps its sprite
 * through QuestPanelSpriteManager when either changes. It owns up to three effect objects
 * (unit-colour, valid-chain and state), which QuestEffectManager creates and which are torn down
 * through EffectLifeController. It finds its grid neighbours from a flat row-major index. Show,
 * hide, swap and pop animations run on TimeManager and TransitionManager. Create hides each new
 * panel at once, so a panel stays at zero sprite scale until VisibleWithAnimation runs, and
 * completion handlers are one-shot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalvezo.Utils;
using Jalvezo.Common;

public class QuestPanel : MonoBehaviour
{
  	public static Vector3 PanelBounsSize = new Vector3(2.5f, 2.5f, 2.5f);

	private static readonly string								PrefabPath					= "Default/Prefabs/Quest/Panel";
	private static readonly Vector3								PanelSize					= Vector3.one;
	/// <summary>
	/// Target scale for PopScale, twice PanelSize on every axis.
	/// </summary>
	private static readonly Vector3								PanelScaledSize				= QuestPanel.PanelSize * 2;
	private static readonly Vector3								OnUnitTypeEffectSize		= new Vector3(0.8f, 0.8f, 0.8f);
	private static readonly Color								DefaultColor				= Color.white;
	/// <summary>
	/// Half-brightness tint put on the sprite while IsBlackout is true.
	/// </summary>
	private static readonly Color								GrayoutColor				= new Color(0.5f, 0.5f, 0.5f);	
	private static readonly float								PanelScaleTime				= 0.3f;
	private static readonly float								PanelDefaultScale			= 1.0f;
	/// <summary>
	/// Scaling writes PanelMagnifyScale or PanelDefaultScale into the x and z of the root
	/// transform.
	/// </summary>
	private static readonly float								PanelMagnifyScale			= 1.25f;										
	
	/// <summary>
	/// Hidden in the inspector but serialized, so it comes wired from the prefab. Visibility and
	/// the pop and show/hide animations act on this renderer's transform, not on the panel root.
	/// </summary>
	[SerializeField, HideInInspector] private	SpriteRenderer			spriteRenderer				= null;

	/// <summary>
	/// Colour of the last unit-colour effect built by CreateRotateEffect. ShowOnUnitTypeEffect
	/// compares against it to choose between rebuilding and reusing; DismissOnUnitTypeEffect does
	/// not reset it.
	/// </summary>
	private										QuestPanelColorType		effectColorType				= QuestPanelColorType.None;
	private										QuestPanelColorType		panelColorType				= QuestPanelColorType.None;
	private										QuestPanelStateType		panelStateType				= QuestPanelStateType.Normal;
	private										QuestCharacterUnit		onUnit						= null;
	private										QuestPanelIndex			index						= new QuestPanelIndex();
	private										GameObject				onUnitTypeEffect			= null;
	private										GameObject				validChainEffect			= null;
	private										GameObject				stateTypeEffect				= null;
	/// <summary>
	/// The three handler fields are multicast: callers add with += and the completion code invokes
	/// the whole chain once, then sets it to null.
	/// </summary>
	private										Action<QuestPanel> 		visibleHandler 				= null;
	private										Action<QuestPanel> 		invisibleHandler 			= null;
	private										Action<QuestPanel>		rotateHandler				= null;
	private										bool					isTouched					= false;
	private										bool					isBlackout					= false;
	/// <summary>
	/// True from the start of RotateAnimation's move until its callback; further rotate requests
	/// are ignored meanwhile.
	/// </summary>
	private										bool					isAnimation					= false;
	/// <summary>
	/// Neighbours appended by FindAroundPanel, in up-left, left, down, right, right-up, up order,
	/// skipping out-of-range or empty slots.
	/// </summary>
	private										List<QuestPanel>		aroundPanel					= new List<QuestPanel>();
	private										float					currentScale				= QuestPanel.PanelDefaultScale;

	public QuestPanelColorType PanelColorType
	{
		get { return this.panelColorType; }
		set
		{
			// Assigning the same value is a no-op, so the sprite is only fetched on a real change.
			if (false == this.panelColorType.Equals(value))
			{
				this.panelColorType = value;
				this.ChangePanelSprite();
			}
		}
	}

	public QuestPanelStateType PanelStateType
	{
		get { return this.panelStateType; }
		set
		{
			// On a real change, any existing state effect is destroyed and a new one is requested
			// for the new state.
			if (false == this.panelStateType.Equals(value))
			{
				this.panelStateType = value;

				// エフェクトを作りなおす
				if (null != this.stateTypeEffect)
				{
					var effect = this.stateTypeEffect.GetComponent<EffectLifeController>();
					effect.Destroy();
					this.stateTypeEffect = null;
				}
				this.stateTypeEffect = QuestEffectManager.Instance.PanelStateTypeEffect(this, this.panelStateType);

				// The sprite is refreshed here only for red, blue or yellow colours. Almighty and
				// None colours keep their current sprite when only the state changes.
				if (QuestPanel.IsNormal(this.panelColorType))
				{
					this.ChangePanelSprite();
				}
			}
		}
	}
	public QuestCharacterUnit OnUnit
	{
		get { return this.onUnit; }
		set
		{
			// Links the unit back to this panel. Assigning null clears only this side of the link.
			this.onUnit = value;
			if (null != this.onUnit)
			{
				this.onUnit.Panel = this;
			}
		}
	}
	public QuestPanelIndex Index
	{
		get { return this.index; }
		set { this.index = value; }
	}
	public int IndexValue
	{
		// Row-major flat index, x times PanelMaxLengthY plus y. With PanelMaxLengthY of 7, index
		// (2,3) gives 17.
		get { return this.index.x * QuestPanelCtrl.PanelMaxLengthY + this.index.y; }
	}
	public bool IsTouched
	{
		get { return this.isTouched; }
		set { this.isTouched = value; }
	}
	public bool IsBlackout
	{
		get { return this.isBlackout; }
		set
		{
			if (this.isBlackout != value)
			{
				this.isBlackout = value;
				this.spriteRenderer.color = this.isBlackout ? GrayoutColor : DefaultColor;
			}
		}
	}
	public bool IsKindOfAlmighty
	{
		get { return QuestPanel.IsAlmighty(this.panelColorType); }
	}
	public bool IsKindOfAbnormalStatus
	{
		get { return QuestPanel.IsAbnormal(this.panelStateType); }
	}
	public bool IsVisible
	{
		// Hidden panels have a zero sprite scale, so any positive x and y scale counts as visible,
		// including mid-animation.
		get { return 0 < this.spriteRenderer.transform.localScale.x && 0 < this.spriteRenderer.transform.localScale.y; }
	}
	public List<QuestPanel> AroundPanel
	{
		get { return this.aroundPanel; }
	}
	public bool IsShowAlmightyAssistEffect { get; set; }
	public int	AlmightyAssistArrowEffectViewStatus { get; set; }

	public PanelRoutingData RoutingStatus { get; private set; }

	/// <summary>
	/// クエスト画面用のパネルを作成
	/// </summary>
	/// <returns>クエスト画面用のパネルのObject</returns>
	/// <param name="parent">親オブジェクト</param>
    /// <param name="position">表示位置</param>
    /// <param name="index">マップ上のインデックス</param>
	public static QuestPanel Create(GameObject parent, Vector3 position, QuestPanelIndex index)
    {
		var instance = Unity.LoadPrefab(QuestPanel.PrefabPath);
        var panel = instance.GetComponent<QuestPanel>();

        Unity.AddChild(parent, instance);
        instance.transform.localPosition = position;
        // Init runs before Index is set, so nothing in Init may rely on the index.
        panel.Init();
        panel.Index = index;
        // Zero time and delay take the instant path: the sprite is scaled to zero and any state
        // effect deactivated before the panel is returned.
        panel.InvisibleWithAnimation(0.0f, 0.0f, null);

        return panel;
    }

	/// <summary>
	/// クエスト画面用のパネルの初期化
	/// </summary>
	public void Init()
    {
        // Clearing the backing field first makes the following property assignment differ from the
        // stored value, so the sprite is fetched. The one exception is when the random colour is
        // None itself.
        this.panelColorType = QuestPanelColorType.None;
        this.PanelColorType = QuestPanelUtil.GetRandomPanelColorType();
        // On a freshly loaded panel the state is already Normal, so this setter does nothing and
        // no state effect is made here.
        this.PanelStateType = QuestPanelStateType.Normal;
		this.RoutingStatus	= new PanelRoutingData();
		this.AlmightyAssistArrowEffectViewStatus = 0;
    }

	/// <summary>
	/// クエスト画面用のパネルの周囲のパネルを探す
	/// </summary>
	/// <returns>なし</returns>
	/// <param name="panels">探す配列</param>
	public void FindAroundPanel(QuestPanel[] panels)
	{
		// Neighbours follow a hex-like layout in which odd y columns are offset by one row. With N
		// = PanelMaxLengthY, up is index-N and down is index+N. For odd y, right-up is index-1,
		// right is index+N-1, left-up is index+1 and left is index+N+1. For even y the same four
		// are index-N-1, index-1, index-N+1 and index+1. Example, N=7, (2,3): index 17 gives up
		// 10, down 24, right-up 16, right 23, left-up 18, left 25.
		var index = this.index.x * QuestPanelCtrl.PanelMaxLengthY + this.index.y;
		var upProtect = index - QuestPanelCtrl.PanelMaxLengthY;
		var downProtect = index + QuestPanelCtrl.PanelMaxLengthY;
		var rightUpIndex = -1;
		var rightIndex = -1;
		var leftUpIndex = -1;
		var leftIndex = -1;

		// indexが奇数の時
		var isOdd = 0 != this.index.y % 2;
		// 端かどうか
		var isRightEnd = this.index.y + 1 == QuestPanelCtrl.PanelMaxLengthY;
		// Without the end checks, y=0 minus one or the last y plus one would wrap into the
		// neighbouring x row's far column.
		var isLeftEnd = 0 == this.index.y;
		// 横の値を求める
		// 右側
		if (false == isLeftEnd)
		{
			rightUpIndex = isOdd ? index - 1 : upProtect - 1;
			rightIndex = isOdd ? downProtect - 1 : index - 1;
		}
		// 左側
		if (false == isRightEnd)
		{
			leftUpIndex = isOdd ? index + 1 : upProtect + 1;
			leftIndex = isOdd ? downProtect + 1 : index + 1;
		}

		// 基本は左上から左、左下、右下、右、右上の順
		var around = new List<int>() { leftUpIndex, leftIndex, downProtect, rightIndex, rightUpIndex, upProtect };

		foreach (var aroundIndex in around)
		{
			// 領域外ならスルー
			if (0 > aroundIndex || QuestPanelCtrl.PanelMax <= aroundIndex)
			{
				continue;
			}
			// そのIndexのパネルがあったら
			if (null != panels[aroundIndex])
			{
				this.aroundPanel.Add(panels[aroundIndex]);
			}
		}
	}

	/// <summary>
	/// パネルの入れ替えのアニメーション
	/// </summary>
	/// <returns>なし</returns>
	/// <param name="pos">入れ替わり後の座標</param>
	/// <param name="type">入れ替わり後のパネルのタイプ</param>
	/// <param name="state">入れ替わり後のパネルの状態</param>
	/// <param name="handler">アニメーションの最後に呼ばれるハンドラ</param>
	public void RotateAnimation(Vector3 pos, QuestPanelColorType type, QuestPanelStateType state, Action<QuestPanel> handler = null)
	{
		// アニメーション中は受け付けない
		if (this.isAnimation)
		{
			return;
		}

		// A request rejected above also loses its handler, since it returns before this line.
		this.rotateHandler += handler;

		this.isAnimation = true;

		// The panel slides toward pos for 0.1 seconds, then snaps back to its old position and
		// takes on the new colour and state. Two panels swapping this way never actually trade
		// places.
		var oldPos = this.gameObject.transform.localPosition;
		TransitionManager.Instance.MoveTo(this.gameObject, pos, 0.1f, () =>
	    {
			this.isAnimation = false;
			this.gameObject.transform.localPosition = oldPos;
			// 入れ替える値を設定
			this.PanelColorType = type;
			this.PanelStateType = state;

			if (null != rotateHandler)
			{
				rotateHandler(this);
			}
			// Cleared after firing so handlers added for this swap do not run again on the next
			// one.
			rotateHandler = null;
        });
	}

	/// <summary>
	/// パネルにユニットが乗ってるエフェクトを表示
	/// </summary>
	/// <returns>なし</returns>
	/// <param name="colorType">ユニットが持ってるカラー</param>
	public void ShowOnUnitTypeEffect(QuestPanelColorType colorType)
	{
		// Hidden panels never get a unit-colour effect. A later call after showing is needed to
		// create one.
		if (false == this.IsVisible)
		{
			return;
		}

		// 種類違いか
		if (false == this.effectColorType.Equals(colorType))
		{
			// 同じエフェクトが表示始めていたら止める
			if (null != this.onUnitTypeEffect)
			{
                var effect = this.onUnitTypeEffect.GetComponent<EffectLifeController>();
                effect.Destroy();
				this.onUnitTypeEffect = null;
			}
			// エフェクト作る
			if (null != this.onUnit)
			{
				this.CreateRotateEffect(colorType);
			}
		}
		// 同じならエフェクト無かったら作る
		else
		{
			// 止まってるかも知れないので・・
			if (null != this.onUnitTypeEffect)
			{
				if (false == this.onUnitTypeEffect.activeSelf)
				{
					this.onUnitTypeEffect.SetActive(true);
				}
			}
			// エフェクト作る
			else
			{
				if (null != this.onUnit)
				{
					this.CreateRotateEffect(colorType);
				}
			}
		}
	}

	/// <summary>
	/// パネルにユニットが乗ってるエフェクトを消去
	/// </summary>
	/// <returns>なし</returns>
	public void DismissOnUnitTypeEffect()
	{
		// そのEffectが表示始めていたら止める
		if (null != this.onUnitTypeEffect)
		{
			var effect = this.onUnitTypeEffect.GetComponent<EffectLifeController>();
			effect.Destroy();
			this.onUnitTypeEffect = null;
		}
	}

	/// <summary>
	/// 繋げられる連鎖先のパネルにエフェクト表示
	/// </summary>
	/// <returns>なし</returns>
	public void ShowValidChainEffect()
	{
		if (false == this.IsVisible)
		{
			return;
		}

		// Already showing: repeated calls do not stack effects.
		if (null != this.validChainEffect)
		{
			return;
		}

		// パネルが表示中でユニットが付いているかどうか
		if (null != this.onUnit)
		{
			this.validChainEffect = QuestEffectManager.Instance.PanelValidChainEffect(this);
		}
	}

	/// <summary>
	/// 繋げられる連鎖先のパネルのエフェクトを消去
	/// </summary>
	/// <returns>なし</returns>
	public void DismissValidChainEffect()
	{
		if (null != this.validChainEffect)
		{
			var effect = this.validChainEffect.GetComponent<EffectLifeController>();
			effect.Destroy();
			this.validChainEffect = null;
		}
	}

	/// <summary>
	/// パネルを表示のアニメーション
	/// </summary>
	/// <returns>なし</returns>
	/// <param name="time">時間</param>
	/// <param name="delay">遅延時間</param>
	/// <param name="handler">アニメーションの最後に呼ばれるハンドラ</param>
	public void VisibleWithAnimation(float time, float delay, Action<QuestPanel> handler)
	{
		// The handler is added before checking for skip, so an instant show invokes it
		// synchronously before returning.
		this.visibleHandler += handler;

		// 状態エフェクトはある場合表示のタイミングで表示を行う
		if (null != this.stateTypeEffect)
		{
			// The state effect is reactivated as soon as showing begins, not when the scale
			// animation finishes.
			this.stateTypeEffect.gameObject.SetActive(true);
		}
		// スキップ時
		if (0 >= time && 0 >= delay)
		{
			this.spriteRenderer.transform.localScale = QuestPanel.PanelSize;
			this.OnCompleteVisibleAnimation();
		}
		// アニメーション
		else
		{
			TimeManager.Instance.Add(delay, () =>
			{
				TransitionManager.Instance.ScaleTo(this.spriteRenderer.gameObject, QuestPanel.PanelSize, time, () =>
				{
					this.OnCompleteVisibleAnimation();
				});
			});
		}
	}

	/// <summary>
	/// パネルを表示のアニメーションの終了時呼ばれるメソッド
	/// </summary>
	/// <returns>なし</returns>
	private void OnCompleteVisibleAnimation()
	{
		if (null != this.visibleHandler)
		{
			this.visibleHandler(this);
		}
		// Cleared after firing so handlers run once per show.
		this.visibleHandler = null;
	}

	/// <summary>
	/// パネルを非表示のアニメーション
	/// </summary>
	/// <returns>なし</returns>
	/// <param name="time">時間</param>
	/// <param name="delay">遅延時間</param>
	/// <param name="handler">アニメーションの最後に呼ばれるハンドラ</param>
	public void InvisibleWithAnimation(float time, float delay, Action<QuestPanel> handler)
	{
		this.invisibleHandler += handler;

		// 状態エフェクトはある場合非表示のタイミングで非表示を行う
		if (null != this.stateTypeEffect)
		{
			// The state effect disappears as soon as hiding begins, even when the shrink is
			// delayed.
			this.stateTypeEffect.gameObject.SetActive(false);
		}

		if (0 >= time && 0 >= delay)
		{
			this.spriteRenderer.transform.localScale = Vector3.zero;
			this.OnCompleteUnvisibleAnimation();
		}
		else
		{
			TimeManager.Instance.Add(delay, () =>
			{
				TransitionManager.Instance.ScaleTo(this.spriteRenderer.gameObject, Vector3.zero, time, () =>
				{
					this.OnCompleteUnvisibleAnimation();
				});
			});
		}
	}

	/// <summary>
	/// パネルを非表示のアニメーションの終了時呼ばれるメソッド
	/// </summary>
	/// <returns>なし</returns>
	private void OnCompleteUnvisibleAnimation()
	{
		if (null != this.invisibleHandler)
		{
			this.invisibleHandler(this);
		}
		// Cleared after firing so handlers run once per hide.
		this.invisibleHandler = null;
	}

	/// <summary>
	/// 触ったときの当たり判定を大きくしつつ見た目も大きくする
	/// </summary>
	/// <returns>なし</returns>
	public void PopScale()
	{
		var pos = this.spriteRenderer.transform.localPosition;
		// Each call adds another 0.5 to the sprite's local y. PopScaleCancel resets y to 0 rather
		// than subtracting.
		pos.y += 0.5f;
		this.spriteRenderer.transform.localPosition = pos;
		TransitionManager.Instance.ScaleTo(this.spriteRenderer.gameObject, QuestPanel.PanelScaledSize, QuestPanel.PanelScaleTime, null);
	}

	/// <summary>
	/// popScaleを止めるときに呼ぶ
	/// </summary>
	/// <returns>なし</returns>
	public void PopScaleCancel()
	{
		var pos = this.spriteRenderer.transform.localPosition;
		// y is set to zero outright, discarding any other vertical offset on the sprite.
		pos.y = 0;
		this.spriteRenderer.transform.localPosition = pos;
		TransitionManager.Instance.ScaleTo(this.spriteRenderer.gameObject, QuestPanel.PanelSize, QuestPanel.PanelScaleTime, null);
	}

	/// <summary>
	/// パネルのスケールを変更する
	/// </summary>
	/// <returns>なし</returns>
	/// <param name="isMagnify">拡縮フラグ</param>
	public void Scaling(bool isMagnify)
	{
		var targetScale = (isMagnify == true) ? PanelMagnifyScale : PanelDefaultScale;
		// currentScale caches the last target so repeated calls with the same flag skip the
		// transform write. y is left at 1 so only the footprint grows, by 1.25 on x and z.
		if (this.currentScale == targetScale) return;

		this.currentScale = targetScale;
		//変化させたい軸だけ変更（Vector3型で定義）
		gameObject.transform.localScale = new Vector3(targetScale, 1F, targetScale);
	}

	/// <summary>
	/// パネルのパターンを切り替える
	/// </summary>
	/// <returns>なし</returns>
	private void ChangePanelSprite()
	{
		this.spriteRenderer.sprite = QuestPanelSpriteManager.Instance.GetSprite(this.panelColorType, this.panelStateType);
	}

	/// <summary>
	/// パネルのユニットが持ってるカラーのエフェクトを作成
	/// </summary>
	/// <returns>なし</returns>
	private void CreateRotateEffect(QuestPanelColorType colorType)
	{
		// The effect is placed under the panel's parent, not under the panel, so it is unaffected
		// by the sprite's scale animations. It copies the unit's world position and the panel's
		// rotation. Callers must ensure onUnit is non-null.
		this.onUnitTypeEffect = QuestEffectManager.Instance.PanelOnUnitTypeEffect(this.gameObject.transform.parent.gameObject, colorType);
		this.onUnit.Panel = this;
		this.onUnitTypeEffect.transform.localScale = QuestPanel.OnUnitTypeEffectSize;
		this.onUnitTypeEffect.transform.position = this.onUnit.transform.position;
		this.onUnitTypeEffect.transform.rotation = this.onUnit.Panel.transform.rotation;

		this.effectColorType = colorType;
	}

	/// <summary>
	/// タイプが正常なカラータイプか
	/// </summary>
	/// <returns>カラータイプが赤、青、黄の通常のカラータイプかどうか</returns>
	/// <param name="color">色</param>
	private static bool IsNormal(QuestPanelColorType color)
	{
		// Only red, blue and yellow count; None, the almighty kinds and any other value return
		// false.
		switch (color)
		{
			case QuestPanelColorType.Red:
			case QuestPanelColorType.Blue:
			case QuestPanelColorType.Yellow:
				return true;
		}
		return false;
	}

	/// <summary>
	/// タイプが全色タイプか
	/// </summary>
	/// <returns>全色のカラータイプかどうか</returns>
	/// <param name="color">色</param>
	private static bool IsAlmighty(QuestPanelColorType color)
	{
		// The four almighty variants are the only colours that report IsKindOfAlmighty.
		switch (color)
		{
			case QuestPanelColorType.AlmightyRightOblique:
			case QuestPanelColorType.AlmightyLeftOblique:
			case QuestPanelColorType.AlmightyHorizontal:
			case QuestPanelColorType.AlmightyAround:
				return true;
		}
		return false;
	}

	/// <summary>
	/// 状態異常のステータスか
	/// </summary>
	/// <returns>状態異常のステータスか</returns>
	/// <param name="status">状態</param>
	private static bool IsAbnormal(QuestPanelStateType status)
	{
		// Poison, burn, freeze, jammer and dark count as abnormal; Normal and any other state
		// return false.
		switch (status)
		{
			case QuestPanelStateType.Poison:
			case QuestPanelStateType.Burn:
			case QuestPanelStateType.Freeze:
			case QuestPanelStateType.Jammer:
			case QuestPanelStateType.Dark:
				return true;
		}
		return false;
	}
}

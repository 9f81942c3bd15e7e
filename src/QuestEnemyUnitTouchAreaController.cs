/*
 * Creates a touch widget over an enemy in the UI layer and forwards clicks and long presses to
 * callbacks with that enemy. Create loads and parents the prefab, lets Init size and place it by
 * enemy size, then lifts it so its bottom edge is not below bottomBorder.
 */
using System;
using UnityEngine;
using Peldaria;
using Jalvezo.Utils;
public class QuestEnemyUnitTouchAreaController : MonoBehaviour {
	private static readonly string PrefabPath = "Default/Prefabs/Quest/EnemyUnitTouchArea";
    private static readonly int ColliderSizeSmall = 100;
    private static readonly int ColliderSizeMiddle = 150;
    private static readonly int ColliderSizeLarge = 275;

    /// <summary>
    /// Lifts small and middle areas by 0.375 of their size (37.5 and 56.25); large areas stay
    /// centred.
    /// </summary>
    private static readonly float PositionOffesetSmall = ColliderSizeSmall * 0.375f;
    private static readonly float PositionOffesetMiddle = ColliderSizeMiddle * 0.375f;
    private static readonly float PositionOffesetLarge = 0;

	[ObjectLabel("入力を検知するためのWidget", typeof(UIWidget)), SerializeField] private UIWidget widget;

	private QuestEnemyUnit target;
	private Action<QuestEnemyUnit> clickEvent;
	private Action<QuestEnemyUnit> longPressEvent;

	public static QuestEnemyUnitTouchAreaController Create(QuestEnemyUnit target, GameObject parent, float bottomBorder, Camera camera, Action<QuestEnemyUnit> clickEvent, Action<QuestEnemyUnit> longPressEvent) {
		Vector3 position = Unity.GetNGUIPosition(target.gameObject, camera);
		GameObject touchArea = Unity.LoadPrefab(PrefabPath);
		Unity.AddChild(parent, touchArea);
		QuestEnemyUnitTouchAreaController component = touchArea.GetComponent<QuestEnemyUnitTouchAreaController>();
		component.Init(position, target.Data.ModelMaster.size);
		component.target = target;
		component.clickEvent = clickEvent;
		component.longPressEvent = longPressEvent;

		// 座標補正（下方向）
		float bottom = touchArea.transform.localPosition.y - (component.widget.height * 0.5f);
		if (bottom < bottomBorder) {
			Vector3 localPosition = touchArea.transform.localPosition;
			localPosition.y += bottomBorder - bottom;
			touchArea.transform.localPosition = localPosition;
		}

		return component;
	}

	public void OnClickUnit() {
		if (clickEvent != null) {
			clickEvent(target);
		}
	}

	public void OnLongPressUnit() {
		if (longPressEvent != null) {
			longPressEvent(target);
		}
	}

	/// <summary>
	/// A size not listed here keeps the prefab's widget size, and the position is applied without
	/// an offset.
	/// </summary>
	private void Init(Vector3 position, EnemySize size) {
		switch (size) {
		case EnemySize.small:
			this.widget.width          = ColliderSizeSmall;
			this.widget.height         = ColliderSizeSmall;
			position.y += PositionOffesetSmall;
			break;
		case EnemySize.middle:
			this.widget.width          = ColliderSizeMiddle;
			this.widget.height         = ColliderSizeMiddle;
			position.y += PositionOffesetMiddle;
			break;
		case EnemySize.large:
			this.widget.width          = ColliderSizeLarge;
			this.widget.height         = ColliderSizeLarge;
			position.y += PositionOffesetLarge;
			break;
		}

		// 配置
		this.widget.gameObject.transform.localPosition = position;
	}
}

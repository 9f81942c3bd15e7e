/*
 * Lazily created singleton that keeps a pool of arrow effects and points them at the panels the
 * current target unit can move to. Init must run first to create the pool under a parent.
 * SetTarget and UpdateView then hide every arrow and place one at each valid panel, turned so it
 * faces away from the unit's own panel.
 */
using System.Collections.Generic;
using UnityEngine;
using Peldaria;
using Jalvezo;
using Jalvezo.Common;
using Jalvezo.Utils;

public class QuestArrowViewController
{
	public static readonly int EffectMax = 6;

	private static QuestArrowViewController instance;

	private Camera unitCamera;
	private QuestCharacterUnit target;
	private List<GameObject> validArrowEffect = new List<GameObject>();

	public static QuestArrowViewController Instance
	{
		get {
			if( instance == null )
			{
				instance = new QuestArrowViewController();
			}
			return instance;
		}
	}

	public void Init(Camera unitCamera, GameObject parent) {
		this.unitCamera = unitCamera;

		// Builds the fixed pool once; ShowValidMoveArrow reuses it by panel index instead of
		// creating effects on each update.
		for (int i = 0; i < EffectMax; ++i) {
			GameObject go = QuestEffectManager.Instance.UIArrowEffect(parent, Vector3.zero);
			validArrowEffect.Add(go);
			go.transform.localPosition = QuestEffectManager.HidePosition;
		}
	}

	public void SetTarget(QuestCharacterUnit target) {
		// A null target is ignored, so the previous target and the arrows already shown are kept.
		if( target == null ) { return; }
		this.target = target;
		ShowValidMoveArrow();
	}

	public bool UpdateView() {
		return ShowValidMoveArrow();
	}

	public void Hide() {
		HideValidMoveArrow();
	}

	public static void Release()
	{
		instance = null;
	}

	private bool ShowValidMoveArrow() {
		// Parks every arrow first, so arrows left over from an earlier, longer panel list do not
		// stay visible.
		HideValidMoveArrow();
		// User's monster panel.
		Vector3 playerPos = target.Panel.gameObject.GetNGUIPosition(this.unitCamera, 640);
		List<QuestPanel> panels = QuestPanelUtil.GetValidMovePanels(target);
		for( int i = 0; i < panels.Count; i++ )
		{
			Vector3 destPos = panels[i].gameObject.GetNGUIPosition(this.unitCamera, 640);
			// Atan2(dx, dy) measures from straight up; negated and turned into degrees, it becomes
			// the Z rotation that aims the arrow's up axis at the panel. For example, a panel
			// directly to the right gives Atan2(1, 0) = π/2, so the rotation is -90 degrees.
			float angle = Mathf.Atan2( (destPos.x - playerPos.x), (destPos.y - playerPos.y));
			float angle2 = angle * 180f / Mathf.PI * -1;
			
			validArrowEffect[i].transform.localPosition = destPos;
			validArrowEffect[i].transform.localRotation = Quaternion.Euler(0f,0f, angle2);
		}
		// UpdateView callers get false when the target has no panel to move to.
		return panels.Count > 0;
	}

	private void HideValidMoveArrow() {
		foreach (GameObject go in validArrowEffect) {
			go.transform.localPosition = QuestEffectManager.HidePosition;
		}
	}
}

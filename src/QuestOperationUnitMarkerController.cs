/*
 * Singleton that places one start-marker effect above a unit in NGUI coordinates. Init must run
 * first: it stores the puzzle controller and camera, then creates and hides the marker. Show moves
 * the marker over the current target unless the puzzle is paused, and Hide parks it at the shared
 * hide position.
 */
using UnityEngine;
using Peldaria;
using Jalvezo;
using Jalvezo.Common;
using Jalvezo.Utils;

public class QuestOperationUnitMarkerController
{
	private static readonly float MarkerViewOffsetY = 130f;

	private static QuestOperationUnitMarkerController instance;

	private QuestPuzzleCtrl puzzleController;
	private Camera unitCamera;

	private GameObject marker;
	private GameObject target;

	public static QuestOperationUnitMarkerController Instance
	{
		get {
			if( instance == null )
			{
				instance = new QuestOperationUnitMarkerController();
			}
			return instance;
		}
	}

	public void Init(QuestPuzzleCtrl controller, Camera unitCamera, GameObject parent) {
		this.puzzleController = controller;
		this.unitCamera = unitCamera;

		marker = QuestEffectManager.Instance.UIStartMarkerEffect(parent, Vector3.zero);
		Hide();
	}

	public void ShowFirstOperationCharacter( QuestCharacterUnit operationUnit )
	{
		if( operationUnit != null )
		{
			SetTarget( operationUnit.gameObject );
			Show();
		}
	}

	/// <summary>
	/// Setting null leaves the marker where it is on later Show calls, because UpdatePosition skips
	/// a missing target.
	/// </summary>
	public void SetTarget(GameObject target = null) {
		this.target = target;
		// Moves the marker right away only when its object is active; otherwise the new target is
		// only stored.
		if( marker.activeSelf )
		{
			Show();
		}
	}

	public void Show() {
		// While paused, the marker keeps its last position, whether shown or hidden.
		if( puzzleController.Pause ) {
			return;
		}
		UpdatePosition();
	}

	public void Hide() {
		marker.transform.localPosition = QuestEffectManager.HidePosition;
	}

	public static void Release()
	{
		instance = null;
	}
	
	private void UpdatePosition() {
		if( this.target != null )
		{
			Vector3 vec = target.GetNGUIPosition(this.unitCamera, 640);
			// Lifts the marker above the unit; for example, a unit at y = 200 puts the marker at y
			// = 330.
			vec.y += MarkerViewOffsetY;
			marker.transform.localPosition = vec;
		}
	}
}

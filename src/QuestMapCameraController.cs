/*
 * Moves the quest map camera in local space: dragging pans it within set limits, MoveTo and
 * MoveCameraToTarget jump or tween it to a point, and ZoomIn and ZoomOut tween its z between two
 * distances. Init must run first to set the scale, distances, tilt and UI root. Vertical moves
 * also shift z in proportion to the height change. A three-value state keeps a zoom request from
 * starting while another zoom is running.
 */
using System;
using UnityEngine;
using Jalvezo.Common;

public class QuestMapCameraController : MonoBehaviour {
	static readonly float TransitionTime = 0.5f;

	[SerializeField]
	Vector2 moveLimitPosition;

	Vector3 scale;
	float zoomInDistance;
	float zoomOutDistance;

	UIRoot root;

	bool dragStarted;

	float tilt;

	State state;

	Action onZoomInComplete;
	Action onZoomOutComplete;


	enum State
	{
		ZoomedIn,
		Zooming,
		ZoomedOut
	}

	public void Init(GameObject targetObject, Vector3 scale, float zoomInDistance, float zoomOutDistance)
	{
		this.scale = scale;
		this.zoomInDistance = zoomInDistance;
		this.zoomOutDistance = zoomOutDistance;
		// Tilt is the target's x rotation, which Drag uses to turn vertical drag into a z change.
		this.tilt = targetObject.transform.eulerAngles.x;
		root = NGUITools.FindInParents<UIRoot> (gameObject);
		state = State.ZoomedIn;

		transform.localPosition = new Vector3 (transform.localPosition.x, transform.localPosition.y, zoomInDistance);
	}

	public TransitionManager.PwTransition MoveCameraToTarget(GameObject targetStage, float transitionSec, Action callback) {
		Vector3 oldPosition = transform.localPosition;

		// The world y difference times tan 30 degrees, about 0.577, gives the z shift, so a target
		// 10 units higher moves z by about 5.77.
		float diff = targetStage.transform.position.y - transform.position.y;
		float moveDiff_z = (float) (diff * Math.Tan (30 * Mathf.Deg2Rad));

		Vector3 newPosition = targetStage.transform.position;
		newPosition.z = transform.position.z + moveDiff_z;
		// The world position is set only to read back the matching local position, and then the
		// old position is restored so the tween starts from where the camera was.
		transform.position = newPosition;

		newPosition = transform.localPosition;
		transform.localPosition = oldPosition;
			
		return TransitionManager.Instance.MoveTo(gameObject, newPosition, transitionSec, callback);
	}

	void Update()
	{
		if (Input.touchCount == 0 && !Input.GetMouseButton(0) && !Input.GetMouseButton(1) && !Input.GetMouseButton(2))
		{
			dragStarted = false;
		}
	}

	public void Drag(Vector2 delta)
	{
		Vector3 oldPosition = transform.localPosition;

		// The first Drag after all touches and mouse buttons are released only arms dragging and
		// drops its delta, and Update clears the flag again on release.
		if (!dragStarted)
		{
			dragStarted = true;
			return;
		}

		float deltaz = (float)(delta.y * Math.Tan ((tilt) * Mathf.Deg2Rad));
		Vector3 deltaPosition = new Vector3 (delta.x, delta.y, deltaz);

		if (root != null)
		{
			deltaPosition *= root.pixelSizeAdjustment;
		}

		// Scaling by the negated scale moves the camera opposite to the drag.
		Vector3 move = Vector3.Scale(deltaPosition, -scale);
		transform.localPosition += move;


		//移動範囲制限
		Vector3 position = transform.localPosition;
		if (Mathf.Abs(position.x) > this.moveLimitPosition.x)
		{
			// The sign is kept, so an x of -130 with a limit of 120 becomes -120.
			float c = Mathf.Sign (position.x);
			transform.localPosition = new Vector3 (this.moveLimitPosition.x * c, position.y, position.z);
		}

		position = transform.localPosition;
		 
		if (Mathf.Abs(position.y) > this.moveLimitPosition.y)
		{
			// z is scaled back by the share of the step that fits inside the limit: with a limit
			// of 100, an old y of 80 and a new y of 120, rate is 0.5 and z moves half its step.
			float rate = (this.moveLimitPosition.y - Mathf.Abs (oldPosition.y)) / (Mathf.Abs (position.y) - Mathf.Abs (oldPosition.y));
			float z = (position.z - oldPosition.z) * rate + oldPosition.z;
			float c = Mathf.Sign (position.y);

			transform.localPosition = new Vector3 (position.x, this.moveLimitPosition.y * c, z);
		}

	}

	public void MoveTo(float x, float y) {
		float diff = y - transform.position.y;
		float moveDiff_z = (float) (diff * Math.Tan (30 * Mathf.Deg2Rad));
		transform.position = new Vector3 (x, y, transform.position.z + moveDiff_z);
	}

	public void ZoomIn(Action onComplete)
	{
		onZoomInComplete = onComplete;
		// A zoom starts only from the opposite resting state; while zooming or already zoomed in
		// nothing moves, though the stored callback is still replaced.
		if (state == State.ZoomedOut)
		{
			state = State.Zooming;
			var z = zoomInDistance + (float)(gameObject.transform.localPosition.y * Math.Tan (30 * Mathf.Deg2Rad));
			// iTween calls the oncomplete method by name on this object, so OnZoomedIn and
			// OnZoomedOut must keep these names.
			iTween.MoveTo (gameObject, iTween.Hash ("z", z, "time", TransitionTime, "islocal", true, "easetype", iTween.EaseType.linear,
				"oncomplete", "OnZoomedIn"));
		}
	}

	public void ZoomOut(Action onComplete)
	{
		onZoomOutComplete = onComplete;
		if (state == State.ZoomedIn)
		{
			state = State.Zooming;
			var z = zoomOutDistance + (float)(gameObject.transform.localPosition.y * Math.Tan (30 * Mathf.Deg2Rad));
			iTween.MoveTo (gameObject, iTween.Hash ("z", z, "time", TransitionTime, "islocal", true, "easetype", iTween.EaseType.linear, "oncomplete", "OnZoomedOut"));
		}
	}

	void OnZoomedIn()
	{
		// The callback runs once and is cleared before the resting state is set.
		if (onZoomInComplete != null)
		{
			onZoomInComplete();
			onZoomInComplete = null;
		}
		state = State.ZoomedIn;
	}

	void OnZoomedOut()
	{
		if (onZoomOutComplete != null)
		{
			onZoomOutComplete();
			onZoomOutComplete = null;
		}
		state = State.ZoomedOut;
	}
}

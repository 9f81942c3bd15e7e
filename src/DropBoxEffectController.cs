using System;
using UnityEngine;

/// <summary>
/// A dropped item's capsule: once its appearance ends it flies to the drop counter on the screen,
/// then calls its end handler and is removed.
/// </summary>
public class DropBoxEffectController : MonoBehaviour
{
	private static readonly float MoveTime = 0.5f;

	/// <summary>The object that moves.</summary>
	public GameObject Target { get; set; }

	private Vector3 startPoint;
	private Vector3 endPoint;
	private Action endHandler;
	private float elapsed;
	private bool isMoving;

	public void Set(Vector3 endPoint, Action endHandler)
	{
		this.endPoint = endPoint;
		this.endHandler = endHandler;
	}

	public void StartAnimation()
	{
		if (Target == null)
			Target = gameObject;
		startPoint = Target.transform.position;
		elapsed = 0f;
		isMoving = true;
	}

	void Update()
	{
		if (!isMoving)
			return;
		elapsed += Time.deltaTime;
		float rate = Mathf.Clamp01(elapsed / MoveTime);
		Target.transform.position = Vector3.Lerp(startPoint, endPoint, rate);
		if (rate < 1f)
			return;
		isMoving = false;
		if (endHandler != null)
			endHandler();
		Destroy(gameObject);
	}
}

/*
 * Snapshots a GameObject's parent and local position, rotation and scale. Apply writes the parent
 * first, so the local values then land relative to the restored parent.
 */
using UnityEngine;


public class HierarchyInfo {
	private Transform parent;
	private Vector3 position;
	private Quaternion rotation;
	private Vector3 scale;

	public HierarchyInfo (GameObject go)
	{
		this.parent = go.transform.parent;
		this.position = go.transform.localPosition;
		this.rotation = go.transform.localRotation;
		this.scale = go.transform.localScale;
	}

	public void Apply(GameObject go)
	{
		go.transform.parent = parent;
		go.transform.localPosition = position;
		go.transform.localRotation = rotation;
		go.transform.localScale = scale;
	}
}

using UnityEngine;

/// <summary>
/// Marks a UI object as the target of a tap tutorial step: the step whose marker key matches puts
/// its hole over this object, and a tap on it (OnClickHole) moves the tutorial on.
/// </summary>
public class TutorialHoleMarker : MonoBehaviour
{
	[SerializeField]
	private string markerKey;

	[SerializeField]
	private Camera cameraForHelper;

	public string MarkerKey { get { return markerKey; } }

	/// <summary>The widget the hole covers.</summary>
	public UIWidget Widget { get { return GetComponent<UIWidget>(); } }

	/// <summary>Camera that shows the 3D object a TutorialHoleMarkerHelperFor3D links to this marker.</summary>
	public Camera CameraForHelper
	{
		get { return cameraForHelper != null ? cameraForHelper : Camera.main; }
	}

	/// <summary>Marks target with the key (adds the marker, or re-keys an existing one).</summary>
	public static void Marking(GameObject target, TutorialMarkerKey markerKey)
	{
		var marker = target.GetComponent<TutorialHoleMarker>();
		if (marker == null) {
			marker = target.AddComponent<TutorialHoleMarker>();
		}
		marker.markerKey = markerKey.ToString();
	}

	public void OnClickHole()
	{
		TutorialController.Instance.OnClickHole(markerKey);
	}

	/// <summary>NGUI's tap on the marked object.</summary>
	private void OnClick()
	{
		OnClickHole();
	}
}

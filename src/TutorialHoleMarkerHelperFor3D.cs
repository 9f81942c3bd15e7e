/*
 * Keeps a UI hole marker aligned with a 3D object. Marking attaches this component with a key, and
 * Start links it to the TutorialHoleMarker with the same key and routes ButtonAction taps to it.
 * Update then moves the marker to the object's projected position each frame, and if no marker
 * matches, the component disables itself.
 */
using UnityEngine;
using System.Collections.Generic;

//穴あけと連動するためのマーキングコンポーネント
public class TutorialHoleMarkerHelperFor3D : MonoBehaviour {

    [HideInInspector]
    [SerializeField]
    string markerKey;

    TutorialHoleMarker linkTarget;

    public string MarkerKey {
        get { return markerKey; }
    }

    public static void Marking(GameObject target, TutorialMarkerKey markerKey) {

        var component = target.AddComponent<TutorialHoleMarkerHelperFor3D>();
        component.markerKey = markerKey.ToString();
    }

    public void OnClickHole() {
        // Taps are ignored when no matching marker was found.
        if (linkTarget == null) {
            return;
        }
        linkTarget.OnClickHole();
    }

    void FindLinkHoleMarker() {

        var markerList = new List<TutorialHoleMarker>(FindObjectsOfType<TutorialHoleMarker>());

        linkTarget = markerList.Find(m => m.MarkerKey == this.MarkerKey);

        if (linkTarget == null) {
            Debug.LogWarning("Link Target not found :" + MarkerKey);
            enabled = false;
        }

    }

    void Linking() {

        var cam = linkTarget.Widget.anchorCamera;
        // Object position goes to viewport coordinates through the helper camera, then back to
        // world space through the widget's anchor camera, so both views line up.
        var viewPos = linkTarget.CameraForHelper.WorldToViewportPoint(transform.position);
        linkTarget.transform.position = cam.ViewportToWorldPoint(viewPos);
    }

    void Start() {
        FindLinkHoleMarker();
        var button = GetComponent<Jalvezo.Common.ButtonAction>();
        if (button != null) {
            button.AddDelegate(Jalvezo.Common.ButtonAction.Events.OnClick_Tap, this.OnClickHole);
        }
    }

    void Update() {
        Linking();
    }
}

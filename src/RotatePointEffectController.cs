using UnityEngine;

/// <summary>
/// Rotate point effect controller.
/// </summary>
public class RotatePointEffectController : MonoBehaviour
{
    #region private static field
    /// <summary>The rotate speed.</summary>
    private static readonly float RotateSpeed = 4f;
    #endregion

    #region private field
    /// <summary>The target.</summary>
    [SerializeField, ObjectLabel("回転対称", typeof(GameObject))]
    private GameObject target;
    #endregion

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        Vector3 rotate = target.transform.localRotation.eulerAngles;
        // Adds a fixed 4 degrees per frame, so the spin speed depends on frame rate.
        rotate.z += RotateSpeed;
        target.transform.localRotation = Quaternion.Euler(rotate);
    }
}

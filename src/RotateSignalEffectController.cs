using UnityEngine;

/// <summary>
/// Rotate signal effect controller.
/// </summary>
public class RotateSignalEffectController : MonoBehaviour
{
    #region private static field
    /// <summary>The move speed.</summary>
    private static readonly float MoveSpeed = 1f;
    /// <summary>The move upper.</summary>
    private static readonly float MoveUpper = 15f;
    #endregion

    #region private field
    /// <summary>The is move up.</summary>
    private bool isMoveUp = true;
    /// <summary>The target.</summary>
    [SerializeField, ObjectLabel("動作対称", typeof(GameObject))]
    private GameObject target;
    #endregion

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    void OnEnable()
    {
        // Each time it is enabled the bounce restarts from the resting position, moving upward.
        isMoveUp = true;
        target.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        Vector3 position = target.transform.localPosition;

        // Moves 1 unit per frame between 0 and 15; because the edges are checked after moving, y
        // can overshoot them slightly if it starts off the 1-unit grid.
        if (isMoveUp)
        {
            position.y += MoveSpeed;

            if (position.y >= MoveUpper)
            {
                isMoveUp = false;
            }
        }
        else
        {
            position.y -= MoveSpeed;

            if (position.y <= 0)
            {
                isMoveUp = true;
            }
        }

        target.transform.localPosition = position;
    }
}

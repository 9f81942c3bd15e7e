/*
 * Drives the object's local Euler angles between zero and (0, 0, 360) with Vector3.Slerp over
 * SecPerOneRotation seconds, and restarts the timer after each cycle. Clockwise swaps the
 * endpoints. Subclasses reuse Initialize and UpdateView.
 */
using UnityEngine;

namespace Jalvezo.Common
{

public class Rotate360Degress : MonoBehaviour
{
    public bool Clockwise;
    public int SecPerOneRotation = 2;

    protected float currentSec;
    Vector3 from;
    Vector3 to;

    protected void Initialize()
    {
        currentSec = 0;

        from = Clockwise ? new Vector3(0f, 0f, 360f) : Vector3.zero;
        to = Clockwise ? Vector3.zero : new Vector3(0f, 0f, 360f);
    }

    protected void UpdateView(float progress)
    {
        transform.localEulerAngles  = Vector3.Slerp(from, to, progress);
    }

    void Awake()
    {
        Initialize();
    }

    void Update()
    {
        currentSec += Time.deltaTime;
        // On the frame that wraps, progress can slightly exceed 1 before the timer resets.
        UpdateView(currentSec / SecPerOneRotation);

        if (currentSec >= SecPerOneRotation)
        {
            // The overshoot past SecPerOneRotation is dropped, not carried into the next cycle.
            currentSec = 0;
        }
    }
}

}

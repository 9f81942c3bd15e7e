/*
 * Moves the object back and forth between its starting local position and endLocalPos, taking
 * secPerOneWay seconds each way.
 */
using UnityEngine;


public class PistonController : MonoBehaviour
{
    [SerializeField]
    private Vector3 endLocalPos;

    [SerializeField]
    private float secPerOneWay;

    private Vector3 StartLocalPos;

    private float currentTime;

    private bool isForward = true;

    private void Awake()
    {
        this.StartLocalPos = transform.localPosition;
    }

    private void Update()
    {
        if (this.isForward)
        {
            currentTime += Time.deltaTime;
        }
        else
        {
            currentTime -= Time.deltaTime;
        }

        float lerpT = currentTime / secPerOneWay;

        transform.localPosition = Vector3.Lerp(StartLocalPos, endLocalPos, lerpT);

        // Vector3.Lerp clamps t, so overshoot stops at the end point. With secPerOneWay 2, a time
        // of 2.03 gives t = 1.015, places the object at endLocalPos and reverses the direction.
        if(lerpT >= 1.0f)
        {
            this.isForward = false;
        }
        else if(lerpT <= 0.0f)
        {
            this.isForward = true;
        }
    }
}

/*
 * Scrolls the main texture of this object's renderer material by a fixed step per frame in X and
 * Y, wrapping each offset back to 0.
 */
using Jalvezo.Utils;
using UnityEngine;

public class UVScroller : MonoBehaviour
{
    [SerializeField, FloatLabel("X方向のUVスクロールのスピード")]
    private float scrollSpeedX;

    [SerializeField, FloatLabel("Y方向のUVスクロールのスピード")]
    private float scrollSpeedY;

    private float offsetX;
    private float offsetY;

    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {
        Material material = base.gameObject.GetComponent<Renderer>().material;

        this.offsetX += this.scrollSpeedX;
        this.offsetY += this.scrollSpeedY;

        // Reaching exactly 1 also wraps: a step of 0.25 gives 0.25, 0.5, 0.75, then 0.
        if (1.0f <= this.offsetX)
        {
            this.offsetX = 0;
        }

        if (1.0f <= this.offsetY)
        {
            this.offsetY = 0;
        }

        material.SetTextureOffset("_MainTex", new Vector2(this.offsetX, this.offsetY));
    }
}

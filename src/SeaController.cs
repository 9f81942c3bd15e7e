/*
 * Animates a sea material each frame. Two raster offsets swing sinusoidally with period scrollTime
 * and amplitude scrollRange. Two scroll offsets advance by scrollSpeed each frame and wrap back to
 * 0.
 */
using Jalvezo.Utils;
using UnityEngine;

public class SeaController : MonoBehaviour
{
    [SerializeField, ObjectLabel("Renderer", typeof(Renderer))]
    private new Renderer renderer;

    [SerializeField, Vector2Label("テクスチャの歪み間隔")]
    private Vector2 scrollTime = Vector2.one;

    [SerializeField, Vector2Label("テクスチャの歪み量")]
    private Vector2 scrollRange = Vector2.zero;

    [SerializeField, Vector2Label("テクスチャのスクロール速度")]
    private Vector2 scrollSpeed = Vector2.zero;

    private Vector2 deltaTime = Vector2.zero;
    private Vector2 scrollOffset = Vector2.zero;

    void Update()
    {
        var material = renderer.material;

        deltaTime.x += Time.deltaTime;
        deltaTime.y += Time.deltaTime;

        // The added pi starts each wave at 0 heading negative: with scrollTime.x 2, at 0.5 s the
        // sine is -1, so the offset is -scrollRange.x.
        var sinX = Mathf.Sin(deltaTime.x / scrollTime.x * Mathf.PI * 2 + Mathf.PI);     // サインカーブで-1~1の正弦波をつくる
        var sinY = Mathf.Sin(deltaTime.y / scrollTime.y * Mathf.PI * 2 + Mathf.PI);     // サインカーブで-1~1の正弦波をつくる

        material.SetFloat("_RastaOffsetX", scrollRange.x * sinX);
        material.SetFloat("_RastaOffsetY", scrollRange.y * sinY);

        // The step is per frame, not per second, and only values above 1 wrap: a speed of 0.3
        // gives 0.3, 0.6, 0.9, then 1.2 resets to 0.
        scrollOffset += scrollSpeed;
        if(scrollOffset.x > 1.0f)
        {
            scrollOffset.x = 0.0f;
        }
        if (scrollOffset.y > 1.0f)
        {
            scrollOffset.y = 0.0f;
        }

        material.SetFloat("_ScrollOffsetX", scrollOffset.x);
        material.SetFloat("_ScrollOffsetY", scrollOffset.y);

        if (deltaTime.x >= scrollTime.x)
        {
            deltaTime.x = 0.0f;
        }
        if (deltaTime.y >= scrollTime.y)
        {
            deltaTime.y = 0.0f;
        }
    }
}

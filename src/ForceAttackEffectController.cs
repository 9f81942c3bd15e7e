/*
 * Plays a repeating pulse: over each second the container fades from alpha 0.3 to 0 while scale
 * eases from 1.1 by 1.4 down to 1, then Init resets and the cycle restarts. Show activates the
 * object and starts from zero.
 */
using UnityEngine;

class ForceAttackEffectController : MonoBehaviour {
    private static readonly float AnimationTime = 1f;
    private static readonly float ScaleMaxX = 1.1f;
    private static readonly float ScaleMaxY = 1.4f;
    private static readonly float AlphaMax = 0.3f;

    [SerializeField][ObjectLabel("演出のα調整用コンテナ", typeof(UIWidget))]
    private UIWidget container;

    private float deltaTime;

    public void Show() {
        this.gameObject.SetActive(true);
        Init();
    }
    public void Hide() {
        this.gameObject.SetActive(false);
    }

    protected void Init() {
        deltaTime = 0f;
        container.alpha = 0f;
        this.transform.localScale = Vector3.one;
    }

    protected float EaseOutCubic(float t) {
        // Computes 1-(t-1)^2, so t=0.5 gives 0.75 and the change slows toward the end.
        float f = t - 1f;
        return -(f * f) + 1f;
    }

    void Update () {
        deltaTime += Time.deltaTime;

        float progress = Mathf.Min(1f, deltaTime / AnimationTime);
        progress = EaseOutCubic(progress);

        container.alpha = AlphaMax * (1f - progress);

        // Blends from the maximum at progress 0 to 1 at progress 1; at progress 0.75, X is 1.025.
        float scaleX = 1f * progress + ScaleMaxX * (1f - progress);
        float scaleY = 1f * progress + ScaleMaxY * (1f - progress);
        this.transform.localScale = new Vector3(scaleX, scaleY, 1f);


        if (deltaTime >= AnimationTime) {
            deltaTime = 0f;
            Init();
        }
    }
}

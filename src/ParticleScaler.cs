/*
 * Scales a ParticleSystem's start size and start speed by a factor taken from a chosen source.
 * Start records the system's original size and speed and applies the current scale once. Update
 * reads the factor from the reference source each frame and reapplies it only when it has changed.
 * Only the x component of the chosen scale is used. Nothing happens when no particle system is
 * assigned.
 */
using UnityEngine;

/// <summary>
/// 参照位置に応じてパーティクルシステムのスケールを変化させるクラス
/// </summary>
public class ParticleScaler : MonoBehaviour
{
    public enum ScaleReferenceType
    {
        Own,    //自分自身が持つScaleValue
        Local,  //トランスフォームのローカルスケール
        Parent, //親オブジェクトのローカルスケール
        World,  //親オブジェクトのワールドスケール
        Target, //指定したオブジェクトのローカルスケール
    }

    [SerializeField, HideInInspector]
    private ParticleSystem particle;

    [HideInInspector, SerializeField]
    private float scale = 1.0f;

    [HideInInspector, SerializeField]
    private ScaleReferenceType reference;

    [HideInInspector, SerializeField]
    private GameObject target;

    private float defaultSize;
    private float defaultSpeed;
    private float lastScale;

    protected void Scaling()
    {
        // Multiplies the values recorded in Start, not the current ones, so repeated changes do
        // not compound. For example a default size of 2 with scale 0.5 gives 1.
        particle.startSize = defaultSize * scale;
        particle.startSpeed = defaultSpeed * scale;

        // In Local mode the factor is read from localScale itself, so localScale is left
        // unchanged; every other mode sets it uniformly to the factor.
        if (this.reference != ScaleReferenceType.Local)
        {
            //トランスフォーム判定以外はローカルスケールを変化させ実質的なスケールを遷移させる
            transform.localScale = new Vector3(scale, scale, scale);
        }
    }

    void Start()
    {
        if (this.particle == null) return;

        defaultSize = particle.startSize;
        defaultSpeed = particle.startSpeed;
        lastScale = scale;

        Scaling();
    }

    void Update()
    {
        if (this.particle == null) return;

        // Own mode keeps the serialized scale, so it reapplies only when scale is changed from
        // outside.
        switch (this.reference)
        {
            case ScaleReferenceType.Own:
                break;
            case ScaleReferenceType.Local:
                this.scale = transform.localScale.x;
                break;
            case ScaleReferenceType.Parent:
                // With no parent, or no target in Target mode, Update returns before comparing, so
                // the last applied scale stays in effect.
                if (transform.parent == null) return;
                this.scale = transform.parent.localScale.x;
                break;
            case ScaleReferenceType.World:
                if (transform.parent == null) return;
                this.scale = transform.parent.lossyScale.x;
                break;
            case ScaleReferenceType.Target:
                if (target == null) return;
                this.scale = target.transform.localScale.x;
                break;
        }

        if (scale != lastScale)
        {
            Scaling();
        }

        // Records the factor just handled, so the next frame reapplies only on a further change.
        lastScale = scale;
    }
}

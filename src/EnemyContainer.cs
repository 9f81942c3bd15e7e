/*
 * Holds an inspector-assigned effect object that an enemy keeps showing, exposed through a
 * read-write property.
 */
using UnityEngine;

/// <summary>
/// 敵オブジェクト。
/// </summary>
public class EnemyContainer : MonoBehaviour {

    // 常時表示するエフェクト
    [SerializeField]
    private GameObject constantEffect;

    #region Params

    public GameObject ConstantEffect
    {
        get { return constantEffect; }
        set { constantEffect = value; }
    }

    #endregion
}

/*
 * Holds the constant effect attached to an enemy prefab, so that when the prefab is destroyed a
 * pool-managed effect is handed back through ResourceManager.Unspawn.
 */
namespace Jalvezo {
using UnityEngine;

public class EnemyModelContainer : MonoBehaviour {
    [SerializeField] GameObject constantEffect;

    public GameObject ConstantEffect {
        get { return constantEffect; }
        set { constantEffect = value; }
    }

    // UNITYでは、プールされたObjectにDestroyがつくと例外になるので回避
    void OnDestroy() {
        if (constantEffect != null && ResourceManager.IsPoolManaged(constantEffect)) {
            ResourceManager.Unspawn(constantEffect);
        }
    }
}
}

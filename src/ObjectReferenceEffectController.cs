/*
 * Component holding a list of GameObjects set in the inspector and handing them out by index.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 他のオブジェクトの参照などを行うオブジェクトに持たせるコンポーネント
/// </summary>
public class ObjectReferenceEffectController : MonoBehaviour
{
    [SerializeField]
    [ObjectLabel("参照したいオブジェクト", typeof(GameObject))]
    private List<GameObject> objects;

    public int Length
    {
        get
        {
            return this.objects.Count;
        }
    }

    public GameObject Get(int index = 0)
    {
        // An index at or past the end, or any index on an empty list, logs an error and returns
        // null. A negative index is not caught here and reaches the List indexer, which throws.
        if (this.Length == 0 || index >= this.Length)
        {
            Debug.LogError("ObjectReferenceEffectController.Get : The index is invalid! Can't referenced!");
            return null;
        }

        return this.objects[index];
    }
}

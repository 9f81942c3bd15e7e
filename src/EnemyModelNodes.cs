/*
 * Holds enemy model child GameObjects assigned in the inspector, and exposes five of them through
 * IModelNode properties that return the field as set, null included.
 */
using UnityEngine;

public class EnemyModelNodes : MonoBehaviour, IModelNode {
    [SerializeField]
    public GameObject CoreNode;
    [SerializeField]
    public GameObject BottomNode;
    [SerializeField]
    public GameObject FrontNode;
    [SerializeField]
    public GameObject TopNode;
    [SerializeField]
    public GameObject Fire1Node;
    [SerializeField]
    public GameObject Fire2Node;
    [SerializeField]
    public GameObject AlwaysNode;
    [SerializeField]
    public GameObject BirthNode;
    [SerializeField]
    public GameObject HUDNode;

    /// <summary>
    /// Fire1Node, Fire2Node, AlwaysNode and BirthNode have no property and are reached only through
    /// their public fields.
    /// </summary>
    public GameObject Core      { get { return CoreNode;    } }
    public GameObject Front     { get { return FrontNode;   } }
    public GameObject Top       { get { return TopNode;     } }
    public GameObject Bottom    { get { return BottomNode;  } }
    public GameObject Hud       { get { return HUDNode;     } }
}

/*
 * Unity component that holds attachment points on a character model, assigned in the Inspector.
 * Five of them are served through the IModelNode getters. The fire nodes and the FerverNodes list
 * are read through their public fields.
 */
using UnityEngine;

using System.Collections.Generic;

public class CharacterModelNodes : MonoBehaviour, IModelNode
{
    [SerializeField]
    public GameObject CoreNode;

    [SerializeField]
    public GameObject FrontNode;

    [SerializeField]
    public GameObject BottomNode;

    [SerializeField]
    public GameObject TopNode;

    [SerializeField]
    public GameObject FireFrontNode;

    [SerializeField]
    public GameObject FireTopNode;

    [SerializeField]
    public GameObject HUDNode;

    [SerializeField]
    public List<GameObject> FerverNodes;

    /// <summary>
    /// Each getter returns the serialized field as is, which is null if it was not assigned in the
    /// Inspector.
    /// </summary>
    public GameObject Core
    {
        get { return CoreNode; }
    }

    public GameObject Front
    {
        get { return FrontNode; }
    }

    public GameObject Top
    {
        get { return TopNode; }
    }

    public GameObject Bottom
    {
        get { return BottomNode; }
    }

    public GameObject Hud
    {
        get { return HUDNode; }
    }
}

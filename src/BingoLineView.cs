/*
 * Shows or hides one serialized bingo line object by its list index; an index outside the list
 * throws.
 */
using System.Collections.Generic;
using UnityEngine;

public class BingoLineView : MonoBehaviour 
{
    [SerializeField]
    private List<GameObject> bingoLineList;

    public void SwitchBingoLineDisplay(int coord, bool isActive)
    {
        bingoLineList[coord].SetActive(isActive);        
    }
}

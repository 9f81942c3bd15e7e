/*
 * Footer for the accessory box whose back button closes the modal scene.
 */
using UnityEngine;
using Jackpot;
using Jalvezo.Common;

public class AccessoryBoxFooterView : MonoBehaviour
{
    public void Initialize()
    {

    }

    public void OnBackBtn()
    {
        SceneManager.CloseModalScene(null);
    }
}

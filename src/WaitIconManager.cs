/*
 * Blinks a wait icon while the engine's current page is waiting at a line break. The icon appears
 * on the first frame of the wait, toggles every UpdateMargin Update calls, and hides as soon as
 * the wait ends.
 */
using UnityEngine;
using Utage;

public class WaitIconManager : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// With 15, the icon is shown for frames 1 to 15 of a wait, hidden for frames 16 to 30, shown
    /// again from frame 31, and so on.
    /// </summary>
    const int UpdateMargin = 15;
    #endregion Constants

    #region Unity callbacks
    [SerializeField]
    GameObject icon;

    [SerializeField]
    AdvEngine engine;

    int updateCount;

    bool isWait;

    void Start()
    {
        isWait = false;
        ChangeIconVisible(false);
    }

    void Update()
    {
        if (engine.Page.IsBrWaitPage)
        {
            if (!isWait)
            {
                isWait = true;
                ChangeIconVisible(true);
            }
            else
            {
                updateCount++;

                if (updateCount >= UpdateMargin)
                {
                    if (icon.activeSelf)
                    {
                        ChangeIconVisible(false);
                    }
                    else
                    {
                        ChangeIconVisible(true);
                    }
                }
            }
        }
        else
        {
            if (isWait)
            {
                isWait = false;
                ChangeIconVisible(false);
            }
        }
    }
    #endregion Unity callbacks

    #region Method
    void ChangeIconVisible(bool visible)
    {
        icon.SetActive(visible);
        // Each visibility change restarts the count, so every blink phase lasts a full
        // UpdateMargin.
        updateCount = 0;
    }
    #endregion Method
}

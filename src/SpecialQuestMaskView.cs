/*
 * Full-screen blocker that stays active while any transition holds it. OpenMask and CloseMask keep
 * a count, and the object hides only when the count returns to zero; for example, two opens and
 * one close keep it shown. Touch handlers fire once and are then cleared.
 */
using UnityEngine;

public class SpecialQuestMaskView : MonoBehaviour
{
    private static readonly Color GrayoutColor = new Color(0.0f, 0.0f, 0.0f, 0.67f);
    private static readonly Color NormalColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);

    [SerializeField]
    private UISprite mask;

    public event System.Action TouchEvent;

    private int maskOpenCount = 0;

    public void SwitchColor(bool isGrayout)
    {
        if (isGrayout)
        {
            mask.color = GrayoutColor;
        }
        else
        {
            mask.color = NormalColor;
        }
    }

    public void OpenMask()
    {
        ++maskOpenCount;
        gameObject.SetActive(true);
    }

    public void CloseMask()
    {
        if (--maskOpenCount != 0)
        {
            return;
        }
        gameObject.SetActive(false);
    }

    public void OnMaskTouch()
    {
        if (TouchEvent != null)
        {
            TouchEvent();
            TouchEvent = null;
        }
    }
}

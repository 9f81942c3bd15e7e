/*
 * Drives the multiple-pull summoning effect from one rarity value: the highest entry in Rarerity.
 * SetMax must run before the magic circle trigger and fall sound methods, since both read max.
 * upper flags every listed player Animator, and OnAnimationEnd sets Ended so other code can tell
 * when the sequence is done.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalvezo.Common;

public class GachaMultipleController : MonoBehaviour
{
    public bool Ended { get; set; }
    [SerializeField]
    List<GameObject> playerList;
    [SerializeField]
    private Animator Anicon_mahojin;

    private int max;
    /// <summary>
    /// One rarity slot per entry; only the maximum is used by this class.
    /// </summary>
    public int[] Rarerity = new int[11];

    public void SetMax()
    {
        // Starting from 0 means that negative or all-zero entries leave max at 0, which still
        // selects the lowest tier.
        this.max = 0;
        foreach (var item in this.Rarerity)
        {
            if (
                this.max < item
             )
            {
                this.max = item;
            }
        }
    }

    #region SE
    private void PlayStart()
    {
        SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayJobStart);
    }

    private void PlayBeginVoice()
    {
        SoundManager.Instance.PostEvent(SoundEvents.Voice.SummonGacha.PlayBegin);
    }
    #endregion

    private void MahojinRarerity()
    {
        // Three tiers: 3 or below uses rare1, 4 uses rare2, and 5 or above uses rare3.
        if (this.max <= 3)
        {
            this.Anicon_mahojin.SetTrigger("rare1");
        }
        else if (this.max == 4)
        {
            this.Anicon_mahojin.SetTrigger("rare2");
        }
        else if (this.max >= 5)
        {
            this.Anicon_mahojin.SetTrigger("rare3");
        }
    }

    private void upper()
    {
        foreach (var target in playerList)
        {
            // Every player object must carry an Animator, or GetComponent returns null and this
            // throws.
            target.GetComponent<Animator>().SetBool("upper", true);
        }
    }
    #region SE
    private void PlayFallSE()
    {
        // Maps 0–3 to Fall3, 4 to Fall4, and 5–6 to Fall5. A max above 6 matches no case and plays
        // nothing.
        switch (this.max)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayMultiFall3);
                break;
            case 4:
                SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayMultiFall4);
                break;
            case 5:
            case 6:
                SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayMultiFall5);
                break;
        }
    }
    #endregion

    private void OnAnimationEnd()
    {
        Ended = true;
    }
}

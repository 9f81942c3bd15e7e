/*
 * Plays the rarity text, star and jingle for one result. The rank text, rare text and star
 * Animators each receive one trigger chosen from gachaRarerity. Rarities 0–3 share the tier-3
 * trigger, while 4, 5 and 6 each have their own. When getType is true, the two text Animators show
 * the job-get variant instead, but the star still follows rarity. Jingles use the short variant
 * when IsMulti is set.
 */
using UnityEngine;
using Jalvezo.Common;

public class GachaResultTextController : MonoBehaviour
{

    [SerializeField]
    private Animator Anicon_txtRank;
    [SerializeField]
    private Animator Anicon_txtRare;
    [SerializeField]
    private Animator Anicon_Star;

    private bool lookatflg;
    public bool IsMulti;
    public int gachaRarerity;
    public bool getType;

    private void txtRank()
    {
        // With getType false the text follows rarity; values outside 0–6 match no case and leave
        // the Animator untouched.
        if (!this.getType)
        {
            switch (this.gachaRarerity)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    this.Anicon_txtRank.SetTrigger("rareRank3");
                    break;
                case 4:
                    this.Anicon_txtRank.SetTrigger("rareRank4");
                    break;
                case 5:
                    this.Anicon_txtRank.SetTrigger("rareRank5");
                    break;
                case 6:
                    this.Anicon_txtRank.SetTrigger("rareRank6");
                    break;
            }
        }
        else
        {
            // With getType true the job-get text is shown regardless of rarity.
            this.Anicon_txtRank.SetTrigger("jobGet");
        }

    }

    private void txtRare()
    {
        if (!this.getType)
        {
            switch (this.gachaRarerity)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    this.Anicon_txtRare.SetTrigger("rareTxt3");
                    break;
                case 4:
                    this.Anicon_txtRare.SetTrigger("rareTxt4");
                    break;
                case 5:
                    this.Anicon_txtRare.SetTrigger("rareTxt5");
                    break;
                case 6:
                    this.Anicon_txtRare.SetTrigger("rareTxt6");
                    break;
            }
        }
        else
        {
            // The job variant of the rare text, matching the jobGet rank text above.
            this.Anicon_txtRare.SetTrigger("TxtJob");
        }
    }

    private void StarCount()
    {
        // Star count is chosen by rarity alone, even for job results.
        switch (this.gachaRarerity)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                this.Anicon_Star.SetTrigger("star3");
                break;
            case 4:
                this.Anicon_Star.SetTrigger("star4");
                break;
            case 5:
                this.Anicon_Star.SetTrigger("star5");
                break;
            case 6:
                this.Anicon_Star.SetTrigger("star6");
                break;
        }
    }
    #region SE

    private void CallPlayJingleSE()
    {
        // Multiple pulls use the shorter jingle set; single pulls use the full one.
        if (IsMulti)
        {
            PlayJingleShortSE();  
        }
        else
        {
            PlayJingleSE();
        }
    }

    private void PlayJingleSE()
    {
        // Rarity 6 shares the tier-5 jingle. Each case first resumes the gacha BGM and then queues
        // the jingle 0.01 seconds later, so the resume event is always posted first.
        switch (this.gachaRarerity)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.ResumeGacha);
                //通常BGMが復帰しなくなることがあるため
                TimeManager.Instance.Add(0.01f, () => {
                    SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayJingle3);
                });
                break;
            case 4:
                SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.ResumeGacha);
                //通常BGMが復帰しなくなることがあるため
                TimeManager.Instance.Add(0.01f, () => {
                    SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayJingle4);
                });
                break;
            case 5:
            case 6:
                SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.ResumeGacha);
                //通常BGMが復帰しなくなることがあるため
                TimeManager.Instance.Add(0.01f, () => {
                    SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayJingle5);
                });
                break;
        }
    }

    private void PlayJingleShortSE()
    {
        // Same tiers and resume-then-delay order as PlayJingleSE, using the short jingles.
        switch (this.gachaRarerity)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.ResumeGacha);
                TimeManager.Instance.Add(0.01f, () => {
                    SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayJingleShort3);
                });
                break;
            case 4:
                SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.ResumeGacha);
                TimeManager.Instance.Add(0.01f, () => {
                    SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayJingleShort4);
                });
                break;
            case 5:
            case 6:
                SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.ResumeGacha);
                TimeManager.Instance.Add(0.01f, () => {
                    SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayJingleShort5);
                });
                break;
        }
    }

    private void PlayStarSE()
    {
        // Three sound tiers: 0–3, 4, and 5–6. Values outside 0–6 play nothing.
        switch (this.gachaRarerity)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayStar3);
                break;
            case 4:
                SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayStar4);
                break;
            case 5:
            case 6:
                SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayStar5);
                break;
        }
    }
    #endregion
}

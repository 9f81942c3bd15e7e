/*
 * Drives the single-pull summoning effect. The roller spins each frame, and after lookatstart the
 * camera follows target in LateUpdate. The public methods apply the same Animator bool or trigger
 * to every listed player object. The private methods pick magic circle, particle, UI rarity, star
 * and fall sound variants from gachaRarerity, with getJob switching the UI rarity to its job
 * variant. OnAnimationEnd sets Ended when the sequence is done.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalvezo.Common;

public class GachaSingleController : MonoBehaviour
{
    public bool Ended { get; set; }
    [SerializeField]
    List<GameObject> playerList;
    [SerializeField]
    private Transform target;
    [SerializeField]
    private Camera unitcamera;
    [SerializeField]
    private Animator Anicon_mahojin;
    [SerializeField]
    private Animator Anicon_UIrarerity;
    [SerializeField]
    private Animator Anicon_Star;
    [SerializeField]
    private GameObject roller;
    private Vector3 defaultCameraPosition;
    private Quaternion defaultCameraRotation;
    private bool lookatflg;
    public int gachaRarerity;
    public bool getJob;
    [SerializeField]
    private GameObject[] rarePar = new GameObject[3];
    [SerializeField]
    private float rollSpeed = 0.1f;

    void Update()
    {
        // Rotates a fixed amount per frame, so the spin rate depends on the frame rate.
        this.roller.transform.Rotate(new Vector3(0f, 0f, this.rollSpeed));
    }

    public void upper()
    {
        // upper, move and clap set bools to true, and nothing in this class sets them back to
        // false. landing and job_attack fire one-shot triggers.
        foreach (var target in playerList)
        {
            target.GetComponent<Animator>().SetBool("upper", true);
        }
    }

    public void move()
    {
        foreach (var target in playerList)
        {
            target.GetComponent<Animator>().SetBool("move", true);
        }
    }

    public void landing()
    {
        foreach (var target in playerList)
        {
            target.GetComponent<Animator>().SetTrigger("landing");
        }
    }

    public void clap()
    {
        foreach (var target in playerList)
        {
            target.GetComponent<Animator>().SetBool("clap", true);
        }
    }

    public void job_attack()
    {
        foreach (var target in playerList)
        {
            target.GetComponent<Animator>().SetTrigger("attack");
        }
    }

    private void PlayStart()
    {
        SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayJobStart);
    }

    private void PlayBeginVoice()
    {
        SoundManager.Instance.PostEvent(SoundEvents.Voice.SummonGacha.PlayBegin);
    }

    public void lookatstart()
    {
        this.lookatflg = true;
    }

    private void LateUpdate()
    {
        if (this.lookatflg)
        {
            // Aims in LateUpdate so the camera uses target's position after this frame's Update
            // movement.
            this.unitcamera.transform.LookAt(this.target);
        }
    }

    private void Mahojin()
    {
        // Three circle tiers: 3 or below, exactly 4, and 5 or above.
        if (this.gachaRarerity <= 3)
        {
            this.Anicon_mahojin.SetTrigger("rare1");
        }
        else if (this.gachaRarerity == 4)
        {
            this.Anicon_mahojin.SetTrigger("rare2");
        }
        else if (this.gachaRarerity >= 5)
        {
            this.Anicon_mahojin.SetTrigger("rare3");
        }
    }

    private void RarePar()
    {
        // Particle slot by the same three tiers. All three rarePar entries must be assigned.
        if (this.gachaRarerity <= 3)
        {
            this.rarePar[0].SetActive(true);
        }
        else if (this.gachaRarerity == 4)
        {
            this.rarePar[1].SetActive(true);
        }
        else if (this.gachaRarerity >= 5)
        {
            this.rarePar[2].SetActive(true);
        }
    }

    private void UIRarerity()
    {
        // Without getJob, rarities 0–3 share UIrare3, while 4, 5 and 6 each have their own
        // trigger. Values outside 0–6 do nothing.
        if (!this.getJob)
        {
            switch (this.gachaRarerity)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    this.Anicon_UIrarerity.SetTrigger("UIrare3");
                    break;
                case 4:
                    this.Anicon_UIrarerity.SetTrigger("UIrare4");
                    break;
                case 5:
                    this.Anicon_UIrarerity.SetTrigger("UIrare5");
                    break;
                case 6:
                    this.Anicon_UIrarerity.SetTrigger("UIrare6");
                    break;
            }
        }
        else if (this.getJob)
        {
            this.Anicon_UIrarerity.SetTrigger("UIrare_job");
        }
    }

    private void Star()
    {
        // Star triggers follow rarity even when getJob is set. Example: rarity 2 fires gStar3.
        switch (this.gachaRarerity)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                this.Anicon_Star.SetTrigger("gStar3");
                break;
            case 4:
                this.Anicon_Star.SetTrigger("gStar4");
                break;
            case 5:
                this.Anicon_Star.SetTrigger("gStar5");
                break;
            case 6:
                this.Anicon_Star.SetTrigger("gStar6");
                break;
        }
    }
    #region SE
    private void PlayFallSE()
    {
        // Sound tiers differ from the visual ones: 5 and 6 share Fall5, while 0–3 share Fall3.
        switch (this.gachaRarerity)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlaySingleFall3);
                break;
            case 4:
                SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlaySingleFall4);
                break;
            case 5:
            case 6:
                SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlaySingleFall5);
                break;
        }
    }
    #endregion

    private void OnAnimationEnd()
    {
        this.Ended = true;
    }
}

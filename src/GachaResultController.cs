/*
 * Controls one character's result display. Each frame the roller spins by rollSpeed about Z, and
 * once lookatstart runs, the camera keeps aiming at target in LateUpdate. job_attack plays the
 * attack animation and a voice line, RarePar lights one of three rarity particle objects, and
 * Ended is set when the animation finishes.
 */
using UnityEngine;
using Jalvezo.Common;

public class GachaResultController : MonoBehaviour
{
    public GameObject JobModel { get; set; }
    public Transform Target
    {
        get { return this.target; }
    }
    public bool Ended { get; set; }
    public bool IsGetCharacter { get; set; }
    public int CharacterId { get; set; }
    [SerializeField]
    private Transform target;
    [SerializeField]
    private Camera unitcamera;
    [SerializeField]
    private GameObject roller;
    [SerializeField]
    private GameObject[] rarePar = new GameObject[3];
    [SerializeField]
    private float rollSpeed = 0.1f;

    private bool lookatflg;
    public bool isMulti;
    public int gachaRarerity;

    void Update()
    {
        // Rotates by a fixed amount per frame, not per second, so the spin speed follows the frame
        // rate.
        this.roller.transform.Rotate(new Vector3(0f, 0f, this.rollSpeed));
    }

    private void job_attack()
    {
        // JobModel must be assigned and carry an Animator before this runs.
        this.JobModel.GetComponent<Animator>().SetTrigger("attack");
        if (isMulti)
        {
            var voiceEvent = CharacterVoiceManager.CommonEvents.Call;
            CharacterVoiceManager.Instance.Play(voiceEvent, this.CharacterId);
        }
        else
        {
            // Single pulls greet for a newly obtained character and play the job line otherwise.
            // Multiple pulls always use the common call line.
            var voiceEvent = this.IsGetCharacter ? CharacterVoiceManager.Events.Greeting : CharacterVoiceManager.Events.GetJob;
            CharacterVoiceManager.Instance.Play(voiceEvent, this.CharacterId);
        }

    }

    private void lookatstart()
    {
        this.lookatflg = true;
    }

    private void LateUpdate()
    {
        if (this.lookatflg)
        {
            // Runs in LateUpdate, after Update, so the camera aims at target's position for this
            // frame.
            this.unitcamera.transform.LookAt(this.target);
        }
    }

    private void RarePar()
    {
        // Picks particle slot 0 for rarity 3 or below, 1 for 4, and 2 for 5 or above. All three
        // array slots must be filled.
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

    private void OnAnimationEnd()
    {
        this.Ended = true;
    }
}

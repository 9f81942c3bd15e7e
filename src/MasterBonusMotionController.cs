/*
 * Drives the master bonus animation scene. Init receives the shared command and blocks closing,
 * and Setup places the won job's model, fills the bottom popup and wires its callbacks.
 * Parameterless methods fire the sound, the animator triggers, effect creation and the popup
 * opening. LateUpdate keeps the camera aimed at the stored target position and spins two
 * background rings in opposite directions. CanCloseScene stays false until a popup callback sets
 * it, and the scene controller checks it before closing.
 */
using JobMasterBonus = Peldaria.JobMasterBonus;
using DictionaryKeys = Jalvezo.Common.DictionaryKeys;
using SoundEvents = Jalvezo.Common.SoundEvents;

using Jalvezo.Utils;
using UnityEngine;

public class MasterBonusMotionController : MonoBehaviour
{
    [SerializeField]
    private Animator effect40;

    [SerializeField]
    private Animator effect50;

    [SerializeField]
    private Animator effect60;

    [SerializeField]
    private Animator anicon_paru;

    [SerializeField]
    private Animator anicon_job;

    [SerializeField]
    private Camera mainCamera;

    [SerializeField]
    private GameObject target;

    [SerializeField]
    private GameObject modelParent;

    [SerializeField]
    private GameObject backRing01;

    [SerializeField]
    private GameObject backRing02;

    /// <summary>
    /// Degrees added to each ring's Z rotation per call; at 0.1 and 60 frames a second, each ring
    /// turns about 6 degrees a second.
    /// </summary>
    [SerializeField]
    private float rollSpeed = 0.1f;

    private bool lookatFlg = true;

    private Vector3 targetPos;

    private MasterBonusCommand command;

    [SerializeField]
    private GameObject getEffectParent;

    [SerializeField]
    private GameObject rewardEffectParent;

    [SerializeField]
    private BottomViewPopup bottomViewPopup;

    [SerializeField]
    private MasterBonusPopupController popup;

    [SerializeField]
    private UISprite mask;

    public bool CanCloseScene { get; private set; }

    private int characterId;

    public void Init(MasterBonusCommand command)
    {
        this.command = command;
        this.CanCloseScene = false;
    }

    public void Setup(GameObject model, MasterBonusSceneController.MasterBonusSceneParam param, int characterId)
    {
        this.characterId = characterId;
        // The target's position is copied once here, so the camera keeps aiming at this point even
        // if the target moves later.
        this.targetPos = this.target.transform.position;

        string bonusName;

        // The using block disposes the connection as soon as the job model name has been read by
        // the JobMaster's id.
        using (var conn = new JobModelMasterConnection())
        {
            bonusName = conn.GetById(param.JobMaster.id).Name;
        }

        this.bottomViewPopup.SetContent(this.popup.gameObject);

        // ポップアップ開閉時コールバック
        this.bottomViewPopup.SetEvent(() =>
        {
            this.CanCloseScene = true;
        }, () => { });

        // The icon shows HP only when the bonus rate type is Hp, and any other type shows the
        // attack icon; OK closes the modal scene.
        this.popup.GetComponent<MasterBonusPopupController>().Setup(
                                                                    bonusName,
                                                                    param.JobMaster.master_bonus.passive_effect_value,
                                                                    param.JobMaster.master_bonus.RateType == Peldaria.JobMasterBonus.EffectRateType.Hp,
                                                                    () =>
                                                                    {
                                                                        SceneManager.CloseModalScene();
                                                                    });

        // 当たったジョブのモデルを表示
        this.modelParent.AddChild(model);
        // This overwrites the serialized anicon_job with the model's own Animator, falling back to
        // a child's, so MotionJobGlad triggers the placed model.
        this.anicon_job = model.GetComponent<Animator>();
        if (this.anicon_job == null)
        {
            this.anicon_job = model.GetComponentInChildren<Animator>();
        }
    }

    public void RunEffect()
    {
        this.effect40.enabled = true;
        this.effect50.enabled = true;
        this.effect60.enabled = true;
    }

    public void StopEffect()
    {
        this.effect40.enabled = false;
        this.effect50.enabled = false;
        this.effect60.enabled = false;
    }

    void PlayStart()
    {
        // 演出再生　マスターボーナス
        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.MasterBonus.PlayJobMaster);

        // Applies one step of the same camera aim and ring spin that LateUpdate repeats every
        // frame.
        this.mainCamera.transform.LookAt(this.targetPos);
        this.backRing01.transform.Rotate(new Vector3(0, 0, this.rollSpeed));
        this.backRing02.transform.Rotate(new Vector3(0, 0, this.rollSpeed * -1));
    }

    void MotionParuClap()
    {
        this.anicon_paru.SetTrigger("clap");
    }

    void MotionParuStay()
    {
        this.anicon_paru.SetTrigger("stay");
    }

    void MotionJobGlad()
    {
        // The voice is chosen by the characterId stored in Setup, so Setup must precede this call.
        this.anicon_job.SetTrigger("glad");

        // マスターボーナス演出
        CharacterVoiceManager.Instance.Play(CharacterVoiceManager.CommonEvents.Glad, this.characterId);
    }

    void CreateRewardEffect()
    {
        // The mask is shown before the reward effect is created under rewardEffectParent.
        this.mask.gameObject.SetActive(true);
        this.command.CreateRewardEffect(this.rewardEffectParent);
    }

    void CreateGetEffect()
    {
        this.command.CreateGetEffect(this.getEffectParent);
    }

    void OpenPopup()
    {
        this.bottomViewPopup.Open();
    }

    void LateUpdate()
    {
        // Runs after the frame's updates, re-aiming the camera and rotating the rings in opposite
        // directions by rollSpeed degrees each frame.
        this.mainCamera.transform.LookAt(this.targetPos);
        this.backRing01.transform.Rotate(new Vector3(0, 0, this.rollSpeed));
        this.backRing02.transform.Rotate(new Vector3(0, 0, this.rollSpeed * -1));
    }
}

/*
 * Plays a job-evolution effect. Initialize places the before and after models under their
 * containers, stores their Animators, the model id and a finish callback, and plays a start sound
 * chosen by rarity. Every frame, Update spins the magic-circle object and scrolls two ground
 * materials' texture offsets. While the look flag is on, LateUpdate aims the camera at an object
 * named "target".
 */
using System;
using UnityEngine;

public class EvolutionController : MonoBehaviour
{

    [SerializeField]
    Animator aniconParu;

    [SerializeField]
    GameObject evocamera;

    [SerializeField]
    GameObject mahojin;

    /// <summary>
    /// Switched by LookAtStart and LookAtStop and read only in LateUpdate.
    /// </summary>
    bool lookflg = false;

    /// <summary>
    /// Added once per call with no time scaling, so the scroll rate depends on frame rate.
    /// </summary>
    public float scrollSpeedX = 0.0f;
    public float scrollSpeedY = 0.0f;

    /// <summary>
    /// Both scrollers add to these same fields each frame. With scrollSpeedX 0.01, after the first
    /// frame scrollobj1 is at 0.01 and scrollobj2 at 0.02.
    /// </summary>
    float offsetX = 0;
    float offsetY = 0;

    public GameObject scrollobj1;
    public GameObject scrollobj2;

    [SerializeField] GameObject beforeModelContainer;
    [SerializeField] GameObject afterModelContainer;

    /// <summary>
    /// Both slots are overwritten by Initialize: index 0 takes the before model's Animator and
    /// index 1 the after model's.
    /// </summary>
    [SerializeField] Animator[] aniconJob = new Animator[2];

    int modelId;
    Action callback;

    void Start()
    {

    }

    void Update()
    {
        Rotatemahojin();

        UVscroller1();
        UVscroller2();
    }

    void MotionJobAttack()
    {
        foreach (var anicon in aniconJob)
        {
            anicon.SetTrigger("attack");
        }
    }

    void MotionJobGlad()
    {

        foreach (var anicon in aniconJob)
        {
            anicon.SetTrigger("glad");
        }
    }

    void MotionParuClap()
    {
        aniconParu.SetBool("clap", true);
    }

    void LookAtStart()
    {
        lookflg = true;
    }

    void LookAtStop()
    {
        lookflg = false;
    }

    void Rotatemahojin()
    {
        // Turns 0.2 degrees about Z per frame, so about 12 degrees per second at 60 fps.
        mahojin.transform.Rotate(new Vector3(0, 0, 0.2f));
    }

    void LateUpdate()
    {
        if (lookflg)
        {
            //----ターゲット
            var gameObject = GameObject.Find("target");
            //----ターゲットの方向を見る
            Vector3 relativePos = gameObject.transform.position;
            // LateUpdate aims after this frame's animation has moved the target. GameObject.Find
            // searches active objects by name on every frame while the flag is on.
            evocamera.transform.LookAt(relativePos);
        }
    }

    //地面を左スクロールするときの速度
    void UVscroller1()
    {

        Material mt = scrollobj1.GetComponent<Renderer> ().material;

        offsetX += scrollSpeedX;
        offsetY += scrollSpeedY;
        // The offset resets to 0 instead of keeping the overshoot. With a step of 0.3 it goes 0.3,
        // 0.6, 0.9, then 1.2, which becomes 0, and a negative speed never resets.
        if (1.0f <= offsetX)
        {

            offsetX = 0;
        }
        if (1.0f <= offsetY)
        {
            offsetY = 0;
        }
        //UVアニメーション処理
        mt.SetTextureOffset("_MainTex", new Vector2(offsetX, offsetY));
    }

    //地面を右スクロールするときの速度
    void UVscroller2()
    {

        Material mt = scrollobj2.GetComponent<Renderer>().material;

        offsetX += scrollSpeedX;
        offsetY += scrollSpeedY;
        if (1.0f <= offsetX)
        {

            offsetX = 0;
        }
        if (1.0f <= offsetY)
        {
            offsetY = 0;
        }
        //UVアニメーション処理
        mt.SetTextureOffset("_MainTex", new Vector2(offsetX, offsetY));

    }

    public void Initialize(GameObject beforeModel, GameObject afterModel, int modelId, Action callback, int evolvedRarity)
    {
        // The sound is chosen from the rarity after evolution that the caller passes in.
        PlayEvolutionSoundByRarity(evolvedRarity);
        Jalvezo.Utils.Unity.AddChild(beforeModelContainer, beforeModel);
        Jalvezo.Utils.Unity.AddChild(afterModelContainer, afterModel);
        // GetComponent returns null when a model has no Animator, and the motion methods would
        // then fail on that slot.
        aniconJob[0] = beforeModel.GetComponent<Animator>();
        aniconJob[1] = afterModel.GetComponent<Animator>();
        this.callback = callback;
        this.modelId = modelId;
    }
   

    private void PlayEvolutionSoundByRarity(int rarity)
    {
        // 進化前のランクに応じてSE再生
        switch (rarity)
        {
            // Only 5 and 4 have their own sounds; every other value, including 0 or above 5, plays
            // the low-rarity sound.
            case 5:
                SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.JobTree.PlayStartEvolutionRarity5);
                break;
            case 4:
                SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.JobTree.PlayStartEvolutionRarity4);
                break;
            default:
                SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.JobTree.PlayStartEvolutionLowRarity);
                break;
        }
    }



    private void PlayGetVoice()
    {
        // Uses the model id stored by Initialize, so it must run after Initialize.
        CharacterVoiceManager.Instance.Play(CharacterVoiceManager.Events.GetJob, modelId);
    }

    private void OnFinished()
    {
        // Runs whatever Initialize stored; EvolutionEffectSceneController passes SceneClose here,
        // so this closes the modal.
        this.callback();
    }

}

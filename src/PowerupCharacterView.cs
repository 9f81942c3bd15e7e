/*
 * Shows the character model and powerup effects on the powerup screen. Initialize stores the
 * model, takes its Animator, turns both effects off and parents the model under the anchor. The
 * powerup effect is switched by an Animator bool, and the level-up effect is played through
 * EffectManager.
 */
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

public class PowerupCharacterView : MonoBehaviour
{
    private const string PowerupEffectSwitchKey = "visible";
    private const string GladAnimKey = "glad";

    [SerializeField]
    private GameObject modelAnchor;
    [SerializeField]
    private Animator powerupEffect;
    [SerializeField]
    private GameObject lvupEffect;

    public Animator animator;

    public GameObject Model { get; private set; }

    public void Initialize(GameObject model)
    {
        Model = model;

        // The public animator field is overwritten with the model's own Animator, which MotionGlad
        // then triggers.
        animator = model.GetComponent<Animator>();
        powerupEffect.SetBool(PowerupEffectSwitchKey, false);
        lvupEffect.SetActive(false);

        RepositionModel();
    }

    public void MotionGlad()
    {
        animator.SetTrigger(GladAnimKey);
    }

    public void RepositionModel()
    {
        // Calling this again re-attaches the model under the anchor after something else has moved
        // it.
        Jalvezo.Utils.Unity.AddChild(modelAnchor, Model);
    }

    public void StartPowerupEffect()
    {
        powerupEffect.SetBool(PowerupEffectSwitchKey, true);
    }

    public void StartLvupEffect()
    {
        EffectManager.Instance.Play(lvupEffect, null);
    }

    public void FinishPowerupEffect()
    {
        powerupEffect.SetBool(PowerupEffectSwitchKey, false);
    }
}

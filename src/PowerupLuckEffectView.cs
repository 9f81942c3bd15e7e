/*
 * Hides the luck-up effect object on setup and plays it through EffectManager, passing the
 * completion callback along.
 */
using Jalvezo.Common;
using System;
using UnityEngine;

public class PowerupLuckEffectView : MonoBehaviour
{
    [SerializeField]
    private GameObject luckupEffect;

    public void Initialize()
    {
        this.luckupEffect.SetActive(false);
    }

    public void StartLuckEffect(Action callback)
    {
        EffectManager.Instance.Play(this.luckupEffect, callback);
    }
}

/*
 * Shows the special-event map button for one SpecialAreaKind. Init turns on only the icon that
 * matches the kind and plays the effect prefab mapped to it inside effectContainer. A kind with no
 * mapped effect plays nothing and logs an error with its numeric value instead.
 */
using Daughters;
using Peldaria;
using Jalvezo.Common;
using System.Collections.Generic;
using UnityEngine;

public class SpecialEventButtonView : MonoBehaviour
{

    [SerializeField]
    GameObject effectContainer;

    /// <summary>
    /// 浮かんでくるイベントアイコン
    /// </summary>
    [SerializeField]
    GameObject incomingIcon;

    /// <summary>
    /// 限定イベントアイコン
    /// </summary>
    [SerializeField]
    GameObject limitedIcon;

    /// <summary>
    /// コインイベントアイコン
    /// </summary>
    [SerializeField]
    GameObject coinIcon;

    /// <summary>
    /// 強化イベントアイコン
    /// </summary>
    [SerializeField]
    GameObject powerupIcon;

    private static readonly string BaseEffectPath = "Default/Effects/Prefabs/Home/QuestMap/";
    private static readonly string IncomingEffectPath = "2170101070/2170101070";
    private static readonly string LimitedEffectPath = "2170101080/2170101080";
    private static readonly string CoinEffectPath = "2170101090/2170101090";
    private static readonly string PowerupEffectPath = "2170101100/2170101100";

    /// <summary>
    /// Four kinds have an effect path, each formed by joining the base folder and a per-kind
    /// relative path.
    /// </summary>
    private static readonly Dictionary<SpecialAreaKind, string> EffectPathDict =
        new Dictionary<SpecialAreaKind, string>
        {
            { SpecialAreaKind.incoming, BaseEffectPath + IncomingEffectPath },
            { SpecialAreaKind.limited, BaseEffectPath + LimitedEffectPath },
            { SpecialAreaKind.coin, BaseEffectPath + CoinEffectPath },
            { SpecialAreaKind.powerup, BaseEffectPath + PowerupEffectPath }
        };

    public void Init(SpecialAreaKind kind)
    {
        EnableIcon(kind);
        PlayEffect(kind);
    }

    private void EnableIcon(SpecialAreaKind kind)
    {
        // Each icon's active state is set from its own comparison, so at most one icon ends up
        // active. Any other kind hides all four.
        powerupIcon.SetActive(kind == SpecialAreaKind.powerup);
        incomingIcon.SetActive(kind == SpecialAreaKind.incoming);
        limitedIcon.SetActive(kind == SpecialAreaKind.limited);
        coinIcon.SetActive(kind == SpecialAreaKind.coin);
    }

    private void PlayEffect(SpecialAreaKind kind)
    {
        // Kinds missing from the dictionary, normal included, fall to the error log and play no
        // effect.
        if (EffectPathDict.ContainsKey(kind))
        {
            EffectManager.Instance.Play(EffectPathDict[kind], effectContainer);
        }
        else
        {
            Debug.LogError("SpecialAreaKindには存在しない値です : " + (int)kind);
        }
    }
}

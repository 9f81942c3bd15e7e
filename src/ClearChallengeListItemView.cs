/*
 * Fills one cleared-challenge row with a translated description and a point count, taken either
 * from a mission master or from a precomputed summary.
 */
using System;
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;


public class ClearChallengeListItemView : MonoBehaviour
{
    [SerializeField]
    private UILabel descriptionLabel;
    [SerializeField]
    private UILabel cpNumLabel;

    public void Initialize(MissionMaster master)
    {
        // Only the text before the first underscore of complete_condition becomes the translation
        // parameter, so "5_x" gives "5"; with no underscore the whole string is used.
        var param = master.complete_condition.Split('_')[0];
        descriptionLabel.text = Peldaria.Localizer.Translate(master.description, param);
        cpNumLabel.text = master.mission_point.ToString();
    }

    public void Initialize(string description, int cpTotal, int overCount)
    {
        descriptionLabel.text = Peldaria.Localizer.Translate(description, overCount);
        cpNumLabel.text = cpTotal.ToString();
    }
}

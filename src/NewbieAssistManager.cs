/*
 * Lazily created singleton that decides whether beginner assistance is on. Init reads two values
 * from ConstantManager. Update turns assistance on only while the normal-difficulty stage lookup
 * for the area after the configured one returns null or an empty result. IsEnableAssist stays
 * false until Update is called.
 */
using System.Linq;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class NewbieAssistManager
{
    private static NewbieAssistManager instance;
    public static NewbieAssistManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new NewbieAssistManager();
                instance.Init();
            }
            return instance;
        }
    }

    private static string AssistEnableAreaKey = "ASSIST_ENABLE_AREA";
    private static string AssistManaburstBeginValueKey = "ASSIST_MANABURST_BEGIN_VALUE";
    private int enableAreaId;

    public bool IsEnableAssist { get; private set; }
    public float AssistManaburstBeginValue { get; private set; }

    public void Update()
    {
        var unlockQuest = User.Instance.QuestStatusService.GetUnlockQuestStages(enableAreaId + 1, DifficultyCode.normal);
        // For example, if enableAreaId is 3, area 4 is checked, and assistance stays on until some
        // stage there is unlocked.
        IsEnableAssist = (unlockQuest == null || !unlockQuest.Any()) ? true : false;
    }

    public void Init()
    {
        IsEnableAssist = false;

        this.enableAreaId = ConstantManager.GetValue(NewbieAssistManager.AssistEnableAreaKey);
        // The stored constant is a percentage, so for example 50 becomes 0.5.
        this.AssistManaburstBeginValue = ConstantManager.GetValue(NewbieAssistManager.AssistManaburstBeginValueKey) / 100.0f;
    }
}

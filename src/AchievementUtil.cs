/*
 * Reports cleared missions that carry an achievement id to the platform game service, and opens
 * the service's achievement list, signing in first when asked. UnlockAchievement reports only when
 * IsSignIn passes its editor, initialization and sign-in checks. RequestUnlockAchievement then
 * builds one report context for each qualifying mission. SignInAndShowAchievementList attaches
 * both authentication handlers before calling Authenticate. Whichever handler fires detaches both,
 * so a later sign-in does not open the list again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Jackpot;
using Jackpot.Social.GameService;
using Peldaria;

public class AchievementUtil
{
    /// <summary>
    /// Set to true each time OpenAchievementList shows the list.
    /// </summary>
    public static bool IsOpenAchievementList
    {
        get;
        set;
    }

    [DllImport("__Internal")]
    private static extern void _ReportAchievement(string achievementID, float progress);
  
    public static void UnlockAchievement(List<MissionProgress> progressList)
    {
        if (IsSignIn())
        {
            RequestUnlockAchievement(progressList);
        }
    }

    public static void OpenAchievementList()
    {
        IsOpenAchievementList = true;
        PlatformGameService.Instance.ShowAchievements();
    }

    /// <summary>
    /// The checks run in order and the first one that fails returns false: running in the editor,
    /// then an uninitialized service, then a service that is not signed in.
    /// </summary>
    public static bool IsSignIn()
    {
        var log = Logger.Get<AchievementUtil>();

        if (Platform.IsEditor())
        {
            log.Debug("*** Platform IsEditor");
            return false;
        }

        if (!PlatformGameService.Instance.IsInitialized)
        {
            log.Debug("*** IsIsInitialized : false");
            return false;
        }

        if(!PlatformGameService.Instance.IsSignedIn())
        {
            log.Debug("*** IsSignIn : false");
            return false;
        }

        log.Debug("*** IsSignIn : true");

        return true;
    }

    public static void SignInAndShowAchievementList()
    {
        // The handlers are attached before Authenticate, so a result raised during that call is
        // still caught.
        GameServiceManager.Instance.SuccessAuthenticationEvent += OnSuccessSignIn;
        GameServiceManager.Instance.FailAuthenticationEvent += OnFailsSignIn;
        PlatformGameService.Instance.Authenticate();
    }

    private static void OnSuccessSignIn()
    {
        OpenAchievementList();
        GameServiceManager.Instance.SuccessAuthenticationEvent -= OnSuccessSignIn;
        GameServiceManager.Instance.FailAuthenticationEvent -= OnFailsSignIn;
    }

    private static void OnFailsSignIn(GameServiceError error)
    {
        var log = Logger.Get<AchievementUtil>();
        log.Error("Error Type : " + error.Type);
        log.Error(error.Message);
        GameServiceManager.Instance.SuccessAuthenticationEvent -= OnSuccessSignIn;
        GameServiceManager.Instance.FailAuthenticationEvent -= OnFailsSignIn;
    }

    private static void RequestUnlockAchievement(List<MissionProgress> progressList)
    {
        // Missions whose master has a null achievement_id are skipped. Each remaining mission gets
        // its own report, so two missions that share an id are reported twice.
        var clearNewMissionList = progressList.FindAll(p => p.MissionMaster.achievement_id != null);
        clearNewMissionList.ForEach(progress =>
        {
            ReportAchievementContext.CreateUnlockContext(progress.MissionMaster.achievement_id)
                .OnSuccessReport(SuccessReportAchievement)
                .OnFailureReport(FailureReportAchievement)
                .Execute();
        });
    }

    private static void SuccessReportAchievement()
    {

    }

    private static void FailureReportAchievement(GameServiceError error)
    {

    }
}

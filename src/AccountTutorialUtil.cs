/*
 * Tracks which account tutorial steps are done as a bit mask in a static field mirrored to
 * PlayerPrefs. The field starts at zero, so LoadStatus must run before IsPassedState gives stored
 * results.
 */
using UnityEngine;

public static class AccountTutorialUtil {

    static int state = 0;

    public static void SaveStatus(TutorialState state) {
        // OR keeps steps already passed; e.g. mask 1 plus SetName (4) gives 5.
        AccountTutorialUtil.state |= (int)state;
        PlayerPrefsUtil.SetInt(PrefKey.ACCOUNT_TUTORIAL_STATUS, AccountTutorialUtil.state);
        PlayerPrefsUtil.Save();
    }


    public static void LoadStatus() {

        if (PlayerPrefsUtil.HasKey(PrefKey.ACCOUNT_TUTORIAL_STATUS)) {

            state = PlayerPrefsUtil.GetInt(PrefKey.ACCOUNT_TUTORIAL_STATUS);

        } else {
            state = 0;
            PlayerPrefsUtil.SetInt(PrefKey.ACCOUNT_TUTORIAL_STATUS, 0);
            PlayerPrefsUtil.Save();
        }
    }

    public static bool IsPassedState(TutorialState state) {
        // With mask 5, ShowQuestTutorial (2) ANDs to 0, so it returns false.
        return (AccountTutorialUtil.state & (int)state) > 0;
    }

    public static void AllPass() {

        state |= (int)TutorialState.AgreedPolicy;
        state |= (int)TutorialState.ShowQuestTutorial;
        state |= (int)TutorialState.SetName;

        PlayerPrefsUtil.SetInt(PrefKey.ACCOUNT_TUTORIAL_STATUS, state);
        PlayerPrefsUtil.Save();
    }

    public enum TutorialState {
        AgreedPolicy = 1,
        ShowQuestTutorial = 2,
        SetName = 4,
    }
}

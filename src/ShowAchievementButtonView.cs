/*
 * Achievement button: opens the achievement list if signed in, otherwise signs in and shows it. On
 * resume after the list was opened, it saves whether boot sign-in should be skipped, clears the
 * open flag and shows the container only when signed in.
 */
using UnityEngine;
using Peldaria;

public class ShowAchievementButtonView : MonoBehaviour
{

    [SerializeField] private GameObject iconGPGS;
    [SerializeField] private GameObject iconGC;

    [SerializeField] private GameObject container;

    public void OnClickShowButton()
    {

        if (AchievementUtil.IsSignIn()) 
        {
            AchievementUtil.OpenAchievementList();
        }
        else
        {
            AchievementUtil.SignInAndShowAchievementList();
        }

    }

	// Use this for initialization
	void Start ()
    {
        iconGC.SetActive(false);
        container.SetActive(AchievementUtil.IsSignIn());
	}

    private void OnApplicationPause(bool paused)
    {
        // Runs only on resume, and only when the achievement list was opened from here.
        if (paused) return;

        if (!AchievementUtil.IsOpenAchievementList) return;

        if (AchievementUtil.IsSignIn())
        {
            // Signed in saves 0 and signed out saves 1, so a player who stayed signed out has boot
            // sign-in skipped.
            PlayerPrefsUtil.SetInt(PrefKey.IS_SKIP_BOOT_SIGN_IN, 0);
        }
        else
        {
            PlayerPrefsUtil.SetInt(PrefKey.IS_SKIP_BOOT_SIGN_IN, 1);
        }

        PlayerPrefsUtil.Save();

        AchievementUtil.IsOpenAchievementList = false;

        container.SetActive(AchievementUtil.IsSignIn());
    }


}

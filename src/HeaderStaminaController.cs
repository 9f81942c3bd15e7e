/*
 * Drives the stamina part of the header from the bound view model values. A coroutine started in
 * OnEnable asks the command each second to copy stamina and remaining time from the cached person.
 * The bound handlers then update the five icons, the plus button, the surplus label and the
 * countdown label. The coroutine uses the command set by Init.
 */
using System.Collections;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class HeaderStaminaController : MonoBehaviour
{
    private static readonly int StaminaIconCount = 5;
    private static readonly float IntervalSecUpdateStamina = 1f;
    private static readonly string RemainTimeFormat = "{0:D2}:{1:D2}";

    [ObjectLabel("スタミナのアイコン", typeof(GameObject))]
    [SerializeField]
    private GameObject[] staminaIcons = new GameObject[StaminaIconCount];

    [SerializeField]
    [ObjectLabel("スタミナの加算ボタン", typeof(GameObject))]
    private GameObject staminaPlusButton;

    [SerializeField]
    [ObjectLabel("余剰スタミナ数", typeof(UILabel))]
    private UILabel staminaStockLabel;

    [ObjectLabel("残り時間", typeof(UILabel))]
    [SerializeField]
    private UILabel staminaRemainTimeLabel;

    [SerializeField]
    [ObjectLabel("残り時間、余剰スタミナの背景", typeof(GameObject))]
    private GameObject bg;

    private HeaderCommand command;
    private long remainTime;

    private long lastMinute;
    private long lastSecond;

    private int maxStaminaCount
    {
        get { return User.Instance.PersonInfo.stamina.MaxStaminaCount; }
    }

    private long staminaRegenarateTime
    {
        get { return User.Instance.PersonInfo.stamina.StaminaRegenarateTime; }
    }

    public void Init(HeaderViewModel viewModel, HeaderCommand command)
    {
        viewModel.Stamina.Bind(OnUpdateStamina);
        viewModel.RemainTime.Bind(OnUpdateRemainTime);
        this.command = command;
    }

    private IEnumerator UpdateStamina()
    {
        while (true)
        {
            command.UpdateStamina();
            yield return new WaitForSeconds(IntervalSecUpdateStamina);
        }
    }

    private void OnUpdateRemainTime(object sender, Jackpot.PropertyChangedEventArgs<long> e)
    {
        remainTime = e.NewValue;
        if (remainTime > 0)
        {
            staminaRemainTimeLabel.gameObject.SetActive(true);
            UpdateRemainTimeLabel(remainTime);
        }
        else
        {
            staminaRemainTimeLabel.gameObject.SetActive(false);
        }
    }

    private void OnUpdateStamina(object sender, Jackpot.PropertyChangedEventArgs<int> e)
    {
        var stamina = e.NewValue;

        for (int i = 0; i < StaminaIconCount; i++)
        {
            // Icons past the fifth are never shown; e.g. stamina 3 lights icons 0 to 2.
            staminaIcons[i].SetActive(i < stamina);
        }

        // The plus button appears only while stamina is below max.
        staminaPlusButton.SetActive(stamina < maxStaminaCount);

        // Stamina above max shows as a surplus, e.g. max 5 and stamina 7 show +2.
        if (stamina > maxStaminaCount)
        {
            staminaStockLabel.gameObject.SetActive(true);
            staminaStockLabel.text = "+" + (stamina - maxStaminaCount);
            bg.SetActive(true);
        }
        else
        {
            staminaStockLabel.gameObject.SetActive(false);
        }

        // This line sets the background in every case, so it shows whenever stamina differs from
        // max, below max as well.
        bg.SetActive(stamina != maxStaminaCount);
    }

    private void UpdateRemainTimeLabel(long remainTime)
    {
        // Reduces the total wait to the time until the next single point, in
        // 1..staminaRegenarateTime; e.g. with 300 per point, 650 gives (649 % 300) + 1 = 50, shown
        // as 00:50.
        var calculatedTime = ((remainTime - 1) % staminaRegenarateTime) + 1;
        var minute = calculatedTime / 60;
        var sec = calculatedTime % 60;
        // Skips the label write when the shown minute and second are unchanged.
        if (minute == lastMinute && sec == lastSecond)
        {
            return;
        }

        lastMinute = minute;
        lastSecond = sec;

        staminaRemainTimeLabel.text = string.Format(RemainTimeFormat, minute, sec);
    }

    private void OnEnable()
    {
        // Each enable starts its own polling loop.
        StartCoroutine(UpdateStamina());
    }
}

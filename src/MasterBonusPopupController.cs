/*
 * Fills the master bonus popup with the job name, a localized completion message that includes the
 * name, the bonus value and an HP or attack icon. It also stores the action the OK button runs.
 * Setup must be called before OnClickOK, because the action is only assigned there.
 */
using System;

using UnityEngine;

using DictionaryKeys = Jalvezo.Common.DictionaryKeys;


/// <summary>
/// マスターボーナス獲得時に表示するポップアップのコントローラ
/// </summary>
public class MasterBonusPopupController : MonoBehaviour
{
    [SerializeField]
    private UILabel jobName;

    [SerializeField]
    private UILabel message;

    [SerializeField]
    private UILabel paramValue;

    [SerializeField]
    private GameObject hpIcon;

    [SerializeField]
    private GameObject atkIcon;

    private Action onClickOK;


    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="jobName">ジョブ名</param>
    /// <param name="param">パラメータの値</param>
    /// <param name="isHp">パラメータはHPか</param>
    /// <param name="onClickOK">OKボタン押下時のコールバック</param>
    public void Setup(string jobName, int param, bool isHp, Action onClickOK = null)
    {
        this.jobName.text = jobName;
        // The job name is passed as the argument to the localized text for the
        // finish-get-master-bonus key.
        this.message.text = Peldaria.Localizer.Translate(DictionaryKeys.Common.MasterBonusFinishGetMasterBonus, jobName);
        this.paramValue.text = param.ToString();

        this.SetIcon(isHp);
        // Substituting an empty action lets OnClickOK invoke it without checking for null.
        this.onClickOK = onClickOK ?? (() => { }); // null check
    }

    /// <summary>
    /// OKボタン押下時に呼ぶ
    /// アタッチするボタンはこれを呼ぶようにして下さい
    /// </summary>
    public void OnClickOK()
    {
        this.onClickOK();
    }

    /// <summary>
    /// パラメータのアイコンをセットする
    /// </summary>
    /// <param name="isHp"></param>
    void SetIcon(bool isHp)
    {
        // Exactly one of the two icons is active: the HP icon when isHp is true, otherwise the
        // attack icon.
        this.hpIcon.SetActive(isHp);
        this.atkIcon.SetActive(!isHp);
    }
}

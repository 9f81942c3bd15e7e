using UnityEngine;
using Peldaria;

/// <summary>
/// UIイベントルーター(インスペクターから操作(クリックイベントなど)を受け取る為の部品)
/// </summary>
public class ScenarioArchiveView : MonoBehaviour
{
    /// <summary>
    /// コマンド
    /// </summary>
    private ScenarioArchiveCommand command;

    /// <summary>
    /// 実行準備
    /// </summary>
    /// <param name="command"></param>
    public void Init(ScenarioArchiveCommand command)
    {
        // Must be called before any button handler. Otherwise command is null.
        this.command = command;
    }

    #region ボタンから実行されるメソッド
    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void OnClickBack()
    {
        command.BackStatus();
    }
    /// <summary>
    /// メインシナリオ選択
    /// </summary>
    public void OnClickMainScenario()
    {
        command.SetCategory(ScenarioArchiveCategoryViewController.CategoryType.Main);
    }
    /// <summary>
    /// サブシナリオ選択
    /// </summary>
    public void OnClickSubScenario()
    {
        command.SetCategory(ScenarioArchiveCategoryViewController.CategoryType.Sub);
    }
    /// <summary>
    /// イベントシナリオ選択
    /// </summary>
    public void OnClickEventScenario()
    {
        command.SetCategory(ScenarioArchiveCategoryViewController.CategoryType.Event);
    }
    /// <summary>
    /// グループ(章)選択
    /// </summary>
    public void OnClickGroup(int id)
    {
        // The id comes from the button's setup. 0 is treated as "no group" downstream.
        command.SetGroup(id);
    }
    /// <summary>
    /// シナリオ再生
    /// </summary>
    public void OnClickScenario(ScenarioMaster master)
    {
        command.PlayScenario(master);
    }
    #endregion
}

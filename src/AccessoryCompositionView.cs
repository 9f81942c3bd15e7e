/*
 * Forwards the composition screen's button taps to AccessoryCompositionCommand, which Init must
 * supply before any tap.
 */
using Jackpot;
using UnityEngine;

/// <summary>
/// AccessoryCompositionView ViewComponent
/// </summary>
public class AccessoryCompositionView : MonoBehaviour
{
    /// <summary>command</summary>
    private AccessoryCompositionCommand command;

    /// <summary>数値の初期化</summary>
    /// <param name="command">生成されたコマンド</param>
    public void Init(AccessoryCompositionCommand command)
    {
        this.command = command;
    }

    /// <summary>合成素材を選ぶボタンのコールバック</summary>
    public void OnClickSelect()
    {
        command.ShowAccessoryCompositionSelect();
    }

    /// <summary>アクセサリ管理画面を開くボタンのコールバック</summary>
    public void OnClickList()
    {
        command.ShowAccessoryList();
    }

    /// <summary>ホーム画面に戻るボタンのコールバック</summary>
    public void OnClickBack()
    {
        command.GotoHome();
    }

    public void OnClickResultClose()
    {
        // Closing the result sets ReturnIdle, not Idle. The select and list buttons stay inert
        // until the status becomes Idle.
        command.SetEffectViewStatus(AccessoryCompositionEffectController.EffectViewStatus.ReturnIdle);
    }
}

/// <summary>
/// アクセサリ合成のコマンド
/// </summary>
public class AccessoryCompositionCommand
{
    /// <summary>ViewModel</summary>
    private AccessoryCompositionViewModel viewModel;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="viewModel">管理すべきアクセサリ情報等の集合体</param>
    public AccessoryCompositionCommand(AccessoryCompositionViewModel viewModel)
    {
        this.viewModel = viewModel;
    }
    
    /// <summary>
    /// 演出のViewControllerの状態を更新する
    /// </summary>
    /// <param name="status">更新先のステータス</param>
    public void SetEffectViewStatus(AccessoryCompositionEffectController.EffectViewStatus status)
    {
        this.viewModel.EffectViewStatus.Value = status;
    }

    /// <summary>
    /// 合成素材を選択する画面に遷移する
    /// </summary>
    public void ShowAccessoryCompositionSelect()
    {
        // Both modal transitions check the effect status first, so while BeginComposition has set
        // PlayEffect, or while the status is ReturnIdle after the result is closed, a tap on the
        // select button does nothing.
        if (this.viewModel.EffectViewStatus.Value == AccessoryCompositionEffectController.EffectViewStatus.Idle)
        {
            SceneManager.OpenModalScene(SceneName.AccessoryCompositionSelect);
        }
    }

    /// <summary>
    /// アクセサリ管理画面に遷移する
    /// </summary>
    public void ShowAccessoryList()
    {
        if (this.viewModel.EffectViewStatus.Value == AccessoryCompositionEffectController.EffectViewStatus.Idle)
        {
            SceneManager.OpenModalScene(SceneName.AccessoryBox);
        }
    }

    /// <summary>
    /// サブメニューセットで掃除して戻る
    /// </summary>
    public void GotoHome()
    {
        // Unlike the two modal transitions, this navigation is not gated on the effect status.
        SceneManager.GotoSceneWithMenuSetAsync(SceneName.Home);
    }

    /// <summary>
    /// アクセサリ合成成功した時の後処理
    /// </summary>
    /// <param name="param">合成パラメータ</param>
    public void BeginComposition(AccessoryCompositionSceneController.CompositionParam param)
    {
        // A null parameter is ignored, so the view model and the effect status stay unchanged.
        if (param != null)
        {
            this.viewModel.CompositionBase.Value = param.baseAccessory;
            this.viewModel.CompositionMaterial.Value = param.material;
            // The result pairs the newly composed accessory with the slot number carried in the
            // parameter.
            this.viewModel.CompositionResult.Value = new AccessoryCompositionEffectController.CompositionDetailParam(param.newAccessory, param.slotNum);
            // The status is switched only after base, material and result have been filled in.
            SetEffectViewStatus(AccessoryCompositionEffectController.EffectViewStatus.PlayEffect);
        }
    }
}

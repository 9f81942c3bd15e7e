/*
 * Runs the execution area of the power-up screen: the coin cost and owned coin labels, the
 * execute, reset and stone buttons, and the prompt to pick materials. It listens to the view
 * model's item cells and exp-to-next-level value, and passes button presses on to the scene
 * controller's command. necessaryStone is stored by the exp listener and read again when the cells
 * change, so the stone button depends on both.
 */
using System.Linq;
using Jalvezo.Common;
using UnityEngine;
using Peldaria;

/// <summary>
/// パワーアップのボタンに対するビュー
/// </summary>
public class PowerupExecutionView : MonoBehaviour
{
    private static readonly Color CoinNotEnoughColor = Color.red;
    private static readonly Color CoinDefaultColor = Color.white;

    [SerializeField]
    PowerupItemGridView itemGridView;
    [SerializeField]
    UILabel necessaryCoinLabel;
    [SerializeField]
    UILabel personCoinLabel;
    [SerializeField]
    GameObject executionBtn;
    [SerializeField]
    UILabel selectMaterialMessage;
    [SerializeField]
    UISprite resetBtn;
    [SerializeField]
    ButtonAction stoneExecBtn;
    [SerializeField]
    GameObject buttonEffect;

    int targetCharaMasterId;
    int necessaryStone;

    public void Initialize(PowerupViewModel powerupVM, int targetCharaMasterId)
    {
        this.targetCharaMasterId = targetCharaMasterId;
        this.itemGridView.Initialize(powerupVM);
        powerupVM.ItemCells.Bind(OnUpdatedItemCells);
        powerupVM.ExpOfUntilNextLv.Bind(OnChangedExpOfUntilNextLv);
        buttonEffect.SetActive(false);
    }

    public void VisibleMaterialMessage( bool visible )
    {
        selectMaterialMessage.gameObject.SetActive(visible);
    }

    // 画面のUIイベント

    // 強化ボタン
    public void OnExecBtn()
    {
        // The button effect plays once the call returns, whether or not the coin check let the
        // request through.
        PowerupSceneController.Instance.Command.RequestExecPowerupByCoin();
        StartButtonEffect();
    }

    // 選択リセットボタン
    public void OnResetBtn()
    {
        PowerupSceneController.Instance.Command.ClearCellsSelectCount();
    }

    // 限界到達時の養成石を消費して強化ボタン
    public void OnExecStoneBtn()
    {
        PowerupSceneController.Instance.OpenStoneConsumePopup();
    }

    // 戻るボタン
    public void OnBackBtn()
    {
        SceneManager.CloseModalScene();
    }

    void OnUpdatedItemCells(object sender, Jackpot.ListChangedEventArgs<ItemCell> e)
    {
        // Only whole-list edits and per-item updates recalculate the cost; every other change kind
        // is ignored.
        if(!e.KindIsAnyOf(Jackpot.ListChangedEventKind.Edit, Jackpot.ListChangedEventKind.Update))
        {
            return;
        }

        // 選択中の素材で必要コインを算出
        var necessaryCoin = PowerupUtil.CalcNecessaryCoin ( sender as Jackpot.BindableList<ItemCell> );

        // 素材を選択しているセル数を取得
        int selectCount = (sender as Jackpot.BindableList<ItemCell>).Count ( cell => cell.SelectedCount > 0 );

        UpdateExecView (necessaryCoin, selectCount > 0);
    }

    void OnChangedExpOfUntilNextLv(object sender, Jackpot.PropertyChangedEventArgs<int> e)
    {
        // 次のレベルまでに必要な経験値量
        var necessaryExp = (sender as Jackpot.BindableObject<int>).Value;

        // 必要経験値で必要石を算出
        necessaryStone = PowerupUtil.CalcNecessaryStone( necessaryExp );

        stoneExecBtn.Enabled = ( necessaryStone != 0 );
    }

    void UpdateExecView ( int necessaryCoin , bool canExecute )
    {
        // 値更新
        necessaryCoinLabel.text = necessaryCoin.ToString();

        // 所持コイン更新
        personCoinLabel.text = User.Instance.PersonInfo.coin.ToString();

        // 必要コインが持ち金を越えていないか判定
        if ( necessaryCoin > User.Instance.PersonInfo.coin )
        {
            // 文字を赤くして支払い不可であることを強調する
            necessaryCoinLabel.color = CoinNotEnoughColor;
        }
        else
        {
            necessaryCoinLabel.color = CoinDefaultColor;
        }

        // 確定ボタン、石消費確定ボタンの表示判定
        executionBtn.SetActive ( canExecute );
        VisibleMaterialMessage ( !canExecute );
        // Offered only when nothing is selected and a stone cost exists: with necessaryStone 40
        // and no selection, the button is enabled.
        stoneExecBtn.Enabled = ( necessaryStone != 0 && !canExecute);

        // Reset shows only when at least one cell has a selection.
        resetBtn.gameObject.SetActive ( canExecute );
    }

    void StartButtonEffect ( )
    {
        EffectManager.Instance.Play ( buttonEffect );
    }
}

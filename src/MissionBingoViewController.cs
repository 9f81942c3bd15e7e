/*
 * Runs the bingo screen. It binds the view model to the point label and the card view, lets a
 * panel be opened only when there are enough mission points, and blocks input while the open
 * effect plays. Initialize makes the bindings first, then syncs the point total, prepares the
 * effect controller and pushes the card through the command. OnClickOpenPanel hands the effect
 * controller and OnEndIncentiveEffect to the command; that callback restores input and clears
 * IsPlayingEffect.
 */
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class MissionBingoViewController : MonoBehaviour
{
    private class BingoMessageKey
    {
        public static string CanOpenPanelCountMessageKey = DictionaryKeys.Bingo.EnableChallengeCount;
        public static string CpShortageMessageKey = DictionaryKeys.Bingo.ErrorLackCp;
        public static string NeedCpToPlayKey = DictionaryKeys.Bingo.NeedPoint;
    }

    [SerializeField]
    private MissionBingoView bingoView;

    [SerializeField] private GameObject screenCollider;

    [SerializeField] private BingoEffectController effectController;

    [SerializeField] private ButtonAction bingoButton;

    [SerializeField] private UILabel challengePointLabel;

    [SerializeField] private GameObject possiblePlayText;

    [SerializeField] private LocalizeLabel needPointToPlayLabel;

    [SerializeField] private LocalizeLabel canPlayCountLabel;

    [SerializeField] private GameObject impossiblePlayText;

    private MissionBingoCommand command;

    private MissionBingoViewModel viewModel;

    public bool IsPlayingEffect { get; private set; }
  
    #region Function

    public void Initialize(MissionBingoViewModel viewModel, MissionBingoCommand command, MissionGetCardResponse data)
    {
        this.command = command;

        // ViewModelのバインド
        this.viewModel = viewModel;
        this.viewModel.MissionPoint.Bind(OnUpdateCpLabel);
        this.viewModel.Card.Bind(this.bingoView.OnUpdateBingoCard);

        needPointToPlayLabel.Translate(BingoMessageKey.NeedCpToPlayKey, command.NeedPoint);

        InitializeChallengePoint(data.challenge_point);

        // The effect controller gets the same view whose panels it later opens by coord.
        effectController.Initialize(bingoView);
        command.UpdateBingoCard(data.card);

        screenCollider.SetActive(false);
        IsPlayingEffect = false;
    }

    #endregion

    #region InspectorAction

    public void OnClickBack()
    {
        SceneManager.GotoSceneWithMenuSetAsync(SceneName.Home, null);
    }

    public void OnClickOpenPanel()
    {
        // Example: 80 points against a cost of 100 gives -20, so the shortage popup opens and no
        // request is made.
        if ((viewModel.MissionPoint.Value - command.NeedPoint) < 0)
        {
            CommonPopup.Instance.Open(
                Localizer.Translate(BingoMessageKey.CpShortageMessageKey),
                new PopupButton(DictionaryKeys.Common.Ok, () =>
                {
                    CommonPopup.Instance.Close();
                }));
            return;
        }
        // The screen collider, the disabled button and the flag stay in place until
        // OnEndIncentiveEffect runs.
        screenCollider.SetActive(true);
        bingoButton.Enabled = false;
        IsPlayingEffect = true;
        command.RequestOpenPanelResponse(effectController, OnEndIncentiveEffect);
    }

   
    /// <summary>
    /// 報酬一覧表示.
    /// </summary>
    public void OnClickRewardList()
	{
        // 渡すパラメータの準備
        // ※現在のビンゴカードを渡さないと、サーバーに報酬を取りに行ってしまい、手元のデータで表示できない
        var fromBingo = MissionRewardSceneController.CreateParams(viewModel.Card.Value);
        SceneManager.OpenModalScene(SceneName.MissionReward, fromBingo);
    }

    /// <summary>
    /// 課題一覧表示.
    /// </summary>
    public void OnClickMissionList()
	{
		SceneManager.OpenModalScene(SceneName.MissionDetail);
    }

    private void InitializeChallengePoint(int responseCp)
    {
        // Without user info nothing is pushed, so the view model keeps its initial point value of
        // -1.
        if (User.Instance.PersonInfo == null)
        {
            return;
        }

        if (responseCp != User.Instance.PersonInfo.mission_point)
        {
            // サーバーとローカルの間で値が違う場合：レスポンスを信じてローカルの値を更新（レスポンスは最新なので正しい）
            User.Instance.PersonInfo.mission_point = responseCp;
        }
        // The local total is pushed through the command whether or not it changed.
        command.UpdateChallengePoint(User.Instance.PersonInfo.mission_point);
    }

    #endregion

    #region Callback

    private void OnUpdateCpLabel(object sender, PropertyChangedEventArgs<int> e)
	{
        challengePointLabel.text = e.NewValue.ToString();
        if (e.NewValue >= command.NeedPoint)
        {
            possiblePlayText.SetActive(true);
            impossiblePlayText.SetActive(false);
            // Integer division gives whole plays: 250 points at a cost of 100 shows 2.
            canPlayCountLabel.Translate(BingoMessageKey.CanOpenPanelCountMessageKey, e.NewValue / command.NeedPoint);
        }
        else
        {
            possiblePlayText.SetActive(false);
            impossiblePlayText.SetActive(true);
        }
    }

    #endregion


    #region Callback

    /// <summary>
    /// Re-enables input once the effect sequence has finished.
    /// </summary>
    private void OnEndIncentiveEffect()
    {
        screenCollider.SetActive(false);
        bingoButton.Enabled = true;
        IsPlayingEffect = false;
    }

    #endregion
}

/*
 * Holds the bingo screen's actions that change its view model: the displayed challenge point, the
 * current card, and the open-panel request. The panel cost is read once from the constant master
 * when the command is constructed.
 */
using System;
using Peldaria;
using Jalvezo.Utils;
using Jalvezo.Common;
using Jackpot;

public class MissionBingoCommand
{
    private static readonly string NeedPointKey = "COST_OPEN_BINGO_PANEL";
    public int NeedPoint
    {
        get;
        set;
    }

    private MissionBingoViewModel viewModel;
    public MissionBingoCommand(MissionBingoViewModel viewModel)
    {
        this.viewModel = viewModel;
        NeedPoint = ConstantManager.GetValue(NeedPointKey);
    }

    public void UpdateChallengePoint(int point)
    {
        viewModel.MissionPoint.Value = point;
    }

    public void UpdateBingoCard(MissionBingoCard card)
    {
        viewModel.Card.Value = card;
    }

    /// <summary>
    /// On response, the cost is subtracted from the user's mission points locally and the view
    /// updates at once. The card is swapped only after the bingo effect finishes: to next_card when
    /// the result is complete, and to the updated card otherwise. onComplete runs last.
    /// </summary>
    public void RequestOpenPanelResponse(BingoEffectController effectController, Action onComplete)
    {
        ApiRequest.Call<MissionOpenPanelResponse>(null, response => 
        {
            var openPanelResponse = new MissionOpenPanelResponse(response);
            User.Instance.PersonInfo.mission_point -= NeedPoint;
            UpdateChallengePoint(User.Instance.PersonInfo.mission_point);

            effectController.StartBingoDirection(openPanelResponse, ()=>
            {
                if (openPanelResponse.result.is_complete)
                {
                    UpdateBingoCard(openPanelResponse.next_card);
                }
                else
                {
                    UpdateBingoCard(openPanelResponse.card);
                }

                onComplete.Invoke();
            });
        });
    }
}

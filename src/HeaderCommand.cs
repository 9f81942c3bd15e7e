/*
 * Carries out header actions for HeaderView and HeaderController: copying the person's stamina,
 * remaining time and stone into the view model, buying stamina with stones, and opening the stone
 * shop. Recovery first shows a confirm popup with the cost and gain read from constants in the
 * constructor. Confirming sends the request and closes the popup, and a success response replaces
 * the cached person, refreshes the header, plays a sound and shows a message. STAMINA_IS_MAX and
 * STONE_USE_ERROR each map to their own error popup.
 */
using System;
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;

public class HeaderCommand
{
    private HeaderViewModel viewModel;
    private Dictionary<ErrorCode, Action> errorHandler;

    /// <summary>
    /// Both values are read once at construction and then reused for every confirm message.
    /// </summary>
    private int stoneCountForRecoverStamina;
    private int recoverStamina;

    public HeaderCommand(HeaderViewModel viewModel)
    {
        this.viewModel = viewModel;

        stoneCountForRecoverStamina = ConstantManager.GetValue(ConstantMasterKeys.StaminaRegenerationCost);
        recoverStamina = ConstantManager.GetValue(ConstantMasterKeys.StaminaRegenerationByStone);
    }

    private Dictionary<ErrorCode, Action> ErrorHandler
    {
        get
        {
            // Built on first use and reused for every recovery request.
            if (errorHandler == null)
            {
                errorHandler = new Dictionary<ErrorCode, Action>
                {
                    { ErrorCode.STAMINA_IS_MAX, StaminaRecoveryErrorStaminaMax },
                    { ErrorCode.STONE_USE_ERROR, StaminaRecoveryErrorStoneNotEnough },
                };
            }

            return errorHandler;
        }
    }

    public void UpdateHeader(PrivatePerson personInfo)
    {
        viewModel.Stamina.Value = personInfo.stamina.CurrentStamina;
        viewModel.RemainTime.Value = personInfo.stamina.RemainTime;
        viewModel.Stone.Value = personInfo.stone;
    }

    public void UpdateStamina()
    {
        // Returns early when no person is loaded, since the stamina poll can run before then.
        if (User.Instance.PersonInfo == null) return;
        viewModel.Stamina.Value = User.Instance.PersonInfo.stamina.CurrentStamina;
        viewModel.RemainTime.Value = User.Instance.PersonInfo.stamina.RemainTime;
    }

    public void RecoveryStamina()
    {
        var confirmMessage =
            Localizer.Translate(Jalvezo.Common.DictionaryKeys.HeaderFooter.ConfirmRecoverStamina, stoneCountForRecoverStamina, recoverStamina);

        StoneUseConfirmPopupController
            .Open(confirmMessage, stoneCountForRecoverStamina,
                  () =>
                  {
                      ApiRequest.Call<PersonRecoveryStaminaResponse>(
                          null, OnResponseStaminaRecovery, ErrorHandler, false);
                      // The confirm popup closes right after the request is issued, without
                      // waiting for the response.
                      StoneUseConfirmPopupController.Close();
                  },
                  null
                 );
    }

    public void PurchaseStone()
    {
        StoneShopPopupManager.Instance.Open(null);
    }

    private void OnResponseStaminaRecovery(Dictionary<string, object> response)
    {
        var res = new PersonRecoveryStaminaResponse(response);
        // The cached person is replaced before UpdateHeader, so the bound values show the
        // recovered stamina and remaining stones.
        User.Instance.PersonInfo = res.person;
        UpdateHeader(User.Instance.PersonInfo);

        SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayPopLuckup);
        var message = Localizer.Translate(Jalvezo.Common.DictionaryKeys.HeaderFooter.FinishRecoverStamina);
        CommonPopup.Instance.Open(message);
    }

    private void StaminaRecoveryErrorStaminaMax()
    {
        var message = Localizer.Translate(Jalvezo.Common.DictionaryKeys.HeaderFooter.ErrorRecoverStaminaNumStamina);
        CommonPopup.Instance.Open(message);
    }

    private void StaminaRecoveryErrorStoneNotEnough()
    {
        var message = Localizer.Translate(Jalvezo.Common.DictionaryKeys.Common.ErrorLackStone);
        CommonPopup.Instance.Open(message);
    }
}

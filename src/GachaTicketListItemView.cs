/*
 * Shows one owned gacha ticket as a row with name, amount and thumbnail, and plays the ticket
 * gacha once the player confirms. Initialize must run first, because it stores the item, gacha id
 * and success callback that the click handlers read. On success the response's items replace the
 * user's item list and the first obtained character is cached as the single effect scene's
 * parameter. Character assets are downloaded next, and only then do the callback run and the
 * effect scene open as a modal. Each of the two listed error codes opens a popup whose OK button
 * closes every stacked popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldaria;
using Jalvezo.Common;
using static Jalvezo.Common.DictionaryKeys;
using Jalvezo.Utils;
using UnityEngine;

public class GachaTicketListItemView : MonoBehaviour
{
    public static readonly string PrefabPath = "Default/Prefabs/UI/Gacha/TicketListItem";

    [SerializeField] private GameObject container;
    [SerializeField] private UILabel ticketName;
    [SerializeField] private UILabel ticketAmount;

    /// <summary>
    /// Set by Initialize; its item_m_id is the request parameter and its master name fills the
    /// confirm message.
    /// </summary>
    private PersonItem personItem;
    private int gachaId;
    private Action onSuccessGachaAction;

    public void Initialize(PersonItem item, int gachaId, Action callback = null)
    {
        personItem = item;
        // Optional; the ticket list popup passes a method that closes all stacked popups.
        onSuccessGachaAction = callback;
        this.gachaId = gachaId;
        ticketName.text = item.MasterData.Name;
        ticketAmount.text = item.amount.ToString();
        CreateThumbnail(personItem);
    }

    public void OnClickGachaButton()
    {
        var name = personItem.MasterData.Name;
        // Yes only starts PlayGachaTicket and No only closes the confirm popup, so nothing is sent
        // unless the player confirms.
        CustomStackPopupManager.Instance.OpenCommonPopup()
                               .Initialize(
                                   Localizer.Translate(Gacha.ConfirmUseTicket, name),
                                   new PopupButton(Localizer.Translate(Common.No),
                                                   () => CustomStackPopupManager.Instance.Close()),
                                   new PopupButton(Localizer.Translate(Common.Yes),
                                                   () => PlayGachaTicket()));
    }

    public void OnClickGachaDetailButton()
    {
        // Uses the id passed to Initialize, which the ticket list popup takes from the gacha
        // master id.
        WebViewManager.Instance.OpenGachaContent(gachaId);
    }

    private void CreateThumbnail(PersonItem item)
    {
        var thumb = ItemThumbnailController.Create(
            item,
            ItemThumbnailBase.ThumbnailType.Middle,
            container,
            6,
            false);
        var controller = thumb.GetComponent<ItemThumbnailController>();
        controller.HideLabel();
        controller.DisableShowDetail();
    }

    private void PlayGachaTicket()
    {
        var param = new Dictionary<string, object>
        {
            { "item_m_id", personItem.item_m_id },
        };

        ApiRequest.Call<GachaPlayTicketCharacterResponse>(
            param,
            response =>
            {
                var res = new GachaPlayTicketCharacterResponse(response);
                // The cached item list is replaced wholesale by the response's items.
                User.Instance.Items = res.items;

                var characters = CharacterGachaCommand.UpdateCharacters(res.get_characters, res.my_characters);
                // The effect scene's parameter is stored under the parameter type's name;
                // FirstOrDefault(t => true) takes the first character, or the default value when
                // the list is empty.
                Jackpot.ApplicationCache.Instance.Set(
                    typeof(CharacterGachaSingleEffectSceneController.GachaCharacterSingleEffectSceneParam).ToString(),
                    CharacterGachaSingleEffectSceneController.CreateParam(characters.FirstOrDefault(t => true)));

                // Only the obtained characters' model infos are passed, and the job model list is
                // empty.
                CharacterGachaCommand.DownloadCharacterAssets(
                    characters.Select(i => CharacterModelInfo.GetModelInfo(i.Character)).ToList(),
                    new List<CharacterJobModelMaster>(),
                    () =>
                    {
                        // The callback runs before the modal opens, so popups closed through it
                        // are gone before the effect scene appears.
                        if (onSuccessGachaAction != null)
                        {
                            onSuccessGachaAction();
                        }

                        SceneManager.OpenModalScene(SceneName.CharacterGachaSingleEffect);
                    });
            },
            new Dictionary<ErrorCode, Action>
            {
                {
                    ErrorCode.ITEM_NOT_ENOUGH, () => OpenErrorPopup(ErrorCode.ITEM_NOT_ENOUGH)
                },
                {
                    ErrorCode.INVALID_GACHA_TICKET, () => OpenErrorPopup(ErrorCode.INVALID_GACHA_TICKET)
                },
            },
            false);
    }

    private void OpenErrorPopup(ErrorCode code)
    {
        string message;
        // The default branch reuses the invalid ticket message, so any other code passed here
        // shows that text.
        switch (code)
        {
            case ErrorCode.ITEM_NOT_ENOUGH:
                message = Gacha.NotEnoughTicket;
                break;
            case ErrorCode.INVALID_GACHA_TICKET:
                message = Gacha.InvalidTicket;
                break;
            default:
                message = Gacha.InvalidTicket;
                break;
        }

        CustomStackPopupManager.Instance.OpenCommonPopup()
                               .Initialize(
                                   Localizer.Translate(message),
                                   new PopupButton(Common.Ok, () => CustomStackPopupManager.Instance.CloseAll()));
    }
}

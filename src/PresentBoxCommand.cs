/*
 * Runs the present box. It fetches the unopened presents from the server, keeps them in a local
 * list, and copies one page at a time into the view model's drawn list. Opening presents sends
 * their ids, then updates the local list and the user's cached person, items, characters and, when
 * needed, accessories, before showing a result popup. Luck-up popups for duplicate characters are
 * chained to run when that popup closes. currentPage and presentItemInfoList are shared by the
 * fetch callback, the open callback and the page-change event; the list stays null until the first
 * fetch response arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using MiniJSON;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class PresentBoxCommand
{
    private static readonly string PopupGetAll = "Default/Prefabs/UI/PresentBox/PresentGetAllPopup";
    private static readonly string PopupGetSingle = "Default/Prefabs/UI/PresentBox/PresentGetSinglePopup";
    private static readonly string PopupCantGet = "Default/Prefabs/UI/PresentBox/PresentCantGetPopup";

    private PresentBoxViewModel viewModel;
    /// <summary>
    /// 1-based page number used by the paging math. It is reset to 1 when opening presents changes
    /// the index of the last page.
    /// </summary>
    private int currentPage;
    private int acceMaxAmount;
    /// <summary>
    /// Every present from the last fetch, minus those opened since. The view model holds only the
    /// slice for the current page.
    /// </summary>
    private List<PresentItemInfo> presentItemInfoList;

    public PresentBoxCommand(PresentBoxViewModel viewModel)
    {
        this.viewModel = viewModel;
        currentPage = 1;
        acceMaxAmount = ConstantManager.GetValue(ConstantMasterKeys.AccessoryMaxAmount);
    }

    public void FetchPresentList(ListPageController listPageController)
    {
        // Page buttons call PageUpdate, which redraws from the cached list without sending another
        // request.
        listPageController.SetPageChangeEvent(PageUpdate);
        SendRequestFetchPresentList(true);
    }

    public void OpenAll()
    {
        if (viewModel.PresentCount.Value == 0)
        {
            return;
        }

        // Only the presents drawn on the current page are opened, at most MaxListCount of them,
        // not the whole cached list.
        var infoArray = viewModel.DrawnItemInfoList.ToArray();
        SendRequestOpenPresent(infoArray);
    }

    public void OpenSingle(PresentItemInfo info)
    {
        SendRequestOpenPresent(new PresentItemInfo[] { info });
    }

    public void CloseScene()
    {
        // On the quest map, the remaining count is cached before the modal closes so the map can
        // read it afterwards.
        if (SceneManager.CurrentSceneName == SceneName.QuestMap)
        {
            ApplicationCache.Instance.Set<int>(QuestMapSceneController.PresentCountCacheKey, viewModel.PresentCount.Value);
            SceneManager.CloseModalScene(null);
        }
        else
        {
            SceneManager.CloseModalScene(null);
        }
    }

    private void SendRequestFetchPresentList(bool requireCount = true)
    {
        var parameters = new Dictionary<string, object>
        {
            { "is_open", false },
            { "require_count", requireCount },
        };

        ApiRequest.Call<PresentListResponse>(parameters, response =>
        {
            var presentListResponse = new PresentListResponse(response);
            // The count comes from the length of the returned list.
            int presentCount = presentListResponse.presents.Count;

            var infoList = new List<PresentItemInfo>();
            foreach (var present in presentListResponse.presents)
            {
                infoList.Add(new PresentItemInfo(present));
            }

            presentItemInfoList = infoList;
            viewModel.PresentCount.Value = presentCount;
            // Redraws the page the user was on, then reports that loading has finished so the
            // scene can fade in.
            PageUpdate(currentPage);
            OnFetchPresentListFinished();
        }, null, false);
    }

    private void OnFetchPresentListFinished()
    {
        PresentBoxSceneController.LoadEventEnd();
    }

    private void SendRequestOpenPresent(PresentItemInfo[] infoArray)
    {
        // A null array shows the can't-get popup and sends nothing. An empty array is not caught
        // here and goes out as an empty id list.
        if (infoArray == null)
        {
            CustomPopup.Open(PopupCantGet, popup => { });
            return;
        }

        var presentIds = new List<int>();
        foreach (var info in infoArray)
        {
            presentIds.Add(info.PresentID);
        }

        // The ids are sent as one JSON array string, for example [12,15].
        var parameters = new Dictionary<string, object>
        {
            { "present_ids", Json.Serialize(presentIds.ToArray()) },
        };

        ApiRequest.Call<PresentOpenResponse>(parameters, response =>
        {
            UpdateForOpenPresent(infoArray);
            var openResponse = new PresentOpenResponse(response);
            // This is built before UpdateUserCharacters replaces characters below, so the job luck
            // it reads is the value from before the open.
            Action postScriptPopupAction = CreatePostscriptPopupAction(infoArray);

            User.Instance.PersonInfo = openResponse.person;
            SceneManager.UpdateHeader();

            if (openResponse.items.Any())
            {
                UpdateUserItems(openResponse.items);
            }

            if (openResponse.characters.Any())
            {
                UpdateUserCharacters(openResponse.characters);
            }

            // When any opened content is an accessory, the accessory list is reloaded by a second
            // request, and the popup waits for that response.
            bool hasAccessory = infoArray.Any(i => i.PresentInfo.content_list.Exists(c => c.content_type == ContentType.accessory));
            if (hasAccessory)
            {
                ApiRequest.Call<AccessoryListResponse>(null, accessoryListResponse =>
                {
                    var accessoryResponse = new AccessoryListResponse(accessoryListResponse);
                    User.Instance.Accessories = accessoryResponse.accessories;
                    OpenGetPresentPopup(infoArray, postScriptPopupAction);
                }, null, false);
            }
            else
            {
                OpenGetPresentPopup(infoArray, postScriptPopupAction);
            }
        }, null, false);
    }

    /// <summary>
    /// Groups the character contents by title. For each owned character whose job id matches
    /// ExtraParameter, luck rises by 1 per copy, capped at max_luck, and convert_medal is added per
    /// copy. For example, with luck 3, max 5, medal 10 and three copies, the entries run (3,4,10),
    /// then (3,5,20), then (3,5,30). Returns null when no entry was made.
    /// </summary>
    private Action CreatePostscriptPopupAction(PresentItemInfo[] presents)
    {
        var characterContents = presents
            .SelectMany(present => present.Contents)
            .Where(content => content.ContentMasterType == IncentiveContent.MasterType.Character);

        // key: title, value: (before luck, after luck, gained medal)
        var luckUpDic = new Dictionary<string, Jackpot.Tuple<int, int, int>>();
        foreach (var content in characterContents)
        {
            var charaContentMaster = content.Master as CharacterMaster;
            // Characters not already in the user's list are skipped, so they get no luck-up popup.
            var chara = User.Instance.Characters.FirstOrDefault(c => c.master.id == charaContentMaster.id);
            if (chara == null)
            {
                continue;
            }

            int charaContentJobId = content.ExtraParameter;
            var job = chara.jobs.FirstOrDefault(j => j.master.id == charaContentJobId);
            if (job == null)
            {
                continue;
            }

            var rarity = job.master.rarity_master;
            if (luckUpDic.ContainsKey(content.Title))
            {
                var current = luckUpDic[content.Title];
                int afterLuck = Mathf.Min(current.Item2 + 1, rarity.max_luck);
                int medal = current.Item3 + rarity.convert_medal;
                luckUpDic[content.Title] = new Jackpot.Tuple<int, int, int>(current.Item1, afterLuck, medal);
            }
            else
            {
                int beforeLuck = job.luck;
                int afterLuck = Mathf.Min(beforeLuck + 1, rarity.max_luck);
                luckUpDic.Add(content.Title, new Jackpot.Tuple<int, int, int>(beforeLuck, afterLuck, rarity.convert_medal));
            }
        }

        Action popupAction = null;
        foreach (var pair in luckUpDic)
        {
            string title = pair.Key;
            int beforeLuck = pair.Value.Item1;
            int afterLuck = pair.Value.Item2;
            int gainMedal = pair.Value.Item3;
            // Copies are taken each pass so every lambda captures its own values. The combined
            // delegate opens one popup per title, in dictionary order.
            popupAction += () => PresentBoxLuckupPopup.Open(title, beforeLuck, afterLuck, gainMedal);
        }

        return popupAction;
    }

    /// <summary>
    /// A matching item_m_id has its amount overwritten with the received amount, not added to it.
    /// Unknown items are appended.
    /// </summary>
    private void UpdateUserItems(List<PersonItem> getedItems)
    {
        foreach (var getedItem in getedItems)
        {
            var item = getedItem;
            var ownedItem = User.Instance.Items.Find(i => i.item_m_id == item.item_m_id);
            if (ownedItem != null)
            {
                ownedItem.amount = item.amount;
            }
            else
            {
                User.Instance.Items.Add(item);
            }
        }
    }

    /// <summary>
    /// Characters are matched by stack_id and replaced whole; unmatched ones are appended.
    /// </summary>
    private void UpdateUserCharacters(List<PersonCharacter> getedCharacters)
    {
        foreach (var getedCharacter in getedCharacters)
        {
            var getedChara = getedCharacter;
            int index = User.Instance.Characters.FindIndex(chara => chara.stack_id == getedChara.stack_id);
            if (index >= 0)
            {
                User.Instance.Characters[index] = getedChara;
            }
            else
            {
                User.Instance.Characters.Add(getedChara);
            }
        }
    }

    private void OpenGetPresentPopup(PresentItemInfo[] infoArray, Action onClose)
    {
        // More than one present uses the get-all popup, and one uses the single popup. The second
        // callback plays a sound, and onClose runs the luck-up chain.
        string popupPath = infoArray.Length > 1 ? PopupGetAll : PopupGetSingle;
        CustomPopup.Open(popupPath, popup =>
        {
            var popupController = popup.GetComponent<PresentGetPopupController>();
            popupController.Init(infoArray);
        }, popup =>
        {
            SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayGetS);
        }, onClose, null);
    }

    private void UpdateDrawnInfoList(int pageOffset)
    {
        if (pageOffset < 1)
        {
            Debug.LogWarning("Invalid pageOffset");
            pageOffset = 1;
        }

        // For example, 45 presents on page 3 give startIndex 40 and drawCount min(5, 20) = 5, so
        // entries 40–44 are drawn. A page past the end gives a negative count and an empty page.
        int startIndex = (pageOffset - 1) * PresentBoxController.MaxListCount;
        var infoList = presentItemInfoList;
        int drawCount = Mathf.Min(infoList.Count - startIndex, PresentBoxController.MaxListCount);

        var drawnList = new List<PresentItemInfo>();
        for (int i = 0; i < drawCount; i++)
        {
            drawnList.Add(infoList[i + startIndex]);
        }

        viewModel.DrawnItemInfoList.Edit(drawnList);
    }

    private void UpdateForOpenPresent(PresentItemInfo[] openedInfos)
    {
        // Zero-based index of the last page. For example, 21 presents give 1; opening one leaves
        // 20, which gives 0, so the page resets to 1. Abs makes a count of 0 map to index 0, the
        // same as a count of 1.
        int beforePageIndex = Mathf.Abs(viewModel.PresentCount.Value - 1) / PresentBoxController.MaxListCount;

        var infoList = presentItemInfoList;
        for (int i = 0; i < openedInfos.Length; i++)
        {
            // Removal matches by reference, which works because the opened infos are the same
            // objects that sit in the cached list.
            infoList.Remove(openedInfos[i]);
        }

        viewModel.PresentCount.Value = infoList.Count;

        int afterPageIndex = Mathf.Abs(viewModel.PresentCount.Value - 1) / PresentBoxController.MaxListCount;
        if (beforePageIndex != afterPageIndex)
        {
            currentPage = 1;
        }

        PageUpdate(currentPage);
    }

    /// <summary>
    /// Also serves as the page-change callback registered in FetchPresentList.
    /// </summary>
    private void PageUpdate(int page)
    {
        currentPage = page;
        UpdateDrawnInfoList(currentPage);
    }
}

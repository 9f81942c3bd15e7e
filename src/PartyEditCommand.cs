/*
 * Drives the party-edit scene: it builds one entry for every owned character and job pair, filters
 * and sorts them into a paged list, tracks which entry is compared with the selected slot, and
 * sends the edited party to the server on close. characterList holds every entry, refinedList the
 * filtered and sorted subset, and currentPage chooses the slice written to
 * viewModel.DrawnCharacterList. Setup must run before InitCompletion, because RefineAndSort calls
 * listPageController. Closing copies the party into requests, swaps or replaces the slot, and sets
 * SceneManager.IsReadyLoad in the API callback.
 */
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PartyEditCommand
{
    private PartyEditViewModel viewModel;
    // マネージャー的な使われ方をする一時ドリブンデータ
    private List<PartyEditCharacterInfo> characterList;
    /// <summary>
    /// Null until FetchCharacterList runs, which is why CharacterCount returns 0 in that case.
    /// </summary>
    private List<PartyEditCharacterInfo> refinedList;
    /// <summary>
    /// One-based page number into refinedList.
    /// </summary>
    private int currentPage = 1;

    private static readonly string SortPopupPrefab = "Default/Prefabs/UI/PartyEdit/SortPopup";
    private ItemListPageController listPageController;
    
    private System.Action onChangedCharacter;

    public PartyEditCommand(PartyEditViewModel viewModel, System.Action onChangedCharacter)
    {
        this.viewModel = viewModel;
        this.onChangedCharacter = onChangedCharacter;
        characterList = new List<PartyEditCharacterInfo>();
        viewModel.Init(SelectCancel, PartyEditDetermine);
    }

    public int CharacterCount { get { return refinedList != null ? refinedList.Count : 0; } }

    public void Setup(PartyEditSceneController.PartyEditSceneParams param, ItemListPageController  listPageController)
    {
        FetchCharacterList(param); //全キャラクターをリストに詰める
        this.listPageController  = listPageController;
        // Ceiling division: with a page size of 12 and 25 entries, (25-1)/12+1 = 3; with 0
        // entries, -1/12 truncates to 0, so there is still 1 page.
        int maxPage = (CharacterCount-1) / PartyEditSceneController.ListItemMaxCount + 1;
        listPageController.Init(maxPage, CharacterCount, OnThumbnailPageChange);
    }

    public void InitCompletion(){
        // State and compare page are reset before the first refine, so the bound views start in
        // select mode on the status page.
        viewModel.State.Value = PartyEditEnum.PartyEditState.Select;
        viewModel.ComparePage.Value = PartyEditEnum.ComparePage.Status;
        // The first view shows all jobs sorted by rarity, and this call also draws page 1.
        RefineAndSort(Peldaria.JobKind.full, PartyEditEnum.SortTypeEnum.Rarity);
        PartyEditSceneController.LoadEventEnd();
    }

    public void PartyEditDetermine(){
        CloseScene();
    }

    public void SelectCancel(){
        // ToCharacter is cleared before the state goes back to Select, so OnCloseScene later sees
        // no pending change.
        viewModel.ToCharacter.Value = null;
        viewModel.State.Value = PartyEditEnum.PartyEditState.Select;
    }

    public void OnThumbnailPageChange(int currentPage){
        SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlaySlideIn);
        this.currentPage = currentPage;
        UpdateDrawnItem();
    }

    public void OnComparePageChange(int currentPage){
        SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlaySlideIn);
        int count = System.Enum.GetValues(typeof(PartyEditEnum.ComparePage)).Length;
        // Wraps the page number onto the enum: with two members, page 3 gives (3-1)%2+1 = 2 and
        // page 4 gives 1.
        viewModel.ComparePage.Value = (PartyEditEnum.ComparePage)((currentPage-1) % count + 1);
    }
    
    public void OpenJobChangeScene(){
        PartyEditSceneController.PartyEditSceneParams param = PartyEditSceneController.SceneParam;
        // Needs ToCharacter to be set, which holds only after OpenCompareUI.
        BaseSceneController.BaseParams baseParams = JobChangeSceneController.CreateParams(param.SelectedParty, viewModel.ToCharacter.Value.PersonCharacter, typeof(PartyEditSceneController));
        SceneManager.OpenModalScene(SceneName.JobChange, baseParams);
    }

    public void CloseScene(){
        // The update to the party happens in OnCloseScene, which runs as the close callback.
        SceneManager.CloseModalScene(OnCloseScene);
    }

    public void OpenSortPopup()
    {
        CustomPopup.Open(
            SortPopupPrefab,
            (GameObject obj) => {
                var controller = obj.GetComponent<PartyEditSortController>();
                var view = obj.GetComponent<PartyEditSortView>();

                controller.Init(viewModel);
                view.Init(
                    (Peldaria.JobKind type) => {
                        // The list is rebuilt only when the chosen filter differs from the current
                        // one, and the popup closes either way.
                        if (viewModel.RefineType.Value != type) {
                            RefineAndSort(type, viewModel.SortType.Value);
                        }
                        CustomPopup.Close();
                    },
                    (PartyEditEnum.SortTypeEnum type) => {
                        if (viewModel.SortType.Value != type) {
                            RefineAndSort(viewModel.RefineType.Value, type);
                        }
                        CustomPopup.Close();
                    },
                    CustomPopup.Close
                );
            }
        );
    }

    public void UpdateToCharacterJob(Job job){
        // The job is set on the result of GetClone, and that result is assigned to ToCharacter, so
        // listeners receive it as a new value.
        PartyEditCharacterInfo newToChara = viewModel.ToCharacter.Value.GetClone();
        newToChara.SetJob(job);
        viewModel.ToCharacter.Value = newToChara;
    }

    public void OpenCompareUI(PartyEditCharacterInfo info){
        if(info == null) return;
        // Choosing the selected slot's own character in its current job does nothing, because
        // there is nothing to compare.
        if(info.IsCurrentCharacter && info.IsCurrentJob) return;
        viewModel.ToCharacter.Value = info;
        viewModel.State.Value = PartyEditEnum.PartyEditState.Compare;
    }

    // リストにキャラと職業を全列挙する 
    private void FetchCharacterList(PartyEditSceneController.PartyEditSceneParams param){
        // Cleared first, so calling this again does not add duplicates.
        characterList.Clear();
        Jalvezo.Common.User.Instance.Characters.ForEach(c => {
            c.jobs.ForEach(job => {
                // Party membership is matched on stack_id. slotId is the party index for members
                // and 0 otherwise, so IsCurrentPartyMember is what tells a non-member apart from
                // slot 0.
                var member = param.SelectedParty.characters.Find(chara => chara.stack_id == c.stack_id);
                bool isMember = (member != null);
                int slotId = isMember ? param.SelectedParty.characters.FindIndex(chara => chara.stack_id == c.stack_id) : 0;
                var charaInfo = new PartyEditCharacterInfo(
                    c,
                    job,
                    c.stack_id == param.SelectedCharacter.stack_id,
                    (isMember && member.JobId == job.master.id),
                    isMember,
                    slotId
                );
                characterList.Add(charaInfo);
            });
        });
        // サムネに吐き出すだけのリストも用意しとく
        refinedList = new List<PartyEditCharacterInfo>(characterList);
    }

    private void UpdateDrawnItem(){
        // A page below 1 is raised to 1.
        currentPage = Mathf.Max(currentPage, 1);

        var drawnItemList = new List<PartyEditCharacterInfo>();
        // With a page size of 12, page 3 and 30 entries: startIndex 24 and drawCount 6. A page
        // past the end gives a negative drawCount, which is clamped to 0, so an empty list is
        // drawn.
        int startIndex = (currentPage - 1) * PartyEditSceneController.ListItemMaxCount;
        int drawCount = refinedList.Count - startIndex;
        drawCount = Mathf.Max(drawCount, 0);
        drawCount = Mathf.Min(drawCount, PartyEditSceneController.ListItemMaxCount);

        for(int i = 0; i < drawCount; i++){
            int itemIndex = i + startIndex;
            drawnItemList.Add(refinedList[itemIndex]);
        }
        viewModel.DrawnCharacterList.Edit(drawnItemList);
        // Looked up in the unfiltered list so the slot's character is found even when the filter
        // hides it; the result is null if there is no match.
        viewModel.FromCharacter.Value = characterList.Find(c => c.IsCurrentCharacter && c.IsCurrentJob);
    }

    // シーン終了処理
    private void OnCloseScene(){
        // With no target chosen, nothing is sent and the scene is only marked ready.
        if(viewModel.ToCharacter.Value == null){
            SceneManager.IsReadyLoad = true;
            return;
        }

        var party = PartyEditSceneController.SceneParam.SelectedParty;
        PartyEditCharacterInfo toChara = viewModel.ToCharacter.Value;
        PartyEditCharacterInfo fromChara = viewModel.FromCharacter.Value;

        List<PartyCharacterRequest> list = new List<PartyCharacterRequest>();
        // Rebuilds the party slot by slot as request objects that can be edited.
        for(int i = 0; i < party.characters.Count; i++){
            var c = party.characters[i];
            int sId = (int)c.StackId;
            int jId = c.JobId;
            int aId = (int)c.AccessoryId;
            list.Add(new PartyCharacterRequest(sId, jId, aId));
        }

        // 入れ替え元のキャラのパーティスロット番号
        int clickedCharaIndex = party.characters.FindIndex(c => c.StackId == fromChara.PersonCharacter.stack_id);

        // 入れ替え先が現在パーティ参加キャラならスロットのデータのみ入れ替える
        if(toChara.IsCurrentPartyMember){
            // Swap example: the clicked slot 0 holds A, and target B is in slot 2. After the swap,
            // slot 2 holds A's request. Slot 0 holds B's old request and is then overwritten with
            // B's new job but keeps B's accessory.
            int newCharaIndex = party.characters.FindIndex(c => c.StackId == toChara.PersonCharacter.stack_id);
            PartyCharacterRequest tempParty = list[clickedCharaIndex];
            list[clickedCharaIndex] = list[newCharaIndex];
            list[newCharaIndex] = tempParty;
        }

        // 入れ替え対象のスロットの情報を初期化
        int stackId = (int)toChara.PersonCharacter.stack_id;
        int jobId = (int)toChara.CurrentJob.master.id;
        // A character from outside the party gets accessory 0. A member keeps the accessory that
        // was moved into the clicked slot by the swap.
        int accessoryId = toChara.IsCurrentPartyMember ? list[clickedCharaIndex].accessory_id : 0;
        var newCharaData = new PartyCharacterRequest(stackId, jobId, accessoryId);
        list[clickedCharaIndex] = newCharaData;

        PersonBattlePartyRequest newPartyData = new PersonBattlePartyRequest(party.id, party.page_id, list);

        // The request is serialized to JSON and sent under the party_json key.
        string partyJson = MiniJSON.Json.Serialize(newPartyData.Serialize());
        PartySetResponse newPartyResponse = null;

        Dictionary<string, object> param = new Dictionary<string, object>
        {
            { "party_json", partyJson },
        };

        ApiRequest.Call<PartySetResponse>(
            param,
            response =>
            {
                newPartyResponse = new PartySetResponse(response);
                // The user's parties are replaced by the server's list, and the current party is
                // found again by the edited party's id.
                Jalvezo.Common.User.Instance.Parties = newPartyResponse.parties;
                Jalvezo.Common.User.Instance.PersonInfo.CurrentParty = newPartyResponse.parties.Find(p => p.id == party.id);
                onChangedCharacter();
                // The ready flag is set only inside this response callback, after the user data
                // and onChangedCharacter have been updated.
                SceneManager.IsReadyLoad = true;
            }
        );
    }

    // 精製処理
    private void RefineAndSort(JobKind refineType, PartyEditEnum.SortTypeEnum sortType){
        viewModel.RefineType.Value = refineType;
        viewModel.SortType.Value = sortType;

        if(characterList == null) return;
        if(refineType == JobKind.full){
            // The full filter copies every entry; other filters keep only entries whose JobType
            // matches.
            refinedList = new List<PartyEditCharacterInfo>(characterList);
        } else {
            refinedList = characterList.FindAll(c => c.JobType == refineType);
        }

        refinedList.Sort((PartyEditCharacterInfo a, PartyEditCharacterInfo b) => GetSortCompareNumber(sortType, a, b));

        int maxPage = (CharacterCount-1) / PartyEditSceneController.ListItemMaxCount + 1;
        // The page count is recomputed for the new list size, and the view goes back to page 1.
        listPageController.Init(maxPage);
        currentPage = 1;
        UpdateDrawnItem();
    }

    /// <summary>
    /// Comparator for List.Sort, where a negative result puts a first. Created puts newer jobs
    /// first, Rarity higher first, Character ascending id, and Level higher first. Example: rarity
    /// 5 against 3 gives 3-5 = -2, so the rarer entry comes first.
    /// </summary>
    private int GetSortCompareNumber(PartyEditEnum.SortTypeEnum sortType, PartyEditCharacterInfo a, PartyEditCharacterInfo b){
        int num = 0;
        switch(sortType){
            case PartyEditEnum.SortTypeEnum.Created:
                if(a.CurrentJob.created_at != b.CurrentJob.created_at){
                    num = (a.CurrentJob.created_at > b.CurrentJob.created_at) ? -1 : 1;
                }
                break;
            case PartyEditEnum.SortTypeEnum.Rarity:
                num = b.Rarity - a.Rarity;
                break;
            case PartyEditEnum.SortTypeEnum.Character:
                num = a.CharacterId - b.CharacterId;
                break;
            case PartyEditEnum.SortTypeEnum.Level:
                num = b.CurrentJob.level - a.CurrentJob.level;
                break;
        }
        // 全てのソートにおいて高ランクなら強い
        if(num == 0) num = b.Rarity - a.Rarity;
        if(num == 0) num = a.CurrentJob.master.id - b.CurrentJob.master.id;

        return num;
    }
}

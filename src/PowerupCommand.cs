/*
 * Drives the job power-up screen by filling the shared PowerupViewModel with material item cells,
 * the stone count and exp and luck limits, and by switching which cell views can be pressed.
 * SetPartyCharacter must run before anything that reads Job, because Job is looked up on each read
 * from the stored character and job id. The two request methods check coin or stone stock first.
 * When the check passes they send the API call, and the callback writes the response into
 * User.Instance, rebuilds cells and limits from that new state, and starts the power-up effect.
 * Stones travel through the same cell list as materials, as an item cell whose master id is
 * DummyItemId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using Peldaria;
using Jalvezo.Common;
using static Jalvezo.Common.SoundEvents;

public class PowerupCommand
{
    /// <summary>
    /// Master id of the cell that represents stones rather than a real material; cells with this id
    /// are found and removed by it.
    /// </summary>
    const int DummyItemId = -1;

    PowerupViewModel powerupVM;
    PowerupCharacterView charaModelView;

    /// <summary>
    /// Set by SetPartyCharacter and replaced by UpdateUserCharacter after each successful request;
    /// Job is resolved from this pair every time it is read.
    /// </summary>
    PersonCharacter chara;
    int jobId;

    public PowerupCommand(PowerupViewModel powerupVM, PowerupCharacterView charaModelView)
    {
        this.powerupVM = powerupVM;
        this.charaModelView = charaModelView;
    }

    /// <summary>
    /// キャラクター職業
    /// </summary>
    public Job Job
    {
        // First throws when the character has no job with the stored id, so chara and jobId must
        // belong together.
        get{ return chara.jobs.First(job => job.master.id == jobId); }
    }

    /// <summary>
    /// 保持している素材から職業に使用可能なアイテムをセットする
    /// </summary>
    /// <param name="items">Items.</param>
    public void SetMaterialItems(IEnumerable<PersonItem> items, Job job)
    {
        // 職業に使用可能なアイテムのみ抽出する
        var extractItem = ExtractPowerupItems(items, job);

        // PersonItem を ItemCell に変換する
        var unaggregatedList = CreateItemCell(extractItem);

        // The grid view handles this edit by rebuilding its pages, and the execution view by
        // recalculating the cost.
        powerupVM.ItemCells.Edit(unaggregatedList);

        // The new cells all start with zero selected, so every cell view is made pressable again.
        FocusAll();
    }

    /// <summary>
    /// 保持している石をセットする
    /// </summary>
    /// <param name="stone">Stone.</param>
    public void SetPersonStone(int stone)
    {
        // Setting Value notifies the header view, which shows the count.
        powerupVM.PersonStone.Value = stone;
    }

    /// <summary>
    /// 強化する職業を持っているキャラクターをセットする
    /// </summary>
    /// <param name="chara">Chara.</param>
    public void SetPartyCharacter(PersonCharacter chara, Job job)
    {
        this.chara = chara;
        // Only the id is kept; the Job property looks the job up again on this character.
        jobId = job.master.id;

        // Both calls read Job, so they must come after the two assignments above.
        SetExpOfUntilNextLv();
        SetMaxAddValue(job);
    }

    /// <summary>
    /// 追加可能な最大値を職業に応じてセットする
    /// </summary>
    /// <param name="job">Job.</param>
    public void SetMaxAddValue(Job job)
    {
        // Remaining room below the caps, read from the Job property: max_exp 5000 and exp 3200
        // give 1800.
        powerupVM.MaxAddExp.Value = Job.master.max_exp - Job.exp;
        powerupVM.MaxAddLuck.Value = Job.master.rarity_master.max_luck - Job.luck;
    }

    /// <summary>
    /// 引数のアイテムセルを、既存のリストから更新する
    /// </summary>
    /// <param name="updateCell">Update cell.</param>
    public void UpdateItemCell(ItemCell updateCell)
    {
        // Copies only the selected count onto each cell with the same master id; the grid view
        // then refreshes those cells' count labels.
        powerupVM.ItemCells.Update(
            cell => cell.Master.id == updateCell.Master.id,
            cell => cell.SelectedCount = updateCell.SelectedCount);
    }

    /// <summary>
    /// 石（IDが-1のダミー）を通常のアイテムのように扱うためのアイテムセルを作成
    /// </summary>
    public void AddUniqueStoneCell(int gainExp)
    {
        // Removing any earlier stone cell first keeps one stone cell in the list, carrying the
        // latest gainExp.
        if(powerupVM.ItemCells.Any(cell => cell.Master.id == DummyItemId))
        {
            // 重複を防止
            powerupVM.ItemCells.RemoveAll(cell => cell.Master.id == DummyItemId);
        }

        powerupVM.ItemCells.Add(GetStoneItemCell(gainExp));
    }

    /// <summary>
    /// アイテムセルリストから石を全て削除
    /// </summary>
    public void RemoveStoneCellAll()
    {
        powerupVM.ItemCells.RemoveAll(cell => cell.Master.id == DummyItemId);
    }

    /// <summary>
    /// アイテムセルの選択数をクリアする
    /// </summary>
    public void ClearCellsSelectCount()
    {
        // Only the counts are reset; the cells themselves stay in the list.
        powerupVM.ItemCells.UpdateAll(cell => cell.SelectedCount = 0);
    }

    /// <summary>
    /// フォーカス可能なセルをセットする
    /// </summary>
    /// <param name="cellViews">Cell views.</param>
    public void SetFocusableViews(IEnumerable<BaseItemCellView> cellViews)
    {
        foreach ( var cell in cellViews )
        {
            // Every view is enabled before being stored, so focus starts with all cells pressable.
            cell.IsEnable = true;
        }
        powerupVM.FocusableCellViews.Edit(cellViews);
    }

    /// <summary>
    /// セルにフォーカスを合わせ、それ以外のセルを押下不可にする
    /// </summary>
    /// <param name="cellView">Cell view.</param>
    public void FocusTo(ItemCell cellView)
    {
        // After this, only visible cells whose item matches the pressed cell stay pressable; the
        // grid view reacts by locking paging while any cell is disabled.
        powerupVM.FocusableCellViews.UpdateAll(focusableView => 
            {
                if (!focusableView.IsVisible) 
                {
                    // 非表示のセルは素材追加しない
                    focusableView.IsEnable = false;
                    return; 
                }
                focusableView.IsEnable = focusableView.Cell.Master.id == cellView.Master.id; 
            });
    }

    /// <summary>
    /// 全てのセルが押下可能にする
    /// </summary>
    public void FocusAll()
    {
        powerupVM.FocusableCellViews.UpdateAll(focusableView => focusableView.IsEnable = true);
    }

    /// <summary>
    /// 全てのセルを押下不可にする
    /// </summary>
    public void RemoveFocus()
    {
        powerupVM.FocusableCellViews.UpdateAll(focusableView => focusableView.IsEnable = false);
    }

    /// <summary>
    /// Totals exp and luck from the selected cells, aborts with a sound and a toast when the needed
    /// coin is more than the user owns, and otherwise sends the selected materials.
    /// </summary>
    public void RequestExecPowerupByCoin()
    {
        // 追加経験値・ラック値を算出
        int gainExp = powerupVM.ItemCells
            .Where(cell => cell.Master.effect_type == ItemEffectType.powerup)
            .Select(cell => cell.Master.GetEffectValue(chara.master.id) * cell.SelectedCount)
            .Sum();

        // Same sum as for exp over job_luck_up cells: a cell with effect value 300 and 2 selected
        // adds 600.
        int gainLuck = powerupVM.ItemCells
            .Where(cell => cell.Master.effect_type == ItemEffectType.job_luck_up)
            .Select(cell => cell.Master.GetEffectValue(chara.master.id) * cell.SelectedCount)
            .Sum();

        // 所持金が必要コインを満たしているかを確認
        if ( PowerupUtil.CalcNecessaryCoin (powerupVM.ItemCells) > User.Instance.PersonInfo.coin )
        {
            // The check comes before any request, so nothing is sent while coin is short.
            SoundManager.Instance.PostEvent(Se.Common.PlayYes);
            OpenCoinNotEnoughDialog();
            return;
        }

        // Only cells with a selection are sent; the list of serialized cells is itself
        // JSON-encoded into the material field.
        var materials = powerupVM.ItemCells
            .Where (cell => cell.SelectedCount > 0)
            .Select(cell => cell.Serialize()).ToList();

        var requestParam = new Dictionary<string, object>()
        {
            { "stack_id", chara.stack_id },
            { "job_m_id", Job.master.id },
            { "material", Json.Serialize(materials) }
        };
        SoundManager.Instance.PostEvent (Se.PowerUp.PlayStartPowerup);
        // gainExp and gainLuck were captured before the call, so the effect shows the amounts from
        // the cells as they were selected.
        ApiRequest.Call<CharacterPowerupResponse>(requestParam, response => {
            var res = new CharacterPowerupResponse(response);
            // Must come before SetMaterialItems, because it subtracts the still-selected counts
            // from the inventory; the rebuilt cells then start at zero.
            UpdateUser(res);
            // Cells are rebuilt from the updated inventory, sorted by master id, which also clears
            // all selections and makes every cell pressable again.
            SetMaterialItems(User.Instance.Items.OrderBy(i => i.MasterData.id), Job);
            SetExpOfUntilNextLv();
            SetMaxAddValue(Job);
            UpdateAccessories(res.master_bonus);

            // 強化演出開始する
            PowerupSceneController.Instance.StartPowerupEffect(gainExp, gainLuck);
        });
    }

    /// <summary>
    /// Asks the server to raise the job by gainLv levels; the stock check compares consumeStone
    /// with the view model's stone count, not with User.Instance.
    /// </summary>
    public void RequestExecPowerupByStone(int gainLv, int consumeStone)
    {
        var requestParam = new Dictionary<string, object>()
        {
            { "stack_id", chara.stack_id },
            { "job_m_id", Job.master.id },
            { "level_step", gainLv }
        };

        // 所持石数が必要石量を満たしているかを確認
        if ( powerupVM.PersonStone.Value < consumeStone )
        {
            SoundManager.Instance.PostEvent(Se.Common.PlayYes);
            OpenStoneNotEnoughDialog();
            return;
        }

        SoundManager.Instance.PostEvent (Se.PowerUp.PlayStartPowerup);
        // api 叩く
        ApiRequest.Call<CharacterAddExpByStoneResponse>(requestParam, response => {
            // The exp for the effect is computed next from Job before UpdateUser swaps in the new
            // character: if the total exp for level plus gainLv is 9000 and the current exp is
            // 7500, the effect shows 1500.
            var res = new CharacterAddExpByStoneResponse(response);

            // 演出用の獲得経験値を更新前の職業から算出する
            int exp = JobUtil.CalcTotalExp(Job, Job.level + gainLv) - Job.exp;

            UpdateUser(res);
            SetMaterialItems(User.Instance.Items.OrderBy(i => i.MasterData.id), Job);
            SetExpOfUntilNextLv();
            SetMaxAddValue(Job);
            // UpdateUser has just set the stone count in User.Instance from remain_stone.
            SetPersonStone(User.Instance.PersonInfo.stone);
            UpdateAccessories(res.master_bonus);

            // 強化演出開始する
            PowerupSceneController.Instance.StartPowerupEffect(exp, 0);
        });
    }

    /// <summary>
    /// Opens the master bonus scene as a modal, handing it the character model shown on this screen
    /// and the callback.
    /// </summary>
    public void GotoMasterBonusEffectScene(int characterId, JobMaster targetJobMaster, Action callback)
    {
        // マスターボーナス取得の演出へ
        var param = MasterBonusSceneController.CreateParams( characterId, targetJobMaster, charaModelView.Model, callback );
        SceneManager.OpenModalScene(SceneName.MasterBonus, param);
    }

    List<ItemCell> CreateItemCell(IEnumerable<PersonItem> personItem)
    {
        // Every item starts with zero selected.
        return personItem.Select(item => new ItemCell(item, 0)).ToList();
    }

    IEnumerable<PersonItem> ExtractPowerupItems(IEnumerable<PersonItem> items, Job job)
    {
        return items.Where(item => item.CanConsumeTo(job));
    }

    /// <summary>
    /// Writes the coin result into the user, and for each cell subtracts its selected count from
    /// the inventory item with the same master id, removing the item when the count equals its
    /// amount.
    /// </summary>
    void UpdateUser(CharacterPowerupResponse response)
    {
        UpdateUserCharacter(response.character);
        // Coin is taken from the response, not computed locally.
        User.Instance.PersonInfo.coin = response.current_coin;
        foreach ( var cell in powerupVM.ItemCells )
        {
            var item = User.Instance.Items.Find(i => i.MasterData.id == cell.Master.id);
            if (item.amount == cell.SelectedCount)
            {
                User.Instance.Items.Remove(item);
            } 
            else
            {
                item.amount -= cell.SelectedCount;

            }
        }
    }

    void UpdateUser(CharacterAddExpByStoneResponse response)
    {
        UpdateUserCharacter(response.character);
        User.Instance.PersonInfo.stone = response.remain_stone;
    }

    void UpdateUserCharacter( PersonCharacter updatedCharacter )
    {
        // Replaces both the local character and the entry with the same stack_id in
        // User.Instance.Characters; Job reads from chara, so later calls see the new exp and
        // level.
        chara = updatedCharacter;
        var index = User.Instance.Characters.FindIndex(chara => chara.stack_id == updatedCharacter.stack_id);
        User.Instance.Characters[index] = updatedCharacter;
    }

    void UpdateAccessories( PersonAccessory masterBonus )
    {
        // A null bonus adds nothing.
        if ( masterBonus == null ) return;
        User.Instance.Accessories.Add(masterBonus);
    }

    void SetExpOfUntilNextLv()
    {
        powerupVM.ExpOfUntilNextLv.Value = Job.ExpOfUntilNextLv;
    }

    ItemCell GetStoneItemCell( int gainExp )
    {
        // The stone item is of powerup type with effect value gainExp and a count of 1, so the exp
        // sums count gainExp once, like a single selected material.
        var stone = new PersonItem( DummyItemId , 0 , 0 );
        var stoneMaster = new ItemMaster(DummyItemId, string.Empty, 0, JobKind.full, ItemEffectType.powerup, gainExp, string.Empty, string.Empty, 0);
        return new ItemCell ( stone , stoneMaster , 1 );
    }

    void OpenCoinNotEnoughDialog()
    {
        Toast.Open ( Localizer.Translate ( DictionaryKeys.PowerUp.DisableLevelupLackCoin ) );
    }

    /// <summary>
    /// Asks whether to open the stone shop; either answer closes the popup and drops the stone
    /// cell, and the count is refreshed only after a successful purchase.
    /// </summary>
    void OpenStoneNotEnoughDialog()
    {
        // 石の購入処理及び、純粋な石の数に更新をかけるコールバック
        var okButton = new PopupButton( Localizer.Translate ( DictionaryKeys.Common.Yes ) , 
            () => 
            {
                // 石ショップを開く
                StoneShopPopupManager.Instance.Open(state => {
                    if (state == BillingState.PurchaseSuccess) {
                        // 石の購入に成功したときのみ、石を数を更新する
                        SetPersonStone(User.Instance.PersonInfo.stone);
                    }
                    // The popup is closed and the stone cell removed whatever the purchase state
                    // was.
                    CustomStackPopupManager.Instance.Close();
                    RemoveStoneCellAll();
                });
            } );

        // 石の購入キャンセル時に、強化用に追加した石のアイテムを削除するコールバック
        var noButton = new PopupButton( Localizer.Translate ( DictionaryKeys.Common.No ) , 
            () => 
            {
                CustomStackPopupManager.Instance.Close();
                RemoveStoneCellAll();
            } );

        var title = Localizer.Translate ( DictionaryKeys.PowerUp.DisableLevelupLackStoneConfirmGoShop );

        CustomStackPopupManager.Instance.OpenCommonPopup ().Initialize (title, noButton, okButton);
    }
}

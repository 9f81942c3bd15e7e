/*
 * Drives the accessory-equip screen for one party character. The view forwards clicks here, and
 * this class pages, filters and sorts the list held by the list controller, asks for confirmation,
 * and sends equip, remove or swap requests. Filter and sort choices live in the shared view model:
 * UpdateList rebuilds ViewList from them, and UpdateListItem pushes one page of it into ListItems.
 * A successful request replaces User.Instance.Parties with the server's reply before its callback
 * runs. Success toasts and error popups are both handed CloseEquip, which closes the modal scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;
using DictionaryKeys = Jalvezo.Common.DictionaryKeys;

public class AccessoryEquipCommand
{
	public AccessoryEquipCommand(AccessoryEquipViewModel viewModel, AccessoryEquipListController listController, AccessoryEquipConfirmController confirmController, PartyCharacter character, long partyId)
	{
		this.viewModel = viewModel;
		this.listController = listController;
		this.confirmController = confirmController;
		this.character = character;
		this.partyId = partyId;
	}

	AccessoryEquipViewModel viewModel;

	AccessoryEquipListController listController;

	AccessoryEquipConfirmController confirmController;

	PartyCharacter character;

	/// <summary>
	/// Id of the party, not its index. It is sent with each equip request and used to find the
	/// party in User.Instance.Parties for swaps.
	/// </summary>
	long partyId;

	/// <summary>
	/// Replaces the character used by later confirmations and requests; its ids are read only when
	/// a request is sent.
	/// </summary>
	public void SetCharacter(PartyCharacter character)
	{
		this.character = character;
	}

	/// <summary>
	/// リストのアイテムを更新.
	/// </summary>
	/// <param name="pageNum"></param>
	public void UpdateListItem(int pageNum)
	{
		var viewAccessoryList = this.listController.ViewList;

		// With nothing to show, the page is cleared with an empty list and the paging math below
		// is skipped.
		if (viewAccessoryList.Count == 0)
		{
			this.viewModel.ListItems.Edit(new List<BaseAccessoryListController.AccessoryDetail>());
			return;
		}

		// Pages start at 1. For pageNum 2, MaxItem 10 and 15 entries, startNum is 10 and itemTotal
		// is min(10, 5) = 5, so entries 10 to 14 are shown.
		var startNum = (pageNum - 1) * this.listController.MaxItem;
		var itemTotal = Mathf.Min(this.listController.MaxItem, viewAccessoryList.Count - startNum);

		List<BaseAccessoryListController.AccessoryDetail> pageItems = null;

		// リストを更新
		pageItems = viewAccessoryList.GetRange(startNum, itemTotal);

		this.viewModel.ListItems.Edit(pageItems);
	}

	public void SelectAccessory(BaseAccessoryListController.AccessoryDetail accessory)
	{
		this.confirmController.Show();
		// Show runs before Init. The panel gets the character's current accessory info and the
		// picked accessory, and the accept callback captures that accessory.
		this.confirmController.Init(this.character.AccessoryInfo, accessory.Accessory, () => this.OnClickConfirmAllow(accessory), null);
	}

	public void RemoveAccessory()
	{
		// No only closes the popup. Yes sends an equip request with accessory id 0, which the
		// scene reads as no accessory, and closes the popup without waiting for the reply.
		CommonPopup.Instance.Open(Localizer.Translate(DictionaryKeys.Accessory.ConfirmRemoveEquipment), new PopupButton(Localizer.Translate(DictionaryKeys.Common.No), () => CommonPopup.Instance.Close()), new PopupButton(Localizer.Translate(DictionaryKeys.Common.Yes), () =>
		{
            var castoffMessage = Localizer.Translate(DictionaryKeys.Accessory.FinishRemoveEquipment);
			this.RequestEquip(0L, () =>
			{
				Toast.Open(castoffMessage, this.CloseEquip, false, null);
			});
			CommonPopup.Instance.Close();
		}));
	}

	/// <summary>
	/// リストの表示内容を再更新.
	/// </summary>
	public void UpdateList()
	{
		// Both lookups use the dictionary indexer, so each current type must be a key of its
		// dictionary; the scene sets Newest and All before the first call.
		var whereMethod = AccessoryWhereUtil.PredicateDict[this.viewModel.CurrentWhereType.Value];
		var keySelector = AccessorySortUtil.KeySelectorDict[this.viewModel.CurrentSortType.Value];

		// Filters the full AccessoryList, orders it by the chosen key with the largest first, and
		// stores the result as ViewList. Paging then restarts at page 1.
		listController.ViewList = listController.AccessoryList
			.Where(detail => whereMethod(detail.Accessory))
			.OrderByDescending(detail =>
	            keySelector(detail.Accessory))
			.ToList();

		this.UpdateListItem(1);
	}

	public void OpenSortDialog()
	{
		// The dialog gets the current sort and filter types and passes the picked ones back
		// through CloseSortDialog.
		CustomPopup.Open("Default/Prefabs/UI/Common/AccessorySortDailog", (go) =>
		{
			go.GetComponent<AccessorySortDialog>().Initialize(this.viewModel.CurrentSortType.Value, this.viewModel.CurrentWhereType.Value, CloseSortDialog);
		});

	}

	/// <summary>
	/// Closes the modal scene first, then any common popup still open.
	/// </summary>
	public void CloseEquip()
	{
		SceneManager.CloseModalScene();
		if (CommonPopup.Instance.IsShowPopup)
		{
			CommonPopup.Instance.Close();
		}
	}

	void CloseSortDialog(AccessoryWhereUtil.Type whereType, AccessorySortUtil.Type sortType)
	{
		// If neither choice changed, the list is left as it is. Otherwise both values are stored
		// before UpdateList reads them.
		if (this.viewModel.CurrentSortType.Value == sortType && this.viewModel.CurrentWhereType.Value == whereType)
		{
			// 変更なしで戻った場合
			CustomPopup.Close();

			return;
		}

		// 値を更新
		this.viewModel.CurrentSortType.Value = sortType;
		this.viewModel.CurrentWhereType.Value = whereType;

		// リストを更新
		this.UpdateList();

		CustomPopup.Close();
	}

	void OnClickConfirmAllow(BaseAccessoryListController.AccessoryDetail equipAccessory)
	{
		// Picking the accessory the character already wears does nothing.
		if (equipAccessory.Accessory.id == this.character.accessory_id)
		{
			// 装備中のアクセサリの場合
			return;
		}

        // The message is built before branching, so both the swap and the plain equip toast show
        // it.
        var equippedMessage = Localizer.Translate(DictionaryKeys.Accessory.FinishEquipAccessory, equipAccessory.Accessory.MasterData.Name);

		// An accessory worn by another character in this party needs a second confirmation that
		// names that character. It is then moved by RequestExchange instead of RequestEquip.
		if (equipAccessory.IsEquip)
		{
			// 他のキャラに装備されていたアクセサリと交換
        	var party = User.Instance.Parties.First(pt => pt.id == this.partyId);
            var chara = party.characters.First(pc => pc.AccessoryId == equipAccessory.Accessory.id);
            var name = chara.CharacterInfo.master.Name;

            var exchangeMessage = Localizer.Translate(DictionaryKeys.Accessory.ConfirmExchangeAccessory, name);

            // translate
            var yesText = Localizer.Translate(DictionaryKeys.Common.Yes);
            var noText = Localizer.Translate(DictionaryKeys.Common.No);

			// The last argument gives the popup an action that hides the confirm panel.
			CommonPopup.Instance.Open(exchangeMessage,
				new PopupButton(noText, () => CommonPopup.Instance.Close()),
				new PopupButton(yesText, () =>
				{
					this.RequestExchange(equipAccessory.Accessory.id, () =>
					{
						Toast.Open(equippedMessage, this.CloseEquip, false, null);
					});
					CommonPopup.Instance.Close();
				}),
				() => this.confirmController.Hide()
			);
		}
		else
		{
			// アクセサリを装備
			this.RequestEquip(equipAccessory.Accessory.id, () =>
			{
				Toast.Open(equippedMessage, this.CloseEquip, false, null);
				SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayEquip);
			});
		}

	}

	/// <summary>
	/// Sends the party, character, job and accessory ids in one request; accessory id 0 removes the
	/// accessory. On success the cached party list is replaced and responseEvent runs if it is set.
	/// Error codes listed in CreateErrorHandler open popups.
	/// </summary>
	void RequestEquip(long equipAccessoryId, System.Action responseEvent)
	{
		// リクエストのパラメータ
		var reqParam = new Dictionary<string, object>
		{
			{ "party_id", this.partyId },
			{ "character_id", this.character.stack_id },
			{ "job_m_id", this.character.job_m_id },
			{ "accessory_id", equipAccessoryId }
		};

		// リクエストを送る
		ApiRequest.Call<PartyUpdateCharacterResponse>(reqParam, response =>
		{
			var res = new PartyUpdateCharacterResponse(response);

			// 所持パーティリストを更新
			User.Instance.Parties = res.parties;

			if (responseEvent != null)
			{
                responseEvent();
            }
		}, CreateErrorHandler());
	}

	/// <summary>
	/// Rewrites the whole party instead of one character. The current wearer's accessory_id is set
	/// to 0 and the selected character's to the new id. Every character is then serialized into
	/// party_json together with the party's id and page_id. No error handler is passed here, unlike
	/// RequestEquip.
	/// </summary>
	void RequestExchange(long equipAccessoryId, System.Action callback)
	{
		// 交換対象のパーティを取得
		var party = User.Instance.Parties.First(pt => pt.id == this.partyId);
		var charaList = party.characters;

		// 現在装備しているキャラのアイテムIDを0にする
		var equipChara = charaList.First(chara => chara.AccessoryId == equipAccessoryId);
		equipChara.accessory_id = 0;

		// 現在選択しているキャラのアイテムIDを更新
		var target = charaList.First(chara => chara.StackId == this.character.StackId);
		target.accessory_id = equipAccessoryId;
		
		var jsonString = MiniJSON.Json.Serialize(new Dictionary<string, object>
		{
			{ "id", party.id },
			{ "page_id", party.page_id },
			{ "party_characters", charaList.Select(chara => chara.Serialize()).ToList() }
		});

		var reqParam = new Dictionary<string, object>
		{
			{ "party_json", jsonString }
		};

		// リクエストを送る
		ApiRequest.Call<PartySetResponse>(reqParam, response =>
		{
			var res = new PartySetResponse(response);

			// 所持パーティリストを更新
			User.Instance.Parties = res.parties;

			callback();
		});
	}

	/// <summary>
	/// Maps server error codes to popups whose close button calls CloseEquip, so closing any of
	/// them leaves the screen.
	/// </summary>
	Dictionary<ErrorCode, System.Action> CreateErrorHandler()
	{
		return new Dictionary<ErrorCode, Action>
		{
			{ErrorCode.INVALID_CHARACTER, this.InvalidCharacterError},
			{ErrorCode.INVALID_JOB_TARGET, this.InvalidJobError},
			{ErrorCode.ACCESSORY_TYPE_MISMATCH, this.AccessoryTypeMismatchError},
		};
	}

	void InvalidCharacterError()
	{
		CommonPopup.Instance.Open("キャラクターの指定が間違っています", this.CreateCloseButton("閉じる"));
	}

	void InvalidJobError()
	{
		CommonPopup.Instance.Open("ジョブの指定が間違っています", this.CreateCloseButton("閉じる"));
	}

	void AccessoryTypeMismatchError()
	{
		CommonPopup.Instance.Open("キャラクターとアクセサリの\n組み合わせが間違っています", this.CreateCloseButton("閉じる"));
	}

	PopupButton CreateCloseButton(string text)
	{
		return new PopupButton(text, CloseEquip);
	}
}

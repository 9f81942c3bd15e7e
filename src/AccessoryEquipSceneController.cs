/*
 * Opens the accessory-equip modal scene. SceneLoadEvent caches the parameters before loading, and
 * OnStart reads them back to build the view model and command and wire up the view, list and sort
 * button. It then shows the currently equipped accessory, fills the list and lets the scene fade
 * in. While the confirm panel is open, closing the modal dismisses the panel instead of the scene.
 */
using System;
using Daughters;
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class AccessoryEquipSceneController : ModalSceneController
{
	/// <summary>
	/// パラメータクラス.
	/// </summary>
	public class AccessoryEquipParams : BaseParams
	{
		public AccessoryEquipParams(int partyIndex, PartyCharacter character)
		{
			this.PartyIndex = partyIndex;
			this.Character = character;
		}

		public int PartyIndex { get; private set; }
		public PartyCharacter Character { get; private set; }
	}

	/// <summary>
	/// Stores the parameters under CacheKey for OnStart, then marks the scene ready to load.
	/// </summary>
	public static void SceneLoadEvent(BaseParams param)
	{
		var cache_params = param as AccessoryEquipParams;
		Jackpot.ApplicationCache.Instance.Set(CacheKey, cache_params);

		SceneManager.IsReadyLoad = true;
	}

	[ObjectLabel("アクセ合成選択画面のView", typeof(AccessoryEquipView))]
	[SerializeField]
	AccessoryEquipView view;

	[SerializeField, ObjectLabel("リストの制御コンポーネント", typeof(AccessoryEquipListController))]
	AccessoryEquipListController listController;

	[ObjectLabel("装備品の詳細表示", typeof(AccessoryDetailBaseController))]
	[SerializeField] AccessoryDetailBaseController equipAccessoryController;

	[SerializeField, ObjectLabel("選択確認画面の制御コンポーネント", typeof(AccessoryEquipConfirmController))]
	AccessoryEquipConfirmController confirmController;
	
	[SerializeField, ObjectLabel("ソートボタンの制御コンポーネント", typeof(AccessorySortButtonViewController))]
	AccessorySortButtonViewController sortButtonController;

	AccessoryEquipViewModel viewModel;

	AccessoryEquipCommand command;

	PartyCharacter character;

	private static readonly string CacheKey = "AccessoryEquipParamsKey";

	protected override void OnAwake()
	{
		IsShowHeader = false;
	}

	protected override void OnStart()
	{
		var param = Jackpot.ApplicationCache.Instance.Get<AccessoryEquipSceneController.AccessoryEquipParams>(CacheKey);
		// Without cached parameters nothing is set up and IsReadyFadeIn is left unset.
		if (param == null)
		{
			return;
		}

		this.character = param.Character;

		viewModel = new AccessoryEquipViewModel();
		// The command gets the party's id, looked up from PartyIndex in User.Instance.Parties.
		command = new AccessoryEquipCommand(viewModel, listController, confirmController, character, Jalvezo.Common.User.Instance.Parties[param.PartyIndex].id);

		view.Init(command);

		// An AccessoryId of 0 means nothing is equipped; that decides whether the detail panel is
		// filled or emptied.
		var isEquip = this.character.AccessoryId != 0L;
		command.SetCharacter(this.character);
		SetEquipAccessory(isEquip);

		// リストを初期化
		this.listController.Init(view, isEquip, param.PartyIndex, this.character);
		// リストを紐付け
		this.listController.Bind(this.viewModel);

		// The sort and filter types must be set before UpdateList, which looks them up in
		// dictionaries.
		InitSort();

		this.command.UpdateList();

		SceneManager.IsReadyFadeIn = true;
	}

	public static AccessoryEquipParams CreateParams(int partyIndex, PartyCharacter character)
	{
		return new AccessoryEquipParams(partyIndex, character);
	}

	protected override void CloseModal()
	{
		if(this.confirmController.IsShow)
		{
			// Back while confirming only dismisses the panel, as its deny button would.
			this.confirmController.OnClickDenyButton();
			return;
		}

		base.CloseModal();
	}

	void SetEquipAccessory(bool isEquip)
	{
		if(isEquip)
		{
			equipAccessoryController.Init(this.character.AccessoryInfo);
		}
		else
		{
			equipAccessoryController.SetEmpty();
		}
	}

	void InitSort()
	{
		// Binding comes before the assignment so the sort button is told about Newest.
		this.viewModel.CurrentSortType.Bind(this.sortButtonController.OnChangedSortType);
        this.viewModel.CurrentSortType.Value = AccessorySortUtil.Type.Newest;

        this.viewModel.CurrentWhereType.Value = AccessoryWhereUtil.Type.All;
	}

}

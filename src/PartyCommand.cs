/*
 * Turns input on the party screen into changes to the shared PartyViewModel and to the saved user
 * state. Setup must run first: it rebuilds the party list from the user's parties, then requests
 * the 3D model update with UpdateCurrentIndex as its completion callback, so the current indices
 * are re-applied once the models have loaded. The switch methods play a sound and move the party
 * or character index. SetCurrentParty writes the selected party back to the user.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvezo.Common;
using UnityEngine;

public class PartyCommand
{
	private PartyViewModel viewModel;

	public PartyCommand(PartyViewModel viewModel)
	{
		this.viewModel = viewModel;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Setup()
	{
		FetchParties();
		viewModel.RunUpdate3dModelsFunc(UpdateCurrentIndex);
	}

	/// <summary>
	/// 左にパーティを切り替える
	/// </summary>
	public void SwitchThePartyToLeft()
	{
		SwitchTheParty(PartyEnum.SwitchDirectionEnum.Left);
	}

	/// <summary>
	/// 右にパーティを切り替える
	/// </summary>
	public void SwitchThePartyToRight()
	{
		SwitchTheParty(PartyEnum.SwitchDirectionEnum.Right);
	}

	/// <summary>
	/// 現在のキャラクターアニメーションを再生する
	/// </summary>
	public void RunCurrentCharacterAnimation()
	{
		viewModel.ClickCurrentCharacter();
	}

	/// <summary>
	/// 左にキャラクターtを変更する
	/// </summary>
	public void SwitchTheCharacterToLeft()
	{
		SwitchTheCharacter(PartyEnum.SwitchDirectionEnum.Right);
	}

	/// <summary>
	/// 右にキャラクターを変更する
	/// </summary>
	public void SwitchTheCharacterToRight()
	{
		SwitchTheCharacter(PartyEnum.SwitchDirectionEnum.Left);
	}

	/// <summary>
	/// 現在位置のインデックスを更新する
	/// </summary>
	public void UpdateCurrentIndex()
	{
		viewModel.ForceUpdateCurrentPartyIndex();
		viewModel.ForceUpdateCurrentCharacterIndex();
	}

	/// <summary>
	/// 現在のパーティを保存する
	/// </summary>
	public void SetCurrentParty()
	{
		// Writes to the user only when the selected party's id differs from the saved one.
		var currentPartyId = User.Instance.PersonInfo.CurrentParty.id;
		var currentPartyInfoId = viewModel.CurrentPartyInfo.PersonBattleParty.id;

		if (currentPartyId == currentPartyInfoId)
		{
			return;
		}

		User.Instance.PersonInfo.CurrentParty = viewModel.CurrentPartyInfo.PersonBattleParty;
	}

	/// <summary>
	/// パーティリストを取得する
	/// </summary>
	private void FetchParties()
	{
		var personBattleParty = User.Instance.Parties;
		var partyInfoList = new List<PartyInfo>();
		// Builds one PartyInfo per user party and refills the view model's existing list in place,
		// rather than assigning a new list.
		foreach (var e in personBattleParty.ToArray())
		{
			var info = new PartyInfo(e);
			partyInfoList.Add(info);
		}
		viewModel.PartyInfoList.Clear();
		viewModel.PartyInfoList.AddRange(partyInfoList);
	}

	/// <summary>
	/// インデックスをセットする
	/// </summary>
	private void SetCurrentIndexs(int partyIndex, int characterIndex)
	{
		viewModel.SetCurrentPartyIndex(partyIndex);
		viewModel.SetCurrentPartyCharacterIndex(characterIndex);
	}

	/// <summary>
	/// パーティを切り替える
	/// </summary>
	private void SwitchTheParty(PartyEnum.SwitchDirectionEnum direction)
	{
		SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlaySlideIn);

		var index = viewModel.CurrentPartyIndex;
		// Adds the direction's integer value with no wrapping here, unlike SwitchTheCharacter.
		viewModel.SetCurrentPartyIndex(index + (int)direction);
	}

	/// <summary>
	/// パーティキャラクターを切り替える
	/// </summary>
	private void SwitchTheCharacter(PartyEnum.SwitchDirectionEnum direction)
	{
		SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlaySlideOut);

		var index = viewModel.CurrentPartyCharacterIndex;
		// Wraps around the three characters: a result below 0 becomes MaxCharacterIndex (2), and
		// one above 2 becomes 0. Example: index 2 stepped by +1 gives 3, which wraps to 0.
		index += (int)direction;
		if (index < 0)
		{
			index = PartyInfo.MaxCharacterIndex;
		}
		if (index > PartyInfo.MaxCharacterIndex)
		{
			index = 0;
		}
		viewModel.SetCurrentPartyCharacterIndex(index);
	}
}

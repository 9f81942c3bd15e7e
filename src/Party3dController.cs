/*
 * Shows the 3D models of party characters in three slots and animates them when the selected party
 * or character changes. Init builds the slot lookup and hands RunCharacterAnimation and
 * UpdateModels to the view model as callbacks. UpdateModels starts loading any model not yet in
 * modelDict and drops models that no longer belong to any party. modelDict is shared state: a key
 * gets a null value when its load starts and the loaded GameObject when the load callback fires,
 * so the draw, move and animation code skip null entries. Init must run before the other public
 * methods, because both dictionaries are created there.
 */
using System;
using Daughters;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Party3dController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake to the instance being woken; nothing else here assigns it.
	/// </summary>
	public static Party3dController Instance { get; private set; }

	[SerializeField]
	private GameObject container;
	[SerializeField]
	private GameObject centerSlot;
	[SerializeField]
	private GameObject rightSlot;
	[SerializeField]
	private GameObject leftSlot;
	[SerializeField]
	private GameObject leaderEffect;

	/// <summary>
	/// Maps each of the three position values to its slot object; filled once in Init.
	/// </summary>
	private Dictionary<PartyEnum.PositionIndexEnum, GameObject> slotDict;
	/// <summary>
	/// A null value means the model's load has started but not finished. Lookups use ModelInfo
	/// objects built separately by each PartyCharacterInfo, so they find these keys only through
	/// CharacterModelInfo's own equality.
	/// </summary>
	private Dictionary<CharacterModelInfo, GameObject> modelDict;
	private PartyViewModel viewModel;

	/// <summary>
	/// Sideways distance the container slides when switching parties.
	/// </summary>
	private static readonly float MoveOffset = 7f;
	/// <summary>
	/// Full duration of a slide; the party switch spends half of it going out and half coming back.
	/// </summary>
	private static readonly float MoveTime = 0.24f;
	/// <summary>
	/// Used both as the Animator trigger and as the state name that blocks a retrigger.
	/// </summary>
	private static readonly string PlayAnimationName = "attack";

	public void Init(PartyViewModel viewModel)
	{
		this.viewModel = viewModel;
		slotDict = new Dictionary<PartyEnum.PositionIndexEnum, GameObject>();
		slotDict.Add(PartyEnum.PositionIndexEnum.Center, centerSlot);
		slotDict.Add(PartyEnum.PositionIndexEnum.Right, rightSlot);
		slotDict.Add(PartyEnum.PositionIndexEnum.Left, leftSlot);
		modelDict = new Dictionary<CharacterModelInfo, GameObject>();

		viewModel.SetClickCurrentCharacterFunc(RunCharacterAnimation);
		viewModel.SetUpdate3dModelsFunc(UpdateModels);
	}

	/// <summary>
	/// 現在のパーティ情報を更新
	/// </summary>
	public void UpdateCurrentParty(int oldIndex, int currentIndex)
	{
		// Reduces the step to one slot. A jump larger than one, which happens when the index
		// wraps, becomes a single step of the opposite sign. Example with five parties: old 4,
		// current 0 gives -4, and -4 / -4 = 1, so the slide goes right.
		var toIndex = currentIndex - oldIndex;
		if (Mathf.Abs(toIndex) > 1)
		{
			toIndex /= -Mathf.Abs(toIndex);
		}
		// An unchanged index snaps the container home and redraws without animation.
		if (toIndex == 0)
		{
			container.transform.localPosition = Vector3.zero;
			DrawCurrentPartyModel();
			return;
		}

		// Slides out to tran over half of MoveTime, jumps almost instantly to -tran, and swaps
		// which models are visible. It then slides back to zero over the other half, so the new
		// party seems to enter from the far side.
		var tran = Vector3.right * toIndex * MoveOffset;
		TransitionManager.Instance.MoveTo(container, tran, MoveTime * 0.5f, () =>
			{
				TransitionManager.Instance.MoveTo(container, -tran, 0.01f, () =>
					{
						DrawCurrentPartyModel();
						TransitionManager.Instance.MoveTo(container, Vector3.zero, MoveTime*0.5f);
					});
			});
	}

	/// <summary>
	/// 現在のパーティモデルを描画
	/// </summary>
	public void DrawCurrentPartyModel()
	{
		// Hides every loaded model, then shows only the current party's models. Other parties'
		// models stay loaded but inactive.
		foreach (var model in modelDict.Values)
		{
			if (model != null) model.SetActive(false);
		}

		var modelInfoList = viewModel.CurrentPartyInfo.CharacterInfoList.Select(info => info.ModelInfo);
		foreach (var modelInfo in modelInfoList)
		{
			// Characters whose load was never started are skipped here, and null entries, whose
			// load is still running, are skipped below.
			if (!modelDict.ContainsKey(modelInfo))
			{
				continue;
			}

			if (modelDict[modelInfo] != null)
			{
				modelDict[modelInfo].SetActive(true);
			}
		}
	}

	/// <summary>
	/// 選択しているキャラクター情報を更新
	/// </summary>
	public void UpdateCurrentCharacter(int oldIndex, int currentIndex)
	{
		// Moves each loaded model of the current party from the slot it held under oldIndex to the
		// slot it takes under currentIndex.
		foreach (var charaInfo in viewModel.CurrentPartyInfo.CharacterInfoList)
		{
			if (!modelDict.ContainsKey(charaInfo.ModelInfo) || modelDict[charaInfo.ModelInfo] == null)
			{
				continue;
			}

			var model = modelDict[charaInfo.ModelInfo];
			var oldSlot = slotDict[GetPositionIndex(charaInfo.MyIndex, oldIndex)];
			var currentSlot = slotDict[GetPositionIndex(charaInfo.MyIndex, currentIndex)];

			// Unity.AddChild is called with the old slot first. Assigning transform.parent then
			// keeps the world position, as Unity does by default, so tweening local position to
			// zero glides the model from the old slot into the new one.
			Unity.AddChild(oldSlot, model);
			model.transform.parent = currentSlot.transform;
			model.transform.localRotation = Quaternion.identity;
			TransitionManager.Instance.MoveTo(model, Vector3.zero, MoveTime);

			// The single leader effect follows the leader's model in the same way.
			if (charaInfo.IsLeader)
			{
				Unity.AddChild(oldSlot, leaderEffect);
				leaderEffect.transform.parent = currentSlot.transform;
				leaderEffect.transform.localRotation = Quaternion.identity;
				TransitionManager.Instance.MoveTo(leaderEffect, Vector3.zero, MoveTime);
			}
		}
	}

	/// <summary>
	/// モデル個体を取得
	/// </summary>
	public GameObject GetCharacterModel(CharacterModelInfo info)
	{
		// Returns null both for characters never requested and, through the stored placeholder,
		// for models still loading.
		if (!modelDict.ContainsKey(info))
		{
			return null;
		}
		var model = modelDict[info];
		return model;
	}

	/// <summary>
	/// モデルの更新作業
	/// </summary>
	private void UpdateModels(Action callback)
	{
		// RemoveWasteModel is called as soon as CreateCharacterModel returns, without waiting for
		// the load callback. On completion the caller's callback runs before the scene is told
		// that loading has ended.
		CreateCharacterModel(() =>
			{
				callback.Invoke();
				OnLoadCharacterModelFinished();
			});
		RemoveWasteModel();
	}

	/// <summary>
	/// モデル生成作業
	/// </summary>
	private void CreateCharacterModel(Action callback)
	{
		// Requests models for every party, not only the current one, so later party switches only
		// toggle visibility.
		var partyInfoList = viewModel.PartyInfoList;
		var itemList = GetLoadItemList(partyInfoList);
		LoadCharacterModel(itemList, callback);
	}

	/// <summary>
	/// ローディング用のアイテムリストを取得
	/// </summary>
	private List<ILoadItem> GetLoadItemList(List<PartyInfo> partyInfoList)
	{
		var itemList = new List<ILoadItem>();

		foreach (var partyInfo in partyInfoList)
		{
			for (var i = 0; i < partyInfo.CharacterInfoList.Count; i++)
			{
				var charaInfo = partyInfo.CharacterInfoList[i];
				// A key already present, whether loaded or still loading, is not requested again.
				// Because CreateLoadItem adds its key at once, a character that appears in two
				// parties is also loaded only once in a pass.
				if (modelDict.ContainsKey(charaInfo.ModelInfo))
				{
					continue;
				}

				itemList.Add(CreateLoadItem(charaInfo));
			}
		}

		return itemList;
	}

	/// <summary>
	/// 生成のロードアイテムを取得
	/// </summary>
	private CharacterLoadItem CreateLoadItem(PartyCharacterInfo cInfo)
	{
		// The model is created under the slot for its position relative to the current character
		// index, the same mapping UpdateCurrentCharacter uses.
		var slot = slotDict[GetPositionIndex(cInfo.MyIndex, viewModel.CurrentPartyCharacterIndex)];
		var keyModelInfo = new CharacterModelInfo(cInfo.PartyCharacter);
		// The null placeholder marks the load as started; the load callback replaces it with the
		// created object.
		modelDict.Add(keyModelInfo, null);
		var item = LoadItemHelper.GetPartyCharacterLoadItem(ResourceFormat.Bundle,
			cInfo.PartyCharacter, slot.transform, true, LayerMask.NameToLayer("3D"), LayerMask.NameToLayer("Unit"), (go, chara) =>
			{
				modelDict[keyModelInfo] = go;
			});
		return item;
	}

	/// <summary>
	/// モデルを生成
	/// </summary>
	private void LoadCharacterModel(List<ILoadItem> itemList, Action callback = null)
	{
		// Wraps the optional callback in a null check on the sequence's finish event, then starts
		// the download and load.
		var sequence = LoadSequence.Create(LifeTimeEnum.Short, CategoryEnum.Party);
		sequence.AddLoadItems(itemList);
		sequence.OnLoadFinished = () =>
			{
				if (callback != null)
				{
					callback.Invoke();
				}
			};
		sequence.ExecDownloadAndLoad();
	}

	private void OnLoadCharacterModelFinished()
	{
		Debug.Log("OnCreateCharacterModelFinished");

		// Closes the loading view if it is shown and lets the scene fade in.
		PartySceneController.LoadEventEnd();
	}

	/// <summary>
	/// 不要なモデルを削除する
	/// </summary>
	private void RemoveWasteModel()
	{
		var partyInfoList = viewModel.PartyInfoList;
		var cInfoList = new List<CharacterModelInfo>();
		// Collects the model keys of every party. Any dictionary key not among them, loaded or
		// still a placeholder, is destroyed and removed.
		partyInfoList.ForEach(p => p.CharacterInfoList.ForEach(c => cInfoList.Add(c.ModelInfo)));
		var removeKeyList = modelDict.Keys.Except(cInfoList).ToList();
		foreach (var key in removeKeyList)
		{
			Destroy(modelDict[key]);
			modelDict.Remove(key);
		}
	}

	/// <summary>
	/// 現在のインデックスからポジションのインデックスを取得する
	/// </summary>
	private PartyEnum.PositionIndexEnum GetPositionIndex(int selfIndex, int currentIndex)
	{
		// Maps a character's own index to a position relative to the selected character, wrapping
		// with MaxCharacterCount (3). Example: self 0, current 1 gives -1, plus 3 is 2; self 2,
		// current 0 gives 2. For indices 0 to 2 the result stays in 0 to 2, and 0 means the
		// selected character itself.
		var pos = selfIndex - currentIndex;
		if (pos < 0)
		{
			pos += PartyInfo.MaxCharacterCount;
		}

		return (PartyEnum.PositionIndexEnum)pos;
	}

	/// <summary>
	/// キャラクターのアニメーションを再生
	/// </summary>
	private void RunCharacterAnimation(PartyCharacterInfo charaInfo)
	{
		var modelInfoList = new List<CharacterModelInfo>(modelDict.Keys);
		var info = modelInfoList.Find(c => c.Equals(charaInfo.ModelInfo));
		// Does nothing if the model is unknown, still loading, has no Animator in its hierarchy,
		// or already has layer 0 in the attack state. Repeated taps therefore neither restart the
		// animation nor replay the voice.
		if (!modelDict.ContainsKey(charaInfo.ModelInfo) || modelDict[charaInfo.ModelInfo] == null)
		{
			return;
		}

		var animator = modelDict[charaInfo.ModelInfo].GetComponentInChildren<Animator>();
		if (!animator)
		{
			return;
		}

		var state = animator.GetCurrentAnimatorStateInfo(0);
		if (state.IsName(PlayAnimationName))
		{
			return;
		}

		animator.SetTrigger(PlayAnimationName);
		CharacterVoiceManager.Instance.Play(CharacterVoiceManager.Events.Attack, charaInfo.ModelInfo.CharacterModelId);
	}

	private void Awake()
	{
		// Registers the singleton and disables the component, which stops Unity's per-frame
		// callbacks; this controller works only through method calls.
		Instance = this;

		enabled = false;
	}
}

/*
 * Keeps one 3D character model for each distinct model info across the given parties, and swaps
 * those models into the on-screen model views as the selected party changes. Initialize stores the
 * commands, binds to the edit and ticket view models, loads the models and places the views over
 * the NGUI showcase widgets. Loaded models are recorded in modelDict and parked under the hidden
 * backyard until ApperModelOnStage moves them into the views, either directly or between the two
 * halves of a stage slide. Swipes change the selected party through ticketCommand. modelDict is
 * filled by the load callback, pruned by RemoveModels and read when a party is shown, so a party's
 * models must finish loading before it is displayed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;
using Peldaria;
using UnityEngine;
using Jalvezo.Utils;
using Jalvezo.Common;

public class QuestDepartureParties3DView : MonoBehaviour, ISwipeReceiver
{
	/// <summary>
	/// Duration passed to each of the two stage moves in SlideModel, the move out and the move
	/// back.
	/// </summary>
	private static readonly float MoveTime = 0.12f;

	/// <summary>
	/// Keys are added in the load callback and removed in RemoveModels. Lookups use the indexer, so
	/// every character of a shown party must already have an entry.
	/// </summary>
	private Dictionary<CharacterModelInfo, DepartureCharacter3DModel> modelDict = new Dictionary<CharacterModelInfo, DepartureCharacter3DModel>();

	[SerializeField]
	private Camera camera;

	[SerializeField]
	private List<DepartureModelView> modelViews;

	[SerializeField]
	private GameObject stage;

	[SerializeField]
	private GameObject backyard;

	/// <summary>
	/// Slide offset whose sign CalcTargetPosition picks from the direction of the page change.
	/// </summary>
	[SerializeField]
	private Vector3 slideInStartAbsPos;

	private EditInfoCommand editCommand;

	private DepartureTicketCommand ticketCommand;

	private List<UIWidget> modelShowcases;

	/// <summary>
	/// True while the edit view model holds a non-null party. When true, a party change also
	/// retargets the edit command.
	/// </summary>
	private bool isEditMode;

	/// <summary>
	///　初期化処理
	/// </summary>
	public void Initialize(EditInfoViewModel editInfoVM, EditInfoCommand editCommand, DepartureTicketCommand ticketCommand, DepartureTicketViewModel ticketVM, List<Peldaria.PersonBattleParty> parties, List<UIWidget> modelShowcases, Action callback)
	{
		this.editCommand = editCommand;
		this.ticketCommand = ticketCommand;
		// SetupStage reads modelShowcases, so it must be stored before SetupStage is called.
		this.modelShowcases = modelShowcases;
		editInfoVM.BindParty(OnChangedEditParty);
		ticketVM.BindParty(OnChagnedSelectParty);
		LoadModels(parties, callback);
		SetupStage(editInfoVM, editCommand);
	}

	/// <summary>
	/// ActiveとDeActive
	/// </summary>
	/// <param name="isActive"></param>
	public void SetActive(bool isActive)
	{
		gameObject.SetActive(isActive);
	}

	/// <summary>
	/// 入替後モデルの再配置
	/// </summary>
	/// <param name="parties"></param>
	/// <param name="callback"></param>
	public void RealignmentModels(List<Peldaria.PersonBattleParty> parties, Action callback)
	{
		// Removal comes first so models no longer in any party are destroyed. LoadModels then
		// loads only model infos missing from modelDict, so models that are kept are reused.
		RemoveModels(parties);
		LoadModels(parties, callback);
	}

	public void OnSwipe(Gesture gesture)
	{
		// Swipes are ignored while a tutorial runs.
		if (TutorialController.Instance.IsStartedTutorial)
		{
			return;
		}
		switch (gesture.swipe)
		{
		// A left swipe moves to the party on the right, and a right swipe moves to the party on
		// the left.
		case EasyTouch.SwipeDirection.Left:
			ticketCommand.UpdatePartyToRight();
			break;
		case EasyTouch.SwipeDirection.Right:
			ticketCommand.UpdatePartyToLeft();
			break;
		}
	}

	private void SetupStage(EditInfoViewModel editVM, EditInfoCommand editCommand)
	{
		// Keeps parked models out of view.
		backyard.SetActive(value: false);
		// Each showcase drives the modelView with the same index, so modelViews needs at least as
		// many entries as modelShowcases.
		for (int i = 0; i < modelShowcases.Count; i++)
		{
			Vector3 nGUIScreenPosition = modelShowcases[i].GetNGUIScreenPosition(640f);
			modelViews[i].transform.position = nGUIScreenPosition.GetWorldPositionByNGUI(camera, i * 2, 640f);
			modelViews[i].Initialize(i, editVM, editCommand);
		}
	}

	private void LoadModels(List<Peldaria.PersonBattleParty> parties, Action callback)
	{
		LoadSequence loadSeq = LoadSequence.Create(Daughters.LifeTimeEnum.Short, Daughters.CategoryEnum.QuestDeparture, true);
		// Excluding existing keys skips models that are already loaded. This relies on
		// CharacterModelInfo equality.
		IEnumerable<CharacterModelInfo> modelInfos = CharacterModelInfo.GetModelInfo(parties).Except(modelDict.Keys);
		List<CharacterLoadItem> characterLoadItems = CreateLoadItems(modelInfos);
		loadSeq.AddLoadItems(characterLoadItems);
		// Appends callback so any handler already on OnLoadFinished still runs.
		loadSeq.OnLoadFinished = (Action)Delegate.Combine(loadSeq.OnLoadFinished, callback);
		loadSeq.ExecDownloadAndLoad();
	}

	private void RemoveModels(List<Peldaria.PersonBattleParty> parties)
	{
		List<CharacterModelInfo> oldModels = CharacterModelInfo.GetModelInfo(parties);
		// ToArray snapshots the keys before the loop removes entries, because changing a
		// dictionary while enumerating its keys throws.
		CharacterModelInfo[] removedModels = modelDict.Keys.Except(oldModels).ToArray();
		foreach (CharacterModelInfo characterModelInfo in removedModels)
		{
			DepartureCharacter3DModel departureCharacter3DModel = modelDict[characterModelInfo];
			Object.Destroy(departureCharacter3DModel.GameObject);
			modelDict.Remove(characterModelInfo);
		}
	}

	private List<CharacterLoadItem> CreateLoadItems(IEnumerable<CharacterModelInfo> modelInfos)
	{
		// Distinct keeps two characters that share a model from yielding two load items. Without
		// it, modelDict.Add in the callback would throw on the duplicate key.
		List<CharacterModelInfo> distinctInfos = modelInfos.Distinct().ToList();
		return LoadItemHelper.GetCharacterModelLoadItems(ResourceFormat.Bundle, distinctInfos, base.transform, true, backyard.layer, backyard.layer, delegate(GameObject model, CharacterModelInfo modelInfo)
		{
			modelDict.Add(modelInfo, new DepartureCharacter3DModel(model));
			backyard.AddChild(model);
		});
	}

	private void OnChangedEditParty(object sender, Jackpot.PropertyChangedEventArgs<Peldaria.PersonBattleParty> e)
	{
		isEditMode = (e.NewValue != null);
	}

	private void OnChagnedSelectParty(object sender, Jackpot.PropertyChangedEventArgs<Peldaria.PersonBattleParty> e)
	{
		// With no previous party, or the same party id, models are swapped in place without
		// animation. Otherwise the stage slides.
		if (e.OldValue == null || e.OldValue.id == e.NewValue.id)
		{
			ApperModelOnStage(e.NewValue);
		}
		else
		{
			SlideModel(e.NewValue, e.OldValue);
		}
		if (isEditMode)
		{
			// The model of the character at the edit index in the new party becomes the edit
			// target.
			int editCharaIndex = editCommand.GetEditCharaIndex();
			Peldaria.PartyCharacter chara = e.NewValue.characters[editCharaIndex];
			CharacterModelInfo modelInfo = CharacterModelInfo.GetModelInfo(chara);
			editCommand.SetEditParty(e.NewValue);
			editCommand.SetEditModel(modelDict[modelInfo].GameObject);
		}
	}

	private void SlideModel(Peldaria.PersonBattleParty newParty, Peldaria.PersonBattleParty oldParty)
	{
		Vector3 targetPos = CalcTargetPosition(newParty, oldParty);
		// The stage moves to -targetPos, the models are swapped, and the stage then jumps to
		// +targetPos and moves back to zero. For a target of (x,0,0), the stage goes to -x, swaps
		// models, jumps to +x and returns to 0.
		TransitionManager.Instance.MoveTo(stage, -targetPos, MoveTime, delegate
		{
			ApperModelOnStage(newParty);
			stage.transform.localPosition = targetPos;
			TransitionManager.Instance.MoveTo(stage, Vector3.zero, MoveTime, null);
		});
	}

	private Vector3 CalcTargetPosition(Peldaria.PersonBattleParty newParty, Peldaria.PersonBattleParty oldParty)
	{
		// Example: from page 1 to page 2 gives +slideInStartAbsPos, and from page 2 to page 1
		// gives its negation.
		Vector3 startPos = oldParty.page_id < newParty.page_id ? slideInStartAbsPos : (-slideInStartAbsPos);
		int pageDistance = Mathf.Abs(newParty.page_id - oldParty.page_id);
		int wrapDistance = 4;
		// A distance of exactly 4 flips the direction. For example, from page 0 to page 4 the
		// start is +slideInStartAbsPos, but -slideInStartAbsPos is returned.
		if (pageDistance == wrapDistance)
		{
			return -startPos;
		}
		return startPos;
	}

	private void ApperModelOnStage(Peldaria.PersonBattleParty party)
	{
		// The whole new party is collected first so the release check below can test membership
		// against all of it.
		List<DepartureCharacter3DModel> models = new List<DepartureCharacter3DModel>();
		foreach (Peldaria.PartyCharacter character in party.characters)
		{
			DepartureCharacter3DModel item = modelDict[CharacterModelInfo.GetModelInfo(character)];
			models.Add(item);
		}
		for (int i = 0; i < party.characters.Count; i++)
		{
			DepartureCharacter3DModel departureCharacter3DModel = modelViews[i].ExchangeModel(models[i]);
			// A displaced model is released only if the new party does not use it. If the new
			// party does use it, the loop places it in another view.
			bool isReleased = departureCharacter3DModel != null && !models.Contains(departureCharacter3DModel);
			// A released model still in modelDict has not been destroyed, so it is returned to the
			// backyard.
			if (isReleased && modelDict.ContainsValue(departureCharacter3DModel))
			{
				backyard.AddChild(departureCharacter3DModel.GameObject);
			}
		}
	}
}

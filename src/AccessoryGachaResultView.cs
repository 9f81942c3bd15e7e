/*
 * Drives the accessory gacha result screen through a Setup, Play, End state machine. Initialize
 * stores the accessory and new-ID lists and enters Setup, which builds either one detail view or a
 * grid of list items and then loads every accessory texture. The load callback moves to Play,
 * which starts the single or multiple effect with those textures. The effect's completion callback
 * moves to End, which re-enables the effect-screen touch that reveals the results.
 */
using UnityEngine;
using Jalvezo.Common;
using Jalvezo.Utils;
using System.Collections.Generic;
using Peldaria;
using Daughters;

public class AccessoryGachaResultView : MonoBehaviour {
	[SerializeField] GameObject directionContainer;
	[SerializeField] ButtonAction effectScreenTouch;
	[SerializeField] GameObject resultContainer;
	[SerializeField] AccessoryDetailController accessoryDetail;
	[SerializeField] ListSlideController slideController;
	[SerializeField] GameObject isNewIconForSingle;
	[SerializeField] UIGrid grid;
	private StateMachine<State> state;
	private enum State {
		Setup,
		Play,
		End
	}

	private static readonly string SingleGachaDirectionPath = "Default/Effects/Prefabs/Home/AccessoryGacha/2130101010/2130101010";
	private static readonly string MultipleGachaDirectionPath = "Default/Effects/Prefabs/Home/AccessoryGacha/2130101020/2130101020";
	private static readonly string AccessoryListItemPath = "Default/Prefabs/UI/GachaAccessory/GachaAccessoryDetailView";
	private bool isBulk;
	/// <summary>
	/// IDs of newly obtained accessories. Bulk setup removes each ID as it matches, so with two
	/// copies of ID 7 and one entry 7, only the first copy is marked new.
	/// </summary>
	private List<long> isNewList = new List<long>();

	public bool IsEffectEnded {
		get { return state.CurrentState == State.End; }
	}

	public void Initialize(List<PersonAccessory> accessoryList, List<long> isNewList) {
		personAccessoryList = accessoryList;
		// The caller's list object is kept, so removals in setup also change the list the caller
		// passed in.
		this.isNewList = isNewList;

		// Two or more accessories use the grid and the multiple effect. One uses the single detail
		// view, which reads index 0, so at least one accessory is required.
		if(personAccessoryList.Count > 1) {
			isBulk = true;
		}

		directionContainer.SetActive(true);
		resultContainer.SetActive(false);
		state = new StateMachine<State>();
		state.AddState(State.Setup, () => EnterSetup());
		state.AddState(State.Play, () => EnterPlay());
		state.AddState(State.End, () => EnterEnd());
		state.SetState(State.Setup);
	}

	/// <summary>
	/// Swaps the effect for the results. In bulk mode it also starts the slide controller's
	/// transition.
	/// </summary>
	public void OnTouchEffectScreen() {
		directionContainer.SetActive(false);
		resultContainer.SetActive(true);

		if(isBulk) {
			slideController.AttachToChildWithDelay();
			slideController.StartTransition();
		}
	}
	
	public void OnTouchResultButton() {
		SceneManager.CloseModalScene();
	}

	private void LoadMultipleAccessoryTexture() {
		var sequence =  LoadSequence.Create(LifeTimeEnum.Short, CategoryEnum.Gacha);
		// The callback appends each texture as it arrives. The effects read this list by position.
		sequence.AddLoadItems(LoadItemHelper.GetPersonAccessoryLoadItems(ResourceFormat.Bundle, personAccessoryList, (texture, personAccessory) => accessoryImageList.Add(texture)));

		sequence.OnLoadFinished = () => {
			// Play is entered only after all textures have loaded, because both effects read
			// accessoryImageList.
			state.SetState(State.Play);
			SceneManager.IsReadyFadeIn = true;
		};

		sequence.ExecLoad();
	}

	#region State
	private void EnterSetup() {
		effectScreenTouch.Enabled = false;

		if(isBulk) {
			foreach(var accessory in personAccessoryList) {
				var instance = Jalvezo.Utils.Unity.LoadPrefab(AccessoryListItemPath);
				// Exists stops at the first match, and CheckAndRemove deletes that ID, so each
				// entry marks at most one accessory as new.
				var isNew = isNewList.Exists(id => {
					return CheckAndRemove(accessory.id, id);
				});
				var controller = instance.GetComponent<AccessoryDetailGachaResultView>();
				controller.Init(accessory, isNew);
				// Each item is parented under the grid with its scale and position reset, so the
				// Reposition call below can lay the items out.
				instance.transform.parent = grid.gameObject.transform;
				instance.transform.localScale = Vector3.one;
				instance.transform.localPosition = Vector3.zero;
			}
			grid.Reposition();
		} else {
			// Single mode only checks membership and removes nothing.
			isNewIconForSingle.SetActive(isNewList.Exists(n => n == personAccessoryList[0].id));
			accessoryDetail.Init(personAccessoryList[0]);
		}

		LoadMultipleAccessoryTexture();
	}

	private bool CheckAndRemove(long searchId, long Id) {
		if(searchId == Id) {
			isNewList.Remove(Id);
			return true;
		} else {
			return false;
		}
	}

	private void EnterPlay() {
		if(isBulk) {
			CreateMultipleEffect();
		} else {
			CreateSingleEffect();
		}
	}

	private void CreateSingleEffect() {
		// The effect's completion callback advances to End.
		var effect = EffectManager.Instance.Play(SingleGachaDirectionPath, directionContainer, () => state.SetState(State.End), false);
		var directionController = effect.GetComponent<AccessoryGachaDirectionController>();
		
		directionController.Rarity = personAccessoryList[0].MasterData.rarity;
		directionController.AccessoryImage.mainTexture = accessoryImageList[0];
	}

	private void CreateMultipleEffect() {
		var effect = EffectManager.Instance.Play(MultipleGachaDirectionPath, directionContainer, () => state.SetState(State.End), false);
		var directionController = effect.GetComponent<AccessoryGachaMultipleDirectionController>();
		
		// Rarities are passed in accessory order, one per accessory.
		directionController.SetRarerity(personAccessoryList.ConvertAll<int>(acc => acc.MasterData.rarity));
		directionController.SetImage(accessoryImageList);
	}

	private void EnterEnd() {
		// Re-enables the touch that was disabled in Setup, so it is live only after the effect
		// finishes.
		effectScreenTouch.Enabled = true;
	}
	#endregion State

	#region MonoBehaviour
	private void Update() {
		// state stays null until Initialize runs.
		if(state != null) {
			state.Update();
		}
	}
	#endregion MonoBehaviour

	#region Prperty And Field
	private List<PersonAccessory> personAccessoryList = new List<PersonAccessory>();
	private List<Texture2D> accessoryImageList = new List<Texture2D>();
	#endregion Prperty And Field
}

/*
 * Plays the multi-draw character gacha as a modal scene driven by a state machine: Init passes
 * straight to First, which plays the opening effect while new character models load into the pool.
 * Leaving First builds one result list item per award, and ResultList then reveals the items one
 * at a time. Second shows one character's full effect and then returns to the list. itemIndex,
 * itemCount, canPlayEffect and Ended are shared by these states to track list progress, and
 * Touched lets the player skip ahead. Awards come from the application cache, and pooled models
 * move from the Gacha to the CharacterDetail category when the list ends and are removed on close
 * or destroy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// キャラクターガチャ/ 複数演出画面のシーンコントローラー
/// </summary>
public class CharacterGachaMultipleEffectSceneController : ModalSceneController
{
	/// <summary>
	/// 演出シーンのパラメータキャッシュキー
	/// </summary>
	private static readonly string CacheKey = typeof(GachaCharacterMultipleEffectSceneParam).ToString();
	/// <summary>
	/// 箱の演出ID
	/// </summary>
	/// <remarks>
	/// プレハブのid。
	/// </remarks>
	private static readonly long FirstEffectId = 2020101070L;
	/// <summary>
	/// キャラクターの演出ID
	/// </summary>
	/// <remarks>
	/// プレハブのid。
	/// </remarks>
	private static readonly long SecondEffectId = 2020101020L;
	/// <summary>
	/// ゴールドの演出ID
	/// </summary>
	/// <remarks>
	/// プレハブのid。
	/// </remarks>
	private static readonly long GoldEffectId = 2020101040L;
	/// <summary>
	/// シルバーの演出ID
	/// </summary>
	/// <remarks>
	/// プレハブのid。
	/// </remarks>
	private static readonly long SilverEffectId = 2020101030L;
	/// <summary>
	/// 新規ゴールドの演出ID
	/// </summary>
	/// <remarks>
	/// プレハブのid。
	/// </remarks>
	private static readonly long GoldNewEffectId = 2020101060L;
	/// <summary>
	/// 新規シルバーの演出ID
	/// </summary>
	/// <remarks>
	/// プレハブのid。
	/// </remarks>
	private static readonly long SilverNewEffectId = 2020101050L;
	/// <summary>
	/// 上部テキストの演出ID
	/// </summary>
	/// <remarks>
	/// プレハブのid。
	/// </remarks>
	private static readonly long UpperTextEffectId = 2020101080L;
	/// <summary>
	/// 下部テキストの演出ID
	/// </summary>
	/// <remarks>
	/// プレハブのid。
	/// </remarks>
	private static readonly long LowerTextEffectId = 2020101090L;
	/// <summary>
	/// 星のテキストの演出ID
	/// </summary>
	/// <remarks>
	/// プレハブのid。
	/// </remarks>
	private static readonly long StarEffectId = 2020101100L;
	/// <summary>
	/// １つ目の演出の開始ステート名
	/// </summary>
	/// <remarks>
	/// プレハブのAnimatorの。
	/// </remarks>
	private static readonly string FirstEffectEntryStateName = "firstHalf";
	/// <summary>
	/// 2つ目の演出の開始ステート名
	/// </summary>
	/// <remarks>
	/// プレハブのAnimatorの。
	/// </remarks>
	private static readonly string SecondEffectEntryStateName = "2020101020_01";
	/// <summary>
	/// 上部テキストの演出の開始ステート名
	/// </summary>
	/// <remarks>
	/// プレハブのAnimatorの。
	/// </remarks>
	private static readonly string UpperTextEffectEntryStateName = "idle";
	/// <summary>
	/// 下部テキストの演出の開始ステート名
	/// </summary>
	/// <remarks>
	/// プレハブのAnimatorの。
	/// </remarks>
	private static readonly string LowerTextEffectEntryStateName = "idle";
	/// <summary>
	/// 星のテキストの演出の開始ステート名
	/// </summary>
	/// <remarks>
	/// プレハブのAnimatorの。
	/// </remarks>
	private static readonly string StarEffectEntryStateName = "idle";
	/// <summary>
	/// 結果リストの要素のプレハブのパス
	/// </summary>
	private static readonly string ItemPrefabPath = "Default/Prefabs/UI/Gacha/GachaCharacterMultipleResultListItem";

	#region
	/// <summary>
	/// PlayFirst fills its Rarerity array by award index, so the array needs at least as many slots
	/// as there are awards; its Ended flag drives UpdateFirst.
	/// </summary>
	[SerializeField]
	[ObjectLabel("前半の演出の制御コンポーネント", typeof(GachaMultipleController))]
	private GachaMultipleController firstEffect;
	/// <summary>
	/// PlaySecond gives it the pooled model and the award details, and ExitSecond returns its
	/// JobModel to the pool.
	/// </summary>
	[SerializeField]
	[ObjectLabel("後半の演出の制御コンポーネント", typeof(GachaResultController))]
	private GachaResultController secondEffect;
	[SerializeField]
	[ObjectLabel("後半の演出と一緒に再生する上半分テキストのUI演出の制御コンポーネント", typeof(GachaResultTextController))]
	private GachaResultTextController upperTextEffect;
	[SerializeField]
	[ObjectLabel("後半の演出と一緒に再生する下半分テキストのUI演出の制御コンポーネント", typeof(GachaResultTextController))]
	private GachaResultTextController lowerTextEffect;
	/// <summary>
	/// Serves only as a template: PlaySecond instantiates a copy and DisableSecondEffects destroys
	/// it, so each single-character effect starts from a fresh instance.
	/// </summary>
	[SerializeField]
	[ObjectLabel("後半の演出と一緒に再生するテキストのUI演出の制御コンポーネント", typeof(GachaResultTextController))]
	private GachaResultTextController starEffect;
	[SerializeField]
	[ObjectLabel("後半の演出のキャラクターのコンテナ", typeof(GameObject))]
	private GameObject characterContainer;
	/// <summary>
	/// Hidden in PlaySecond once the real character model is placed.
	/// </summary>
	[SerializeField]
	[ObjectLabel("後半の演出のダミーの箱", typeof(GameObject))]
	private GameObject dummyBox;
	[SerializeField]
	[ObjectLabel("下方向のアンカーが適用されているUI演出のコンテナ", typeof(GameObject))]
	private GameObject lowerUIEffectContainer;
	[SerializeField]
	[ObjectLabel("ガチャ結果のUIのルート", typeof(GameObject))]
	private GameObject multipleGachaResultListView;
	[SerializeField]
	[ObjectLabel("UI背景のカメラ", typeof(GameObject))]
	private GameObject cameraBackgroundUI;
	[SerializeField]
	[ObjectLabel("ガチャ結果のUI背景", typeof(GameObject))]
	private GameObject backgroundUI;
	[SerializeField]
	[ObjectLabel("スクロールビュー", typeof(UIScrollView))]
	private UIScrollView scrollView;
	/// <summary>
	/// OnAwake saves its local position and pushes the bar off to the right, and it is put back
	/// when the list ends or is skipped.
	/// </summary>
	[SerializeField]
	[ObjectLabel("スクロールバー", typeof(UIScrollBar))]
	private UIScrollBar scrollBar;
	/// <summary>
	/// Result items are created as its children in award order, and the same itemIndex is used both
	/// for a child here and for awards, so the two are expected to line up.
	/// </summary>
	[SerializeField]
	[ObjectLabel("ガチャ結果のリストのグリッド", typeof(UIGrid))]
	private UIGrid gachaResultItemList;
	/// <summary>
	/// Target container of ToEffectContainer.
	/// </summary>
	[SerializeField]
	[ObjectLabel("新規獲得開封エフェクトのコンテナ", typeof(GameObject))]
	private GameObject newEffectContainer;
	#endregion

	/// <summary>
	/// スター演出のコピー
	/// </summary>
	private GachaResultTextController starEffectCopy = null;
	/// <summary>
	/// ガチャで獲得した報酬
	/// </summary>
	private List<CharacterGachaAwardInfo> awards;
	/// <summary>
	/// 新規キャラクターをロードを開始したか
	/// </summary>
	private bool loadStarted = false;
	/// <summary>
	/// 新規キャラクターのロードが完了したか
	/// </summary>
	private bool loadCompleted = false;
	/// <summary>
	/// 後半の演出が終了したか
	/// </summary>
	private bool secondFinalized = false;
	/// <summary>
	/// 演出を再生できるか
	/// </summary>
	private bool canPlayEffect = false;
	/// <summary>
	/// ステートマシン
	/// </summary>
	private StateMachine<State> state;
	/// <summary>
	/// 現在のリストの要素の番号
	/// </summary>
	private int itemIndex;
	/// <summary>
	/// リストの要素の数
	/// </summary>
	private int itemCount;
	/// <summary>
	/// スクロールバーの初期位置
	/// </summary>
	private Vector3 scrollBarDefaultPosition;

	/// <summary>
	/// タップしたか
	/// </summary>
	public bool Touched { get; set; }
	/// <summary>
	/// 終了したか?
	/// </summary>
	public bool Ended { get; set; }

	// -- static
	/// <summary>
	/// シーンのロード時イベント
	/// </summary>
	public static void SceneLoadEvent()
	{
		// Only marks the scene ready to load; the award parameter must already be in the
		// application cache under CacheKey, because OnAwake reads it from there.
		SceneManager.IsReadyLoad = true;
	}

	/// <summary>
	/// シーン遷移用のパラメータを作成
	/// </summary>
	public static GachaCharacterMultipleEffectSceneParam CreateParam(List<CharacterGachaAwardInfo> awards)
	{
		return new GachaCharacterMultipleEffectSceneParam(awards);
	}

	/// <summary>
	/// 結果リストの開始を表示
	/// </summary>
	public void ShowStartResultList()
	{
		// itemIndex starts at -1, so the first call after the list opens moves to item 0, and
		// canPlayEffect lets the next UpdateResultList run one step. With 3 items, successive
		// calls give 0, 1 and 2, and the fourth gives 3, which ends the list.
		itemIndex++;
		canPlayEffect = true;
	}

	/// <summary>
	/// 2つ目の演出を表示
	/// </summary>
	public void ShowSecondEffect()
	{
		// Leaving ResultList hides the list view, and EnterSecond then plays the effect for the
		// award at the current itemIndex.
		state.SetState(State.Second);
	}

	/// <summary>
	/// 複数の結果リストを閉じる
	/// </summary>
	public void OnClickClose()
	{
		// Models are cleaned and the next load allowed only after the modal has finished closing.
		SceneManager.CloseModalScene(() =>
		{
			CleanModels();
			SceneManager.IsReadyLoad = true;
		});
	}

	#region GachaCharacterMultipleResultListItem
	/// <summary>
	/// 渡されたオブジェクトを新規獲得開封エフェクト用コンテナに格納
	/// </summary>
	/// <param name="effect">演出</param>
	/// <param name="position">コンテナ内に格納した時の座標</param>
	public void ToEffectContainer(GameObject effect, Vector3 position)
	{
		// The parent is set first and the position second, so the given position is applied in
		// world space whatever the container's transform is.
		effect.transform.parent = newEffectContainer.transform;
		effect.transform.position = position;
	}
	#endregion

	// -- event
	protected override void CloseModal()
	{
		// Closing is ignored until the list has finished or been skipped.
		if (Ended)
		{
			base.CloseModal();
		}
	}

	#region FSM
	private void EnterInit()
	{
		state.SetState(State.First);
	}

	private void EnterFirst()
	{
		// The loading of models starts alongside the opening effect; UpdateFirst waits for
		// loadCompleted before it opens the list.
		SceneManager.IsReadyFadeIn = true;
		PlayFirst();
		LoadNewCharacterModels();
	}
	
	private void EnterResultList()
	{
		EnableResultListView();
		PlayResultList();
	}
	
	private void EnterSecond()
	{
		PlaySecond();
	}
	
	private void UpdateFirst()
	{
		// A held button counts as a touch here, whereas UpdateResultList needs a fresh press.
		if (Input.GetMouseButton(0))
		{
			Touched = true;
		}

		// If the opening finishes before the models have loaded, its animator is frozen and the
		// loading view stays open until the load callback sets loadCompleted.
		if (firstEffect.Ended)
		{
			if (!loadCompleted)
			{
				firstEffect.GetComponent<Animator>().speed = 0;

				if (!LoadingView.Instance.IsShow)
				{
					LoadingView.Instance.Open();
				}
			}else{
				if (LoadingView.Instance.IsShow)
				{
					LoadingView.Instance.Close();
				}

				state.SetState(State.ResultList);
			}
		}else if (Touched)
		{
			// A touch before the opening ends skips it once loading is done; while loading is
			// still running it only opens the loading view, and the animation keeps playing.
			if (!loadCompleted)
			{
				if (!LoadingView.Instance.IsShow)
				{
					LoadingView.Instance.Open();
				}
			}
			else {
				if (LoadingView.Instance.IsShow)
				{
					LoadingView.Instance.Close();
				}

				state.SetState(State.ResultList);
			}
		}
	}

	private void UpdateResultList()
	{
		// Only a new press counts, and PlayResultList cleared Touched, so a button held over from
		// another state does not skip the list.
		if (Input.GetMouseButtonDown(0))
		{
			Touched = true;
		}

		if (!Ended)
		{
			if (Touched)
			{
				// Setting itemIndex to itemCount marks every item as shown, so a later
				// PlayResultList or ExitSecond treats the list as finished.
				itemIndex = itemCount;
				SkipResultList();
			}
			else if (canPlayEffect)
			{
				// Each armed frame does one step: it reveals the item at itemIndex, or, past the
				// last item, restores the scroll bar, moves the models to CharacterDetail and ends
				// the list.
				if (itemIndex < itemCount)
				{
					var item = gachaResultItemList.GetChildList()[itemIndex];
					UpdateScrollBarValue();
					item.GetComponent<CharacterGachaMultipleResultListItemController>().ShowEffect();
				}
				else
				{
					scrollBar.transform.localPosition = scrollBarDefaultPosition;
					ChangeModelPoolCategoryOnEnd();
					Ended = true;
				}

				// Cleared so that nothing more happens until ShowStartResultList arms the next
				// step.
				canPlayEffect = false;
			}
		}
	}

	private void UpdateSecond()
	{
		if (Input.GetMouseButton(0))
		{
			Touched = true;
		}
		
		// secondFinalized keeps the delayed return from being scheduled again on every frame after
		// the effect ends.
		if (!secondFinalized)
		{
			if (secondEffect.Ended)
			{
				SoundBankManager.UnloadCharacterVoice();
				// Returns to the list half a second after the effect ends.
				TimeManager.Instance.Add(0.5f, () =>
				{
					state.SetState(State.ResultList);
				});
				secondFinalized = true;
			}
			else if (Touched)
			{
				// A touch returns to the list at once, without the delay.
				state.SetState(State.ResultList);
			}
		}
	}

	/// <summary>
	/// 最初の演出の終了前処理
	/// </summary>
	private void ExitFirst()
	{
		// The list items are built on leaving the opening, so they exist before the list view is
		// shown.
		DisableFirstEffect();
		InitResultListItems();
	}
	
	/// <summary>
	/// 結果リストの終了前処理
	/// </summary>
	private void ExitResultList()
	{
		// Keeps an armed step from running while the list is hidden.
		canPlayEffect = false;
		DisableResultLisView();
	}

	/// <summary>
	/// 2回目の演出の終了前処理
	/// </summary>
	private void ExitSecond()
	{
		// A model was taken from the pool only for a real item, so only then are the effects
		// hidden and secondEffect.JobModel added back under the Gacha category.
		if (itemIndex < itemCount)
		{
			DisableSecondEffects();
			CharacterModelPoolManager.Instance.AddModel(CharacterModelInfo.GetModelInfo(awards[itemIndex].Character), Daughters.CategoryEnum.Gacha, secondEffect.JobModel);
		}
	}
	#endregion

	#region RegisterModels
	private void LoadNewCharacterModels()
	{
		// Only awards that bring a new character or job are loaded. Distinct here compares award
		// objects by reference; the comparer in LoadCharacterModels removes repeated models.
		LoadCharacterModels(awards.Where(t => t.IsNewCharacter || t.IsNewJob).Distinct());
	}

	private void LoadCharacterModels(IEnumerable<CharacterGachaAwardInfo> infoList)
	{
		// Reset so that UpdateFirst waits for the load callback.
		loadCompleted = false;

		if (infoList.Any())
		{
			var comparer = new CharacterModelInfoComparer();
			// Each distinct model is loaded with a Short lifetime under the Gacha category, and
			// the callback marks the load as complete.
			CharacterModelPoolManager.Instance.LoadModels(infoList.Select(t => CharacterModelInfo.GetModelInfo(t.Character)).Distinct(comparer).ToList(), Daughters.LifeTimeEnum.Short, Daughters.CategoryEnum.Gacha, () =>
			{
				loadCompleted = true;
			});
		}
		else
		{
			// With nothing new to load, the list may open at once.
			loadCompleted = true;
		}
	}
	#endregion

	#region EffectControl
	/// <summary>
	/// 最初の演出を実行
	/// </summary>
	private void PlayFirst()
	{
		// Touched is reset so that a touch from before the opening does not skip it.
		Touched = false;
		firstEffect.gameObject.SetActive(true);
		firstEffect.Ended = false;

		// Slot numbers match award positions: the fourth award's job rarity goes to slot 3.
		for (int index = 0; index < awards.Count; index++)
		{
			var award = awards[index];
			firstEffect.Rarerity[index] = award.Character.CurrentJob.master.rarity;
		}

		firstEffect.SetMax();
		firstEffect.GetComponent<Animator>().Play(FirstEffectEntryStateName);
	}

	/// <summary>
	/// 結果リストを実行
	/// </summary>
	private void PlayResultList()
	{
		secondFinalized = false;
		Touched = false;
		secondEffect.Ended = false;

		// An itemIndex of -1 means the list opens for the first time, so the items slide in. A
		// value below itemCount means Second has just finished for that item, so its animation
		// jumps to the end. Any other value means the list is done, and it is ended if it has not
		// been already.
		if (itemIndex == -1)
		{
			var slider = gachaResultItemList.GetComponent<ListSlideController>();

			slider.AttachToChildWithDelay();
			slider.StartTransition();
		}
		else if (itemIndex < itemCount)
		{
			gachaResultItemList.GetChild(itemIndex).GetComponent<CharacterGachaMultipleResultListItemController>().SkipAnimation();
		}
		else if (!Ended)
		{
			ChangeModelPoolCategoryOnEnd();
			Ended = true;
		}

		// Every entry arms the next step one second later.
		TimeManager.Instance.Add(1, ShowStartResultList);
	}

	/// <summary>
	/// 2回目の演出を実行
	/// </summary>
	private void PlaySecond()
	{
		Touched = false;
		secondEffect.gameObject.SetActive(true);

		upperTextEffect.gameObject.SetActive(true);
		lowerTextEffect.gameObject.SetActive(true);
		// A fresh copy of the star effect is placed under the lower-anchored container;
		// DisableSecondEffects destroys it when Second ends.
		var texts = Instantiate(starEffect.gameObject) as GameObject;
		starEffectCopy = texts.GetComponent<GachaResultTextController>();
		Jalvezo.Utils.Unity.AddChild(lowerUIEffectContainer, starEffectCopy.gameObject);
		starEffectCopy.gameObject.SetActive(true);

		var award = awards[itemIndex];
		var character = award.Character;
		var modelInfo = CharacterModelInfo.GetModelInfo(character);
		// The model for the current award is taken from the pool's Gacha category into
		// characterContainer, with the "3D" and "Unit" layers as arguments; ExitSecond adds it
		// back.
		var model = CharacterModelPoolManager.Instance.MoveModel(modelInfo, Daughters.CategoryEnum.Gacha, characterContainer.gameObject, LayerMask.NameToLayer("3D"), LayerMask.NameToLayer("Unit"));

		dummyBox.SetActive(false);
		// The transform is reset so that the model sits at the container's origin at unit scale.
		model.transform.localPosition = new Vector3(0, 0, 0);
		model.transform.localScale = Vector3.one;
		secondEffect.JobModel = model;
		secondEffect.IsGetCharacter = award.IsNewCharacter;
		secondEffect.CharacterId = award.Character.character_m_id;
		var rarity = character.CurrentJob.master.rarity;
		secondEffect.gachaRarerity = rarity;
		secondEffect.isMulti = true;

		upperTextEffect.gachaRarerity = rarity;
		// getType is true only for a new job on a character the player already owns; a new
		// character gives false, and so does a repeated draw.
		upperTextEffect.getType = !award.IsNewCharacter && award.IsNewJob;
		upperTextEffect.IsMulti = true;
		lowerTextEffect.gachaRarerity = rarity;
		lowerTextEffect.getType = !award.IsNewCharacter && award.IsNewJob;
		starEffectCopy.gachaRarerity = rarity;
		starEffectCopy.getType = !award.IsNewCharacter && award.IsNewJob;

		secondEffect.GetComponent<Animator>().Play(SecondEffectEntryStateName);
		upperTextEffect.GetComponent<Animator>().Play(UpperTextEffectEntryStateName);
		lowerTextEffect.GetComponent<Animator>().Play(LowerTextEffectEntryStateName);
		starEffectCopy.GetComponent<Animator>().Play(StarEffectEntryStateName);
	}
	#endregion
	#region View
	/// <summary>
	/// 結果リストを初期化
	/// </summary>
	private void InitResultListItems()
	{
		// Cleared so that CloseModal blocks closing until this list has finished.
		Ended = false;
		// Touch effects are switched off while the items are created and switched back on
		// afterwards.
		TouchEffectManager.Instance.Deactivate();
		
		foreach (var award in awards)
		{
			var character = award.Character;
			
			string title;
			string text;
			
			// A new character uses the character's name and a new job uses the job's name; any
			// other award gets the job name plus a second line with its GetMedalValue.
			if (award.IsNewCharacter)
			{
				title = Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.Gacha.ResultGetChara);
				text = Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.Gacha.CharacterGet, new object[] { character.master.Name });
			}
			else if (award.IsNewJob)
			{
				title = Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.Gacha.ResultGetJob);
				text = Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.Gacha.FinishUnlockJob, new object[] { character.CurrentJob.JobModel.Name });
			}else{
				title = Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.Gacha.ResultGetJob);
				string firstLine = Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.Gacha.CharacterGet, new object[] { character.CurrentJob.JobModel.Name});
				string secondLine = Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.Gacha.RankupLuckMedal, new object[] { award.GetMedalValue});
				text = firstLine + "\n" + secondLine;
			}

			// Each item prefab is loaded as a child of the grid, with a Short lifetime under the
			// Gacha category, and receives this controller so it can call back into it.
			var item = Jalvezo.Common.PrefabLoader.Load(ItemPrefabPath, Daughters.LifeTimeEnum.Short, Daughters.CategoryEnum.Gacha, gachaResultItemList.transform).GetComponent<CharacterGachaMultipleResultListItemController>();
			item.Init(this, award, title, text);
		}

		// -1 marks the list as not yet started; itemCount is taken from the grid's children after
		// they are created.
		itemIndex = -1;
		itemCount = gachaResultItemList.GetChildList().Count;
		gachaResultItemList.Reposition();
		TouchEffectManager.Instance.Activate();
	}

	/// <summary>
	/// リストのUIを有効化
	/// </summary>
	private void EnableResultListView()
	{
		cameraBackgroundUI.SetActive(true);
		backgroundUI.SetActive(true);
		multipleGachaResultListView.SetActive(true);
	}

	/// <summary>
	/// リストのUIを無効化
	/// </summary>
	private void DisableResultLisView()
	{
		cameraBackgroundUI.SetActive(false);
		backgroundUI.SetActive(false);
		multipleGachaResultListView.SetActive(false);
	}

	/// <summary>
	/// 後半の演出を無効化
	/// </summary>
	private void DisableSecondEffects()
	{
		secondEffect.gameObject.SetActive(false);
		upperTextEffect.gameObject.SetActive(false);
		lowerTextEffect.gameObject.SetActive(false);
		Destroy(starEffectCopy.gameObject);
		starEffectCopy = null;
	}

	/// <summary>
	/// スクロールバーの値を更新
	/// </summary>
	private void UpdateScrollBarValue()
	{
		float viewHeight = scrollView.GetComponent<UIPanel>().height;
		float panelHeight = scrollView.GetComponent<UIPanel>().baseClipRegion.z;
		float itemHeight = gachaResultItemList.cellHeight;
		float height = viewHeight - panelHeight;
		float listPos = itemHeight * (itemIndex + 1);

		// The bar moves only once the bottom of the item passes the clip size. With a panel height
		// of 1000, a clip z of 600 and cells of 150, item 5 gives listPos 900 and a value of (900
		// - 600) / 400 = 0.75, while item 2 gives 450 and leaves the bar where it is.
		if (listPos >= panelHeight)
		{
			float value = (listPos - panelHeight) / height;
			scrollBar.value = value;
		}
	}

	/// <summary>
	/// メソッド名自体が処理内容を表す
	/// </summary>
	private void SkipFirst()
	{
		SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Bgm.System.StopSeAll);
		SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Bgm.Common.ResumeGacha);
		// UpdateFirst then treats the opening as finished on its next frame.
		firstEffect.Ended = true;
	}

	/// <summary>
	/// メソッド名自体が処理内容を表す
	/// </summary>
	private void SkipResultList()
	{
		SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Bgm.System.StopSeAll);
		TimeManager.Instance.ReleaseTimer();
		var items = gachaResultItemList.GetChildList();
		
		// Every item jumps to its end state at once.
		for (int index = 0; index < itemCount; index++)
		{
			items[index].GetComponent<CharacterGachaMultipleResultListItemController>().SkipAnimation();
		}

		scrollBar.transform.localPosition = scrollBarDefaultPosition;
		ChangeModelPoolCategoryOnEnd();
		canPlayEffect = false;
		Ended = true;
	}

	/// <summary>
	/// ガチャのモデルをプールカテゴリから取り出す
	/// </summary>
	private void ChangeModelPoolCategoryOnEnd()
	{
		foreach (var award in awards)
		{
			var model = CharacterModelInfo.GetModelInfo(award.Character);

			// The IsPooled check lets several awards share one model: after the first one moves it
			// to CharacterDetail, the later ones find nothing left under Gacha.
			if (CharacterModelPoolManager.Instance.IsPooled(model, Daughters.CategoryEnum.Gacha))
			{
				CharacterModelPoolManager.Instance.ChangeCategory(CharacterModelInfo.GetModelInfo(award.Character), Daughters.CategoryEnum.Gacha, Daughters.CategoryEnum.CharacterDetail);
			}
		}
	}

	/// <summary>
	/// モデルを全削除
	/// </summary>
	private void CleanModels()
	{
		foreach (var award in awards)
		{
			var model = CharacterModelInfo.GetModelInfo(award.Character);

			// Both categories are checked because a model stays in Gacha until the list ends and
			// is in CharacterDetail afterwards.
			if (CharacterModelPoolManager.Instance.IsPooled(model, Daughters.CategoryEnum.CharacterDetail))
			{
				CharacterModelPoolManager.Instance.RemoveModel(model, Daughters.CategoryEnum.CharacterDetail);
			}

			if (CharacterModelPoolManager.Instance.IsPooled(model, Daughters.CategoryEnum.Gacha))
			{
				CharacterModelPoolManager.Instance.RemoveModel(model, Daughters.CategoryEnum.Gacha);
			}
		}
	}

	/// <summary>
	/// 最初の演出を無効化
	/// </summary>
	private void DisableFirstEffect()
	{
		firstEffect.gameObject.SetActive(false);
	}
	#endregion
	protected override void OnAwake()
	{
		SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Bgm.System.StopSeAll);
		SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Bgm.System.StopVoxAll);
		// The header and footer stay hidden for this modal scene.
		IsShowHeader = false;
		IsShowFooter = false;
		state = new StateMachine<State>();
		state.AddState(State.Init, EnterInit);
		state.AddState(State.First, EnterFirst, UpdateFirst, ExitFirst);
		state.AddState(State.ResultList, EnterResultList, UpdateResultList, ExitResultList);
		state.AddState(State.Second, EnterSecond, UpdateSecond, ExitSecond);
		state.AddState(State.End);

		var param = Jackpot.ApplicationCache.Instance.Get<GachaCharacterMultipleEffectSceneParam>(CacheKey);

		// The cache entry is removed once it has been read, so the parameter serves only this
		// scene.
		awards = param.Awards;
		Jackpot.ApplicationCache.Instance.Remove(CacheKey);
		scrollBarDefaultPosition = scrollBar.transform.localPosition;
		// The bar is moved right by half the screen width, using integer division (a width of 1081
		// gives 540), and stays there until the list ends.
		scrollBar.transform.localPosition = new Vector3(scrollBar.transform.localPosition.x + Screen.width / 2, scrollBar.transform.localPosition.y, scrollBar.transform.localPosition.z);
		state.SetState(State.Init);
	}

	/// <summary>
	/// start 処理
	/// </summary>
	protected override void OnStart()
	{
	}

	/// <summary>
	/// update 処理
	/// </summary>
	protected override void OnUpdate()
	{
		// Each frame runs the update handler of the current state.
		state.Update();
	}

	/// <summary>
	/// onDestroy 処理
	/// </summary>
	protected override void OnDestroyed()
	{
		// Pooled models are also cleared when the scene is destroyed.
		CleanModels();
	}

	/// <summary>
	/// SceneParams
	/// </summary>
	public class GachaCharacterMultipleEffectSceneParam : BaseSceneController.BaseParams
	{
		public GachaCharacterMultipleEffectSceneParam(List<CharacterGachaAwardInfo> awards)
		{
			Awards = awards;
		}

		public List<CharacterGachaAwardInfo> Awards
		{
			get;
			private set;
		}
	}

	private enum State
	{
		Init,
		First,
		ResultList,
		Second,
		/// <summary>
		/// Registered in OnAwake without enter, update or exit handlers.
		/// </summary>
		End	
	}
}

/*
 * Handles the special character gacha. It tracks the selected gacha and featured character in the
 * view model and sends play requests. On each answer it stores the new characters, caches the
 * effect scene's parameters and downloads model bundles. The scene controller starts the single or
 * bulk effect when loading finishes, and the price is passed to CharacterGachaCommand.UseStone.
 */
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Peldaria;
using Jalvezo.Common;

public class SpecialCharacterGachaCommand
{
		private ILogger logger = Logger.Get<CharacterGachaCommand>();
		private SpecialCharacterGachaSceneController sceneController;
		private SpecialCharacterGachaViewModel viewModel;

		public SpecialCharacterGachaCommand(SpecialCharacterGachaSceneController sceneController, SpecialCharacterGachaViewModel viewModel)
		{
				this.sceneController = sceneController;
				this.viewModel = viewModel;
		}

		public void RequestCharacterSingleGachaPlay()
		{
		    RequestGachaPlayCommon(this.viewModel.ActiveGachaId.Value);
		}

		public void RequestCharacterMultipleGachaPlay()
		{
				RequestGachaPlayCommon(this.viewModel.ActiveGachaId.Value, true);
		}

		public void SetActiveGachaId(int id)
		{
				this.viewModel.ActiveGachaId.Value = id;
		}

public void SetDefaultCharacterGachaId()
{
		// Takes the first GachaTopInfoList entry whose gacha_type is special_character, so the
		// list is expected to hold one.
		SetActiveGachaId(
				this.viewModel.GachaTopInfoList.FirstOrDefault(i => i.master.gacha_type == GachaType.special_character).master.id
		);
}
public void ResetActiveFeatureCharacterIndex()
{
		this.viewModel.ActiveFeatureCharacterIndex.Value = 0;
}

public void IncrActiveFeatureCharacterIndex()
{
		// The index wraps around the active gacha's featured characters; with 3 characters, index
		// 2 goes to 0.
		this.viewModel.ActiveFeatureCharacterIndex.Value = (this.viewModel.ActiveFeatureCharacterIndex.Value + 1) % this.viewModel.ActiveGachaTopInfo.master.feature.characters.Count;
}

		private void RequestGachaPlayCommon(int gachaId, bool isBulk = false)
		{
				CharacterGachaCommand.StopFeatureCharacterVoice();
				var query = new Dictionary<string, object>
				{
						{ "gacha_id", gachaId },
						{ "is_bulk", isBulk }
				};

				ApiRequest.Call<GachaPlayCharacterResponse>(query, response =>
				{
						var result = new GachaPlayCharacterResponse(response);
						var newCharaInfos = CharacterGachaCommand.UpdateCharacters(result.get_characters, result.my_characters);
						if (isBulk)
						{
								// Each parameter is cached under its own type's full name. A bulk
								// play stores all new characters, and a single play stores only
								// the first.
								ApplicationCache.Instance.Set<CharacterGachaMultipleEffectSceneController.GachaCharacterMultipleEffectSceneParam>(
										typeof (CharacterGachaMultipleEffectSceneController.GachaCharacterMultipleEffectSceneParam).ToString(),
										CharacterGachaMultipleEffectSceneController.CreateParam(newCharaInfos));
						}
						else
						{
								ApplicationCache.Instance.Set<CharacterGachaSingleEffectSceneController.GachaCharacterSingleEffectSceneParam>(
										typeof (CharacterGachaSingleEffectSceneController.GachaCharacterSingleEffectSceneParam).ToString(),
										CharacterGachaSingleEffectSceneController.CreateParam(newCharaInfos.FirstOrDefault()));
						}

						// Only the new characters' models are fetched, with no job textures;
						// BeginGachaEffect runs once the sequence has finished loading.
						DownloadCharacterAssets(newCharaInfos.Select(i => CharacterModelInfo.GetModelInfo(i.Character)).ToList(),
								new List<CharacterJobModelMaster>(),
								() => this.sceneController.BeginGachaEffect(isBulk));

						// The price comes from the scene controller's view model entry with the
						// same gachaId, using bulk_price for bulk plays.
						var gachaTopInfo = this.sceneController.ViewModel.GachaTopInfoList.FirstOrDefault(m => m.master.id == gachaId);
						var price = isBulk ? gachaTopInfo.master.bulk_price : gachaTopInfo.master.price;
						CharacterGachaCommand.UseStone(price, isBulk);
				});
		}

		public static void DownloadCharacterAssets(List<CharacterModelInfo> infoList, List<CharacterJobModelMaster> charaJobMasters,
				                                   System.Action callback = null)
		{
				// The finish callback, which may be null, is set before items are added and the
				// download starts. Character models load from bundles, and each job master adds
				// its whole_image 2D texture.
				var seq = LoadSequence.Create(true);
				seq.OnLoadFinished = callback;
				seq.AddLoadItems(LoadItemHelper.GetCharacterModelLoadItems(
						ResourceFormat.Bundle, infoList, null, true));
				seq.AddLoadItems(
						charaJobMasters.Select<CharacterJobModelMaster, ILoadItem>(m => new Character2DTextureLoadItem(ResourceFormat.Bundle, m.whole_image, null, null))
						.ToList<ILoadItem>()
						);
				seq.ExecDownload();
		}
}

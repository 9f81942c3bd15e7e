/*
 * Builds lists of asset bundle names and sound file paths to download at different points: before
 * the first download, for the tutorial, for a quest area, after an update, or everything at once.
 * The names come from the sound bank master connections, the cached asset bundle master, the quest
 * and scenario masters, and the scenario data, whose referenced textures GetScenarioTextures
 * matches to bundle names. Each connection is opened in a using block and disposed before the next
 * one is used. GetTutorialFiles and GetUpdatedFiles remove duplicates; the other public lists are
 * returned as built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Jalvezo.Common;
using Peldaria;
using Daughters;

public static class BulkDownloadService
{
#region Variables

	/// <summary>
	/// Only the sound bank queries take this platform; the asset bundle cache is queried without
	/// one.
	/// </summary>
	public static readonly PlatformType Platform = PlatformType.android;
	
	// シナリオファイル名のサフィックス
	static readonly string TutorialScenario = "Scenario0";	// チュートリアルシナリオ
	static readonly string FirstAreaScenario = "Scenario1";	// 最初のエリアシナリオ
	static readonly string ScenarioFilePrefix = "Scenario";	// シナリオファイル名の接頭辞
#endregion //  Variables
	
	public static List<string> GetBeforeDownloadFiles()
	{
		List<string> files = new List<string>();
		
		// 自動ダウンロードシナリオ
		files.AddRange( AssetBundleMasterCache.Instance.GetScenarioTextAssetBundleNames() );
		
		// ロードTips
		files.AddRange( GetBeforeDownloadTipsList() );
		
		return files;
	}
	
	public static List<string> GetTutorialFiles()
	{
		List<string> files = new List<string>();

		// Sound paths for the three download types are appended in this order; repeats are removed
		// by the Distinct at the end.
		using( var conn = new SoundBankMasterConnection() ) {
			files.AddRange(conn.GetByDownloadType(DownloadType.before_download, Platform).Select(master => master.path));
			files.AddRange(conn.GetByDownloadType(DownloadType.before_tutorial, Platform).Select(master => master.path));
			files.AddRange(conn.GetByDownloadType(DownloadType.after_tutorial, Platform).Select(master => master.path));
		}

		files.AddRange(AssetBundleMasterCache.Instance.GetByDownloadType(DownloadType.before_download).Select(master => master.asset_bundle_name));
		files.AddRange(AssetBundleMasterCache.Instance.GetByDownloadType(DownloadType.before_tutorial).Select(master => master.asset_bundle_name));
		files.AddRange(AssetBundleMasterCache.Instance.GetByDownloadType(DownloadType.after_tutorial).Select(master => master.asset_bundle_name));

		// Area 1's stage, background and sound files, plus the textures of its scenario,
		// "Scenario1".
		files.AddRange(GetQuestAreaFiles(1));

		files.AddRange(GetScenarioTextures(FirstAreaScenario));

		files.AddRange(GetEventScenarioFiles());

		// Distinct keeps the first occurrence of each name, so the order of the adds above is
		// kept.
		return files.Distinct().ToList();
	}

	public static List<string> GetQuestAreaFiles(int areaId)
	{
		// エリアのダウンロード分を取得する
		List<string> assetBundleNames;
		List<string> soundNames;
		using( var conn = new QuestStageModelMasterConnection() ) {
			var questMasters = conn.GetById(areaId);
			// Each stage row adds its ground model and UI texture names; these are later resolved
			// to stage_depended bundles by substring.
			assetBundleNames = questMasters.SelectMany(m => new string[]{m.ground_model, m.ui_texture}).Distinct().ToList();
			soundNames = questMasters.SelectMany(m => new string[]{m.boss_bgm, m.normal_bgm, m.ambient_sound}).Distinct().ToList();
			
			using( var areaConn = new QuestAreaMasterConnection() ) {
				// 背景アセットバンドル
				assetBundleNames.Add(areaConn.GetByAreaId(areaId).background);
			}
		}
		
		// サウンド
		List<string> audioFiles = new List<string>();
		using( var conn = new SoundBankMasterConnection() ) {
			// 各サウンドのダウンロード分を取得する
			foreach( var soundName in soundNames ) {
				// The platform's sound list is queried again for each name, and First throws if no
				// entry has that short_name.
				audioFiles.Add(conn.GetByPlatformType(Platform).First(master => master.short_name == soundName).path);
			}
			// 各シナリオのダウンロード分を取得する
			audioFiles.AddRange(conn.GetScenarioBank(Platform, areaId).Select(master => master.path));
		}

		var depAssetBundles = AssetBundleMasterCache.Instance.GetByDownloadType(DownloadType.stage_depended);
        foreach (var bundleName in assetBundleNames)
        {
            // Matching is by substring, so "abc" picks the first stage_depended bundle whose name
            // contains it; First throws if there is none. Bundle names go into the same list as
            // sound paths.
            audioFiles.Add(depAssetBundles.First(master => master.asset_bundle_name.Contains(bundleName)).asset_bundle_name);
        }

		// The scenario name is the prefix plus the area id, for example area 3 gives "Scenario3".
		var scenarioFiles = GetScenarioTextures(ScenarioFilePrefix + areaId);

		audioFiles.AddRange(scenarioFiles);

		// Not deduplicated here; GetTutorialFiles and GetUpdatedFiles apply Distinct to the
		// result.
		return audioFiles;
	}
	
	// イベントシナリオファイルを取得する
	public static List<string> GetEventScenarioFiles()
	{
		List<int> eventAreaIds = null;
		List<string> scenarioFiles = new List<string>();
		List<ScenarioMaster> allScenarios = null;
		
		using ( var conn = new QuestAreaMasterConnection() ) {
			// Any area whose kind is not normal is treated as an event area.
			eventAreaIds = conn.GetAll().Where(m => (m.kind != SpecialAreaKind.normal)).Select(m => m.id).ToList();
		}
		
		// ストーリーエリアID一覧なし
		if ( eventAreaIds == null ) {
			return scenarioFiles;
		}
		
		using ( var conn = new ScenarioMasterConnection() ) {
			allScenarios = conn.GetAll().ToList();
		}
		
		// シナリオ定義リストがない
		if ( allScenarios == null ) {
			return scenarioFiles;
		}
		
		// シナリオ名からアセットの取得
		foreach ( int eventId in eventAreaIds ) {
			// Only the first scenario with a matching area_id is used for each event area; areas
			// with none add nothing.
			ScenarioMaster scenario = allScenarios.Where(m => (m.area_id == eventId)).FirstOrDefault();
			if ( scenario != null ) {
				scenarioFiles.AddRange(GetScenarioTextures(scenario.filename));
			}
		}
		
		return scenarioFiles;
	}
	
	public static List<string> GetBeforeUpdateFiles()
	{
		List<string> files = new List<string>();
		
		// 自動ダウンロードシナリオ
		files.AddRange(AssetBundleMasterCache.Instance.GetScenarioTextAssetBundleNames());
		
		// ロードTips
		files.AddRange(GetBeforeDownloadTipsList());
		
		return files;
	}
	
	public static List<string> GetUpdatedFiles()
	{
		// The update list starts from the current quest area's files.
		int areaId = CurrentQuest.Instance.AreaId;
		var files = GetQuestAreaFiles(areaId);

		// アップデート系を列挙
		using( var conn = new SoundBankMasterConnection() ) {
			files.AddRange(conn.GetNotAdditionalOrStageDepended(Platform).Select(master => master.path));
			// stage_depended sounds are included only if ResourceManager reports the file as
			// already present.
			files.AddRange(conn.GetByDownloadType(DownloadType.stage_depended, Platform).Where(master => ResourceManager.FileExists(master.path)).Select(master => master.path));
		}
		
		var assetConn = AssetBundleMasterCache.Instance;
		files.AddRange(assetConn.GetNotAdditionalOrStageDepended().Select(master => master.asset_bundle_name));
		// stage_depended bundles follow the same rule: only those already present are listed
		// again.
		files.AddRange(assetConn.GetByDownloadType(DownloadType.stage_depended).Where(master => ResourceManager.FileExists(master.asset_bundle_name)).Select(master => master.asset_bundle_name));

		// チュートリアルシナリオのダウンロード分を取得する
		files.AddRange(GetScenarioTextures(TutorialScenario));

		// イベントのダウンロード分を取得する
		files.AddRange(GetEventScenarioFiles());

		files = files.Distinct().ToList();
		
		return files;
	}
				
	public static List<string> GetAllFiles()
	{
		List<string> files = new List<string>();

		using( var conn = new SoundBankMasterConnection() ) {
			files.AddRange(conn.GetByPlatformType(Platform).Select(master => master.path));
		}

		// Every cached bundle, whatever its download type.
		files.AddRange(AssetBundleMasterCache.Instance.Cache.Select(master => master.asset_bundle_name));
		
		return files;
	}
	
	// シナリオテキストで参照される同期リソースの一覧を取得する
	static List<string> GetScenarioTextures(string scenarioName)
	{
		// Loads the setting data and the named scenario from bundles with a short lifetime and no
		// callbacks; the reverse searcher then lists the resource names that scenario refers to.
		var setting = ScenarioLoader.LoadSettings(ResourceFormat.Bundle, ScenarioSceneController.SettingDataManagerFileName, LifeTimeEnum.Short, CategoryEnum.Default, (Action<Utage.AdvSettingDataManager>)null, (Action)null) as Utage.AdvSettingDataManager;
		var scenario = ScenarioLoader.LoadScript(ResourceFormat.Bundle, scenarioName, LifeTimeEnum.Short, CategoryEnum.Default, (Action<Utage.AdvScenarioDataExported>)null, (Action)null) as Utage.AdvScenarioDataExported;
        Utage.AdvScenarioDataExported[] scenarios = { scenario };
		var resoucesNames = ScenarioResourceReverseSearcher.GetResoucesNameFromExportData(setting, scenarios);

		setting = null;
		scenario = null;
		
		// Only bundles under the scenario texture path are candidates; the query is lazy and runs
		// again for each resource name.
		var masters = AssetBundleMasterCache.Instance.Cache.Where(master => 
			 (master.asset_bundle_name.Contains("Default/ScenarioResources/Texture/"))
		);
		
		var scenarioTextures = new List<string>();
		foreach( var resourceName in resoucesNames ) {
			foreach( var master in masters ) {
				// Substring match: a resource name can match several bundles, and one bundle can
				// be added more than once.
				if( master.asset_bundle_name.Contains(resourceName) ) {
					scenarioTextures.Add(master.asset_bundle_name);
				}
			}
		}
		
		return scenarioTextures;
	}

	static List<string> GetBeforeDownloadTipsList()
	{		 
		int beginId = ConstantManager.GetValue(ConstantMasterKeys.BeforeTutorialTipsIds[0]);
		// Every id stored under the tips key is read; each loaded row's asset becomes a local tips
		// texture path, then that path's bundle name.
		var ids = ConstantManager.GetValues(ConstantMasterKeys.BeforeTutorialTipsIds).ToList();
		
		using( var conn = new LoadingMasterConnection() ) {
			var files = conn.GetByIds(ids).Select(m => {
				string path = TextureFileSystem.GetTipsTexturePath(ResourceFormat.Local, m.asset);
				return BundlePathTool.GetTextureAssetBundleName(path);
			}).ToList();
			
			// ToList runs the query before the using block disposes the connection.
			return files;
		}
	}
}

/*
 * Decides which scene follows a download and wraps the bulk-download calls.
 * GotoNextSceneTypeUpdate checks the stored quest progress, the dead flag, the local save and the
 * resume count. From these it either asks the player whether to resume, or reports the quest as
 * failed to the server and goes to the quest map. Resuming reloads the quest scene from the
 * server's response, and retiring clears the stored resume keys.
 */
using Peldaria;
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvezo.Common;
using Jalvezo.Quest;
using UnityEngine;

public static class DownloadCommand
{
	/// <summary>
	/// Upper bound on the number of random tips shown in the StageDepended and All phases.
	/// </summary>
	private const int MaxTipsCount = 5;

	public static void GotoNextSceneTypeUpdate()
	{
		if (User.Instance.Progress == null)
		{
			GotoQuestMap();
		}
		else
		{
			var progress = User.Instance.Progress;
			// dead状態だった場合はクエストを辞める状態になっている
			if (PlayerPrefsUtil.HasKey(PrefKey.QUEST_DEAD))
			{
				RetiredQuestAndGotoQuestMap(progress);
			}
			else
			{
				SaveData data = null;
				// A null result and a load that throws are treated the same way: the quest cannot
				// resume, so it is retired.
				try
				{
					data = SaveData.Load();
					if (data == null)
					{
						RetiredQuestAndGotoQuestMap(progress);
						return;
					}
				}
				catch (Exception)
				{
					RetiredQuestAndGotoQuestMap(progress);
					return;
				}
				// For example, with a limit of 3, counts of 0 to 2 offer a resume and a count of 3
				// retires the quest.
				var resumeCoutnLimit = ConstantManager.GetValue(ConstantMasterKeys.QuestResumeCountConstantKey);
				var count = PlayerPrefsUtil.GetInt(PrefKey.QUEST_RESUME_COUNT);
				if (count < resumeCoutnLimit)
				{
					ConfirmResumeQuest(data.IsBeforeQuest);
				}
				else
				{
					RetiredQuestAndGotoQuestMap(progress);
				}
			}
		}
	}

	public static void GotoQuestMap()
	{
		SceneManager.ForceLoadWithMenuSet(SceneName.QuestMap);
	}

	public static List<string> GetBeforeDownloadFiles()
	{
		return BulkDownloadService.GetBeforeDownloadFiles();
	}

	public static List<string> GetBeforeUpdateFiles()
	{
		return BulkDownloadService.GetBeforeUpdateFiles();
	}

	public static List<string> GetTutorialFiles()
	{
		return BulkDownloadService.GetTutorialFiles();
	}

	public static List<string> GetQuestAreaFiles(int areaId)
	{
		return BulkDownloadService.GetQuestAreaFiles(areaId);
	}

	public static List<string> GetUpdatedFiles()
	{
		return BulkDownloadService.GetUpdatedFiles();
	}

	public static List<string> GetAllFiles()
	{
		return BulkDownloadService.GetAllFiles();
	}

	/// <summary>
	/// All callbacks are attached before ExecDownload starts. Distinct drops repeated names, so a,
	/// b, a queues only a and b.
	/// </summary>
	public static void DownloadFiles(ICollection<string> bundles, Action onSuccess, Action onRetry, Action onPanic, Action<long, long, long> progressChangeAction = null, bool isShowProgress = true)
	{
		var sequence = Jalvezo.Common.LoadSequence.Create(isShowProgress);
		sequence.RetryHandler = onRetry;
		sequence.OnDownloadCompleted = onSuccess;
		sequence.PanicHandler = onPanic;
		sequence.OnDownloadProgressChanged = progressChangeAction;
		sequence.AddDownloadFiles(bundles.Distinct().ToList());
		sequence.ExecDownload();
	}

	public static List<LoadingMaster> LoadTipsMasters(DownloadSceneController.ScenePhase phase)
	{
		// Each branch calls ToList inside the using block, so the query runs while the connection
		// is still open.
		using (var con = new LoadingMasterConnection())
		{
			switch (phase)
			{
				case DownloadSceneController.ScenePhase.Tutorial:
				case DownloadSceneController.ScenePhase.Update:
					var beforeIds = ConstantManager.GetValues(ConstantMasterKeys.BeforeTutorialTipsIds).ToList();
					return con.GetByIds(beforeIds).ToList();
				case DownloadSceneController.ScenePhase.StageDepended:
				case DownloadSceneController.ScenePhase.All:
					// Ordering by fresh Guids shuffles all the tips, and then at most five are
					// kept; a table with fewer rows gives fewer tips.
					return con.GetAll().OrderBy(_ => Guid.NewGuid()).Take(MaxTipsCount).ToList();
				default:
					// Any other phase shows no tips.
					return new List<LoadingMaster>();
			}
		}
	}

	private static void ConfirmResumeQuest(bool isFailedLoad = false)
	{
		// Progress is read once, here, and both button callbacks use that same instance.
		var progress = User.Instance.Progress;
		var message = isFailedLoad ? Jalvezo.Common.DictionaryKeys.Quest.ConfirmResumeFailedLoad : Jalvezo.Common.DictionaryKeys.Quest.ConfirmResume;
		SystemPopup.Instance.Open(
			Localizer.Translate(message),
			Jalvezo.Common.DictionaryKeys.Common.No,
			() =>
			{
			    RetiredQuestAndGotoQuestMap(progress);
			    SystemPopup.Instance.Close();
			},
			Jalvezo.Common.DictionaryKeys.Common.Yes,
			() =>
			{
				// When isFailedLoad is true, the resume count is left unchanged.
				if (!isFailedLoad)
				{
					IncrementResumeCount();
				}
			    ResumeQuest(progress);
			    SystemPopup.Instance.Close();
                TutorialController.Instance.StartTutorial(new TutorialScreenPhase[] { TutorialScreenPhase.quest_1_1 });
                TutorialController.Instance.HideMask();
            }
		);
	}

	private static void ResumeQuest(PersonQuestProgress progress)
	{
		// The request sends no parameters. The callback rebuilds the stage from the response and
		// picks the party whose id matches, or null if none matches.
		ApiRequest.Call<QuestStageResumeResponse>(null, (response) =>
		{
            var resumeResponse = new QuestStageResumeResponse(response);
	        var data = new QuestResumeData(resumeResponse);

		    var param = QuestSceneCtrl.CreateParams(data.StageInfo.area_id,
                data.StageInfo.stage_id, data.StageInfo.difficulty,
                User.Instance.Parties.FirstOrDefault(party => party.id == resumeResponse.party_id),
                0, resumeResponse.partner_character, resumeResponse.is_friend, null, data);
			SceneManager.ForceLoad(SceneName.Quest, param);
		});
	}

	private static void IncrementResumeCount()
	{
		// Save runs right after the increment, so the higher count is stored before the quest
		// scene loads and the limit check in GotoNextSceneTypeUpdate compares against it.
		var count = PlayerPrefsUtil.GetInt(PrefKey.QUEST_RESUME_COUNT);
		count++;
		PlayerPrefsUtil.SetInt(PrefKey.QUEST_RESUME_COUNT, count);
		PlayerPrefsUtil.Save();
	}

	private static void RetiredQuestAndGotoQuestMap(PersonQuestProgress progress)
	{
		// Tells the server which session failed and what its result was.
		var request = new Dictionary<string, object>()
		{
			{"session_id", progress.id},
			{"result", progress.result},
		};
		ApiRequest.Call<QuestStageFailedResponse>(request, (response) =>
		{
		    // These keys are cleared only after the server answers, so a later check no longer
		    // sees the dead flag, the resume data or the old count.
		    PlayerPrefsUtil.DeleteKey(PrefKey.QUEST_RESUME_COUNT);
		    PlayerPrefsUtil.DeleteKey(PrefKey.QUEST_RESUME_DATA);
		    PlayerPrefsUtil.DeleteKey(PrefKey.QUEST_DEAD);
			var resumeResponse = new QuestStageFailedResponse(response);
			User.Instance.PersonInfo = resumeResponse.person;

            GotoQuestMap();
		});
	}

	/// <summary>
	/// Collects scenario texture bundle names by testing each resource name as a substring of every
	/// bundle name. One name can add several bundles, and a bundle that matches two names is added
	/// twice.
	/// </summary>
	private static List<string> GetScenarioTextures(string scenarioName, AssetBundleMasterConnection connection)
	{
		var settings = ScenarioLoader.LoadSettings(ResourceFormat.Bundle, ScenarioSceneController.SettingDataManagerFileName) as Utage.AdvSettingDataManager;
		var scenario = ScenarioLoader.LoadScript(ResourceFormat.Bundle, scenarioName) as Utage.AdvScenarioDataExported;
		var names = ScenarioResourceReverseSearcher.GetResoucesNameFromExportData(settings, new Utage.AdvScenarioDataExported[] { scenario });
		settings = null;
		scenario = null;
		var masters = connection.GetAllScenarioTextureAssetBundleNames();
		var list = new List<string>();
		foreach (var name in names)
		{
			foreach (var d in masters)
			{
				if (d.asset_bundle_name.Contains(name))
				{					
					list.Add(d.asset_bundle_name);
				}
			}
		}
		return list;
	}
}

using System;
using Daughters;
using Jalvezo.Common;

/// <summary>
/// Loads the scenario engine's data: the settings asset and a scenario script, both scriptable
/// assets under ScenarioSceneController.ScenarioDataPath, through the resource manager (from the
/// asset bundle or locally, as format says). Returns null when the asset cannot be loaded.
/// </summary>
public static class ScenarioLoader
{
	public static UnityEngine.Object LoadSettings(ResourceFormat format, string fileName,
		LifeTimeEnum lifetime = LifeTimeEnum.Short, CategoryEnum category = CategoryEnum.Default,
		Action<Utage.AdvSettingDataManager> onSuccess = null, Action onFailure = null)
	{
		return Load(format, fileName, lifetime, category, onSuccess, onFailure);
	}

	public static UnityEngine.Object LoadScript(ResourceFormat format, string fileName,
		LifeTimeEnum lifetime = LifeTimeEnum.Short, CategoryEnum category = CategoryEnum.Default,
		Action<Utage.AdvScenarioDataExported> onSuccess = null, Action onFailure = null)
	{
		return Load(format, fileName, lifetime, category, onSuccess, onFailure);
	}

	private static T Load<T>(ResourceFormat format, string fileName, LifeTimeEnum lifetime, CategoryEnum category,
		Action<T> onSuccess, Action onFailure) where T : UnityEngine.Object
	{
		string localPath = ScenarioSceneController.ScenarioDataPath + fileName;
		string path = format == ResourceFormat.Bundle ? BundlePathTool.GetScriptableBundlePathFormat(localPath) : localPath;
		return ResourceManagerBridge.LoadUnique<T>(path, lifetime, category,
			(asset, name) => {
				if (onSuccess != null) {
					onSuccess(asset);
				}
			},
			onFailure);
	}
}

using System.Collections.Generic;
using System.Linq;
using Jalvezo.Common;
using Peldaria;

/// <summary>
/// What the scenario archive lists: the scenarios the player has seen, grouped by the kind of
/// their quest area (main story areas, special areas, limited-time event areas), and the areas
/// that have any. Built by DeploymentScenarioData, dropped by Release.
/// </summary>
public class ScenarioArchiveData
{
	private static ScenarioArchiveData instance;

	public static ScenarioArchiveData Instance
	{
		get {
			if (instance == null) {
				instance = new ScenarioArchiveData();
			}
			return instance;
		}
	}

	public static void Release()
	{
		instance = null;
	}

	public List<QuestAreaMaster> MainAreaMasters { get; private set; }
	public List<QuestAreaMaster> SubAreaMasters { get; private set; }
	public List<QuestAreaMaster> EventMasters { get; private set; }
	public List<ScenarioMaster> MainScenario { get; private set; }
	public List<ScenarioMaster> SubScenario { get; private set; }
	public List<ScenarioMaster> EventScenario { get; private set; }

	private ScenarioArchiveData()
	{
		MainAreaMasters = new List<QuestAreaMaster>();
		SubAreaMasters = new List<QuestAreaMaster>();
		EventMasters = new List<QuestAreaMaster>();
		MainScenario = new List<ScenarioMaster>();
		SubScenario = new List<ScenarioMaster>();
		EventScenario = new List<ScenarioMaster>();
	}

	/// <summary>Reads the seen scenarios and their areas from the client database, in id order.</summary>
	public void DeploymentScenarioData()
	{
		var seen = new HashSet<int>(User.Instance.SeenScenarioIds);
		List<ScenarioMaster> scenarios;
		using (var connection = new ScenarioMasterConnection()) {
			scenarios = connection.GetAll().Where(m => seen.Contains(m.id)).OrderBy(m => m.id).ToList();
		}
		List<QuestAreaMaster> areas;
		using (var connection = new QuestAreaMasterConnection()) {
			areas = connection.GetAll().OrderBy(m => m.id).ToList();
		}

		MainAreaMasters.Clear(); SubAreaMasters.Clear(); EventMasters.Clear();
		MainScenario.Clear(); SubScenario.Clear(); EventScenario.Clear();
		foreach (var area in areas) {
			var areaScenarios = scenarios.Where(m => m.area_id == area.id).ToList();
			if (areaScenarios.Count == 0) {
				continue;
			}
			if (area.kind == SpecialAreaKind.limited) {
				EventMasters.Add(area);
				EventScenario.AddRange(areaScenarios);
			} else if (area.kind == SpecialAreaKind.normal) {
				MainAreaMasters.Add(area);
				MainScenario.AddRange(areaScenarios);
			} else {
				SubAreaMasters.Add(area);
				SubScenario.AddRange(areaScenarios);
			}
		}
	}
}

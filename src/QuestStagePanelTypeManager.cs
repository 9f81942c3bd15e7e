/*
 * Decides, per stage and difficulty, whether the panel board uses two or three colors, and assigns
 * each party member the panel color it responds to. Initialize reads the stage constant master,
 * falling back to three colors when no row exists. It then sets the random range and chain time
 * bounds from QuestConstantManager. InitCharacterValidPanelType depends on the stored panel type,
 * so it should run after Initialize.
 */
using Peldaria;
using System.Collections.Generic;

public class QuestStagePanelTypeManager
{
	private static QuestStagePanelTypeManager instance;

	private PanelType panelType;

	public static QuestStagePanelTypeManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new QuestStagePanelTypeManager();
			}
			return instance;
		}
	}

	public int PanelRandomRange { get; private set; }

	public float ChainAddTimeMin { get; private set; }

	public float ChainAddTimeMax { get; private set; }

	public static void Release()
	{
		instance = null;
	}

	public void Initialize(int areaId, int stageId, DifficultyCode difficultyCode)
	{
		using (QuestStageConstMasterConnection questStageConstMasterConnection = new QuestStageConstMasterConnection())
		{
			QuestStageConstMaster byGeo = questStageConstMasterConnection.GetByGeo(areaId, stageId, difficultyCode);
			if (byGeo != null)
			{
				panelType = byGeo.panel_type;
			}
			else
			{
				panelType = PanelType.three_colors;
			}
		}
		// Any type other than two_colors, including the fallback, takes the three-color settings.
		switch (panelType)
		{
		case PanelType.two_colors:
			// PanelRandomRange is the number of colors in play: 2 here, 3 otherwise.
			PanelRandomRange = 2;
			ChainAddTimeMin = QuestConstantManager.Instance.ChainAddTimeMinByTwoColors;
			ChainAddTimeMax = QuestConstantManager.Instance.ChainAddTimeMaxByTwoColors;
			break;
		default:
			PanelRandomRange = 3;
			ChainAddTimeMin = QuestConstantManager.Instance.ChainAddTimeMin;
			ChainAddTimeMax = QuestConstantManager.Instance.ChainAddTimeMax;
			break;
		}
	}

	public void InitCharacterValidPanelType(List<QuestCharacterUnit> units)
	{
		switch (panelType)
		{
		case PanelType.two_colors:
			InitCharacterByTwoColors(units);
			break;
		default:
			InitCharacterByThreeColors(units);
			break;
		}
	}

	private void InitCharacterByTwoColors(List<QuestCharacterUnit> units)
	{
		// Color depends on list position: with four units, the first two get Red and the other two
		// Blue.
		int num = 0;
		foreach (QuestCharacterUnit unit in units)
		{
			switch (num)
			{
			case 0:
			case 1:
				unit.ValidPanelType = QuestPanelColorType.Red;
				break;
			default:
				unit.ValidPanelType = QuestPanelColorType.Blue;
				break;
			}
			num++;
		}
	}

	private void InitCharacterByThreeColors(List<QuestCharacterUnit> units)
	{
		// Positions 1 and 2 get Yellow and Blue; position 0 and every position from 3 on get Red,
		// so a fourth unit is Red.
		int num = 0;
		foreach (QuestCharacterUnit unit in units)
		{
			switch (num)
			{
			case 1:
				unit.ValidPanelType = QuestPanelColorType.Yellow;
				break;
			case 2:
				unit.ValidPanelType = QuestPanelColorType.Blue;
				break;
			default:
				unit.ValidPanelType = QuestPanelColorType.Red;
				break;
			}
			num++;
		}
	}
}

/*
 * Looks up a stage's background texture name in the stage model master and loads that texture
 * through a load sequence tied to level changes. The loaded texture is assigned to the UI texture,
 * and the caller's callback is set to run when loading finishes.
 */
using System;
using System.Linq;
using Peldaria;
using Jalvezo.Common;
using Daughters;
using UnityEngine;

public class QuestStageBgView : MonoBehaviour
{
	[SerializeField]
	private UITexture bg;

	public void Initialize(int areaId, int stageId, Action callback)
	{
		var bgName = GetBgName(areaId, stageId);
		LoadQuestBg(bgName, callback);
	}

	private void LoadQuestBg(string bgName, Action callback)
	{
		var seq = Jalvezo.Common.LoadSequence.Create(LifeTimeEnum.OnLevelChange, CategoryEnum.QuestDeparture, true);
		seq.AddLoadItem(GetTextureLoadItem(bgName));
		seq.OnLoadFinished = callback;
		seq.ExecDownloadAndLoad();
	}

	private string GetBgName(int areaId, int stageId = 0)
	{
		QuestStageModelMaster master;
		using (var conn = new QuestStageModelMasterConnection())
		{
			// A stage id of 0 means no specific stage, so the area's model with the lowest id is
			// used. First throws if the area has no models.
			if (stageId != 0)
			{
				master = conn.GetByIds(areaId, stageId);
			}
			else
			{
				master = conn.GetById(areaId).OrderBy((m) => { return m.id; }).First();
			}
		}

		return master.ui_texture;
	}

	private QuestMapTextureLoadItem GetTextureLoadItem(string bgName)
	{
		return new QuestMapTextureLoadItem(ResourceFormat.Bundle, bgName, texture => bg.mainTexture = texture);
	}
}

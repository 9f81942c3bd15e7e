/*
 * Controls one stage button on the quest map. SetStageInfo takes its ID and label from the stage
 * master, enables tapping when the ID is among the unlocked stage ids, and shows a border balloon
 * when one applies. SetMissionStatus fills three stars. A tap is blocked by the accessory-limit
 * check, and otherwise reports ID to the handler given in Init.
 */
using System;
using Peldaria;
using Jalvezo.Common;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class StageButtonController : MonoBehaviour
{
	[SerializeField]
	Billboard billboard;

	[SerializeField]
	ButtonAction buttonAction;

	[SerializeField]
	MissionStarsController missionStars;

	/** マルチ限定ステージを表すアイコン **/
	[SerializeField]
	GameObject multiIcon;

	/** ステージIDを表すラベル **/
	[SerializeField]
	UILabel label;

	/** 地域進行度表示ギミック **/
    [SerializeField]
    QuestMapBorderBalloonView balloonView;

	/// <summary>
	/// ステージボタンのインデックスを持つ
	/// </summary>
	public int ID { get; private set; }

	/// <summary>
	/// SetMissionStatus reads exactly this many entries, so the mission list must contain at least
	/// three.
	/// </summary>
	const int MissionNum = 3;

	const int UnsetId = -1;

	private Action<int> onButtonClick;

	/// <summary>
	/// 初期化処理
	/// </summary>
    public void Init(GameObject billboardTarget, Action<int> onButtonClick)
	{
		billboard.SetTarget(billboardTarget);
		this.onButtonClick = onButtonClick;
	}

	/// <summary>
	/// クリアミッションさを含めたステータスの初期化
	/// </summary>
	public void ClearStatus()
	{
		SetEnable(false);
		missionStars.Clear();
	}
		
	/// <summary>
	/// プレハブ生成時にステージの情報取得
	/// </summary>
	/// <param name="stageMaster">ステージのマスタデータ</param>
	public void SetStageInfo(QuestStageConstMaster stageMaster,QuestStageBorder border, IEnumerable<int> unlockedStageIds)
	{
		ID = stageMaster.stage_id;

        var multiOnly = stageMaster.multiplay_only;
        this.multiIcon.SetActive(multiOnly);

        if (multiOnly)
        {
            // Multi-only stages show the id of the stage that locks them, not their own id.
            this.label.text = stageMaster.locking_stage_id.ToString();
        }
        else
        {
            this.label.text = ID.ToString();
        }

		//有効化処理
		var enable = unlockedStageIds.Any(id => id == ID);
		// Enabled only if this ID is among the unlocked stage ids passed in.
		SetEnable(enable);
		// The balloon is optional on a button. When present, it is shown only for a border that
		// exists and is still unachieved, and hidden otherwise.
		if(null != balloonView)
		{
			if(null != border && border.Unachieved)
			{
				this.balloonView.Initialize( border );	
			}
			else
			{
				this.balloonView.gameObject.SetActive(false);
			}
		}
	}

	public void SetEnable(bool enable)
	{
		//タップ判定のオンオフ(下段ボタンはタップできない)
		this.buttonAction.Enabled = enable;
	}

	public void SetMissionStatus(List<QuestMission> missionStatus)
	{
		var stars = new bool[MissionNum];
		for(int i=0; i<MissionNum; i++)
		{
			// Only the first three entries count. Example: cleared flags true, false, true light
			// stars one and three.
			stars[i] = missionStatus[i].cleared;
		}
		missionStars.Set3Stars(stars);
	}

	/// <summary>
	/// クリックが行われたときにi、ステージ移動を行うなどの処理
	/// </summary>
	public void OnStageClick()
	{
		// 所持アクセサリー数が上限を超えていないか？
		if (AccessoryLimitChecker.IsAccessoriesPossessionLimit())
		{
			// 上限を超えているときは、アクセサリ所持制限ポップアップを表示する。
			AccessoryLimitChecker.OpenAccessoriesPossessionLimitPopup(true);
			// At the accessory limit, the popup is shown and the click handler is never called.
			return;
		}

		// Before Init the handler is null, so a tap does nothing.
		if (null != onButtonClick)
		{
			onButtonClick(ID);
		}
	}
}

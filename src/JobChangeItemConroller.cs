/*
 * Displays one job entry (name, rarity, level-max crown, level and stats, thumbnail) and reports
 * its job on tap. Init must supply the click callback before a tap arrives, and Setup stores the
 * job that the tap passes back.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Utils;
using Jalvezo.Common;
using Jackpot;

/// <summary>
/// 各アイテムのデータ表示とボタンイベントを管理する
/// </summary>
public class JobChangeItemConroller : MonoBehaviour {

	[SerializeField] UILabel name;
	[SerializeField] RarityViewController rarity;
	[SerializeField] GameObject crown;

	[SerializeField] UILabel level;
	[SerializeField] UILabel hp;
	[SerializeField] UILabel atk;
	[SerializeField] UILabel luck;
	[SerializeField] CharacterThumbnailController thumbnail;

	Job job;
	System.Action <Job> onClick;

	public void Init( System.Action <Job> onClick ) {
		this.onClick = onClick;
	}

	public void Setup( PersonCharacter chara, Job job ) {
		this.job = job;
		name.text = job.JobModel.Name;
		rarity.SetRarity( job.master.rarity );
		crown.SetActive( job.is_levelmax );
		level.text = job.level.ToString( );
		hp.text = job.Hp.ToString( );
		atk.text = job.Atk.ToString( );
		luck.text = job.luck.ToString( );
		thumbnail.SetData( chara, job );
	}

	/// <summary>
	/// UnityInspector専用メソッド
	/// このオブジェクトがタッチされた時に、onClickメソッドを呼ぶ
	/// </summary>
	public void OnClickMySelf( ) {
		// Passes the job from the latest Setup call; before Setup it is null.
		onClick( job );
	}
}

/*
 * Shows the selected party's page number, total attack and total HP on three labels, refreshed
 * through UpdateStatus; the component disables itself on Awake because it needs no per-frame work.
 */
using Peldaria;
using UnityEngine;

/// <summary>
/// パーティのステータスを管理するクラス
/// </summary>
public class PartyStatusController : MonoBehaviour
{
	public void Init()
	{

	}

	/// <summary>
	/// ステータスを更新
	/// </summary>
	public void UpdateStatus(PersonBattleParty party)
	{
		partyNameLabel.text = party.page_id.ToString();
		atkLabel.text = party.AtkSumAll.ToString();
		hpLabel.text = party.HpSumAll.ToString();
	}

	[SerializeField]
	private UILabel partyNameLabel;
	[SerializeField]
	private UILabel atkLabel;
	[SerializeField]
	private UILabel hpLabel;

	void Awake()
	{
		this.enabled = false;
	}
}

/*
 * Bindable wrapper over DepartureEditInfo for the party, character index and 3D model being
 * edited. Setters store into EditInfo and then raise the matching bindable, while getters read
 * EditInfo directly.
 */
using Peldaria;
using Jackpot;
using UnityEngine;

/// <summary>
/// 編集中のキャラ情報の状態
/// </summary>
public class EditInfoViewModel
{
	public DepartureEditInfo EditInfo { get; private set; }

	private BindableObject<PersonBattleParty> party;
	private BindableObject<int> charaIndex;
	private BindableObject<GameObject> model;


	public EditInfoViewModel(DepartureEditInfo editInfo)
	{
		this.EditInfo = editInfo;

		party = new BindableObject<PersonBattleParty>();
		// The bindables start at default values, with the index at -1, and are not seeded from
		// editInfo. Subscribers only see values that are set through these properties.
		charaIndex = new BindableObject<int>(-1);
		model = new BindableObject<GameObject>();
	}

	public PersonBattleParty Party
	{
		get { return EditInfo.Party; }
		set
		{
			EditInfo.Party = value;
			party.Value = value;
		}
	}

	public int CharaIndex
	{
		get { return EditInfo.CharaIndex; }
		set
		{
			EditInfo.CharaIndex = value;
			charaIndex.Value = value;
		}
	}

	public GameObject Model
	{
		get { return EditInfo.Model; }
		set
		{
			EditInfo.Model = value;
			model.Value = value;
		}
	}

	public void BindParty(System.EventHandler<PropertyChangedEventArgs<PersonBattleParty>> binder)
	{
		party.Bind(binder);
	}

	public void BindCharaIndex(System.EventHandler<PropertyChangedEventArgs<int>> binder)
	{
		charaIndex.Bind(binder);
	}

	public void BindModel(System.EventHandler<PropertyChangedEventArgs<GameObject>> binder)
	{
		model.Bind(binder);
	}

}

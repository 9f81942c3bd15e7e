/*
 * Bottom popup that confirms evolving a character into the selected job tree job. It listens for
 * selection changes, and selecting an owned job closes it. Otherwise it shows required and owned
 * coin and materials, asks the command whether evolution is possible, and sets the confirm button
 * and a reason message to match. Confirming sends the evolve request and closes.
 */
using UnityEngine;
using System.Collections.Generic;
using Jackpot;
using System.Linq;
using Peldaria;
using Jalvezo.Common;

public class JobEvolveConfirmBottomView : MonoBehaviour {

	[SerializeField] BottomViewPopup bottomViewPopup;
	[SerializeField] GameObject jobChangeMaterialView;
	[SerializeField] UILabel ChangeableMessage;
	[SerializeField] LocalizeLabel CantChangeMessage;
	[SerializeField] List <EvolveMaterialSlotView> materialViews;
	[SerializeField] UILabel necessaryCoin;
	[SerializeField] UILabel possessionCoin;
	[SerializeField] ButtonAction PositiveBtn;

	static readonly Color DefaultColor = Color.white;
	static readonly Color NotEnoughColor = Color.red;

	JobTreeCommand command;
	public bool IsOpen { get; private set; }
	Job nextJob;
	long charaId;

	public void Initialize( PersonCharacter chara, JobTreeViewModel treeVM, JobTreeCommand command ) {

		bottomViewPopup.SetContent( jobChangeMaterialView );

		treeVM.SelectJob.Bind( OnUpdateSelectJob );
		this.command = command;
		charaId = chara.stack_id;
	}

	public void OnPositiveBtn( ) {
		command.RequestEvolve( nextJob );
		Close( );
	}
	
	public void OnNegativeBtn( ) {
		Close( );
	}

	void Open( ) {
		bottomViewPopup.Open( );
		IsOpen = true;
	}

	void Close( ) {
		bottomViewPopup.Close( );
		IsOpen = false;
	}

	void OnUpdateSelectJob( object sender, PropertyChangedEventArgs <Job> e ) {

		// A job already owned needs no evolution, so the popup closes and nextJob stays unchanged.
		if ( e.NewValue.status == JobStatus.having )
		{
			Close( );
			return;
		}

		nextJob = e.NewValue;
		UpdateView ( );
		Open ( );
	}

	void UpdateView( ) {
		UpdateCoinView ( );
		UpdateMaterialView ( );

		// The character is read again from User by stack id, so the check uses its current jobs
		// and not a stored copy.
		var character = User.Instance.Characters.First( chara => chara.stack_id == charaId );
		var currentJobs = character.jobs;
		var possessionItems = User.Instance.Items;
		var possessionCoinNum = User.Instance.PersonInfo.coin;
		var evolveStatus = command.CanEvolve( nextJob, currentJobs, possessionItems, possessionCoinNum );

		SwitchMessage ( evolveStatus == JobTree.EvolvableStatus.Evolvable );
		SwitchPositiveBtn ( evolveStatus == JobTree.EvolvableStatus.Evolvable );
		switch ( evolveStatus ) {
			case JobTree.EvolvableStatus.Evolvable:
				CantChangeMessage.SetText ( string.Empty );
				break;
			case JobTree.EvolvableStatus.NotEnoughCoin:
				CantChangeMessage.Translate ( DictionaryKeys.Job.DisableChangeJobLackCoin );
				break;
			case JobTree.EvolvableStatus.NotEnoughMaterial:
				CantChangeMessage.Translate ( DictionaryKeys.Job.DisableChangeJobLackMaterial );
				break;
			// For a missing parent job, the message lists each parent job still not owned, one
			// name per line.
			case JobTree.EvolvableStatus.NotHaveParent:
				var message = Localizer.Translate ( DictionaryKeys.Job.DisableChangeJobNoLearnPreJob );
				var noHavingJobs = command.GetParentJobs( nextJob ).Where( job => job.status == JobStatus.not_having );
				CantChangeMessage.SetText ( message + GetJobNamesBulletsFormat ( noHavingJobs ) );
				break;
			case JobTree.EvolvableStatus.NotLvMaxParent:
				message = Localizer.Translate ( DictionaryKeys.Job.DisableChangeJobNoReachLevelMax );
				var notReachLvMaxParent = command.GetParentJobs( nextJob ).Where( job => !job.is_levelmax );
				CantChangeMessage.SetText ( message + GetJobNamesBulletsFormat ( notReachLvMaxParent ) );
				break;
		}
	}

	void UpdateCoinView( ) {
		var necessaryCoinNum  = nextJob.master.rarity_master.evolve_coin;
		var possessionCoinNum = User.Instance.PersonInfo.coin;

		necessaryCoin.text  = necessaryCoinNum.ToString( );
		possessionCoin.text = possessionCoinNum.ToString( );

		// 不足している場合は赤色
		necessaryCoin.color = possessionCoinNum >= necessaryCoinNum ? DefaultColor : NotEnoughColor;
	}

	void UpdateMaterialView( ) {

		// Materials are ordered by rarity, then by id. Tuple comparison checks the first item and
		// only uses the second on a tie.
		var itemAmounts = nextJob.master.evolve_material_dict
			.OrderBy( i => new Tuple <int, int>( i.Master.Rarity, i.Master.id ) );

		var possessionItems = User.Instance.Items;

		var itr = itemAmounts.GetEnumerator( );

		// Slots are filled in that order. Extra slots are blanked, and materials beyond the slot
		// count are not shown. Example: three materials and four slots leave the last slot empty.
		foreach ( var view in materialViews ) {
			if ( itr.MoveNext( ) ) {
				// 素材があるため箱の情報を反映
				var necessaryMaterialItem = itr.Current;
				var possessionItem = possessionItems.FirstOrDefault( item => item.item_m_id == necessaryMaterialItem.Master.id );
				// An item the user does not own counts as 0, giving a label like 0/5.
				var possessionAmount = possessionItem != null ? possessionItem.amount : 0;
				view.Initialize( necessaryMaterialItem.Master, possessionAmount, necessaryMaterialItem.amount );
			}
			else {
				// 素材がないためnull
				view.Initialize( null, 0, 0 );
			}
		}
	}

	void SwitchMessage( bool canEvolve ) {
		ChangeableMessage.gameObject.SetActive ( canEvolve );
		CantChangeMessage.gameObject.SetActive ( !canEvolve );
	}

	void SwitchPositiveBtn( bool canEvolve ) {
		PositiveBtn.Enabled = canEvolve;
	}

	/// <summary>
	/// Each name is prefixed with a newline, so the list starts on the line after the message; no
	/// jobs yields an empty string.
	/// </summary>
	string GetJobNamesBulletsFormat( IEnumerable <Job> targetJobs ) {
		var result = string.Empty;
		foreach ( var job in targetJobs )
			result += "\n" + job.JobModel.Name;

		return result;
	}
}

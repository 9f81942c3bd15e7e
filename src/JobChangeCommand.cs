/*
 * Carries out the job chosen in the job change scene. After the modal closes, it either hands the
 * job to the party edit scene through its cache, or rebuilds the whole party request with that job
 * and posts it. In the second case it refreshes the user's parties from the response.
 */
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Utils;
using MiniJSON;
using Jackpot;
using Jalvezo.Common;

public class JobChangeCommand {

	JobChangeSceneController.JobChangeSceneParams sceneParam;

	public JobChangeCommand( JobChangeSceneController.JobChangeSceneParams sceneParam ) {
		this.sceneParam = sceneParam;
	}

	public void JobDecision( Job job ) {
		if ( sceneParam.FromPartyEdit == true ) {
			SceneManager.CloseModalScene( ( ) => {
				BackPartyEditScene( job );
			} );
		} else {
			SceneManager.CloseModalScene( ( ) => {
				BackSceneWithUpdateParty( job );
			} );
		}

	}

	public void CloseScene( ) {
		SceneManager.CloseModalScene( null );
	}

	void BackSceneWithUpdateParty( Job job ) {
		var characters = new List <PartyCharacterRequest>( );   
		foreach ( var character in sceneParam.Party.characters ) {
			var stackId = character.stack_id;
			// Only the character whose stack id matches the scene's character gets the new job id;
			// the rest keep their current jobs.
			var jobId = character.StackId == sceneParam.Chara.stack_id ? job.master.id : character.JobId;
			var accessoryId = character.AccessoryId;

			characters.Add( new PartyCharacterRequest( (int) stackId, jobId, (int) accessoryId ) );
		}
           
		var party = new PersonBattlePartyRequest( (int) sceneParam.Party.id, sceneParam.Party.page_id, characters );
		var postData = Json.Serialize( party.Serialize ( ) );

		ApiRequest.Call <PartySetResponse>(
			new Dictionary <string, object> {
				{ "party_json", postData }
			},
			response => {
				var apiResult = new PartySetResponse( response );
				User.Instance.Parties = apiResult.parties;
				// The current party is found again by id in the fresh list, so it points at the
				// updated object.
				User.Instance.PersonInfo.CurrentParty = apiResult.parties.Find( p => p.id == sceneParam.Party.id );
				sceneParam.OnChangedJob( );
				SceneManager.IsReadyLoad = true;
			}
		);
	}

	void BackPartyEditScene(Job job) {
		PartyEditSceneController.SetApplicationCacheJobData(job);
		SceneManager.IsReadyLoad = true;
	}
}

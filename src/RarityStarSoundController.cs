/*
 * Posts a gacha star sound chosen by Rarity: values 1 to 3 share the star-3 event, 4 and 5 each
 * have their own, and any other value posts nothing.
 */
using UnityEngine;
using static Jalvezo.Common.SoundEvents;

public class RarityStarSoundController : MonoBehaviour {
	public int Rarity{ get; set; }

	private void PlayRarityStarSound(){
		switch(Rarity){
		case 1:
		case 2:
		case 3:
			SoundManager.Instance.PostEvent(Se.Gacha.PlayStar3);
			break;
		case 4:
			SoundManager.Instance.PostEvent(Se.Gacha.PlayStar4);
			break;
		case 5:
			SoundManager.Instance.PostEvent(Se.Gacha.PlayStar5);
			break;
		}
	}
}

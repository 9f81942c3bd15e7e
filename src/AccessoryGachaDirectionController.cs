/*
 * Plays the single-draw accessory gacha effect for one Rarity. Rarity 3 or lower gives shine1 and
 * a red flask, 4 gives shine2, and 5 or more gives shine3; 4 or more gives a gold flask. The star
 * trigger matches the exact rarity from 1 to 6. For example, Rarity 5 sets shine3 and star5, picks
 * flask_gold and plays the gold zoom sound. Start rebinds both animators.
 */
using UnityEngine;
using Jalvezo.Common;

public class AccessoryGachaDirectionController : MonoBehaviour
{
	[SerializeField] private Animator RarerityShine;
	[SerializeField] private Animator Star;
	[SerializeField] private GameObject flaskSprite;
	[SerializeField] private UITexture accessoryImage;
	[SerializeField] private RarityStarSoundController starController;

	public int Rarity { get; set; }

	public UITexture AccessoryImage { get { return this.accessoryImage; } }

	private void ShineDirection()
	{
		// The star sound controller takes the same rarity, so Rarity must be set before this runs.
		this.starController.Rarity = this.Rarity;

		if (Rarity <= 3)
		{
			RarerityShine.SetTrigger("shine1");
		}
		else if (Rarity == 4)
		{
			RarerityShine.SetTrigger("shine2");
		}
		else if (Rarity >= 5)
		{
			RarerityShine.SetTrigger("shine3");
		}
	}

	private void StarDirection()
	{
		// Only values 1 to 6 have a star trigger; any other rarity sets none.
		switch (Rarity)
		{
			case 1:
				Star.SetTrigger("star1");
				break;
			case 2:
				Star.SetTrigger("star2");
				break;
			case 3:
				Star.SetTrigger("star3");
				break;
			case 4:
				Star.SetTrigger("star4");
				break;
			case 5:
				Star.SetTrigger("star5");
				break;
			case 6:
				Star.SetTrigger("star6");
				break;
		}
	}

	private void BottleDirection()
	{
		if (Rarity <= 3)
		{
			flaskSprite.GetComponent<UISprite>().spriteName = "flask_red";
		}
		else if (Rarity >= 4)
		{
			flaskSprite.GetComponent<UISprite>().spriteName = "flask_gold";
		}
	}
	
	private void PlayGachaStartSound()
	{
		SoundManager.Instance.PostEvent(SoundEvents.Se.AccessoryGacha.PlaySingleSinceFlush);
	}

	private void PlayBeginVoice()
	{
		SoundManager.Instance.PostEvent(SoundEvents.Voice.AccessoryGirl.PlayBegin);
	}

	private void PlayResultVoice()
	{
		SoundManager.Instance.PostEvent(SoundEvents.Voice.AccessoryGirl.PlayResult);
	}

	private void PlayGachaFanfareSound()
	{
		SoundManager.Instance.PostEvent(SoundEvents.Se.AccessoryGacha.PlaySingleFromFlush);
	}


	private void PlayZoomUpFlask()
	{
		// The split matches BottleDirection: above 3 goes with the gold flask, 3 or lower with the
		// other sound.
		if(Rarity > 3)
		{
			SoundManager.Instance.PostEvent(SoundEvents.Se.AccessoryGacha.PlayShowFraskGold);
		}
		else
		{
	        SoundManager.Instance.PostEvent(SoundEvents.Se.AccessoryGacha.PlayShowFraskPurple);
   
		}
	}

	private void Start()
	{
		RarerityShine.Rebind();
		Star.Rebind();
	}
}

using UnityEngine;
using System.Collections.Generic;
using Jalvezo.Common;

/// <summary>
/// Plays the multi-draw gacha effect for 11 slots at once. SetRarerity copies 11 rarities, picks a
/// flask sprite and a shine flag for each slot with the same thresholds as the single draw, and
/// queues one shine sound per slot. For example, rarities 3, 4 and 5 in the first three slots give
/// shine1 with a red flask, shine2 with a gold flask, and shine3 with a gold flask. Each
/// PlayShineSound call plays the next queued sound in slot order.
/// </summary>
public class AccessoryGachaMultipleDirectionController : MonoBehaviour
{
	[SerializeField] private Animator[] rarerityShine = new Animator[11];

	[SerializeField] private GameObject[] flaskSprite = new GameObject[11];

	int[] Rarerity = new int[11];

	[SerializeField] private List<UITexture> imageList = new List<UITexture>();

	private int rarityShineSoundindex = 0;

	private List<string> rarityShineSoundEventList = new List<string>();

	public void SetRarerity(List<int> rarityList)
	{
		// Reads the first 11 entries, so rarityList needs at least 11 values.
		for (int i = 0; i < this.Rarerity.Length; i++)
		{
			this.Rarerity[i] = rarityList[i];
		}

		for (int i = 0; i < this.Rarerity.Length; i++)
		{
			var soundEvent = string.Empty;
			
			// Rarities 1 to 3 share the Rare3 sound. Any value other than 1 to 5 queues
			// string.Empty.
			switch (this.Rarerity[i] )
			{
				case 1:
				case 2:
				case 3:
					soundEvent = SoundEvents.Se.AccessoryGacha.PlayMultiResultRare3;
					break;
				case 4:
					soundEvent = SoundEvents.Se.AccessoryGacha.PlayMultiResultRare4;
					break;
				case 5:
					soundEvent = SoundEvents.Se.AccessoryGacha.PlayMultiResultRare5;
					break;
				default:
					break;					
			}
			
			this.rarityShineSoundEventList.Add(soundEvent);
		}

		BottleDirection();

		ShineDirection();
	}
	
	public void SetImage(List<Texture2D> textureList)
	{
		// Runs over imageList's length, so textureList needs at least that many textures.
		for (int i = 0; i < this.imageList.Count; i++)
		{
			var tex = textureList[i];
			this.imageList[i].mainTexture = tex;
		}
	}

	private void ShineDirection()
	{
		for (int i = 0; i < Rarerity.Length; i++)
		{
			if (Rarerity[i] <= 3)
			{
				rarerityShine[i].SetBool("shine1", true);
			}
			else if (Rarerity[i] == 4)
			{
				rarerityShine[i].SetBool("shine2", true);
			}
			else if (Rarerity[i] >= 5)
			{
				rarerityShine[i].SetBool("shine3", true);
			}
		}
	}

	private void BottleDirection()
	{
		for (int i = 0; i < Rarerity.Length; i++)
		{
			if (Rarerity[i] <= 3)
			{
				flaskSprite[i].GetComponent<UISprite>().spriteName = "flask_red";
			}
			else if (Rarerity[i] >= 4)
			{
				flaskSprite[i].GetComponent<UISprite>().spriteName = "flask_gold";
			}
		}

	}

	private void PlayBeginVoice()
	{
		SoundManager.Instance.PostEvent(SoundEvents.Voice.AccessoryGirl.PlayBegin);
	}


	private void PlayResultVoice()
	{
		SoundManager.Instance.PostEvent(SoundEvents.Voice.AccessoryGirl.PlayResult);
	}

    private void PlayGachaStartSound()
    {
		SoundManager.Instance.PostEvent(SoundEvents.Se.AccessoryGacha.PlayMultiSinceFlush);
	}

	private void PlayShineSound()
	{
		// The index advances after each play, so the nth call plays the nth slot's sound.
		SoundManager.Instance.PostEvent(this.rarityShineSoundEventList[rarityShineSoundindex]);
		
		this.rarityShineSoundindex++;
	}

    private void PlayGachaFanfareSound()
    {
        SoundManager.Instance.PostEvent(SoundEvents.Se.AccessoryGacha.PlayMultiFromFlush);
    }
}

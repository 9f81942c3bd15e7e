/*
 * Displays an accessory icon with rarity-dependent leaf sprites and particle effects. Awake builds
 * gold and silver leaf sprites from textures in Resources and turns every particle off. After
 * that, setting Rarity updates the particles and the leaves. Rarity must be set only after Awake,
 * because the leaf sprites are created there.
 */
using UnityEngine;

public class FeatureAccessoryView : MonoBehaviour {

	[SerializeField]
	SpriteRenderer accessoryImage;

	[SerializeField]
	SpriteRenderer leafLeft;
	[SerializeField]
	SpriteRenderer leafRight;

	[SerializeField]
	GameObject rareParticle;
	[SerializeField]
	GameObject superRareParticle;
	[SerializeField]
	GameObject ultraRareParticle;

	static readonly string GoaldLeafPath = "Default/Images/Texture/gacha_icon_01";
	static readonly string SilverLeafPath = "Default/Images/Texture/gacha_icon_02";
	private Sprite gold;
	private Sprite silver;

	private int rarity;
	public int Rarity {
		get {
			return rarity;
		}
		set {
			rarity = value;
			ChangeEffectByRarity ();
			ChangeLeafActiveStatus ();
		}
	}

	// 最小rarity
	private static readonly int lowerRarity = 3;
	// 最大rarity
	private static readonly int upperRarity = 6;
	/// <summary>
	/// The setter replaces the renderer reference itself, not the sprite shown by the current
	/// renderer.
	/// </summary>
	public SpriteRenderer SetAccessoryImage{
		set{
			accessoryImage = value;
		}
		get{
			return accessoryImage;
		}
	}

	public void ChangeEffectByRarity()
	{
		// Outside 3 to 6 the particles keep their previous state: setting 2 after 4 leaves the
		// super-rare particle on.
		if (rarity >= lowerRarity 
			&& rarity <= upperRarity) {
			ChangeEffectActiveStatus ();
		}
	}

	void ChangeLeafActiveStatus()
	{
		// Rarity 5 and 6 get gold leaves; every other value, including out-of-range ones, gets
		// silver.
		switch(rarity)
		{
		case 5:
		case 6:		
			leafRight.sprite = gold;
			leafLeft.sprite = gold;
			break;
		default:
			leafRight.sprite = silver;
			leafLeft.sprite = silver;
			break;
		}
	}

	void ChangeEffectActiveStatus()
	{
		rareParticle.SetActive (rarity == 3);
		superRareParticle.SetActive (rarity == 4);
		// Rarity 3, 4 and 5 or more each enable exactly one particle object.
		ultraRareParticle.SetActive (rarity >= 5);
	}

	void Awake()
	{
		//Resources配下の特定フォルダから直接スプライト作成
		Texture2D goldTexture = Resources.Load (GoaldLeafPath) as Texture2D;
		Texture2D silverTexture = Resources.Load (SilverLeafPath) as Texture2D;

		// Both sprites use the same fixed rectangle from the texture origin with a centred pivot,
		// so each texture must be at least that size.
		Rect size = new Rect (0, 0, 173, 256);
		gold = Sprite.Create (goldTexture, size, new Vector2(0.5f,0.5f));
		silver = Sprite.Create (silverTexture, size, new Vector2(0.5f,0.5f));

		rareParticle.SetActive (false);
		superRareParticle.SetActive (false);
		ultraRareParticle.SetActive (false);

	}

}

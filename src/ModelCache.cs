/*
 * Keeps a first-in, first-out pool of model GameObjects under one persistent, lazily created
 * holder object. Enqueue resets a model's local transform and attaches it to the holder; Dequeue
 * hands back the oldest pooled model. Release destroys the holder and clears the static reference,
 * so the next Instance access builds a fresh, empty pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Utils;
using Jalvezo.Common;

public class ModelCache : MonoBehaviour {
	
	private static ModelCache instance;
	
	private Queue<GameObject> models = new Queue<GameObject>();
	
	public static ModelCache Instance {
		get {
			if( instance == null ) {
				var go = new GameObject("ModelCache");
				// Pooled models get zero local position, so they all sit at this distant world
				// point while parked.
				go.transform.position = new Vector3( 100000, 100000, 100000 );
				instance = go.AddComponent<ModelCache>();
				DontDestroyOnLoad( go );
			}
			return instance;
		}
	}
	
	public void Enqueue( GameObject model ) {
		this.models.Enqueue( model );
		
		model.transform.localPosition = Vector3.zero;
		model.transform.localRotation = Quaternion.identity;
		model.transform.localScale = Vector3.one;
		gameObject.AddChild( model );
	}

	public void Enqueue( QuestCharacterUnit unit ) {

		this.models.Enqueue( unit.gameObject );
		
		unit.gameObject.transform.localPosition = Vector3.zero;
		unit.gameObject.transform.localRotation = Quaternion.identity;
        // Female character models keep the loader's female scale instead of unit scale, unlike the
        // plain GameObject overload.
        unit.gameObject.transform.localScale = unit.Data.CharacterModel.gender == Gender.female ? CharacterLoader.FemaleModelScale : Vector3.one;
		gameObject.AddChild( unit.gameObject );
	}
	
	public GameObject Dequeue() {
		if( this.models.Count > 0 ) {
			return this.models.Dequeue();
		}
		// An empty queue never yields null; the caller gets a brand-new empty GameObject instead.
		return new GameObject();
	}
	
    public static void Release() {
        if (instance != null) {
            Destroy(instance.gameObject);
            instance = null;
        }
    }
}

/*
 * Every frame copies the full world position, z included, between this object and target in the
 * direction isFitMine selects. A null target leaves both untouched, and the target can be swapped
 * at runtime through the property.
 */
using UnityEngine;

public class PositionFit2D : MonoBehaviour 
{
	[SerializeField, ObjectLabelAttribute( "座標反映対象オブジェクト", typeof(GameObject) )]
	private GameObject target;
	
    [BoolLabel( "自分の座標を対象に反映" )]
	[SerializeField]
	private bool isFitMine = true;		// true : target の位置を自分の位置に合わせる。false: その逆。

	public GameObject Target
	{
		get
		{
			return target;
		}
		set
		{
			target = value;
		}
	}

	void Update() 
	{

		// 常に再取得
		if( target != null ){
			if( isFitMine ){
				target.transform.position = this.gameObject.transform.position;
			} else {
				this.gameObject.transform.position =  target.transform.position;
			}
		}
	}
}

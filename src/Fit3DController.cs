/*
 * Moves this object's local position onto the point where a 3D target object appears through a 3D
 * camera, so a 2D element follows the 3D one. The position is set once in Awake and, when the
 * update flag is on, again every frame; it also runs in edit mode.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;

[ExecuteInEditMode]
public class Fit3DController : MonoBehaviour {
	// ------------------------------------------------------------
	// 3Dオブジェクトに2Dオブジェクトの位置をあわせるためのスクリプト
	// ------------------------------------------------------------

	[ObjectLabel("対象の3Dオブジェクト", typeof(GameObject))][SerializeField]private GameObject targetObject;// 対象の3Dオブジェクト
	[ObjectLabel("3Dカメラ", typeof(Camera))][SerializeField]private Camera targetCamera;// 3Dカメラ
	[BoolLabel("X軸位置を固定")][SerializeField]private bool freezeX;//X軸位置を固定
	[BoolLabel("Y軸位置を固定")][SerializeField]private bool freezeY;//Y軸位置を固定
	[BoolLabel("Updateのタイミングで更新する")][SerializeField]private bool isUpdate;//Updateフラグ


	private void SetPosition(){
		if( targetObject != null && targetCamera != null ){
			Vector3 pos = targetObject.GetNGUIPosition( targetCamera, 640 );
			// A frozen axis keeps the object's current local value instead of the projected one,
			// and z is always flattened to 0.
			if(freezeX)pos.x = transform.localPosition.x;
			if(freezeY)pos.y = transform.localPosition.y;
			pos.z = 0;
			transform.localPosition = pos;
		}
	}

	private void Awake(){
		SetPosition();
	}

	private void Update(){
		if(isUpdate)SetPosition();
	}

}

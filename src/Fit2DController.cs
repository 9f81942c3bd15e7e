/*
 * Moves this GameObject in world space so that, through the 3D camera, it lines up with the screen
 * position of the NGUI widget while keeping its own z depth. The position is set once in Awake
 * and, if the update flag is on, again every frame.
 */
using UnityEngine;
using Jalvezo.Utils;

/// <summary>
/// 2D空間にある3Dオブジェクトの座標設定コンポーネント./
/// </summary>
public class Fit2DController : MonoBehaviour 
{
	/// <summary>
	/// 対象のNGUIオブジェクト./
	/// </summary>
	[ObjectLabel ("対象のNGUIオブジェクト", typeof (UIRect))]
	[SerializeField] private UIRect targetObject;
	
	/// <summary>
	/// 計算するのに使うカメラオブジェクト./
	/// </summary>
	[ObjectLabel ("3Dカメラ", typeof (Camera))]
	[SerializeField] private Camera targetCamera;
	
	/// <summary>
	/// Updateメソッドで更新する./
	/// </summary>
	[SerializeField] [BoolLabel ("Updateのタイミングで更新する")] 
	bool isUpdate = false;
	
	/// <summary>
	/// 座標設定する./
	/// </summary>
	private void SetPosition ()
	{
		// If either reference is missing, the position stays as it is.
		if (targetObject != null && targetCamera != null) {
			var pos = Unity.GetNGUIScreenPosition (targetObject, 640f);
			gameObject.transform.position = Unity.GetWorldPositionByNGUI (pos, targetCamera, gameObject.transform.position.z, 640f);
		}
	}
	
	private void Awake ()
	{
		SetPosition ();
	}
	
	private void Update ()
	{
		if (isUpdate) {
			SetPosition ();
		}
	}
}

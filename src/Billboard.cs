/*
 * Each frame turns this object toward target, or away from it, with an optional offset applied
 * only while LookAt runs.
 */
using UnityEngine;

/// <summary>
/// Billboard
/// </summary>
public class Billboard : MonoBehaviour {
	[SerializeField, ObjectLabel("対象オブジェクト", typeof(GameObject))]
	GameObject target; // 対象のゲームオブジェクト

	[SerializeField, BoolLabel("x軸の回転を固定")]
	bool freezeRotateX;

	[SerializeField, BoolLabel("y軸の回転を固定")]
	bool freezeRotateY;

	[SerializeField, BoolLabel("反転する")]
	bool isReverse;

	[SerializeField, Vector3Label("位置のオフセット")]
	Vector3 offset = Vector3.zero;

	public void SetOffset(Vector3 offset) {
		this.offset = offset;
	}

	public void SetTarget(GameObject target) {
		this.target = target;
	}

	// ---- MonoBehaviour's methods -----------------------------------
	void Update() {
		if (target != null) {
			Vector3 targetPosition = target.transform.position;

			// Copying this object's own y (and its x below) into the look point removes that
			// difference from the rotation.
			if (freezeRotateX) {
				targetPosition.y = transform.position.y;
			}

			if (freezeRotateY) {
				targetPosition.x = transform.position.x;
			}

			// 位置をずらす
			Vector3 currPosition = transform.localPosition;
			transform.localPosition = currPosition + offset;

			// 反転させる
			if (isReverse) {
				// Reflects the target through this position, so the object faces away: with self
				// at (0,0,0) and target at (1,0,2), the look point becomes (-1,0,-2).
				targetPosition = transform.position + (transform.position - targetPosition);
			}

			// ターゲットの方に回転
			transform.LookAt(targetPosition);
			// 回転するまえの位置に戻す
			transform.localPosition = currPosition;
		}
	}
}

/*
 * Jitters a GameObject's local position around where it was when Attach ran. Each frame the offset
 * moves by the speed times sin (x) or cos (y) of the direction and is clamped to a range derived
 * from speed and reflectTime. Hitting that range or passing reflectTime flips the direction with a
 * little randomness. When time runs out, endEvent fires and Stop restores the position and
 * destroys only this component.
 */
using UnityEngine;

namespace Jalvezo.Common {
	public class ScenarioObjectQuaker : MonoBehaviour {
		//静的な値
		public static readonly float RefrectionRandomValue = 0.25f; //半円間 45度刻みの反射方向にランダム値を加える
		public static readonly float HalfPI = Mathf.PI / 2f;        //90度右方向
		//動作に使う値
		protected float reflectDeltaTime;    //反射作ときの時間
		protected float reflectTime;         //反射の煩雑さの秒（少ない場合軌道を変更する間隔が短い）
		protected float quakeRemainTime;     //残り時間
		protected float directionRadian;     //移動方向

		protected System.Action endEvent;
		protected Vector3 defaultPosion = new Vector3 (0f,0f,0f);  //元の位置
		protected Vector3 positionOffset = new Vector3(0f,0f,0f);  //動かしている位置
		protected Vector2 quakeSpeed = new Vector2 (0f, 0f);       //動く速度
		protected bool isEnableTimeout = true;

		protected Vector2 quakeRange = new Vector2 (0f, 0f);

		/// <summary>
		/// 指定のオブジェクトを揺らす
		/// </summary>
		/// <param name="target">Target.</param>
		/// <param name="time">無限ではない場合のタイマー時間(秒)</param>
		/// <param name="speedX">Speed x.</param>
		/// <param name="speedY">Speed y.</param>
		/// <param name="reflectTime">Reflection.</param>
		/// <param name="endEvent">End event.</param>
		public static ScenarioObjectQuaker Attach(GameObject target,float time,float speedX,float speedY,float reflectTime,bool isEnableTimeout = true,System.Action endEvent = null){
			// Each call adds another component, so attaching twice to one object runs two shakes
			// at once.
			var effect = target.AddComponent<ScenarioObjectQuaker> ();

			effect.defaultPosion = target.transform.localPosition;

			effect.quakeRemainTime = time;
			effect.reflectTime = reflectTime;
			effect.quakeSpeed.x = speedX;
			effect.quakeSpeed.y = speedY;
			effect.isEnableTimeout = isEnableTimeout;

			effect.endEvent = endEvent;
			effect.RefrectRadian ();

			// Range is speed times the number of 0.033 s frames in reflectTime, at least 1: speed
			// 0.05 with reflectTime 0.1 gives count 3 and a range of ±0.15.
			int count = Mathf.Max (1, (int)(reflectTime / 0.033f));	
			effect.quakeRange.x = speedX * count;
			effect.quakeRange.y = speedY * count;

			return effect;
		}

		public void Stop() {
			transform.localPosition = defaultPosion;
			Destroy (this);
		}

		/// <summary>
		/// 進行方向を反転
		/// </summary>
		private void RefrectRadian() {
			//XかYに移動が無かった場合cosかsin限定の移動を返す
			if (quakeSpeed.x == 0) {
				// With no x speed only cos matters, so the direction toggles between 0 and π; with
				// no y speed it toggles between ±π/2.
				directionRadian = (directionRadian == 0 ? Mathf.PI : 0);
				return;
			}
			if (quakeSpeed.y == 0) {
				directionRadian = (directionRadian == HalfPI ? -HalfPI : HalfPI);
				return;
			}

			//その場で反転し四分円上（包括の為半円になっている）に反転する
			directionRadian += (directionRadian > 0 ? -Mathf.PI : Mathf.PI);

			//fix  folding value.
			if (directionRadian > Mathf.PI) {
				// The flip moves the direction by π toward zero, so 0.5 becomes about -2.64;
				// values past ±π wrap by 2π, so 3.3 becomes about -2.98.
				directionRadian = -Mathf.PI + directionRadian - Mathf.PI;
			} else if(directionRadian < -Mathf.PI) {
				directionRadian = Mathf.PI + directionRadian + Mathf.PI;
			}

			//方向をランダムに少しずらす（ランダム値の範囲内）
			var random = Random.Range (-RefrectionRandomValue,RefrectionRandomValue);
			directionRadian += random;

			//fix  folding value.
			if (directionRadian > Mathf.PI) {
				directionRadian = -Mathf.PI + directionRadian - Mathf.PI;
			} else if(directionRadian < -Mathf.PI) {
				directionRadian = Mathf.PI + directionRadian + Mathf.PI;
			}
		}

		void Update () {
			float delty = Time.deltaTime;

			//無限時間に設定されていない場合のみ有効
			if (isEnableTimeout) {
				// The countdown runs only with the timeout enabled; otherwise the shake lasts
				// until Stop is called.
				quakeRemainTime = quakeRemainTime - delty;

				//終了 時間が切れた場合
				if (quakeRemainTime < 0) {
					if (endEvent != null) {
						// endEvent runs before Stop, while the offset is still applied.
						endEvent ();
					}
					Stop ();
					return;
				}
			}

			//反射するまでの時間
			reflectDeltaTime += delty;
			if (reflectDeltaTime >= reflectTime) {
				reflectDeltaTime = 0;
				RefrectRadian ();
			}

			bool reflect = false;
			//位置移動 移動量X
			positionOffset.x += quakeSpeed.x * Mathf.Sin(directionRadian);
			// Motion is per frame and not scaled by deltaTime: speed 0.05 at direction π/2 adds
			// 0.05 to x and nothing to y each frame. Past the range, the offset is pinned to its
			// edge and a reflection is queued.
			if (quakeRange.x < Mathf.Abs(positionOffset.x)) {
				positionOffset.x = positionOffset.x > 0 ? quakeRange.x : -quakeRange.x;
				reflect = true;
			}

			//位置移動 移動量Y
			positionOffset.y += quakeSpeed.y * Mathf.Cos (directionRadian);
			if (quakeRange.y < Mathf.Abs(positionOffset.y)) {
				positionOffset.y = positionOffset.y > 0 ? quakeRange.y : -quakeRange.y;
				reflect = true;
			}

			//反映
			transform.localPosition = defaultPosion + positionOffset;

			//範囲外に出た場合は反射
			if (reflect) {
				reflectDeltaTime = 0;
				RefrectRadian ();
			}
		}
	}
}

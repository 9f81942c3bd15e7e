/*
 * Plays visual effects either by loading them from a path under a newly created emitter object, or
 * by reactivating an object that already exists. Path-based calls go from Play to PlayA, which
 * builds an emitter (optionally parented and positioned) and loads the effect beneath it. PlayA
 * then attaches a lifetime controller to the emitter that carries the caller's end handler and
 * unspawns the effect when the controller is destroyed. Direct plays reuse or add the target's own
 * AnimationLifeController and deactivate the target once playback ends. The shared instance is
 * created lazily on first access.
 */
using Jalvezo.Utils;
using System;
using UnityEngine;

namespace Jalvezo.Common
{
	public class EffectManager
	{
		//================================================================================
		// メンバ
		//================================================================================

		private static EffectManager instance;


		/// <summary>
		/// シングルトンのインスタンス.
		/// </summary>
		public static EffectManager Instance
		{
			get
			{
				// The constructor is public, so other instances can still be made alongside this
				// shared one.
				if (instance == null)
				{
					instance = new EffectManager();
				}
				return instance;
			}
		}


		//================================================================================
		// パブリック
		//================================================================================

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public EffectManager()
		{
		}


		/// <summary>
		/// エフェクトをパスで指定して再生する.
		/// </summary>
		/// <param name="path">パス.</param>
		/// <param name="parent">親にするオブジェクト.</param>
		/// <param name="position">初期位置.</param>
		/// <param name="endHandler">再生完了時に呼ばれるメソッド.</param>
		/// <returns></returns>
		public GameObject Play(string path, GameObject parent, Vector3? position, Action endHandler = null, bool isDestroy = true)
		{
			return this.PlayA(path, parent, position, endHandler, isDestroy);
		}

		/// <summary>
		/// エフェクトをパスで指定して再生する.
		/// </summary>
		/// <param name="path">パス.</param>
		/// <param name="parent">親にするオブジェクト.</param>
		/// <param name="endHandler">再生完了時に呼ばれるメソッド.</param>
		/// <returns></returns>
		public GameObject Play(string path, GameObject parent, Action endHandler = null, bool isDestroy = true)
		{
			return this.PlayA(path, parent, null, endHandler, isDestroy);
		}

		/// <summary>
		/// 指定したエフェクトを直接再生する.
		/// </summary>
		/// <param name="target">再生するエフェクト.</param>
		/// <param name="endHandler">再生完了時に呼ばれるメソッド.</param>
		/// <returns></returns>
		public GameObject Play(GameObject target, Action endHandler = null)
		{
			// An already active target counts as still playing, so it returns null and leaves its
			// current handler untouched.
			if (target.activeInHierarchy)
			{
				return null;
			}

			AnimationLifeController controller = target.GetComponent<AnimationLifeController>();

			if (endHandler == null)
			{
				// With no caller handler, the end of playback only deactivates the target, which
				// lets a later Play call pass the check above again.
				endHandler = () => { target.SetActive(false); };
			}
			else
			{
				// Appending to the delegate puts deactivation after the caller's handler in the
				// invocation list, so the caller runs while the target is still active.
				endHandler += () => { target.SetActive(false); };
			}

			target.SetActive(true);

			if (controller == null)
			{
				controller = target.AddComponent<AnimationLifeController>();
			}

			controller.EndHandler = endHandler;
			controller.Init(false);

			return target;
		}

		//================================================================================
		// プライベート
		//================================================================================

		/// <summary>
		/// エフェクトをパスで指定して再生する.
		/// </summary>
		/// <param name="path">パス.</param>
		/// <param name="parent">親にするオブジェクト.</param>
		/// <param name="position">初期位置.</param>
		/// <param name="endHandler">再生完了時に呼ばれるメソッド.</param>
		/// <returns></returns>
		private GameObject PlayA(string path, GameObject parent = null, Vector3? position = null, Action endHandler = null, bool isDestroy = true)
		{
			GameObject emitter = this.CreateEmitter(parent, position);
			GameObject effect = this.CreateEffect(path, emitter);

			if (effect == null)
			{
				//AutoDestroyしないとここに変なの残る
				return null;
			}

			//アタッチは第二引数に渡したオブジェクト単位で作る
			//なので、子が破棄されても発火する
			EffectLifeController.Attach(
				effect,
				this.AttachController(emitter, effect, endHandler, isDestroy)
			);

			return effect;
		}


		/// <summary>
		/// 再生命令を管理するオブジェクトを作る.
		/// </summary>
		/// <param name="parent">親にするオブジェクト.</param>
		/// <param name="position">初期位置.</param>
		/// <returns></returns>
		private GameObject CreateEmitter(GameObject parent, Vector3? position)
		{
			// Without a parent, the emitter stays at the scene root.
			var emitter = new GameObject("EffectEmitter");

			//親がいたら親の子にする
			if (parent != null)
			{
				parent.AddChild(emitter);
			}

			//指定があったらその座標に移動する
			if (position != null)
			{
				// The position is local, so it is relative to the parent when one is given and
				// effectively a world position otherwise.
				emitter.transform.localPosition = position.Value;
			}

			return emitter;
		}

		/// <summary>
		/// エフェクトを作る.
		/// 特殊加工後のアセットバンドルからリソース名とかそのへんでロードしても良い.
		/// </summary>
		/// <param name="path">パス.</param>
		/// <param name="parent">親にするオブジェクト.</param>
		/// <returns></returns>
		private GameObject CreateEffect(string path, GameObject parent)
		{
			// Bundle-format paths are spawned through ResourceManager and then post-processed. Any
			// other path is loaded as a prefab with the OnLevelChange lifetime. In both cases the
			// emitter's transform is the parent.
			if (BundlePathTool.IsBundlePathFormat(path))
			{
				var effect = ResourceManager.Spawn(path, parent.transform, Daughters.CategoryEnum.Default, true);
				EffectLoader.LoadPostProcess(effect);
				return effect;
			}
			else
			{

				return PrefabLoader.Load(
					path,
					Daughters.LifeTimeEnum.OnLevelChange,
					Daughters.CategoryEnum.Default,
					parent.transform,
					true
				);
			}
		}

		private AnimationLifeController AttachController(
			GameObject emitter, GameObject effect, Action endHandler, bool isDestroy)
		{
			var controller = AnimationLifeController.Attach(emitter, isDestroy);
			controller.EndHandler = endHandler;
			// Coming from PlayA, the effect has already been checked for null, so the destroy
			// handler is always set on that path.
			if (effect != null)
			{
				// The lambda captures this effect, so destroying the emitter's controller hands
				// the effect back to ResourceManager.
				controller.DestroyHandler = () => ResourceManager.Unspawn(effect);
			}
			else
			{
				controller.DestroyHandler = null;
			}

			return controller;
		}
	}
}

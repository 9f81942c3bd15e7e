using System;
using UnityEngine;

namespace Jalvezo.Common
{
	/// <summary>
	/// Ends a played effect after its life time over the frame loop: calls the end handler and,
	/// when the effect is to be destroyed, the destroy handler, then removes the object.
	/// </summary>
	public class AnimationLifeController : MonoBehaviour
	{
		/// <summary>How long an effect plays, in seconds.</summary>
		public float LifeTime = 1f;

		public Action EndHandler { get; set; }

		public Action DestroyHandler { get; set; }

		private bool isDestroy;
		private bool isPlaying;
		private float elapsed;

		public static AnimationLifeController Attach(GameObject target, bool isDestroy)
		{
			var controller = target.GetComponent<AnimationLifeController>();
			if (controller == null)
			{
				controller = target.AddComponent<AnimationLifeController>();
			}
			controller.Init(isDestroy);
			return controller;
		}

		/// <summary>Starts (or restarts) the life time.</summary>
		public void Init(bool isDestroy)
		{
			this.isDestroy = isDestroy;
			this.elapsed = 0f;
			this.isPlaying = true;
		}

		void Update()
		{
			if (!isPlaying)
				return;
			elapsed += Time.deltaTime;
			if (elapsed < LifeTime)
				return;
			isPlaying = false;

			if (EndHandler != null)
				EndHandler();
			if (isDestroy)
			{
				if (DestroyHandler != null)
					DestroyHandler();
				Destroy(gameObject);
			}
		}
	}
}

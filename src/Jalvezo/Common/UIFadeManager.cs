using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Jalvezo.Common
{
	/// <summary>
	/// Cross-fades NGUI widgets: each widget's colour moves from its current value to its target
	/// over the given seconds, then the end callback runs.
	/// </summary>
	public class UIFadeManager : MonoBehaviour
	{
		/// <summary>
		/// One widget and the colour it fades to.
		/// </summary>
		public class FadeInfo
		{
			public FadeInfo(UIWidget widget, Color targetColor)
			{
				Widget = widget;
				TargetColor = targetColor;
			}

			public UIWidget Widget { get; private set; }
			public Color TargetColor { get; private set; }
		}

		private static UIFadeManager instance;

		/// <summary>
		/// Created on first use; it survives level loads.
		/// </summary>
		public static UIFadeManager Instance
		{
			get
			{
				if (instance == null)
				{
					var go = new GameObject("UIFadeManager");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<UIFadeManager>();
				}
				return instance;
			}
		}

		public void StartFade(float seconds, Action onFinished, params FadeInfo[] fadeInfos)
		{
			StartCoroutine(Fade(seconds, onFinished, fadeInfos.Where(info => info.Widget != null).ToArray()));
		}

		private IEnumerator Fade(float seconds, Action onFinished, FadeInfo[] fadeInfos)
		{
			var fromColors = fadeInfos.Select(info => info.Widget.color).ToArray();
			var elapsed = 0f;
			while (elapsed < seconds)
			{
				var t = elapsed / seconds;
				for (var i = 0; i < fadeInfos.Length; i++)
				{
					if (fadeInfos[i].Widget != null)
					{
						fadeInfos[i].Widget.color = Color.Lerp(fromColors[i], fadeInfos[i].TargetColor, t);
					}
				}
				yield return null;
				elapsed += Time.deltaTime;
			}
			foreach (var info in fadeInfos)
			{
				if (info.Widget != null)
				{
					info.Widget.color = info.TargetColor;
				}
			}
			if (onFinished != null)
			{
				onFinished();
			}
		}
	}
}

using Jalvezo.Utils;
using UnityEngine;

/// <summary>
/// The "now loading" indicator shown while a request or connection is in progress. Created hidden
/// under LoadViewManager on first use; Open shows it, Close hides it.
/// </summary>
public class LoadingView : MonoBehaviour
{
	private static readonly string PrefabPath = "Default/Prefabs/UI/Common/LoadingView";

	private static LoadingView instance;

	public static LoadingView Instance
	{
		get {
			if (instance == null) {
				GameObject view = Unity.LoadPrefab(PrefabPath);
				instance = view.GetComponent<LoadingView>();
				if (instance == null) {
					instance = view.AddComponent<LoadingView>();
				}
				Unity.AddChild(LoadViewManager.Instance.LoadingContainer, view);
				view.SetActive(false);
			}
			return instance;
		}
	}

	/// <summary>Whether the view exists and is shown (without creating it).</summary>
	public static bool IsExistAndShow
	{
		get { return instance != null && instance.gameObject.activeSelf; }
	}

	public bool IsShow { get { return gameObject.activeSelf; } }

	public void Open()
	{
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}

using UnityEngine;

/// <summary>
/// Holds the loading and download-progress views above every scene; it lives across scene loads.
/// </summary>
public class LoadViewManager : MonoBehaviour
{
	private static LoadViewManager instance;

	private GameObject progressContainer;
	private GameObject loadingContainer;

	public static LoadViewManager Instance
	{
		get {
			if (instance == null) {
				var obj = new GameObject("LoadViewManager");
				DontDestroyOnLoad(obj);
				instance = obj.AddComponent<LoadViewManager>();
			}
			return instance;
		}
	}

	/// <summary>Parent of the download progress view.</summary>
	public GameObject ProgressContainer
	{
		get {
			if (progressContainer == null) {
				progressContainer = CreateChild("ProgressContainer");
			}
			return progressContainer;
		}
	}

	/// <summary>Parent of the loading view.</summary>
	public GameObject LoadingContainer
	{
		get {
			if (loadingContainer == null) {
				loadingContainer = CreateChild("LoadingContainer");
			}
			return loadingContainer;
		}
	}

	private GameObject CreateChild(string name)
	{
		var child = new GameObject(name);
		child.transform.parent = transform;
		child.layer = gameObject.layer;
		return child;
	}
}

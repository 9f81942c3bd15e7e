using Jalvezo.Utils;
using UnityEngine;

/// <summary>
/// Plays the touch effect where the screen is tapped; screens with their own touch handling turn it
/// off (Deactivate) and back on (Activate).
/// </summary>
public class TouchEffectManager : MonoBehaviour
{
	private static readonly string EffectPrefabPath = "Default/Prefabs/UI/Common/TouchEffect";

	private static TouchEffectManager instance;

	public static TouchEffectManager Instance
	{
		get {
			if (instance == null) {
				var obj = new GameObject("TouchEffectManager");
				DontDestroyOnLoad(obj);
				instance = obj.AddComponent<TouchEffectManager>();
			}
			return instance;
		}
	}

	public bool IsActive { get; private set; }

	private void Awake()
	{
		IsActive = true;
	}

	public void Activate()
	{
		IsActive = true;
	}

	public void Deactivate()
	{
		IsActive = false;
	}

	private void Update()
	{
		if (!IsActive || !Input.GetMouseButtonDown(0)) {
			return;
		}
		GameObject effect = Unity.LoadPrefab(EffectPrefabPath);
		if (effect != null) {
			effect.transform.parent = transform;
			effect.transform.position = Input.mousePosition;
			Destroy(effect, 1.0f);
		}
	}
}

using UnityEngine;

/// <summary>
/// Base of every scene's controller (the component on a scene's root object). It turns the engine's
/// life cycle and the messages SceneManager and the fades send (CallbackEndFade, CallbackEndFadeOut,
/// CallbackEndFadeModal, CallbackResumeModal, OnReloadScene, the back key) into the OnXxx methods the
/// scenes override, and tells SceneManager whether the scene shows the HUD's header and footer.
/// </summary>
public class BaseSceneController : MonoBehaviour
{
	/// <summary>Arguments handed to a scene's SceneLoadEvent by SceneManager.GotoScene and friends.</summary>
	public class BaseParams
	{
	}

	/// <summary>Sent to every scene controller when a fade-in ends.</summary>
	public const string CallbackEndFade = "EndFade";
	/// <summary>Sent to every scene controller when the screen has faded out (before the new scenes show).</summary>
	public const string CallbackEndFadeOut = "EndFadeOut";
	/// <summary>Sent to every scene controller when the fade closing a modal ends.</summary>
	public const string CallbackEndFadeModal = "EndFadeModal";
	/// <summary>Sent to the scenes behind a modal when it closes.</summary>
	public const string CallbackResumeModal = "ResumeModal";

	private bool isShowHeader = true;
	private bool isShowFooter = true;
	private string registeredSceneName;

	/// <summary>Whether the HUD header shows with this scene; set in OnAwake.</summary>
	protected bool IsShowHeader
	{
		get { return isShowHeader; }
		set { isShowHeader = value; }
	}

	/// <summary>Whether the HUD footer shows with this scene; set in OnAwake.</summary>
	protected bool IsShowFooter
	{
		get { return isShowFooter; }
		set { isShowFooter = value; }
	}

	/// <summary>Whether a tap shows the touch effect while this scene runs (the battle turns it off).</summary>
	protected bool IsEnableTouchEffect
	{
		get { return TouchEffectManager.Instance.IsActive; }
		set { if (value) TouchEffectManager.Instance.Activate(); else TouchEffectManager.Instance.Deactivate(); }
	}

	/// <summary>Keeps this scene's root object across scene loads.</summary>
	protected void DontDestroyOnLoad()
	{
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	/// <summary>Caches this scene's root object in SceneManager under sceneName until it is destroyed.</summary>
	protected void RegisterScene(string sceneName)
	{
		SceneManager.RegisterScene(sceneName, gameObject);
		registeredSceneName = sceneName;
	}

	/// <summary>The back key reached this scene (BackKeyManager).</summary>
	public void Escape()
	{
		OnEscape();
	}

	protected virtual void Awake()
	{
		OnAwake();
		ApplyMenuSet();
	}

	/// <summary>Hands this scene's header and footer flags to SceneManager (and so to the HUD).</summary>
	protected virtual void ApplyMenuSet()
	{
		SceneManager.ShowMenuSet(IsShowHeader, IsShowFooter, true);
	}

	private void Start()
	{
		OnStart();
	}

	private void Update()
	{
		OnUpdate();
	}

	private void OnEnable()
	{
		OnEnabled();
	}

	private void OnDisable()
	{
		OnDisabled();
	}

	private void OnDestroy()
	{
		if (registeredSceneName != null) {
			SceneManager.UnregisterScene(registeredSceneName);
			registeredSceneName = null;
		}
		OnDestroyed();
	}

	private void OnApplicationPause(bool pause)
	{
		if (pause) {
			OnSuspend();
		} else {
			OnResume();
		}
	}

	protected virtual void EndFade()
	{
		OnEndFade();
	}

	private void EndFadeOut()
	{
		OnEndFadeOut();
	}

	protected virtual void EndFadeModal()
	{
		OnEndFadeModal();
	}

	private void ResumeModal()
	{
		OnResumeModal();
	}

	protected virtual void OnAwake() { }
	protected virtual void OnStart() { }
	protected virtual void OnUpdate() { }
	protected virtual void OnEnabled() { }
	protected virtual void OnDisabled() { }
	protected virtual void OnDestroyed() { }
	protected virtual void OnSuspend() { }
	protected virtual void OnResume() { }
	protected virtual void OnEndFade() { }
	protected virtual void OnEndFadeOut() { }
	protected virtual void OnEndFadeModal() { }
	protected virtual void OnResumeModal() { }
	protected virtual void OnReloadScene() { }
	protected virtual void OnEscape() { }
}

/// <summary>
/// A scene opened over the current ones with SceneManager.OpenModalScene. It registers itself with
/// SceneManager on creation, hides the scenes behind it as it opens, and closes with the
/// back key (CloseModal).
/// </summary>
public class ModalSceneController : BaseSceneController
{
	protected override void Awake()
	{
		// The scenes behind are hidden as soon as the modal is there (under the fade), so they get
		// no second end of fade.
		SceneManager.RegisterModalScene(this);
		SceneManager.HideOthers();
		base.Awake();
	}

	/// <summary>A modal's flags apply while it is on top; they do not change the base scene's.</summary>
	protected override void ApplyMenuSet()
	{
		SceneManager.ShowMenuSet(IsShowHeader, IsShowFooter, false);
	}

	protected virtual void CloseModal()
	{
		SceneManager.CloseModalScene();
	}

	/// <summary>Closes this modal, e.g. when its effect has finished (a callback's target).</summary>
	protected void SceneClose()
	{
		CloseModal();
	}

	protected override void OnEscape()
	{
		CloseModal();
	}
}

/// <summary>
/// A scene opened over the current ones with SceneManager.OpenModalScene. It registers itself with
/// SceneManager on creation, hides the scenes behind it once its fade-in ends, and closes with the
/// back key (CloseModal).
/// </summary>
public class ModalSceneController : BaseSceneController
{
	private bool hidOthers;

	protected override void Awake()
	{
		SceneManager.RegisterModalScene(this);
		base.Awake();
	}

	/// <summary>A modal's flags apply while it is on top; they do not change the base scene's.</summary>
	protected override void ApplyMenuSet()
	{
		SceneManager.ShowMenuSet(IsShowHeader, IsShowFooter, false);
	}

	protected override void EndFade()
	{
		if (!hidOthers) {
			hidOthers = true;
			SceneManager.HideOthers();
			ApplyMenuSet();
		}
		base.EndFade();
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

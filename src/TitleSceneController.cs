using Jalvezo.Common;
using Peldaria;
using UnityEngine;

/// <summary>
/// The title scene: shows the version and the player id of a known account, plays the title music
/// and joins TitleView to a TitleCommand.
/// </summary>
public class TitleSceneController : BaseSceneController
{
    [SerializeField]
    private TitleView view;

    [SerializeField]
    private UILabel versionLabel;

    [SerializeField]
    private UILabel playerIdLabel;

    private TitleCommand command;

    /// <summary>The title needs nothing loaded before it opens.</summary>
    public static void SceneLoadEvent()
    {
        SceneManager.IsReadyLoad = true;
    }

    protected override void OnAwake()
    {
        this.IsShowHeader = false;
        this.IsShowFooter = false;
        this.command = new TitleCommand();
        this.view.Init(this.command);
        this.versionLabel.text = Localizer.Translate(DictionaryKeys.Title.Version, Application.version);
        var personId = User.Instance.PersonId;
        this.playerIdLabel.text = personId > 0 ? Localizer.Translate(DictionaryKeys.Title.PlayerID, personId) : string.Empty;
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.PlayTitle);
        SceneManager.IsReadyFadeIn = true;
    }
}

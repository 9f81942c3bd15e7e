/*
 * Shared base for friend rows. Initialize stores the person and the place a profile is opened
 * from, then fills the thumbnail, name, level and last-login labels. Tapping the row opens that
 * person's profile as a modal scene, passing the same origin on.
 */
using Peldaria;
using UnityEngine;

public class FriendListRowViewBase : MonoBehaviour
{
    [SerializeField]
    private GameObject thumbnailContainer;

    [SerializeField]
    private UILabel personNameLabel;

    [SerializeField]
    private UILabel personLevel;

    [SerializeField]
    private UILabel lastLoginLabel;
    /// <summary>
    /// Holds the enum's zero value when Initialize is called without it.
    /// </summary>
    private ProfileSceneController.WhereOpenedProfile whereOpen;

    public SimplePerson Person { get; protected set; }

    public void Initialize(SimplePerson person, ProfileSceneController.WhereOpenedProfile whereOpen = default(ProfileSceneController.WhereOpenedProfile))
    {
        this.Person = person;
        this.whereOpen = whereOpen;
        this.SetUpRowData();
    }

    protected void SetUpRowData()
    {
        CharacterThumbnailController.Create(this.Person.leader, CharacterThumbnailController.ThumbnailType.Middle, this.thumbnailContainer)
            .DisableShowDetail();

        this.personNameLabel.text = this.Person.name;
        this.personLevel.text = this.Person.level.ToString();
        // last_login_at is shown as elapsed time through DateUtil.ToElapsedTimeFormat.
        this.lastLoginLabel.text = DateUtil.ToElapsedTimeFormat(this.Person.last_login_at);
    }

    public void OnClickSelfRow()
    {
        SceneManager.OpenModalScene(SceneName.Profile, ProfileSceneController.CreateParams(this.Person.id, this.whereOpen));
    }
}

/*
 * One row of the lobby room list, showing the room owner's thumbnail, name and rank, an optional
 * stage title, the room comment and a boost highlight. UpdateView redraws only when the room code
 * differs from the one shown, then restarts the comment scroller. The scroller is a coroutine that
 * slides a comment wider than its panel to the left and loops. Tapping the row asks the lobby
 * command to open the room, and a long press fetches the owner's profile and shows it in a toast.
 */
using System.Collections;
using Jalvezo.Common;
using Jalvezo.Utils;
using Jalvezo.Extensions;
using UnityEngine;

public class RoomRowView : MonoBehaviour
{
    const string PrefabPath = "Default/Prefabs/UI/QuestMultiLobby/RoomRowView";
    const string StageNameFormat = "{0}:";

    [SerializeField]
    UISprite bg;

    [SerializeField]
    MultiLobbyThumbnailController charaThumb;

    [SerializeField]
    UILabel userName;

    [SerializeField]
    UILabel level;

    [SerializeField]
    UILabel stageName;

    [SerializeField]
    UIPanel commentPanel;

    [SerializeField]
    UILabel comment;

    [SerializeField]
    GameObject boostIcon;

    /// <summary>
    /// Seconds to scroll one full comment width; freezeSec is the pause before scrolling starts and
    /// after each wrap.
    /// </summary>
    [SerializeField]
    float scrollSec = 3f;
    [SerializeField]
    float freezeSec = 1f;
    [SerializeField]
    float slideSec = 0.3f;

    IEnumerator commentRoutine;

    MultiLobbyCommand lobbyCommand;
    bool isDisplayTitle;

    RoomInfo room;
    /// <summary>
    /// Code of the room currently shown; it starts at 0, and UpdateView skips the redraw when a
    /// room has the same code.
    /// </summary>
    int roomCode;
    int ownerId;

    /// <summary>
    /// Orange background for boosted rooms; other rooms use white.
    /// </summary>
    readonly static Color EnableBoostColor = new Color(1f, 0.4f, 0f);
    readonly static Color DisableBoostColor = Color.white;

    public static RoomRowView Spawn()
    {
        var prefab = Unity.LoadPrefab(PrefabPath);
        return prefab.GetComponent<RoomRowView>();
    }

    public void Initialize(MultiLobbyCommand lobbyCommand, bool isDisplayTitle)
    {
        this.lobbyCommand = lobbyCommand;
        this.isDisplayTitle = isDisplayTitle;
    }

    public void UpdateView(RoomInfo room)
    {
        var prop = room.CreateRoomProperty();
        // Comparing codes leaves the scroller running undisturbed when the list refreshes with the
        // same room.
        var isSame = prop.RoomCode == roomCode;

        if (isSame) {
            return;
        }

        this.room = room;
        ownerId = prop.Owner.PersonId;
        roomCode = prop.RoomCode;
        InitView(prop, isDisplayTitle);
        StartCommentScroller();
    }

    public void OnLongPress()
    {
        lobbyCommand.RequestProfile(ownerId, simpleOther => {
            var toast = CustomStackPopupManager.Instance.OpenToast("Default/Prefabs/UI/Common/OtherPersonDetailToastView");
            var toastView = toast.GetComponent<OtherPersonDetailToastView>();
            toastView.Initialize(simpleOther.name, simpleOther.leader);
        });
    }

    public void OnTouchup()
    {
        lobbyCommand.GotoRoomScene(room);
    }

    void InitView(PhotonRoomProperty roomProp, bool isDisplayTitle)
    {
        charaThumb.SetData(
            roomProp.Owner.CharaMasterId,
            roomProp.Owner.JobMasterId,
            roomProp.Owner.CharaLv,
            roomProp.Owner.JobKind,
            roomProp.Owner.Rarity,
            roomProp.Owner.PreRegistration
            );

        userName.text = roomProp.Owner.Name;
        level.text = roomProp.Owner.Rank.ToString();
        stageName.text = isDisplayTitle ? roomProp.Title : string.Empty;
        comment.text = roomProp.Comment;

        bg.color = roomProp.IsBoost ? EnableBoostColor : DisableBoostColor;
        boostIcon.SetActive(roomProp.IsBoost);
    }

    string GetStageName(int areaId, int stageId)
    {
        Peldaria.QuestStageModelMaster stageMaster;

        using (var conn = new QuestStageModelMasterConnection()) {
            stageMaster = conn.GetByIds(areaId, stageId);
        }

        return string.Format(StageNameFormat, stageMaster.Name);
    }

    void StartCommentScroller()
    {
        // Any running scroll is stopped first so only one coroutine moves the label, and the label
        // is reset to its start position.
        if (commentRoutine != null) {
            StopCoroutine(commentRoutine);
            commentRoutine = null;
        }

        comment.transform.localPosition = Vector3.zero;
        commentRoutine = CreateCommentScrollRoutine();
        StartCoroutine(commentRoutine);
    }

    IEnumerator CreateCommentScrollRoutine()
    {
        yield return new WaitForSeconds(freezeSec);

        // After the first pause, a comment whose printed width fits the panel's view is left
        // still.
        float commentPanelWidth = commentPanel.GetViewSize().x;

        if (comment.printedSize.x <= commentPanelWidth) {
            yield break;
        }

        float commentBoxWidth = comment.width;

        // Runs every frame while a room is set; once the label has moved more than its own width
        // to the left, it snaps back to zero and pauses again.
        while (room != null) {
            yield return null;
            comment.transform.localPosition += new Vector3(CalcMoveDistanceX(commentBoxWidth), 0f, 0f);
            
            if (Mathf.Abs(comment.transform.localPosition.x) > commentBoxWidth) {
                comment.transform.localPosition = Vector3.zero;
                yield return new WaitForSeconds(freezeSec);
            }
        }
    }

    float CalcMoveDistanceX(float commentBoxWidth)
    {
        // Moves width/scrollSec units per second: width 300 with scrollSec 3 gives 100 units per
        // second, about 1.67 per frame at 60 fps.
        return -commentBoxWidth * Time.deltaTime / scrollSec;
    }

    /// <summary>
    /// Each time the row is enabled, the comment scroll restarts from its start position.
    /// </summary>
    void OnEnable() 
    {
        StartCommentScroller();
    }
}

using System.Collections;

using UnityEngine;

using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;

using DictQuestPrior = Jalvezo.Common.DictionaryKeys.QuestPrior;

/// <summary>
/// One row of the room's player list, tied by a fixed row index to the view model's player and
/// character lists. A player list change fills in name, level, ready state and comment, colours the
/// number label red for the local player, and switches between the filled and empty containers. A
/// row past the player count reuses a player chosen by the No table. A character list change
/// updates the thumbnail. A comment wider than its panel scrolls left in a coroutine that loops
/// until the row loses its player.
/// </summary>
public class RoomPlayerRowView : Photon.MonoBehaviour {

	private const string PrefabPath = "Default/Prefabs/UI/QuestMultiRoom/RoomPlayerRowView";

	private const string PlayerNoFormat = "{0}P";

	[SerializeField]
	private UILabel playerNo;
	[SerializeField]
	private UISprite readyBalloon;
	[SerializeField]
	private UILabel readyLabel;
	[SerializeField]
	private UILabel unreadyLabel;
	[SerializeField]
	private CharacterThumbnailController charaThumb;
	[SerializeField]
	private UILabel userName;
	[SerializeField]
	private UILabel level;
	[SerializeField]
    private UIPanel commentPanel;
    [SerializeField]
    private UILabel comment;
    [SerializeField]
    private float scrollSec = 3f;
    [SerializeField]
    private float freezeSec = 1f;
    [SerializeField]
    private float slideSec = 0.3f;
    [SerializeField]
    private Balloon balloon;
	[SerializeField]
	private GameObject enableContainer;
	[SerializeField]
	private GameObject disableContainer;

	private static readonly Color OtherColor = Jalvezo.Common.Colors.Base.White;
	private static readonly Color MyselfColor = Jalvezo.Common.Colors.Base.Red;

    private float commentPanelWidth;
    private float commentBoxWidth;
    private IEnumerator commentRoutine;
	private int index;
	private int myselfPersonId;
	private MultiRoomPlayer player;
	private Peldaria.MultiCharacter chara;
    /// <summary>
    /// Indexed as [player count - 1, row index], this gives the player number shown on a row, and 0
    /// means no label. For example, with 2 players row 3 reads 2 and shows "2P". This matches the
    /// round-robin slot order of QuestMultiRoom.GatherCharacter, where slot i belongs to player (i
    /// % count) + 1.
    /// </summary>
    private static readonly int[,] No =
	{
		{1, 0, 0, 0},
		{1, 2, 1, 2},
		{1, 2, 3, 1},
		{1, 2, 3, 4}
	};

    private bool IsReady
    {
        // Ready state is read back from the ready label's visibility; OnChangedPlayers sets the
        // two labels directly.
        get { return this.readyLabel.gameObject.activeSelf; }
        set { this.readyLabel.gameObject.SetActive(value); this.unreadyLabel.gameObject.SetActive(!value); }
    }

    public static RoomPlayerRowView Spawn()
    {
        return Unity.LoadPrefab(PrefabPath).GetComponent<RoomPlayerRowView>();
    }

    public void Initialize(int index, int myselfPersonId, MultiRoomViewModel roomVM) {
		this.index = index;
		this.myselfPersonId = myselfPersonId;

		// Row 0 never shows the ready balloon.
		this.readyBalloon.gameObject.SetActive(index != 0);
		roomVM.BindPlayers(this.OnChangedPlayers);
		roomVM.BindCharacters(this.OnChangedCharacters);
	}

	public void OnThumbnailLongPress() {
		CustomStackPopupManager.Instance.OpenToast("Default/Prefabs/UI/Common/OtherPersonDetailToastView", true).GetComponent<OtherPersonDetailToastView>().Initialize(player.Name, chara);
	}

	private void OnChangedPlayers(object sender, Jackpot.ListChangedEventArgs<MultiRoomPlayer> e) {

		var players = sender as Jackpot.BindableList<MultiRoomPlayer>;
        if (index < players.Count) {
			var p = players[index];

			userName.text = p.Name;
			level.text = p.Level.ToString();

			// The comparison must happen before the label text is overwritten; otherwise a changed
			// comment would never be detected.
			bool isChangedComment = comment.text != p.Comment;
			comment.text = p.Comment;
			this.readyLabel.gameObject.SetActive(p.IsReady);
			this.unreadyLabel.gameObject.SetActive(!p.IsReady);
			this.playerNo.color = p.PersonId == myselfPersonId ? MyselfColor : OtherColor;

			// The scroller restarts only when this row gets a different player or a new comment,
			// not on every list update.
			if(player == null || player.PersonId != p.PersonId || isChangedComment) {
				player = p;
				this.StartCommentScroller();
			}

			if(isChangedComment) {
				balloon.Open();
			}
		} else if (players.Count > 1) {
			var no = No[players.Count - 1, index];
			player = players[no - 1];
			this.playerNo.color = player.PersonId == myselfPersonId ? MyselfColor : OtherColor;
		} else {
			// Clearing the player also ends any running comment scroll loop.
			player = null;
		}

		enableContainer.SetActive(index < players.Count);
		disableContainer.SetActive(index >= players.Count);

		this.playerNo.text = GetPlayerLabel(players.Count);
	}

	private void OnChangedCharacters(object sender, Jackpot.ListChangedEventArgs<Peldaria.MultiCharacter> e) {
		var charas = sender as Jackpot.BindableList<Peldaria.MultiCharacter>;
		// Character rows use the same index; a row with no character hides its thumbnail.
		if(index < charas.Count) {
			chara = charas[index];
			charaThumb.gameObject.SetActive(true);
			charaThumb.SetData(chara.CharaMaster, chara.Job, chara.PreRegistration);
        } else {
		    charaThumb.gameObject.SetActive(false);
		}
	}

	private string GetPlayerLabel(int playerCount) {
		var no = No[playerCount - 1, index];
		return (no > 0) ? string.Format(PlayerNoFormat, no) : string.Empty;
	}
	
    private void StartCommentScroller()
    {
        this.commentPanelWidth = this.commentPanel.GetViewSize().x;
        this.commentBoxWidth = this.comment.width;
        this.comment.transform.localPosition = Vector3.zero;

        // Any previous scroll is stopped first so that two coroutines never move the label at
        // once. The label is always reset to x = 0.
        if (this.commentRoutine != null) this.StopCoroutine(this.commentRoutine);
        // Scrolling starts only when the rendered comment is wider than the visible panel; shorter
        // comments stay still.
        if (this.comment.printedSize.x > this.commentPanelWidth)
        {
            this.commentRoutine = this.CreateCommentScrollRoutine();
            this.StartCoroutine(this.commentRoutine);
        }
    }

    private IEnumerator CreateCommentScrollRoutine()
    {
        yield return new WaitForSeconds(this.freezeSec);

        while (this.player != null)
        {
            yield return null;
            this.comment.transform.localPosition += new Vector3(this.CalcMoveDistanceX(), 0f, 0f);
            // Once the label has moved farther than its own box width, it snaps back to 0 and
            // pauses for freezeSec before scrolling again.
            if (Mathf.Abs(this.comment.transform.localPosition.x) > this.commentBoxWidth)
            {
                this.comment.transform.localPosition = Vector3.zero;
                yield return new WaitForSeconds(this.freezeSec);
            }
        }
    }

    private float CalcMoveDistanceX()
    {
        // The per-frame step makes the label cover one box width in scrollSec seconds. For
        // example, a width of 300 with scrollSec 3 moves 100 units a second, about 1.67 per frame
        // at 60 fps.
        return -(this.commentBoxWidth * Time.deltaTime / this.scrollSec);
    }
}

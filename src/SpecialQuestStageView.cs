/*
 * Builds and animates the stage list for one special area. Open stores the area, fills the banner,
 * multi-play icon, ticket count, play-limit counter and NPC message, spawns a row per unlocked
 * stage and slides the rows in. Close slides the rows out, destroys them and hides the object
 * before calling back. While the area has an end time, a coroutine refreshes the remaining time
 * every second and greys out every row once it passes. UpdateView swaps in one refreshed stage and
 * rebuilds the rows in place.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
using Peldaria;
using Jalvezo.Common;

public class SpecialQuestStageView : MonoBehaviour
{
    [SerializeField]
    private UITexture banner;
    [SerializeField]
    private UISprite multiIcon;
    [SerializeField]
    private GameObject ticketContainer;
    [SerializeField]
    private ItemThumbnailBase ticketIcon;
    [SerializeField]
    private UILabel ticketCountLabel;
    [SerializeField]
    private GameObject challengeCountContainer;
    [SerializeField]
    private UILabel challengeCount;
    [SerializeField]
    private UILabel challengeLimit;
    [SerializeField]
    private UIWidget remainTimeContainer;
    [SerializeField]
    private UILabel remainingTime;
    [SerializeField]
    private UILabel npcMessage;
    [SerializeField]
    private UIScrollView scroller;
    [SerializeField]
    private UIGrid grid;

    /// <summary>
    /// Becomes false as soon as Close starts, before its slide finishes, so UpdateView and the
    /// scene's escape handling treat a closing list as closed.
    /// </summary>
    public bool IsOpen { get; private set; }

    private PersonSpecialQuestArea spArea;
    private int ticketCount;
    private Texture bannerTexture;
    private string webViewId;

    private SpecialQuestMapViewManager viewManager;
    private QuestStageBottomPopupView bottomPopup;
    private int personLv;
    private SpecialQuestMapCommand command;
    private List<SpecialQuestStageRowViewBase> rowViews;

    private IEnumerator periodRoutine;

    public void Initialize(SpecialQuestMapViewManager viewManager, QuestStageBottomPopupView bottomPopup, int personLv, SpecialQuestMapCommand command)
    {
        IsOpen = false;
        this.viewManager = viewManager;
        this.bottomPopup = bottomPopup;
        this.personLv = personLv;
        this.command = command;
        rowViews = new List<SpecialQuestStageRowViewBase>();
        // The view stays hidden until Open. Initialize also creates the rowViews list, which every
        // later method expects to exist.
        gameObject.SetActive(false);
    }

    public void Open(PersonSpecialQuestArea spArea, int ticketCount, UnityEngine.Texture banner, System.Action onOpen)
    {
        this.spArea = spArea;
        this.ticketCount = ticketCount;
        this.bannerTexture = banner;
        this.webViewId = spArea.master.webview_id;
        gameObject.SetActive(true);

        // The rows must exist before sliding, since SlideRowsFrom animates only the rows already
        // in rowViews.
        InitView(spArea, ticketCount, banner);
        SlideRowsFrom(SlideTransition.TransitionDirection.Right, onOpen);

        IsOpen = true;
    }

    public void Close(System.Action onClose)
    {
        // The rows are destroyed only after the last row has slid out, and then the caller
        // continues, for example with SwitchAreaView opening the area view.
        SlideRowsTo(SlideTransition.TransitionDirection.Right, () =>
        {
            ClearRowViews();
            gameObject.SetActive(false);
            onClose();
        });
        IsOpen = false;
    }

    public void UpdateView(SpecialQuestStage targetStage)
    {
        if (!IsOpen)
        {
            return;
        }

        this.ClearRowViews();
        // Replaces the stage with the matching master id in the stored area and rebuilds the whole
        // list from it. The rebuilt rows appear without a slide.
        int stageIndex = this.spArea.stages.FindIndex(stage => stage.master.id == targetStage.master.id);
        this.spArea.stages[stageIndex] = targetStage;
        this.InitView(this.spArea, ticketCount, this.bannerTexture);
    }

    public void OnTouchupDescriptionBtn()
    {
        WebViewManager.Instance.Open(webViewId);
    }

    public void OnBackBtn()
    {
        viewManager.SwitchAreaView();
    }

    private void InitView(PersonSpecialQuestArea spArea, int ticketCount, UnityEngine.Texture banner)
    {
        // Banner
        this.banner.mainTexture = banner;

        // multi icon
        bool isOnlyMulti = spArea.stages.All(stage => stage.master.IsMultiOnlty);
        multiIcon.gameObject.SetActive(isOnlyMulti);

        // Ticket icon
        if (spArea.master.IsNecessaryTicket)
        {
            ticketContainer.SetActive(true);
            ticketIcon.LoadAtlas(spArea.master.TicketItemMaster.thumbnail);
            ticketIcon.SetSprite(ItemThumbnailController.ThumbnailSpriteName + spArea.master.TicketMasterId);
            ticketCountLabel.text = ticketCount.ToString();
        }
        else
        {
            ticketContainer.SetActive(false);
        }

        // Challenge count
        challengeCountContainer.SetActive(spArea.master.play_limit != 0);
        challengeCount.text = spArea.play_count.ToString();
        challengeLimit.text = spArea.master.play_limit.ToString();

        // npc message
        npcMessage.text = spArea.master.Message;

        this.CreateStageRows(spArea, ticketCount);

        // Remain time
        if (spArea.IsUnlimitedSpan)
        {
            this.InvisiblePeriodView();
        }
        else
        {
            remainTimeContainer.gameObject.SetActive(true);
            this.StartPeriodUpdateRoutine();
        }

    }

    private void CreateStageRows(PersonSpecialQuestArea spArea, int ticketCount)
    {
        float sumSliedDelay = 0;

        List<SpecialQuestStage> unlockedStages = this.GetUnlockedStages(spArea.stages);

        //Stage rows
        var ticketMaster = spArea.master.TicketItemMaster;
        // Rows are built from the highest stage id down, each starting 0.08 s after the previous
        // one, so the first row built slides at 0 s and the third at 0.16 s. Scenario-only stages
        // get a scenario row that takes the command, instead of a ticketed row.
        foreach (var stage in unlockedStages.OrderByDescending(stage => stage.master.id))
        {
            SpecialQuestStageRowViewBase rowView;
            if (stage.master.IsScenarioOnly)
            {
                var stageRowView = SpecialScenarioStageRowView.Spawn();
                stageRowView.Initialize(stage, command, sumSliedDelay);
                rowView = stageRowView;
            }
            else
            {
                var stageRowView = SpecialQuestStageRowView.Spawn();
                stageRowView.Initialize(stage, ticketMaster, ticketCount, spArea.active_campaign, bottomPopup, sumSliedDelay);
                rowView = stageRowView;
            }
            this.rowViews.Add(rowView);
            grid.AddChild(rowView.transform);
            rowView.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            rowView.transform.localScale = Vector3.one;
            sumSliedDelay += 0.080000006f;
        }

        // Reposition lays out the new children, and ResetPosition scrolls back to the start after
        // the rows change.
        grid.Reposition();
        scroller.ResetPosition();
    }

    private void ClearRowViews()
    {
        foreach (Transform childTrans in grid.GetChildList())
        {
            // Each row is deactivated first because Unity's Destroy takes effect only at the end
            // of the frame, so the old rows stop showing at once.
            childTrans.gameObject.SetActive(false);
            Destroy(childTrans.gameObject);
        }
        this.rowViews.Clear();
    }

    private void StartPeriodUpdateRoutine()
    {
        // Stops the previous countdown before starting one for the current area.
        if (this.periodRoutine != null)
        {
            StopCoroutine(this.periodRoutine);
        }

        this.periodRoutine = CreatePeriodRoutine(spArea.span_end_at);
        StartCoroutine(this.periodRoutine);
    }

    private IEnumerator CreatePeriodRoutine(long periodUnixTime)
    {
        // Refreshes once a second while the current Unix time is at or before span_end_at. After
        // that time passes, the label gets a final update and every current row switches to the
        // time-up state.
        while (DateUtil.Now <= periodUnixTime)
        {
            remainingTime.text = DateUtil.ToRemainingTimeFormat(periodUnixTime);
            yield return new WaitForSeconds(1.0f);
        }
        remainingTime.text = DateUtil.ToRemainingTimeFormat(periodUnixTime);
        Timeup();
    }

    private void Timeup()
    {
        foreach (var rowView in this.rowViews)
        {
            rowView.Timeup();
        }
    }

    private void SlideRowsFrom(SlideTransition.TransitionDirection direction, System.Action callback)
    {
        // Only the last row gets the callback, since it starts last. With no rows the callback
        // fires at once.
        if (this.rowViews.Count == 0)
        {
            if (callback != null) callback();
            return;
        }
        for (int i = 0; i < this.rowViews.Count; ++i)
        {
            bool isLastFire = (i == this.rowViews.Count - 1);
            if (isLastFire)
            {
                this.rowViews[i].SlideFrom(direction, callback);
            }
            else
            {
                this.rowViews[i].SlideFrom(direction, null);
            }
        }
    }

    private void SlideRowsTo(SlideTransition.TransitionDirection direction, System.Action callback)
    {
        // As with sliding in, Close relies on this empty-list branch to still hide the view and
        // call back when no stage is unlocked.
        if (this.rowViews.Count == 0)
        {
            if (callback != null) callback();
            return;
        }
        for (int i = 0; i < this.rowViews.Count; ++i)
        {
            bool isLastFire = (i == this.rowViews.Count - 1);
            if (isLastFire)
            {
                this.rowViews[i].SlideTo(direction, callback);
            }
            else
            {
                this.rowViews[i].SlideTo(direction, null);
            }
        }
    }

    /// <summary>
    /// A stage is unlocked when its locking_stage_id is 0 or names a cleared stage in this list.
    /// For example, stage 3 locked by stage 2 appears only after stage 2 is cleared.
    /// </summary>
    private List<SpecialQuestStage> GetUnlockedStages(List<SpecialQuestStage> stages)
    {
        var unlocked = new List<SpecialQuestStage>();
        var clearedIds = stages.Where(st => st.challenge_state == ChallengeState.cleared)
                               .Select(st => st.master.id).ToList();
        foreach (var stage in stages)
        {
            //selectable from the beggining or has cleared lock stage
            if (stage.ConstMaster.locking_stage_id == 0 || clearedIds.Any(id => id == stage.ConstMaster.locking_stage_id))
            {
                unlocked.Add(stage);
            }
        }
        return unlocked;
    }

    private void InvisiblePeriodView()
    {
        remainTimeContainer.gameObject.SetActive(false);
        remainTimeContainer.leftAnchor.absolute = 0;
    }

}

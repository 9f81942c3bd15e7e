/*
 * Displays a person row with leader thumbnail, name, level and comment. The comment scrolls
 * leftward in a loop when its text is wider than the panel. Initialize fills the view and starts
 * the scroller, and OnEnable restarts it. A coroutine then moves the label each frame, pausing at
 * the start of every pass.
 */
using Peldaria;
using System.Collections;
using UnityEngine;

public class PersonRowView : MonoBehaviour
{
	[SerializeField]
	private float scrollSec = 3f;
	[SerializeField]
	private float freezeSec = 1f;
	[SerializeField]
	private float slideSec = .3f;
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

	private float commentPanelWidth;
	private float commentBoxWidth;
	private bool isInitialize;
	private bool scrolling;
	private IEnumerator scroller;

	protected void Initialize(PersonCharacter leader, string personName, int personLv, string comment)
	{
		InitView(leader, personName, personLv, comment);
		isInitialize = true;
		StartCommentScroller();
	}

	private void InitView(PersonCharacter leader, string personName, int personLv, string comment)
	{
		charaThumb.SetData(leader, true);
		userName.text = personName;
		level.text = personLv.ToString();
		this.comment.text = comment;
		this.comment.transform.localPosition = Vector3.zero;
	}

	private void StartCommentScroller()
	{
		commentPanelWidth = commentPanel.GetViewSize().x;
		commentBoxWidth = comment.width;
		// Any running scroller is stopped first, so restarting never leaves two coroutines moving
		// the label.
		if (scroller != null)
		{
			StopCoroutine(scroller);
			scrolling = false;
		}
		// Short comments do not scroll, nor do calls made before Initialize, such as an OnEnable
		// that comes earlier.
		if (comment.printedSize.x > commentPanelWidth &&
			!scrolling &&
			isInitialize)
		{
			scrolling = true;
			scroller = CommentScrollRoutine();
			StartCoroutine(scroller);
		}
		else if (scroller != null)
		{
			StopCoroutine(scroller);
		}
	}

	private IEnumerator CommentScrollRoutine()
	{
		yield return new WaitForSeconds(freezeSec);
		while (true)
		{
			yield return null;
			comment.transform.localPosition += new Vector3(CalcMoveDistanceX(), 0, 0);
			// After moving one full label width, the label snaps back to zero and waits freezeSec
			// again.
			if (Mathf.Abs(comment.transform.localPosition.x) > commentBoxWidth)
			{
				comment.transform.localPosition = Vector3.zero;
				yield return new WaitForSeconds(freezeSec);
			}
		}
	}

	private float CalcMoveDistanceX()
	{
		// Width 600 with scrollSec 3 moves 200 units per second, so one pass takes scrollSec
		// regardless of frame rate.
		return -commentBoxWidth * Time.deltaTime / scrollSec;
	}

	private void OnEnable()
	{
		StartCommentScroller();
	}

	private void OnDisable()
	{
		scrolling = false;
	}
}

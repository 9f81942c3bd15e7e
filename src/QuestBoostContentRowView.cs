/*
 * Shows and edits one boost content's level. The left and right buttons decrement or increment the
 * content's CurrentLevel in place and then redraw, except on readonly rows. After each change,
 * colours and button states follow the content's IsEnable and IsMaxLv flags.
 */
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

public class QuestBoostContentRowView : MonoBehaviour
{
	private const string PrefabPath = "Default/Prefabs/UI/Common/BoostContentRow";

	// デザインを変更する場合は、IsEnableに応じて変更箇所を切り替える。

	private static readonly Color DisableHeaderColor = new Color(1f, 0.58f, 0.0f);
	private static readonly Color DisableLabelColor = Colors.Base.Red;

	private static readonly Color EnableHeaderColor = new Color(0.8f, 0.0f, 0.0f);
	private static readonly Color EnableLabelColor = Colors.Base.White;


	public QuestBoostContent Content { get; private set; }

	[SerializeField]
	private UISprite headerBg;

	[SerializeField]
	private UILabel title;

	[SerializeField]
	private GameObject boostIcon;

	[SerializeField]
	private UILabel description;


	[SerializeField]
	private UILabel boostLvLabel;

	[SerializeField]
	private ButtonAction leftBtn;

	[SerializeField]
	private ButtonAction rightBtn;

	[SerializeField]
	private UILabel consumeStone;

	private bool isReadonly;


	public static QuestBoostContentRowView Spawn()
	{
		var view = Unity.LoadPrefab(PrefabPath);
		return view.GetComponent<QuestBoostContentRowView>();
	}

	public void Initialize(QuestBoostContent content, bool isReadonly)
	{
		this.Content = content;
		this.isReadonly = isReadonly;

		UpdateView(content.CurrentLevel);
	}

	public void OnLeftBtn()
	{
		if (isReadonly)
		{
			return;
		}

		// No lower limit is checked here. The decrement is reachable only while UpdateView has
		// left leftBtn enabled, which requires IsEnable.
		Content.CurrentLevel--;

		UpdateView(Content.CurrentLevel);
	}

	public void OnRightBtn()
	{
		if (isReadonly)
		{
			return;
		}

		Content.CurrentLevel++;

		UpdateView(Content.CurrentLevel);
	}

	private void UpdateView(int boostLv)
	{
		headerBg.color = Content.IsEnable ? EnableHeaderColor : DisableHeaderColor;
		title.text = Content.Title;
		// The boost icon appears only at level 1 or above.
		boostIcon.SetActive(boostLv > 0);
		description.text = Content.Description;

		boostLvLabel.text = boostLv.ToString();
		boostLvLabel.color = Content.IsEnable ? EnableLabelColor : DisableLabelColor;

		// Readonly rows disable both buttons. Otherwise the left button follows IsEnable and the
		// right button turns off at max level.
		leftBtn.Enabled = !isReadonly && Content.IsEnable;
		rightBtn.Enabled = !isReadonly && !Content.IsMaxLv;


		consumeStone.text = Content.ConsumeStone.ToString();
	}
}

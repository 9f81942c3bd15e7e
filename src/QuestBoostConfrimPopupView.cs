/*
 * A confirmation popup. Initialize stores the two button callbacks and fills the labels: enabled
 * boost descriptions, one per line, and a localized message with the summed stone cost. The button
 * methods only forward to the stored callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldaria;
using UnityEngine;

public class QuestBoostConfrimPopupView : MonoBehaviour
{
	public const string PrefabPath = "Default/Prefabs/UI/Common/QuestBoostConfirmPopup";

	[SerializeField] private UILabel description;
	[SerializeField] private UILabel confirmMessage;

	private Action onPositiveBtn;
	private Action onNegativeBtn;

	public void Initialize(List<QuestBoostContent> boostContents, Action onPositiveBtn, Action onNgeativeBtn)
	{
		this.onPositiveBtn = onPositiveBtn;
		this.onNegativeBtn = onNgeativeBtn;

		InitView(boostContents);
	}

	public void OnPositiveBtn()
	{
		// Throws NullReferenceException if Initialize has not supplied a callback.
		onPositiveBtn();
	}

	public void OnNegativeBtn()
	{
		onNegativeBtn();
	}

	private void InitView(List<QuestBoostContent> boostContents)
	{
		foreach (var content in boostContents)
		{
			if (content.IsEnable)
			{
				// Appends to whatever the label already holds, so calling Initialize twice repeats
				// the list.
				description.text += content.Description + "\n";
			}
		}

		// Sums over every content, including disabled ones at level 0, which add the stone value
		// of their level-0 master.
		var sumBoostStone = boostContents.Select(c => c.ConsumeStone).Sum();
		confirmMessage.text = Localizer.Translate(Jalvezo.Common.DictionaryKeys.QuestPrior.BoostConfirmMessage, sumBoostStone);
	}
}

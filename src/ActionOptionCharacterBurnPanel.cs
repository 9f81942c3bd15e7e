/*
 * Turns a random set of panels into burning panels, using panelCtrl to pick them. The option value
 * gives how many panels to pick, and the base target list is not read.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using static Jalvezo.Common.SoundEvents;
using System.Collections.Generic;

//エネミー攻撃のパネル火傷効果
public class ActionOptionCharacterBurnPanel : ActionOptionBase
{
    private QuestPanelCtrl panelCtrl;
	public ActionOptionCharacterBurnPanel(ActionOptionData option, List<IQuestUnit> target, QuestPanelCtrl panelCtrl) : base(option, target) 
    {
        this.panelCtrl = panelCtrl;
    }

    public override void Invoke()
    {
        // The value is truncated to an int, so 2.9 asks for 2 panels. Burn is passed as the state
        // argument to the picker.
        var panels = panelCtrl.GetRandomPanels((int)option.Value, true, false, QuestPanelStateType.Burn);

        foreach (var panel in panels)
        {
            QuestPanelUtil.ChangePanelState(panel, QuestPanelStateType.Burn);
        }
    }
}

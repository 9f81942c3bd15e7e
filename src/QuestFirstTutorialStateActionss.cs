/*
 * Drives a scripted puzzle tutorial across three waves, with each public method acting as one
 * step. Most steps set Pause on the puzzle controller and switch its Enabled* flags to allow only
 * the input being taught. They then queue pages of mask data with questMaskController.Stack and
 * start them with Exec. Holes over a unit or UI element take their Rect from that object's NGUI
 * position, and some steps first wait on TimeManager so positions are read later. Several steps
 * register QuestEventHandler handlers that remove themselves after firing once. The quest timer is
 * enabled but force-stopped in Wave1CharacterTurn1Before and Wave2Rotation1, and in this class
 * only Wave1Chain3 and the InvokeAlmightyPanel handler release it and start it at 5.
 */
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class QuestFirstTutorialStateActionss : QuestTutorialStateActions
{
	public QuestFirstTutorialStateActionss(QuestPuzzleCtrl puzzleController, TutorialMaskController maskController) :base(puzzleController,maskController)
	{
	}			

	/// <summary>
	/// Wait passed to TimeManager.Instance.Add in Wave1Timer and the Wave2 rotation steps before
	/// the masks are built, so positions are read after that wait rather than when the step is
	/// called.
	/// </summary>
	private static readonly float DelayOfAfterRotation = 0.3f;
	
	//Wave1
	/// <summary>
	/// Wave1 Character_Turn-1 Before time
	/// </summary>
	public void Wave1CharacterTurn1Before()
	{
		// The position is read before the panel changes below. The hole Rect adds 20 to y, the
		// offset used for unit holes throughout: a unit at (300, 400) gives Rect(300, 420, 200,
		// 200).
		var character = puzzleController.UnitCtrl.GetCurrentTurnCharacter();
		var pos = Jalvezo.Utils.Unity.GetNGUIPosition(character.gameObject, puzzleController.UnitCamera);
		
		// ValidPanelType is set first so that the panel colour and the
		// BlackoutPanelOfMoveImpossible call both receive Red for the acting unit's own panel.
		character.ValidPanelType = QuestPanelColorType.Red;
		character.Panel.DismissOnUnitTypeEffect();
		character.Panel.PanelColorType = character.ValidPanelType;
		puzzleController.PanelCtrl.BlackoutPanelOfMoveImpossible(character.Panel, character);
		
		// The timer is enabled but held by ForceTimerStop. Wave1Chain3 later releases it and
		// starts a 5 countdown.
		puzzleController.Pause = true;
		puzzleController.EnabledTimer = true;
		QuestTimeManager.Instance.ForceTimerStop();
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.MaskWithHole, Localizer.Translate(DictionaryKeys.Tutorial.Wave1CharacterTurn1Before), TutorialUIPosition.HalfBottom,new Rect(pos.x,pos.y + 20,200,200)));
		                           
		questMaskController.Exec(DismissMask);
	}
	/// <summary>
	/// Wave1 Timer Before
	/// </summary>
	public void Wave1Timer()
	{
		// Force attack is enabled here, turned off again in Wave1CharacterTurn2Before, and
		// re-enabled in Wave1Chain3.
		puzzleController.Pause = true;
		puzzleController.EnabledForceAttack = true;
		 puzzleController.UICtrl.EnableForceAttack();
		
		var character = puzzleController.UnitCtrl.GetCurrentTurnCharacter();
		var panel = puzzleController.PanelCtrl.GetPanelFromIndex(QuestPanelCtrl.PanelMaxLengthY * 2 + 3);
		// The character is captured now, but its screen position is read only after
		// DelayOfAfterRotation, inside the callback.
		TimeManager.Instance.Add(DelayOfAfterRotation,() =>
		{
			var positon= Jalvezo.Utils.Unity.GetNGUIPosition(character.gameObject, puzzleController.UnitCamera);
			var forceAttackPosition = puzzleController.UICtrl.ForceAttackViewPosition;
		
			// The hole under the unit keeps x, adds 100 to y and is 200 by 80. The force attack
			// hole is 600 by 200 at ForceAttackViewPosition.
			var rectOfCharacter = new Rect(positon.x,positon.y + 100, 200, 80);
			var rectOfForceAttack = new Rect(forceAttackPosition.x,forceAttackPosition.y,600,200);
			
			questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.MaskWithHole,Localizer.Translate(DictionaryKeys.Tutorial.Wave1Timer_1), TutorialUIPosition.HalfBottom, rectOfCharacter));
			questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.UpdateDescription,Localizer.Translate(DictionaryKeys.Tutorial.Wave1Timer_2), TutorialUIPosition.HalfBottom,rectOfCharacter));
			questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.MaskWithHole,Localizer.Translate(DictionaryKeys.Tutorial.Wave1Timer_3), TutorialUIPosition.HalfBottom,rectOfForceAttack));
			// The last page is HoleTouchEnable with the extra true flag, and Exec gets no
			// callback, so this method never dismisses the mask itself; Wave1CharacterBeforeAttack
			// does.
			questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.HoleTouchEnable,Localizer.Translate(DictionaryKeys.Tutorial.Wave1Timer_4), TutorialUIPosition.HalfBottom,rectOfForceAttack,true));
			questMaskController.Exec();
		});	
	}
	/// <summary>
	/// Wave1 CharacterAttack Before Time
	/// </summary>
	public void Wave1CharacterBeforeAttack()
	{
		// Closes the mask that Wave1Timer left open on its touch-enabled page.
		DismissMask();
	}
	/// <summary>
	/// Wave1 Character Turn after
	/// </summary>
	public void Wave1CharacterTurnAfter()
	{
		puzzleController.Pause = true;
		// Takes the first living enemy in Enemies order. The step assumes at least one is alive,
		// since target stays null otherwise and its gameObject is read next.
		QuestEnemyUnit target = null;
		foreach (var enemy in puzzleController.EnemyCtrl.Enemies)
		{
			if (enemy.IsDead == false)
			{
				target = enemy;
				break;
			}
		}
		var targetPosition = Jalvezo.Utils.Unity.GetNGUIPosition(target.gameObject, puzzleController.UnitCamera);		
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.MaskWithHole, Localizer.Translate(DictionaryKeys.Tutorial.Wave1CharacterTurnAfter_1), TutorialUIPosition.HalfBottom,new Rect(targetPosition.x,targetPosition.y + 20,200,200)));
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.UpdateDescription, Localizer.Translate(DictionaryKeys.Tutorial.Wave1CharacterTurnAfter_2), TutorialUIPosition.HalfBottom));
		// Control goes back through ExecuteWaitProcess only in this callback, after the mask is
		// dismissed and Pause is set again.
		questMaskController.Exec(() =>
		{
			DismissMask();
			puzzleController.Pause = true;

			puzzleController.ExecuteWaitProcess();
		});
	} 
	public void Wave1EnemyTurnAfter()
	{
		puzzleController.Pause = true;
		// The hole over the HP bar shifts x by 320 and is 640 wide and 50 high: a bar at (100, 50)
		// gives Rect(420, 50, 640, 50).
		var barPosition = puzzleController.UICtrl.HpBarPosiotion;
		var rect = new Rect(barPosition.x + 320 , barPosition.y,640 , 50);
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.MaskWithHole, Localizer.Translate(DictionaryKeys.Tutorial.Wave1EnemyTurnAfter),                               TutorialUIPosition.HalfBottom, rect));

		// Unlike Wave1CharacterTurnAfter, this callback also sets EnabledTimer before
		// ExecuteWaitProcess.
		questMaskController.Exec(() =>
		{
				DismissMask();
				
				puzzleController.Pause = true;
				puzzleController.EnabledTimer = true;
				puzzleController.ExecuteWaitProcess();

		});
	}
	
	public void Wave1CharacterTurn2Before()
	{
		puzzleController.Pause = true;
		// Force attack stays off until Wave1Chain3. The recolour and blackout repeat turn 1, but
		// with Yellow and the text placed HalfTop.
		puzzleController.EnabledForceAttack = false;
		var character = puzzleController.UnitCtrl.GetCurrentTurnCharacter();
		var pos = Jalvezo.Utils.Unity.GetNGUIPosition(character.gameObject, puzzleController.UnitCamera);
		
		character.ValidPanelType = QuestPanelColorType.Yellow;
		character.Panel.DismissOnUnitTypeEffect();
		character.Panel.PanelColorType = character.ValidPanelType;
		puzzleController.PanelCtrl.BlackoutPanelOfMoveImpossible(character.Panel, character);
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.MaskWithHole, Localizer.Translate(DictionaryKeys.Tutorial.Wave1CharacterTurn2Before),
		TutorialUIPosition.HalfTop,new Rect(pos.x,pos.y  + 20, 200, 200)));
		                           
		questMaskController.Exec(DismissMask);
	} 
	/// <summary>
	/// Chain tutorial
	/// </summary>
	public void Wave1Chain1()
	{
		puzzleController.Pause = true;
		// CharacterUnits is indexed directly, so the quest needs at least four character units.
		// EnabledChain is first switched on in this step.
		var character = puzzleController.UnitCtrl.CharacterUnits[3];
		var characterPosition = Jalvezo.Utils.Unity.GetNGUIPosition(character.gameObject, puzzleController.UnitCamera);
			puzzleController.EnabledChain = true;
		
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.MaskWithHole, Localizer.Translate(DictionaryKeys.Tutorial.Wave1Chain1_1),
																								   TutorialUIPosition.HalfTop,new Rect(characterPosition.x,characterPosition.y + 20,200,200)));
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.UpdateDescription, Localizer.Translate(DictionaryKeys.Tutorial.Wave1Chain1_2),
																						   TutorialUIPosition.HalfTop));
		
		questMaskController.Exec(DismissMask);
	}
	public void Wave1Chain2()
	{
		puzzleController.Pause = true;
		var target =  puzzleController.UnitCtrl.CharacterUnits[2];
		var target2 = puzzleController.UnitCtrl.CharacterUnits[0];
		var targetPosition = Jalvezo.Utils.Unity.GetNGUIPosition(target.gameObject, puzzleController.UnitCamera);
		var target2Position = Jalvezo.Utils.Unity.GetNGUIPosition(target2.gameObject, puzzleController.UnitCamera);
		// The panel index is PanelMaxLengthY * 2 + 2; with PanelMaxLengthY at 6 that would be 14.
		// The panel is forced Red, then the pages hole units [2] and [0] in turn.
		var invalidPanel = puzzleController.PanelCtrl.GetPanelFromIndex(QuestPanelCtrl.PanelMaxLengthY * 2 + 2);
		invalidPanel.PanelColorType = QuestPanelColorType.Red;
		
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.Mask, Localizer.Translate(DictionaryKeys.Tutorial.Wave1Chain2_1),
		                           TutorialUIPosition.HalfTop));	
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.UpdateDescription, Localizer.Translate(DictionaryKeys.Tutorial.Wave1Chain2_2),
		                           TutorialUIPosition.HalfTop));	
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.MaskWithHole, Localizer.Translate(DictionaryKeys.Tutorial.Wave1Chain2_3),
		                           TutorialUIPosition.HalfTop,new Rect(targetPosition.x,targetPosition.y  + 20 , 200, 200)));
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.MaskWithHole, Localizer.Translate(DictionaryKeys.Tutorial.Wave1Chain2_4),
		                           TutorialUIPosition.HalfTop,new Rect(target2Position.x,target2Position.y  + 20, 200, 200)));
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.UpdateDescription, Localizer.Translate(DictionaryKeys.Tutorial.Wave1Chain2_5),
		                           TutorialUIPosition.HalfTop));	
		questMaskController.Exec(DismissMask);
	}
	public void Wave1Chain3()
	{
		puzzleController.Pause = true;
		var target =  puzzleController.UnitCtrl.CharacterUnits[1];
		var targetPosition = Jalvezo.Utils.Unity.GetNGUIPosition(target.gameObject, puzzleController.UnitCamera);
		// The panel at index PanelMaxLengthY * 4 is recoloured Yellow before the pages point at
		// unit [1].
		var validPanel = puzzleController.PanelCtrl.GetPanelFromIndex(QuestPanelCtrl.PanelMaxLengthY * 4);
		validPanel.PanelColorType = QuestPanelColorType.Yellow;
		
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.MaskWithHole, Localizer.Translate(DictionaryKeys.Tutorial.Wave1Chain3_1),
																								   TutorialUIPosition.HalfTop,new Rect(targetPosition.x,targetPosition.y  + 20,200,200)));
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.UpdateDescription, Localizer.Translate(DictionaryKeys.Tutorial.Wave1Chain3_2),
																						   TutorialUIPosition.HalfTop));
		// Finishes Wave1's setup. It re-enables force attack, releases the timer held since
		// Wave1CharacterTurn1Before, starts it at 5 and closes the mask.
		questMaskController.Exec(() =>
		{
			puzzleController.EnabledForceAttack = true;
			puzzleController.UICtrl.EnableForceAttack();
			QuestTimeManager.Instance.ReleaseForceTimerStop();
			QuestTimeManager.Instance.TimerStart(5f); // 5 seconds for tutorial
			DismissMask();
		});
	}
	
	
	//Wave2
	/// <summary>
	/// Wave2 Rotation-1
	/// </summary>
	public void Wave2Rotation1()
	{
		// Rotation-only lesson: rotation on, move and force attack off, and the timer enabled but
		// force-stopped again. Unlike Wave1, the panel effect for Blue is shown rather than
		// dismissed.
		puzzleController.Pause = true;
		puzzleController.EnabledForceAttack = false;
		var character = puzzleController.UnitCtrl.GetCurrentTurnCharacter();
		var pos = Jalvezo.Utils.Unity.GetNGUIPosition(puzzleController.UnitCtrl.GetCurrentTurnCharacter().gameObject, puzzleController.UnitCamera);
		
		character.ValidPanelType = QuestPanelColorType.Blue;
		character.Panel.ShowOnUnitTypeEffect(character.ValidPanelType);
		
		character.Panel.PanelColorType = character.ValidPanelType;
		puzzleController.EnabledPanelRotation = true;
		puzzleController.EnabledMove = false;
		puzzleController.EnabledTimer = true;
		QuestTimeManager.Instance.ForceTimerStop();
		
		
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.MaskWithHole, Localizer.Translate(DictionaryKeys.Tutorial.Wave2Rotation1_1), TutorialUIPosition.HalfTop,new Rect(pos.x,pos.y  + 20,200,200)));
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.UpdateDescription, Localizer.Translate(DictionaryKeys.Tutorial.Wave2Rotation1_2), TutorialUIPosition.HalfTop));
		
		questMaskController.Exec(DismissMask);
	}
	/// <summary>
	/// Wave2 Rotation-2
	/// </summary>
	public void Wave2Rotation2()
	{
		// Shows one page after the delay and leaves the flags as Wave2Rotation1 set them.
		puzzleController.Pause = true;
		
		TimeManager.Instance.Add(DelayOfAfterRotation, () =>
		{
				questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.Mask, 
											   Localizer.Translate(DictionaryKeys.Tutorial.Wave2Rotation2), TutorialUIPosition.HalfTop));
				questMaskController.Exec(DismissMask);
		});		
	}	
	/// <summary>
	/// Wave2 Rotation-3
	/// </summary>
	public void Wave2Rotation3()
	{
		puzzleController.Pause = true;
		// Switches the input back to move-only before the delayed pages.
		puzzleController.EnabledMove = true;
		puzzleController.EnabledPanelRotation = false;
		TimeManager.Instance.Add(DelayOfAfterRotation, () =>
		{
				questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.Mask, 
											   Localizer.Translate(DictionaryKeys.Tutorial.Wave2Rotation3_1), TutorialUIPosition.HalfTop));
				questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.UpdateDescription, 
											   Localizer.Translate(DictionaryKeys.Tutorial.Wave2Rotation3_2), TutorialUIPosition.HalfTop));
				questMaskController.Exec(DismissMask);
		});		
	}	
	/// <summary>
	/// wave2 rotation-4
	/// </summary>
	public void Wave2Rotation4()
	{
		puzzleController.Pause = true;
		
		// Switches back to rotation-only, with no delay before the page, unlike Wave2Rotation5,
		// which sets the same flags and waits DelayOfAfterRotation.
		puzzleController.EnabledMove = false;
		puzzleController.EnabledPanelRotation = true;
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.Mask, 
		                           Localizer.Translate(DictionaryKeys.Tutorial.Wave2Rotation4), TutorialUIPosition.HalfTop));
		questMaskController.Exec(DismissMask);
		
	}	
	/// <summary>
	/// wave2 rotation-5
	/// </summary>
	public void Wave2Rotation5()
	{
		puzzleController.Pause = true;
		puzzleController.EnabledMove = false;
		puzzleController.EnabledPanelRotation = true;
	
		TimeManager.Instance.Add(DelayOfAfterRotation, () =>
		{
				questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.Mask, 
											   Localizer.Translate(DictionaryKeys.Tutorial.Wave2Rotation5), TutorialUIPosition.HalfTop));
				questMaskController.Exec(DismissMask);
		});	
	
	}
	public void Wave2Rotation6()
	{

		// Turns move on and rotation off, and enables almighty panels with
		// AlmightyPanelRateInNormal at 0. The PopAlmightyPanel handler later restores the rate
		// from QuestConstantManager.
		puzzleController.Pause = true;
		puzzleController.EnabledMove = true;
		puzzleController.EnabledPanelRotation = false;
		puzzleController.PanelCtrl.EnabledAlmightyPanel = true;
		puzzleController.PanelCtrl.AlmightyPanelRateInNormal = 0;
	
		puzzleController.Pause = true;
		TimeManager.Instance.Add(DelayOfAfterRotation, () =>
		{
			// After the delay, the acting unit's panel effect is shown and every character unit
			// gets IsValidChain.
			var character = puzzleController.UnitCtrl.GetCurrentTurnCharacter();
			character.Panel.ShowOnUnitTypeEffect( character.ValidPanelType);
			foreach (var unit in puzzleController.UnitCtrl.CharacterUnits)
			{
				unit.IsValidChain = true;
			}
			
			questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.Mask,Localizer.Translate(DictionaryKeys.Tutorial.Wave2Rotation6_1), TutorialUIPosition.HalfTop));
			questMaskController.Exec(
				DismissMask);
			// This handler is registered only after the delay, while the InvokeAlmightyPanel
			// handler below is registered at once. Each removes itself and so fires once; Remove
			// runs right after the 0.5 wait is scheduled, before its pages are built.
			QuestEventHandler.Instance.Set(QuestEventHandler.EventType.PopAlmightyPanel, () =>
			{
				puzzleController.Pause = true;
				puzzleController.PanelCtrl.AlmightyPanelRateInNormal = QuestConstantManager.Instance.AlmightyPanelRateInNormal;
				puzzleController.EnabledPanelRotation = false;
				TimeManager.Instance.Add(0.5f, () =>
				{
					// Takes the first panel with IsKindOfAlmighty, clears its blackout and puts a
					// 100 by 100 hole on it with no y offset. The step assumes such a panel
					// exists, since its gameObject is read.
					var kindOfAlmightyPanel = default(QuestPanel);
					foreach (var panel in puzzleController.PanelCtrl.Panels)
					{
						if (panel.IsKindOfAlmighty)
						{
							kindOfAlmightyPanel = panel;
							break;
						}
					}
					var positon =
						Jalvezo.Utils.Unity.GetNGUIPosition(kindOfAlmightyPanel.gameObject, puzzleController.UnitCamera);
					kindOfAlmightyPanel.IsBlackout = false;
	
	
					questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.MaskWithHole,
						Localizer.Translate(DictionaryKeys.Tutorial.Wave2Rotation6_2), TutorialUIPosition.HalfTop, new Rect(positon.x, positon.y, 100, 100)));
					questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.UpdateDescription,
						Localizer.Translate(DictionaryKeys.Tutorial.Wave2Rotation6_3), TutorialUIPosition.HalfTop));
	
					questMaskController.Exec(DismissMask);
				});
				QuestEventHandler.Instance.Remove(QuestEventHandler.EventType.PopAlmightyPanel);
			});
		      	
		});
		// When an almighty panel is invoked, rotation is re-enabled and two Mask pages follow
		// after 0.5. Their callback re-enables force attack and releases and restarts the 5 timer,
		// as Wave1Chain3 does.
		QuestEventHandler.Instance.Set(QuestEventHandler.EventType.InvokeAlmightyPanel, () =>
		{
			puzzleController.Pause = true;
			puzzleController.EnabledPanelRotation = true;	
			TimeManager.Instance.Add(0.5f, () =>
			{
				questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.Mask, Localizer.Translate(DictionaryKeys.Tutorial.Wave2Rotation6_4), TutorialUIPosition.HalfTop));
				questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.Mask, Localizer.Translate(DictionaryKeys.Tutorial.Wave2Rotation6_5), TutorialUIPosition.HalfTop));

				questMaskController.Exec(() =>
				{
					puzzleController.EnabledForceAttack = true;
					puzzleController.UICtrl.EnableForceAttack();
					QuestTimeManager.Instance.ReleaseForceTimerStop();
					QuestTimeManager.Instance.TimerStart(5f);
					DismissMask();
				});
			});
			QuestEventHandler.Instance.Remove(QuestEventHandler.EventType.InvokeAlmightyPanel);
		});
		      	

	} 

	public void Wave2ActionSkill()
	{
		// Unit [3] has its skill forced to max while move, rotation and force attack are off. The
		// 170 by 170 hole comes from the screen position of the thumbnail's UIRect.
		var target = puzzleController.UnitCtrl.CharacterUnits[3];
		puzzleController.Pause = true;
		puzzleController.EnabledForceAttack = false;
		puzzleController.EnabledMove = false;
		puzzleController.EnabledPanelRotation = false;
		puzzleController.UnitCtrl.ForceSkillMax(target);
		
		var thumbNail = puzzleController.UICtrl.FindThumbnailByCharacterUnit(target);
		var position = Jalvezo.Utils.Unity.GetNGUIScreenPosition(thumbNail.GetComponentInChildren<UIRect>());
		var rect = new Rect(position.x,position.y,170,170);
		TimeManager.Instance.Add(1.0f, () =>
		{
			// Unlike the other steps, this one clears Pause, together with EnabledActionSkill.
			// Both handlers below are registered only after the 1.0 wait, so skill events before
			// then reach neither.
			puzzleController.Pause = false;
			puzzleController.EnabledActionSkill = true;
			questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.Mask,Localizer.Translate(DictionaryKeys.Tutorial.Wave2ActionSkill_1), TutorialUIPosition.HalfTop,rect));
			questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.MaskWithHole, Localizer.Translate(DictionaryKeys.Tutorial.Wave2ActionSkill_2), TutorialUIPosition.HalfTop,rect));
			questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.HoleTouchEnable, Localizer.Translate(DictionaryKeys.Tutorial.Wave2ActionSkill_3), TutorialUIPosition.HalfTop,rect,true));
			questMaskController.Exec();
			
			QuestEventHandler.Instance.Set(QuestEventHandler.EventType.OpenActionSkillDialog, () =>
			{
				// The invoke-button page is tied to a condition that holds once the dialog is not
				// in transition, so InvokeButtonPosition is read after it settles. The handler
				// removes itself right after setting this up.
				TimeManager.Instance.AddTrigger(() =>
				{
							var position2 = QuestUISkillConfirmDialog.Instance.InvokeButtonPosition;
							questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.HoleTouchEnable, 
											   Localizer.Translate(DictionaryKeys.Tutorial.Wave2ActionSkill_4), TutorialUIPosition.HalfTop,new Rect(position2.x,position2.y,170,80),true));		
					        questMaskController.Exec();
				}, () =>
				{
					return !QuestUISkillConfirmDialog.Instance.IsTransition;
				});
				QuestEventHandler.Instance.Remove(QuestEventHandler.EventType.OpenActionSkillDialog);
			});
			// Ends the lesson: it dismisses the mask, removes itself, turns action skill off and
			// sets Pause.
			QuestEventHandler.Instance.Set(QuestEventHandler.EventType.InvokeActionSkill, () =>
			{
				DismissMask();
				QuestEventHandler.Instance.Remove(QuestEventHandler.EventType.InvokeActionSkill);
				puzzleController.EnabledActionSkill = false;
				puzzleController.Pause = true;
			});
		});
		}	
	
	
	//Wave3
	public void Wave3CharacterTurnBefore()
	{
		// Wave3 enables every input taught so far, plus EnabledChainAssist, and marks all units
		// chain-valid as Wave2Rotation6 did.
		puzzleController.Pause = true;
		puzzleController.EnabledMove = true;
		puzzleController.EnabledPanelRotation = true;
		puzzleController.EnabledForceAttack = true;
		puzzleController.PanelCtrl.EnabledAlmightyPanel = true;
		puzzleController.EnabledChainAssist = true;
		var character = puzzleController.UnitCtrl.GetCurrentTurnCharacter();
		character.Panel.ShowOnUnitTypeEffect( character.ValidPanelType);
		foreach (var unit in puzzleController.UnitCtrl.CharacterUnits)
		{
			unit.IsValidChain = true;
		}
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.Mask,Localizer.Translate(DictionaryKeys.Tutorial.Wave3CharacterTurnBefore), TutorialUIPosition.HalfTop));
	      	questMaskController.Exec(DismissMask);
	}

	public void Wave3EnemyTurnAfter()
	{
		puzzleController.Pause = true;
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.Mask,
																								Localizer.Translate(DictionaryKeys.Tutorial.Wave3EnemyTurnAfter_1),                          TutorialUIPosition.HalfTop));						                                                                 		            	
	      	questMaskController.Exec(() =>
	      	{
		      	QuestChainManager.Instance.SetManaburst(1.0f);// Guarantee one burst.
		      	// The gauge position is read before the 1.0 wait, so the hole uses where the gauge
		      	// was at that moment.
		      	var pos = puzzleController.UICtrl.ManaburstGaugePosition;
		     
		      	DismissMask();
		      	
		      	TimeManager.Instance.Add(1.0f,() =>
		      	{
					questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.MaskWithHole,  
						Localizer.Translate(DictionaryKeys.Tutorial.Wave3EnemyTurnAfter_2), TutorialUIPosition.HalfTop, new Rect(pos.x,pos.y,120,120)));
					questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.UpdateDescription, 
											   Localizer.Translate(DictionaryKeys.Tutorial.Wave3EnemyTurnAfter_3),   TutorialUIPosition.HalfTop));
					                                                            
					questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.UpdateDescription,     
											   Localizer.Translate(DictionaryKeys.Tutorial.Wave3EnemyTurnAfter_4),  TutorialUIPosition.HalfTop));	
		          	
					questMaskController.Exec(() =>
					{
						DismissMask();
						puzzleController.Pause = true;
						puzzleController.ExecuteWaitProcess();
					});
		      		
		      	});
		      	
		      	
	      	});		
	      	
	      			
	}
	/// <summary>
	/// Unlike the other steps, this one does not set Pause. A touch-enabled hole over the manaburst
	/// gauge is shown while move and rotation are off; the InvokeManaburst handler turns both back
	/// on, closes the mask and removes itself.
	/// </summary>
	public void Wave3Manaburst()
	{
		

		puzzleController.EnabledMove = false;
	
		puzzleController.EnabledPanelRotation = false;
		puzzleController.EnabledManaburst = true;
		
		
		var pos = puzzleController.UICtrl.ManaburstGaugePosition;
					questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.HoleTouchEnable,  
						Localizer.Translate(DictionaryKeys.Tutorial.Wave3Manaburst), TutorialUIPosition.HalfTop, new Rect(pos.x,pos.y,120,120),true));		

		questMaskController.Exec();
		
		QuestEventHandler.Instance.Set(QuestEventHandler.EventType.InvokeManaburst,()=>
		{
			puzzleController.EnabledMove = true;
	
			puzzleController.EnabledPanelRotation = true;		      		
	         DismissMask();
	         QuestEventHandler.Instance.Remove(QuestEventHandler.EventType.InvokeManaburst);
		});		
	}
	

}

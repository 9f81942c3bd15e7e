/*
 * Builds enemy actions and action options for a quest and works out which characters and panels
 * they hit, all through one lazily created shared instance. Init must hand it the unit, UI, enemy
 * and panel controllers first, because every targeting, cut-in and panel call reads those fields.
 * A caller typically asks GetTargetAndPanel for the target characters plus two index-aligned lists
 * of panels and change flags, then passes the three results to CreateAction. CreateAction wraps
 * them in the EnemyActionBase subclass that matches the action's target type. CreateOption picks
 * who receives a side effect through GetTarget, and ShowCutin and ShowName forward presentation to
 * the UI and effect managers.
 */
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// クエスト敵キャラアクションコントローラー.
/// </summary>
public class QuestEnemyActionCtrl
{
	/// <summary>
	/// ユニットコントローラー.
	/// </summary>
	private QuestUnitCtrl unitController;

	/// <summary>
	/// UIコントローラー.
	/// </summary>
	private QuestUICtrl uiController;

	/// <summary>
	/// 敵ユニットコントローラー.
	/// </summary>
	private QuestEnemyUnitCtrl enemyController;

	/// <summary>
	/// パネルコントローラー.
	/// </summary>
	private QuestPanelCtrl panelController;

	/// <summary>
	/// インスタンス.
	/// </summary>
	private static QuestEnemyActionCtrl instance;

	/// <summary>
	/// QuestEnemyActionCtrlのインスタンスを取得します.
	/// </summary>
	/// <value>QuestEnemyActionCtrlのインスタンス.</value>
	public static QuestEnemyActionCtrl Instance
	{
		get
		{
			// The instance is created on first access without any controllers, so reading Instance
			// alone leaves every controller field null until Init runs.
			if (QuestEnemyActionCtrl.instance == null)
			{
				QuestEnemyActionCtrl.instance = new QuestEnemyActionCtrl();
			}

			return QuestEnemyActionCtrl.instance;
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="unitController">ユニットコントローラー.</param>
	/// <param name="uiController">UIコントローラー.</param>
	/// <param name="enemyController">敵ユニットコントローラー.</param>
	/// <param name="panelController">パネルコントローラー.</param>
	public void Init(QuestUnitCtrl unitController, QuestUICtrl uiController, QuestEnemyUnitCtrl enemyController, QuestPanelCtrl panelController)
	{
		// Each call replaces all four references, so calling Init again rebinds the shared
		// instance to new controllers.
		this.unitController = unitController;
		this.uiController = uiController;
		this.enemyController = enemyController;
		this.panelController = panelController;
	}

	/// <summary>
	/// アクション生成.
	/// </summary>
	/// <returns>敵アクションベース.</returns>
	/// <param name="unit">敵ユニット.</param>
	/// <param name="action">アクションデータ.</param>
	/// <param name="target">対象キャラクター.</param>
	/// <param name="panels">対象パネル.</param>
	/// <param name="stateChangeFlags">パネルの状態変更フラグ.</param>
	public EnemyActionBase CreateAction(QuestEnemyUnit unit, Peldaria.QuestEnemyAction action, List<QuestCharacterUnit> target, List<QuestPanel> panels, List<bool> stateChangeFlags)
	{
		// The characters are copied into a new List<IQuestUnit> because a List<QuestCharacterUnit>
		// cannot be passed where a List<IQuestUnit> is expected, and this also keeps the caller's
		// list apart from the action's.
		var subTargetUnits = new List<IQuestUnit>();
		foreach (var t in target)
		{
			subTargetUnits.Add(t);
		}

		// none is treated like far, and the two support types get no panels or flags. full and any
		// unlisted type both fall back to the base action with Targetting.one.
		switch (action.target_type)
		{
			case Peldaria.AttackTargetType.nearby:
				return new EnemyActionNear(action, unit, subTargetUnits, panels, stateChangeFlags);
			case Peldaria.AttackTargetType.none:
			case Peldaria.AttackTargetType.far:
				return new EnemyActionFar(action, unit, subTargetUnits, panels, stateChangeFlags);
			case Peldaria.AttackTargetType.horizontal:
				return new EnemyActionHorizontal(action, unit, subTargetUnits, panels, stateChangeFlags);
			case Peldaria.AttackTargetType.vartical:
				return new EnemyActionVartical(action, unit, subTargetUnits, panels, stateChangeFlags);
			case Peldaria.AttackTargetType.random:
				return new EnemyActionRandom(action, unit, subTargetUnits, panels, stateChangeFlags);
			case Peldaria.AttackTargetType.area:
				return new EnemyActionArea(action, unit, subTargetUnits, panels, stateChangeFlags);
			case Peldaria.AttackTargetType.support_single:
				return new EnemyActionSupportSingle(action, unit, subTargetUnits);
			case Peldaria.AttackTargetType.support_full:
				return new EnemyActionSupportMultiple(action, unit, subTargetUnits);
			case Peldaria.AttackTargetType.full:
				return new EnemyActionBase(action, unit, subTargetUnits, panels, stateChangeFlags, Peldaria.Targetting.one);
			default:
				return new EnemyActionBase(action, unit, subTargetUnits, panels, stateChangeFlags, Peldaria.Targetting.one);
		}
	}

	/// <summary>
	/// カットインを表示.
	/// </summary>
	/// <param name="message">メッセージ.</param>
	/// <param name="imagePath">画像パス.</param>
	/// <param name="soundEvent">効果音ファイル名.</param>
	/// <param name="endHandler">終了ハンドラ.</param>
	public void ShowCutin(string message, string imagePath, string soundEvent, Action endHandler)
	{
		// The message and sound start immediately, and endHandler goes only to the cut-in effect,
		// so it runs when the cut-in image finishes.
		this.uiController.EnemyActionCutinMessage(message);
		SoundManager.Instance.PostEvent(soundEvent);
		QuestEffectManager.Instance.CutinEnemyNpcSkill(
			imagePath,
			endHandler
		);
	}

	/// <summary>
	/// アクション名を表示.
	/// </summary>
	/// <param name="name">表示するスキル名.</param>
	/// <param name="endHandler">終了ハンドラ.</param>
	public void ShowName(string name, Action endHandler)
	{
		this.uiController.EnemyActionNameEffect(name, endHandler);
	}

	/// <summary>
	/// 対象キャラクターとパネルを取得.
	/// </summary>
	/// <param name="action">敵アクション.</param>
	/// <param name="unit">敵ユニット.</param>
	/// <param name="targetCharacter">対象キャラクター.</param>
	/// <param name="targetPanels">対象パネル.</param>
	/// <param name="stateChangeFlags">パネルの状態変更フラグ.</param>
	public void GetTargetAndPanel(Peldaria.QuestEnemyAction action, QuestEnemyUnit unit, out List<QuestCharacterUnit> targetCharacter, out List<QuestPanel> targetPanels, out List<bool> stateChangeFlags)
	{
		var subTargetPanel = new List<QuestPanel>();

		int effectValue;
		// A missing target_value counts as 0. With 0, GetAroundPanel returns no panels whenever at
		// least one free neighbour exists.
		effectValue = action.PanelEffect.target_value.HasValue ? action.PanelEffect.target_value.Value : 0;
		// Characters are resolved first because the per-character pass below builds panels around
		// them.
		targetCharacter = this.GetTargetCharacter(action, unit);

		// This first pass handles shapes that do not depend on where a character stands: the
		// enemy's own column, random panels, or the whole board. Other types start from an empty
		// list.
		switch (action.PanelEffect.target_type) {
			case Peldaria.AttackTargetType.vartical:
				subTargetPanel = this.GetVerticalTargetPanels (unit, effectValue);
				break;

			case Peldaria.AttackTargetType.random:
				subTargetPanel = this.panelController.GetRandomPanels (effectValue, true, false, QuestPanelStateType.None);
				break;

			case Peldaria.AttackTargetType.full:
				subTargetPanel.AddRange(this.panelController.Panels);
				break;
		}

		// 対象キャラクターの周辺のパネルを取得
		foreach (var unitCharacter in targetCharacter) {
			// Panels are appended for each target character, so neighbours shared by two targets
			// can appear twice. GetPanelEffectTarget keeps only the first occurrence.
			switch (action.PanelEffect.target_type) {
				case Peldaria.AttackTargetType.none:
				case Peldaria.AttackTargetType.nearby:
				case Peldaria.AttackTargetType.far:
					subTargetPanel.AddRange(GetAroundPanel(unitCharacter.Panel, effectValue));
					break;
					
				case Peldaria.AttackTargetType.horizontal:
					subTargetPanel.AddRange(this.panelController.GetHorizontalTargetPanels(unitCharacter.Panel.Index.y, effectValue));
					break;
					
				case Peldaria.AttackTargetType.area:
					// When the action and its panel effect are both area, every iteration uses
					// targetCharacter[0], the centre GetTargetCharacter picked first. The same
					// area is then added once per target and collapsed to one copy later.
					if (action.target_type == action.PanelEffect.target_type) {
						subTargetPanel.AddRange(QuestPanelUtil.GetAroundPanels(targetCharacter[0].Panel, effectValue));
					}
					else{
						subTargetPanel.AddRange(QuestPanelUtil.GetAroundPanels(unitCharacter.Panel, effectValue));
					}
					break;
			}
		}

		// The raw candidate list is turned into the final panels and per-panel change flags here.
		this.GetPanelEffectTarget (subTargetPanel, action, out targetPanels, out stateChangeFlags);
	}

	public ActionOptionBase CreateOption(QuestEnemyUnit unit, List<IQuestUnit> targetUnit, ActionOptionData option, int optionalValue = 0)
	{
		// For option types GetTarget does not list, subUnits is null, and only the fallback
		// ActionOptionBase below receives it.
		var subUnits = GetTarget (unit, targetUnit, option.Type, option.Target);

		switch (option.Type)
		{
			case Peldaria.ActionOption.effect_attack_up:
				return new ActionOptionEnemyAttackUp(option, subUnits);

			case Peldaria.ActionOption.effect_defence_up:
				return new ActionOptionEnemyDefenceUp(option, subUnits);

			case Peldaria.ActionOption.heal_hp:
				return new ActionOptionEnemyHeal(option, subUnits);

			case Peldaria.ActionOption.heal_status_effection:
				return new ActionOptionStatusHeal(option, subUnits);

			case Peldaria.ActionOption.protect_status_effection:
				return new ActionOptionEnemyStatusProtect(option, subUnits);			

			case Peldaria.ActionOption.protect_parameter_effection:
				return new ActionOptionParameterHeal(option, subUnits);

			case Peldaria.ActionOption.effect_attack_down:
				return new ActionOptionCharacterAttackDown(option, subUnits);

			case Peldaria.ActionOption.effect_defence_down:
				return new ActionOptionCharacterDefenceDown(option, subUnits);

			case Peldaria.ActionOption.poison:
				return new ActionOptionPoison(option, subUnits);

			case Peldaria.ActionOption.stun:
				return new ActionOptionStun(option, subUnits);

			case Peldaria.ActionOption.seal:
				return new ActionOptionSeal(option, subUnits);

			case Peldaria.ActionOption.knockback_damage:
				// GetTarget gives knockback only the acting enemy, and true is passed alongside
				// it. drain additionally receives the caller's optionalValue.
				return new ActionOptionKnockBack(option, subUnits, true);

			case Peldaria.ActionOption.drain:
				return new ActionOptionEnemyDrain(option, subUnits, optionalValue);

			case Peldaria.ActionOption.change_attribute_efficient:
				// This is the only option that takes the enemy itself instead of the resolved unit
				// list.
				return new ActionOptionChangeAttribute(option, unit);
		}

		return new ActionOptionBase(option, subUnits);
	}

	/// <summary>
	/// 全パネルを表示.
	/// </summary>
	public void VisibleAllPanel()
	{
		this.panelController.VisibleAll();
	}

	/// <summary>
	/// Buffs and heals go to enemies, either the acting one or all of them according to target.
	/// Debuffs return the caller's targetUnit list itself rather than a copy. Knockback, drain and
	/// attribute change go to the acting enemy alone.
	/// </summary>
	private List<IQuestUnit> GetTarget(QuestEnemyUnit unit, List<IQuestUnit> targetUnit, Peldaria.ActionOption type, Peldaria.Targetting target)
	{
		switch (type)
		{
			case Peldaria.ActionOption.protect_status_effection:
			case Peldaria.ActionOption.heal_status_effection:
			case Peldaria.ActionOption.protect_parameter_effection:
			case Peldaria.ActionOption.effect_attack_up:
			case Peldaria.ActionOption.effect_defence_up:
			case Peldaria.ActionOption.heal_hp:
				var enemies = this.GetEnemy(unit, target);
				var subUnits = new List<IQuestUnit>();

				foreach (var enemy in enemies)
				{
					subUnits.Add(enemy);
				}

				return subUnits;

			case Peldaria.ActionOption.stun:
			case Peldaria.ActionOption.poison:
			case Peldaria.ActionOption.seal:
			case Peldaria.ActionOption.effect_attack_down:
			case Peldaria.ActionOption.effect_defence_down:
				return targetUnit;

			case Peldaria.ActionOption.knockback_damage:
			case Peldaria.ActionOption.drain:
			case Peldaria.ActionOption.change_attribute_efficient:
				return new List<IQuestUnit>{unit};
		}

		return null;
	}

	/// <summary>
	/// 敵キャラクターを取得.
	/// </summary>
	/// <returns>キャラクターリスト.</returns>
	/// <param name="targetType">ターゲットタイプ.</param>
	private List<QuestEnemyUnit> GetEnemy(QuestEnemyUnit unit, Peldaria.Targetting targetType)
	{
		var targets = new List<QuestEnemyUnit>();

		// Only Targetting.one narrows the result to the acting enemy; any other value takes every
		// unit in enemyController.Enemies.
		if (targetType == Peldaria.Targetting.one)
		{
			targets.Add(unit);
		}
		else
		{
			targets.AddRange(this.enemyController.Enemies);
		}

		return targets;
	}

	/// <summary>
	/// キャラクターをランダムで取得.
	/// </summary>
	/// <returns>クエストキャラクターユニット.</returns>
	private QuestCharacterUnit GetCharacterRandom()
	{
		// Random.Range with int arguments excludes the maximum, so the index runs from 0 to
		// Count-1. This needs at least one character unit, since Range(0, 0) returns 0 and
		// indexing an empty list throws.
		return this.unitController.CharacterUnits[UnityEngine.Random.Range(0, this.unitController.CharacterUnits.Count)];
	}

	/// <summary>
	/// 効果対象パネルを取得.
	/// </summary>
	/// <param name="panels">パネルリスト.</param>
	/// <param name="action">アクションデータ.</param>
	/// <param name="targetPanels">効果対象パネルリスト.</param>
	/// <param name="stateChangeFlags">パネルの状態変更フラグリスト.</param>
	private void GetPanelEffectTarget(List<QuestPanel> panels, Peldaria.QuestEnemyAction action, out List<QuestPanel> targetPanels, out List<bool> stateChangeFlags)
	{
		// Jammer panels go into neither list. Each panel in targetPanels has its flag at the same
		// index. Occupied panels are taken only for horizontal attacks, and their flag stays false.
		// A panel that appears more than once is kept once.
		targetPanels = new List<QuestPanel>();
		stateChangeFlags = new List<bool>();

		// Counts the flags set true in the first pass so that no more than count_max panels change
		// state from the random rolls.
		int systemWallCount = 0;

		foreach (var panel in panels)
		{
			// システムパネルの場合は状態を変更しない
			if (panel.PanelStateType == QuestPanelStateType.Jammer)
			{
				continue;
			}

			// 同じパネルは一度だけ扱う
			if (targetPanels.Contains(panel))
			{
				continue;
			}

			// Range(0, 100) yields 0 to 99, so change_rate works as a percentage. With 30, rolls 0
			// to 29 succeed, about 30% of the time; 0 never succeeds and 100 always does.
			var random = UnityEngine.Random.Range(0, 100);
			var flag = random < action.PanelEffect.change_rate;

			// キャラクターがいないパネルから、状態を変更するパネルを抽出する
			if (panel.OnUnit == null || action.target_type == Peldaria.AttackTargetType.horizontal)
			{
				// A successful roll on a free panel only counts while under the cap. With
				// count_max 2 and three successful rolls, the third panel gets false.
				if (flag && panel.OnUnit == null && systemWallCount < action.PanelEffect.count_max)
				{
					systemWallCount += 1;
					stateChangeFlags.Add(flag);
				}
				else
				{
					stateChangeFlags.Add(false);
				}
			}

			// キャラクターがいないパネル、または横方向の攻撃なら、パネルを対象リストに入れる
			if (panel.OnUnit == null || action.target_type == Peldaria.AttackTargetType.horizontal)
			{
				if (!targetPanels.Contains(panel))
				{
					targetPanels.Add(panel);
				}
			}
		}

		// 最小を満たさない場合には、残りの要素の内必要な分を変更する
		var count = stateChangeFlags.Count(state => state);
		// A count_min of 0 or below turns off the top-up. Example: count_min 3 with 1 true flag
		// gives effectCount 2.
		if (0 < action.PanelEffect.count_min && count < action.PanelEffect.count_min)
		{
			var effectCount = action.PanelEffect.count_min - count;
			var panelList = targetPanels;
			// trueCount holds how many free panels still have a false flag, the only flags that
			// can be switched on. The i lookup works because both lists were filled in step.
			var trueCount = stateChangeFlags.Where((state, i) => !state && panelList[i].OnUnit == null).Count();

			// 要素の内falseが効果の数以下なら全てtrueにする
			if (trueCount <= effectCount)
			{
				// When there are no more candidates than needed, every free panel is set true and
				// every occupied one false. This is done without rechecking count_max.
				for (int i = 0; i < stateChangeFlags.Count; i++)
				{
					stateChangeFlags[i] = panelList[i].OnUnit == null;
				}
			}
			else
			{
				// 必要な分だけ状態を変更する
				for (int i = 0; i < effectCount; i++)
				{
					// Each round switches on one more candidate, so exactly effectCount new flags
					// end up true.
					var index = UnityEngine.Random.Range(0, stateChangeFlags.Count);
					// Walks forward from a random index, wrapping to 0, until it reaches a false
					// flag on a free panel. This always ends because this branch only runs when
					// more such flags remain than are needed.
					while (stateChangeFlags[index] || panelList[index].OnUnit != null)
					{
						index++;

						if (index >= stateChangeFlags.Count)
						{
							index = 0;
						}
					}

					stateChangeFlags[index] = true;
				}
			}
		}
	}

	/// <summary>
	/// 対象キャラクターを取得.
	/// </summary>
	/// <returns>対象キャラリスト.</returns>
	/// <param name="action">敵アクションデータ.</param>
	/// <param name="enemy">敵ユニット.</param>
	private List<QuestCharacterUnit> GetTargetCharacter(Peldaria.QuestEnemyAction action, QuestEnemyUnit enemy)
	{
		var targetCharacter = new List<QuestCharacterUnit>();
		// The character side uses action.target_value directly, while the panel side reads
		// PanelEffect.target_value.
		int effectValue = action.target_value;

		switch (action.target_type) {
			case Peldaria.AttackTargetType.none:
			case Peldaria.AttackTargetType.nearby:
			case Peldaria.AttackTargetType.far:
			case Peldaria.AttackTargetType.horizontal:
				// These four types each aim at one randomly chosen character.
				targetCharacter.Add(this.GetCharacterRandom ());
				break;

			case Peldaria.AttackTargetType.vartical:
				// Picks the characters standing on the panels in the enemy's own column.
				List<QuestPanel> verticalPanels = this.GetVerticalTargetPanels (enemy, effectValue);

				foreach (QuestPanel panel in verticalPanels) {
					if (panel.OnUnit != null) {
						targetCharacter.Add (panel.OnUnit);
					}
				}
				break;

			case Peldaria.AttackTargetType.random:
				// Only panels with a unit on them contribute a character, so fewer than
				// effectValue characters can come back.
				List<QuestPanel> randomPanels = this.panelController.GetRandomPanels (effectValue, false, false, QuestPanelStateType.None);

				foreach (QuestPanel panel in randomPanels) {
					if (panel.OnUnit != null) {
						targetCharacter.Add (panel.OnUnit);
					}
				}
				break;

			case Peldaria.AttackTargetType.area:
				// Picks any of the remaining character units.
				var character = this.unitController.CharacterUnits [UnityEngine.Random.Range(0, this.unitController.CharacterUnits.Count)];
				targetCharacter.Add (character);

				// The centre character is added first and neighbours are added only once each.
				// GetTargetAndPanel relies on index 0 being this centre.
				List<QuestPanel> areaPanels = QuestPanelUtil.GetAroundPanels (character.Panel, effectValue);

				foreach (QuestPanel panel in areaPanels) {
					if (panel.OnUnit != null && !targetCharacter.Contains (panel.OnUnit)) {
						targetCharacter.Add (panel.OnUnit);
					}
				}
				break;

			case Peldaria.AttackTargetType.full:
				// The support types match no case here and yield an empty list.
				targetCharacter.AddRange (this.unitController.CharacterUnits);
				break;
		}

		return targetCharacter;
	}

	private List<QuestPanel> GetAroundPanel(QuestPanel panel, int value)
	{
		// Uses the one-argument GetAroundPanels; value limits how many neighbours are kept, not
		// how far the search reaches.
		var aroundPanel = QuestPanelUtil.GetAroundPanels(panel);

		// キャラクターが乗っていないパネルおよびシステムウォールではないパネルを格納
		var nonOnUnitPanels = new List<QuestPanel>();
		foreach (var subPanel in aroundPanel)
		{
			if (subPanel.OnUnit == null && subPanel.PanelStateType != QuestPanelStateType.Jammer)
			{
				nonOnUnitPanels.Add(subPanel);
			}
		}

		// 効果回数に満たない場合は全てのパネルを返す
		if (value >= nonOnUnitPanels.Count)
		{
			return nonOnUnitPanels;
		}

		// 効果回数に応じて対象のパネルをランダムで取得
		var retPanels = new List<QuestPanel>();
		for (int i = 0; i < value; i++)
		{
			// ランダムで効果対象を取得
			int rand = UnityEngine.Random.Range(0, nonOnUnitPanels.Count);
			var subPanel = nonOnUnitPanels[rand];

			// 対象リストに格納
			retPanels.Add(subPanel);

			// ランダムで取得したパネルを対象リストから削除
			nonOnUnitPanels.Remove(subPanel);
		}

		return retPanels;
	}

	/// <summary>
	/// 縦の効果対象パネルを取得.
	/// </summary>
	/// <returns>対象パネルリスト.</returns>
	/// <param name="enemy">敵.</param>
	/// <param name="effectValue">効果対象列数.</param>
	private List<QuestPanel> GetVerticalTargetPanels(QuestEnemyUnit enemy, int effectValue)
	{
		int positionIndex = 0;

		// Maps Left through Right to columns 1 to 5. Any other position type leaves 0, which is
		// passed on unchanged.
		switch(enemy.PositionType){
			case QuestEnemyUnit.QuestEnemyPositionType.Left:
				positionIndex = 1;
				break;
			case QuestEnemyUnit.QuestEnemyPositionType.CenterLeft:
				positionIndex = 2;
				break;
			case QuestEnemyUnit.QuestEnemyPositionType.Center:
				positionIndex = 3;
				break;
			case QuestEnemyUnit.QuestEnemyPositionType.CenterRight:
				positionIndex = 4;
				break;
			case QuestEnemyUnit.QuestEnemyPositionType.Right:
				positionIndex = 5;
				break;
		}

		// effectValue is forwarded as the number of columns to cover.
		return this.panelController.GetVerticalTargetPanels(positionIndex, effectValue);
	}
}

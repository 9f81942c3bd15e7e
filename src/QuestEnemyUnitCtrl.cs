/*
 * Manages the enemy units of a quest across waves. PrevCreateEnemy places and hides every wave's
 * units and selects wave 1. ArrivalEnemy then shows one wave; when each unit's arrival motion
 * ends, it adds that unit's HP bar and touch area, and after the last unit it calls the arrival
 * handler, sometimes after a boss-name effect. During battle the class picks the next acting
 * enemy, ticks turn counters, applies poison after a delay and raises DeathAllEnemiesHandler once
 * the wave is determined to die. Drop entries are consumed one by one, by death effects or by
 * ResumeItemAndCoinDrop for earlier waves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Peldaria;
using static Jalvezo.Common.SoundEvents;

public class QuestEnemyUnitCtrl : MonoBehaviour {
	/// <summary>
	/// Used only for two-enemy waves: each unit adds its size's value and the sum is halved, so
	/// small plus middle gives (0.3 + 0.9) / 2 = 0.6, and two middles give 0.9.
	/// </summary>
	private static readonly float MiddleEnemyPositionOffset = 0.9f;
	private static readonly float SmallEnemyPositionOffset = 0.3f;

	// ==========メンバー変数==========
	// インスペクタ
	[SerializeField]
	private QuestUICtrl uiCtrl;
	// アタッチ
	private GameObject anchorsParentObject;
	[SerializeField]
	private Camera unitCamera;
	// その他
	private QuestPuzzleCtrl puzzleController;
	private Action<bool> arrivalHandler; // 生成完了のコールバックハンドラ
	/// <summary>
	/// Indexed by wave - 1; it holds the caller's list itself, so units added or removed there show
	/// up here.
	/// </summary>
	private List<List<QuestEnemyUnit>> enemiesAllWave = new List<List<QuestEnemyUnit>>(); // 全ての生成した敵オブジェクト
	private List<QuestEnemyUnit> enemies = new List<QuestEnemyUnit>(); // 現在戦闘中の敵オブジェクト
	/// <summary>
	/// Private copy of the drops; entries are removed as they are used, so each drop is granted
	/// once and the caller's list stays unchanged.
	/// </summary>
	private List<QuestEnemyDrop> dropData;
	private QuestEnemyUnit lastArriveEnemy; // 最後に到着した敵オブジェクト
	private QuestEnemyActionCtrl enemyActionCtrl; // 敵アクションの実行者
	// プロパティ
	public Action DeathAllEnemiesHandler { get; set; }
	public Action ActionAllEnemiesHandler { get; set; }
	public List<QuestEnemyUnit> Enemies { get { return this.enemies; } } // 現在使っている敵オブジェクトを返す
	public List<List<QuestEnemyUnit>> AllEnemies { get { return this.enemiesAllWave; } } // すべての生成した敵オブジェクトを返す
	public QuestEnemyUnit LastArriveEnemy { get { return this.lastArriveEnemy; } } // 最後に到着した敵を返す
	public bool IsShowBossName { get; set; } // ボス名を表示するか
	/// <summary>
	/// Uses IsDeterminedToDie rather than IsDead, so a wave counts as wiped out before its death
	/// motions finish; an empty wave also yields true.
	/// </summary>
	public bool IsAllDeadCurrentWave { // 現在出現している敵が全滅しているかどうかを返す
		get {
			bool result = true;
			// 全滅している敵がいたか調べる
			foreach (QuestEnemyUnit enemy in this.enemies) {
				if (!enemy.IsDeterminedToDie) {
					result = false;
				}
			}
			return result;
		}
	}
	public bool IsInvokeNext { get; set; } // 敵の攻撃パターンを次のターンに切り替えるか
	public bool IsPreemptiveAction{ get; set; } // 予測敵の先制攻撃
	
	// ==========パブリック関数==========
	public void PrevCreateEnemy(QuestPuzzleCtrl puzzleController, List<List<QuestEnemyUnit>> enemies, List<QuestEnemyDrop> drops) {
		this.puzzleController = puzzleController;
		this.dropData = new List<QuestEnemyDrop>(drops);
		this.enemiesAllWave = enemies;
		foreach (List<QuestEnemyUnit> waveList in enemies) {
			// Position types exist only for waves of 1 to 3 units, so each wave must fit that
			// range or positionType[i] runs out of entries.
			QuestEnemyUnit.QuestEnemyPositionType[] positionType = GroupMasterToPositonType(waveList);
			bool isEnableOffset = IsEnableEnemyOffest(waveList);
			float offset = 0;
			if (isEnableOffset) {
				foreach (QuestEnemyUnit enemy in waveList) {
					offset += enemy.Data.ModelMaster.size == EnemySize.small ? SmallEnemyPositionOffset : MiddleEnemyPositionOffset;
				}
				offset /= 2;
			}
			for (int i = 0; i < waveList.Count; i++) {
				QuestEnemyUnit enemy = waveList[i];
				enemy.Init(this, this.transform, positionType[i], offset, this.gameObject.layer, OnDeadEnemy);
				enemy.gameObject.SetActive(false);
			}
		}
		// Wave 1 is current after setup, so at least one wave must be given.
		this.enemies = this.enemiesAllWave[0];
	}
	// 出現
	public void ArrivalEnemy(int wave, Action<bool> handler) {
		// Handlers accumulate with += until the whole wave has arrived, and then the field is
		// cleared.
		this.arrivalHandler += handler;
		// wave is 1-based.
		this.enemies = this.enemiesAllWave [wave - 1];
		this.lastArriveEnemy = this.enemies[0];
		int arrivalCnt = 0;
		this.IsPreemptiveAction = false;
		foreach (QuestEnemyUnit enemy in this.enemies) {
			// Preemptive enemies get their turn reset to 1 before the update, and the flag is
			// passed to the arrival handler.
			if( enemy.Data.PreemptiveAction != null ){
				enemy.Data.Turn = 1;
				enemy.UpdateTurn();
				this.IsPreemptiveAction = true;
			}
			enemy.MotionPlayable.IsEnableEvents = true;
			enemy.gameObject.SetActive(true);
            this.ArrivalUniqueRendering(enemy);
			// After a delay of 1, reads the length of the animator state on layer 0 and waits that
			// long before the unit becomes targetable.
			TimeManager.Instance.Add<QuestEnemyUnit>(1, (unit) => {
				// エネミー出現モーションの再生時間を取得
				Animator unitAnimator = unit.GetComponent<Animator>();
				float arrivalAnimationLength = unitAnimator.GetCurrentAnimatorStateInfo(0).length;
				// エネミー出現モーションの再生時間が終了したら、HPバーとタッチエリアを追加する。
				// その際、出現してきたエネミーがボスなどの特殊なエネミーだったらボス名の演出を呼び出す。
				TimeManager.Instance.Add(arrivalAnimationLength, () => {
					uiCtrl.EnemyHPBar (unit);
					unit.CreateTouchArea(this.uiCtrl.MainContainer.gameObject, this.uiCtrl.ForceAttackAreaBottom, this.unitCamera.GetComponent<Camera>(), this.puzzleController.SetTargetEnemy, null);
					// arrivalCnt is shared by all the closures of this call, so only the unit that
					// finishes last reaches the handler branch.
					arrivalCnt++;
					if (enemies.Count <= arrivalCnt) {
						// The boss name is shown only on the final wave (wave >= wave count) with
						// IsShowBossName set, and it uses the name of the unit that finished last.
						bool isShowBossName = this.enemiesAllWave.Count <= wave && this.IsShowBossName ? true : false;
						if (!isShowBossName) {
							if (arrivalHandler != null) {
								this.arrivalHandler(this.IsPreemptiveAction);
							}
							this.arrivalHandler = null;
						} else {
							this.uiCtrl.BossName(unit.Data.ModelMaster.Name, () => {
								if (arrivalHandler != null) {
									this.arrivalHandler(this.IsPreemptiveAction);
								}
								this.arrivalHandler = null;
							});
						}
					}
				});
			}, enemy);
		}
	}
	// 現在出現している敵から次の行動を行う敵を取得する
	public QuestEnemyUnit GetActionEnemyUnit() {
		// Returns the first ready unit in list order; IsInvokeNext is reset whether or not one is
		// found.
		foreach (QuestEnemyUnit enemy in this.enemies) {
			if (enemy.IsReadyAction) {
				this.IsInvokeNext = false;
				return enemy;
			}
		}
		this.IsInvokeNext = false;
		return null;
	}
	public void ShowDamage(QuestEnemyUnit target, int damage, QuestDamageType type = QuestDamageType.Neutral){
		uiCtrl.Damage(damage, target.gameObject, type);
	}
	public void InvokeAllAbnormal(Action handler) {
		// 各Enemyの毒の発生処理
		InvokeAllPoisonWithDelay(QuestConstantManager.DelayTimeOfInvokePoison, handler);
	}
	/// <summary>
	/// Indices refer to the current wave's list; null gives an empty list.
	/// </summary>
	public List<QuestEnemyUnit> GetEnemyByIndeies(int[] indeies){
		List<QuestEnemyUnit> result = new List<QuestEnemyUnit>();
		if( indeies == null ){
			return result;
		}
		foreach( int i in indeies ){
			result.Add( this.enemies[i] );
		}
		return result;
	}
	/// <summary>
	/// The first unit that can still be attacked becomes lastArriveEnemy, and it is marked IsLast
	/// only when it is the sole such unit; with none, the field is left as it was.
	/// </summary>
	public void UpdateLastArrive() {
		List<QuestEnemyUnit> search = new List<QuestEnemyUnit>();
		foreach (QuestEnemyUnit unit in this.enemies) {
			if( unit.IsValidAttack ){
				search.Add( unit );
			}
		}
		if( 0 < search.Count ){
			this.lastArriveEnemy = search[0];
			if( search.Count == 1 ){
				this.lastArriveEnemy.IsLast = true;
			}
		}
	}
	public void CheckEnemyAllDeath() {
		if (this.IsAllDeadCurrentWave) {
			if (DeathAllEnemiesHandler != null)
				DeathAllEnemiesHandler();
		}
	}
	/// <summary>
	/// Only living, active units tick; returns true if any of them is ready to act, and the count
	/// sound plays on every call.
	/// </summary>
	public bool UpdateEnemyTurnCount() {
		// ターンを減少させる
		bool result = false;
		foreach (QuestEnemyUnit enemy in this.enemies) {
			if( !enemy.IsDead && enemy.gameObject.activeSelf ){
				enemy. UpdateTurn();
				if( enemy.IsReadyAction ){
					result = true;
				}
			}
		}
		SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Common.PlayEnemyTurnCount);
		return result;
	}
	public void StartInvokeEnemyActionAll() {
		this.IsInvokeNext = true;
	}
	// アイテムとコインのドロップ済みの敵のドロップ処理を復元
	public void ResumeItemAndCoinDrop(int currentWave) {
		int length = currentWave - 1;
		for (int i = 0; i < length; i++) {
			var wave = this.enemiesAllWave [i];
			foreach (var enemy in wave) {
				// Matches by enemy master id; removing the found entry lets a second enemy with
				// the same id take the next matching entry.
				var drop = dropData.FirstOrDefault(d=> d.enemy_m_id == enemy.Data.Master.id);
				if (drop == null) {
					continue;
				}
				dropData.Remove(drop);
				IThumbnail item = null;
				// Ids below AcceIdBorder are looked up as items, and all others as accessories.
				if (drop.item_m_id < CommonRewardEffectController.AcceIdBorder) {
					using (var connection = new ItemMasterConnection()) {
						var master = connection.GetById(drop.item_m_id);
						item = master;
					}
				} else {
					using (var connection = new AccessoryMasterConnection()) {
						var master = connection.GetById(drop.item_m_id);
						item = master;
					}
				}
				QuestDropItemManager.Instance.DropCoin(drop.coin);
				uiCtrl.GetCoin(drop.coin, false);
				if (item != null) {
					QuestDropItemManager.Instance.DropItem(item);
					uiCtrl.GetDropItem();
				}
			}
		}
	}
	public void OnFinishAction() {
		if (this.ActionFinishHandler != null) {
			this.ActionFinishHandler();
		}
	}
	/// <summary>
	/// Set from outside and invoked by OnFinishAction.
	/// </summary>
	public Action ActionFinishHandler;
	// ==========プライベート関数==========
	// ==========マスターによるポジション指定==========
	private QuestEnemyUnit.QuestEnemyPositionType[] GroupMasterToPositonType(List<QuestEnemyUnit> enemyList) {
		List<QuestEnemyUnit.QuestEnemyPositionType> enumArray = new List<QuestEnemyUnit.QuestEnemyPositionType>();
		switch (enemyList.Count) {
		case 1:
			enumArray.Add(QuestEnemyUnit.QuestEnemyPositionType.Center);
			break;
		case 2:
			enumArray.Add(QuestEnemyUnit.QuestEnemyPositionType.CenterLeft);
			enumArray.Add(QuestEnemyUnit.QuestEnemyPositionType.CenterRight);
			break;
		case 3:
			bool isChange = false;
			// maxSize relies on the EnemySize declaration order for the < comparison.
			EnemySize maxSize = enemyList[0].Data.ModelMaster.size;
			EnemySize size = enemyList[0].Data.ModelMaster.size;
			for (int i = 1; i < enemyList.Count; i++) {
				if (!size.Equals(enemyList[i].Data.ModelMaster.size)) {
					isChange = true;
				}
				if (maxSize < enemyList[i].Data.ModelMaster.size) {
					maxSize = enemyList[i].Data.ModelMaster.size;
				}
			}
			if (isChange) {
				for (int j = 0; j < enemyList.Count; j++) {
					QuestEnemyUnit enemy = enemyList[j];
					QuestEnemyUnit.QuestEnemyPositionType positon = QuestEnemyUnit.QuestEnemyPositionType.Center;
						switch (j) {
						case 0:
							positon =  enemy.Data.ModelMaster.size.Equals(maxSize) ? QuestEnemyUnit.QuestEnemyPositionType.RightBack : 	QuestEnemyUnit.QuestEnemyPositionType.CenterRight;
							break;
						case 1:
							positon =  enemy.Data.ModelMaster.size.Equals(maxSize) ? QuestEnemyUnit.QuestEnemyPositionType.Right : 		QuestEnemyUnit.QuestEnemyPositionType.CenterLeft;
							break;
						case 2:
							positon =  enemy.Data.ModelMaster.size.Equals(maxSize) ? QuestEnemyUnit.QuestEnemyPositionType.Right : 	QuestEnemyUnit.QuestEnemyPositionType.Left;
							break;
						}
					enumArray.Add(positon);
				}
			} else {
				enumArray.Add(QuestEnemyUnit.QuestEnemyPositionType.Left);
				enumArray.Add(QuestEnemyUnit.QuestEnemyPositionType.Center);
				enumArray.Add(QuestEnemyUnit.QuestEnemyPositionType.Right);
			}
			break;
		}
		return enumArray.ToArray();
	}

	/// <summary>
	/// True only for two-enemy waves where at least one unit is middle-sized.
	/// </summary>
	private bool IsEnableEnemyOffest(List<QuestEnemyUnit> enemyList) {
		if (enemyList.Count == 2) {
			if (enemyList[0].Data.ModelMaster.size == EnemySize.middle || enemyList[1].Data.ModelMaster.size == EnemySize.middle) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Takes the first drop entry for this enemy's master id and schedules coin and item effects
	/// with their own delays. The entry is removed at once, so a later death of the same enemy type
	/// gets the next entry.
	/// </summary>
	private void ItemAndCoinDropEffect(QuestEnemyUnit enemy, float itemEffectDelay, float coinEffectDelay) {
		QuestEnemyDrop drop = null;
		foreach (var d in this.dropData) {
			if (enemy.Data.Master.id.Equals(d.enemy_m_id)) {
				drop = d;
				break;
			}
		}
		if (drop == null) {
			return;
		}
		TimeManager.Instance.Add(coinEffectDelay, () => {
			CoinDropEffect(enemy, drop);
		});
		TimeManager.Instance.Add(itemEffectDelay, () => {
			ItemDropEffect(enemy, drop);
		});
		this.dropData.Remove(drop);
	}
	private void CoinDropEffect(QuestEnemyUnit enemy, QuestEnemyDrop drop) {
		// Zero coins means no effect, no sound and no count.
		if (0 < drop.coin) {
			QuestEffectManager.Instance.EnemyDropCoinEffect(enemy, drop.coin, this.uiCtrl.CoinUIPosition, coinCount => {
				uiCtrl.GetCoin(coinCount);
				uiCtrl.PopCoinLabel();
			});
			QuestDropItemManager.Instance.DropCoin(drop.coin);
			SoundManager.Instance.PostEvent(Se.Quest.Enemy.PlayDropCoin);
		}
	}
	private void ItemDropEffect(QuestEnemyUnit enemy, QuestEnemyDrop drop) {
		// An item id of 0 means the drop carries coins only.
		if (drop.item_m_id == 0) {
			return;
		}
		var rarity = 0;
		IThumbnail item = null;
		if (drop.item_m_id < CommonRewardEffectController.AcceIdBorder) {
			using (var connection = new ItemMasterConnection()) {
				var master = connection.GetById(drop.item_m_id);
				rarity = master.rarity;
				item = master;
			}
		} else {
			using (var connection = new AccessoryMasterConnection()) {
				var master = connection.GetById(drop.item_m_id);
				rarity = master.rarity;
				item = master;
			}
		}
		if (item != null) {
			// Rarity comes from the master record, while the rare flag comes from the stage's
			// RareDrops list.
			var isRare = QuestConstantManager.Instance.StageConst.RareDrops.Contains(drop.item_m_id);
			 
			QuestEffectManager.Instance.EnemyDropItemEffect(enemy, rarity, this.uiCtrl.DropItemUIPosition, () => {
				uiCtrl.GetDropItem();
				uiCtrl.PopDropItemLabel();
			}, isRare);
			QuestDropItemManager.Instance.DropItem(item);
			SoundManager.Instance.PostEvent(Se.Quest.Enemy.PlayDropItem);
		}
	}
	// 毒による処理
	private void InvokeAllPoisonWithDelay(float delay, Action handler) {
		// After the delay, poisons each living unit with poison turns left. A unit that the poison
		// dooms and that is marked IsLast gets OnDeath here. The handler runs after the loop in
		// every case.
		TimeManager.Instance.Add(delay, () => {
			foreach (QuestEnemyUnit enemy in this.enemies) {
				if( 0 < enemy.Data.PoisonStatus.turn && !enemy.IsDead ){
					enemy.InvokePoison();
					if( enemy.IsDeterminedToDie && 
						!enemy.IsDead &&
						enemy.IsLast ){
						enemy.OnDeath();
					}
				}
			}
			if (handler != null)
				handler();
		});
	}
	// ==========敵の情報を見る==========
	private void ShowEnemyInfo(QuestEnemyUnit enemy) {
		// Does nothing while the puzzle controller disallows targeting.
		if (!this.puzzleController.CanTargetEnemy)
			return;
		this.puzzleController.UICtrl.EnemyStatusInfo(enemy);
	}
	// 敵の行動をUIに表示する
	public void ShowActionDescription(string description, Action handler) {
		puzzleController.UICtrl.EnemyActionDescriptionEffect(description, handler);
	}
	private void ArrivalUniqueRendering(QuestEnemyUnit enemy) {
		// Small and middle units start hidden and are drawn after a fixed delay; that delayed draw
		// also restores anything the flags below erase.
		if (enemy.Data.ModelMaster.size.Equals(EnemySize.small) || enemy.Data.ModelMaster.size.Equals(EnemySize.middle)) {
			enemy.MotionPlayable.EraseObject();
			enemy.MotionPlayable.EraseShadow();
			TimeManager.Instance.Add(QuestConstantManager.DelayTimeOfViewSSizeAndMSizeEnemy, () => {
				enemy.MotionPlayable.DrawObject();
				enemy.MotionPlayable.DrawShadow();
			});
		}
		if( enemy.IsEraseShadowArrivalStart ){
			enemy.MotionPlayable.EraseShadow();
		}
		if( enemy.IsEraseObjectArrivalStart ){
			enemy.MotionPlayable.EraseObject();
		}
	}
	/// <summary>
	/// Passed to each unit in Init as its death callback.
	/// </summary>
	private void OnDeadEnemy(QuestEnemyUnit enemy, float itemDropDelay, float coinDropDelay) {
		ItemAndCoinDropEffect(enemy, itemDropDelay, coinDropDelay);
	}
}

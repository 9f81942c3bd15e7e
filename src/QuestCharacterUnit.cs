/*
 * Drives one player character in the quest battle: movement, attacks, skills, chain effects,
 * status visuals and its share of the party's HP. Data must be assigned before Init, because its
 * setter builds the passive and counter managers that Init wires to the controller. Start caches
 * the model components and hooks the MotionPlayable animation events, so damage, skill hits and
 * knock-back happen when those events fire, not when StartAttack or InvokeSkill is called. Three
 * movement modes (pointer-driven, speed-based and time-based) share moveTo and moveHandler. Every
 * move mode clears moveHandler after it fires. HP lives in the shared QuestDamageManager battle
 * info rather than on the unit.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalvezo.Common;
using Peldaria;

public class QuestCharacterUnit : MonoBehaviour, IUnit, IQuestUnit
{
	/// <summary>
	/// Tint multiplied into every skinned mesh material while IsBlackout is true; normalColor
	/// restores it.
	/// </summary>
	private readonly Color blackoutColor = new Color( 0.4f, 0.4f, 0.4f );
	private readonly Color normalColor = new Color( 1f, 1f, 1f );
	
	//私
	private System.Action<QuestCharacterUnit> moveHandler;     // 移動終了イベント
	/// <summary>
	/// Combined with += in StartAttack and fired then cleared either at once (long range or null
	/// target) or after the short-range jump returns.
	/// </summary>
	private System.Action attackFinishHandler;                 // 攻撃終了イベント
	/// <summary>
	/// Set per InvokeSkill from the created action, and cleared after the first OnSkillHit or
	/// OnSkillActionFinish event.
	/// </summary>
	private System.Action<string> skillHitHandler;
	private System.Action skillFinishHandler;
	
	private Vector3 moveFrom;	// 移動入力の際の始点
	private Vector3 moveTo;     // 移動終点座標
	/// <summary>
	/// Unit direction from moveFrom to moveTo, used by InputToPosition to measure how far the
	/// pointer lies along the planned move.
	/// </summary>
	private Vector3 moveDir;

	private Animator animator;
	private SkinnedMeshRenderer[] meshes;
	private SpriteRenderer shadowSprite;
	private CharacterModelNodes nodes;
	private MotionPlayable playable;
	private CharacterModelContainer container;
	private TransitionManager.PwTransition pwTransition;
	/// <summary>
	/// Targets read by the hit and knock-back animation events; OnHitAttack and OnSkillActionStart
	/// index element 0, so it must be non-empty when those events fire.
	/// </summary>
	private List<QuestEnemyUnit> attackTarget = new List<QuestEnemyUnit>();
	
	private float moveTime;
	private bool isMoving;
	private bool isMovingByInput;
	private bool isLastAttackCurrentTurn;
	
	private static readonly Vector3 CharacterScale = new Vector3( 0.9f, 0.9f, 0.9f );
	/// <summary>
	/// Added to the z of the position given to Init. For example, a z of 2 places the unit at local
	/// z -17.
	/// </summary>
	private static readonly float StartPositionOffsetZ = -19.0f;
	private QuestCharacterData data;		//データ
	private QuestPanelColorType validPanelType;
	private GameObject stunEffect;
	private GameObject chainApealEffect;
	private bool isOperation;
	private bool isBlackout;
	private bool isReadyToAttack;
	private bool isInvisible;
	private bool isLastAttack;
	private bool isCounterAttack;
	/// <summary>
	/// Starts at 1 and is only read and written through ChainCounter.
	/// </summary>
	private int chainCounter = 1;
	private bool isValidChain = true;
	
	private QuestUnitCtrl controller;
	/// <summary>
	/// Damage stored by StartAttack and applied later by OnHitAttack when the attack animation
	/// reaches its hit frame.
	/// </summary>
	int damageValue;
	
	QuestCharacterTrackingController trackingController;
	
	/// <summary>
	/// キャラクターデータ
	/// </summary>
	public QuestCharacterData Data {
		get { return this.data; }
		// Subscribes this unit to the data's status-change events and gives the data fresh
		// passive-effect and counter-skill managers bound to this unit; Init then relies on
		// CounterSkillManager existing.
		set
		{
			this.data = value;
			this.data.ChangeAbnormalStatusHandler += OnChangeAbnormalState;
			this.data.ChangePoisonStatusHandler += OnChangePoisonStatus;
			this.data.ChangeStunStatusHandler += OnChangeStunStatus;
			this.data.ChangeSealStatusHandler += OnChangeSealStatus;
			this.data.ProtectAbnormalStatusHandler += OnProtectAbnormalStatus;
			this.data.PassiveEffectManager = new UnitPassiveEffectManager();
			this.data.PassiveEffectManager.Init( this );
			this.data.CounterSkillManager = new UnitCounterSkillManager();
			this.data.CounterSkillManager.Init( this );
		}
	}
	
	public QuestPanel Panel { get; set; }
	
	/// <summary>
	/// マナバー主人公として、周りにいるキャラクターを登録しておく
	/// </summary>
	public List<QuestCharacterUnit> SubUnitsOfManaburst { get; set; }
	
	/// <summary>
	/// ノード保持
	/// </summary>
	public CharacterModelNodes Nodes {
		get { return nodes; }
		set{ nodes = value; }
	}
	
	/// <summary>
	/// カウンタ返却
	/// </summary>
	public int ChainCounter
	{
		get { return chainCounter; }
		set { chainCounter = value; }
	}
	
	/// <summary>
	/// CharacterModelContainerリファレンス取得
	/// </summary>
	public CharacterModelContainer Container
	{
		get { return container; }
	}
	
	public QuestPanelColorType ValidPanelType {
		get { return validPanelType; }
		set { validPanelType = value; }
	}
	
	/// <summary>
	/// キャラクターを操作しているか
	/// </summary>
	public bool IsOperation {
		get { return isOperation; }
		set { isOperation = value; }
	}
	
	/// <summary>
	/// ブラックアウトプロパティ
	/// </summary>
	public bool IsBlackout {
		get { return isBlackout; }
		set {
			// Renderers are only touched when the value actually changes, so repeated assignments
			// of the same value cost nothing.
			if ( this.isBlackout != value ) {
				this.isBlackout = value;
				Color color = ( this.isBlackout == true ) ? this.blackoutColor : this.normalColor;
				foreach (SkinnedMeshRenderer mesh in this.meshes) {
					mesh.GetComponent<Renderer>().material.color = color;
				}
			}
		}
	}
	
	/// <summary>
	/// 透明プロパティ
	/// </summary>
	public bool IsInvisible
	{
		get { return isInvisible; }
		set {
			// Hides the mesh objects, the shadow, the stun effect and both constant effects
			// together, so nothing of the unit stays visible while invisible.
			if ( this.isInvisible != value ) {
				this.isInvisible = value;
				foreach ( SkinnedMeshRenderer mesh in meshes ) {
					mesh.gameObject.SetActive( !isInvisible );
				}
				playable.IsEnableShadow = !isInvisible;
				if ( this.stunEffect != null ) {
					this.stunEffect.gameObject.SetActive( !isInvisible );
				}
				if ( container.ConstantEffect != null ) {
					container.ConstantEffect.SetActive( !isInvisible );
				}
				if ( container.SubConstantEffect != null ) {
					container.SubConstantEffect.SetActive( !isInvisible );
				}
			}
		}
	}
	
	public bool IsReadyToAttack {
		get { return isReadyToAttack; }
		set { isReadyToAttack = value; }
	}
	
	/// <summary>
	/// 連鎖可能か
	/// </summary>
	public bool IsValidChain {
		get {
			// A stunned unit can never join a chain, whatever isValidChain holds.
			if ( this.data.IsStun == true ) {
				return false; // 状態異常
			}
			return this.isValidChain;
		}
		set { this.isValidChain = value; }
	}
	
	/// <summary>
	/// IQuestUnitインターフェース
	/// </summary>
	public IModelNode UnitNode {
		get {
			return Nodes;
		}
	}
	public QuestUnitData UnitData {
		get {
			return Data;
		}
	}
	public GameObject GameObject {
		get {
			return gameObject;
		}
	}
	public int Attack {
		get {
			return Data.Job.Atk;
		}
	}
	public int MaxHp {
		get {
			return Data.Job.Hp;
		}
	}
	
	public int TotalHp {
		get {
			// HP values come from the shared battle info rather than this unit's data, so every
			// character unit reports the same pool.
			return QuestDamageManager.Instance.BattleInfo.TotalHP;
		}
	}
	
	public int CurrentHp {
		get {
			return QuestDamageManager.Instance.BattleInfo.CurrentHP;
		}
	}
	
	public int JudgeHp {
		get { return QuestDamageManager.Instance.BattleInfo.JudgeHp; }
	}
	
	public bool InChainEffect {get; private set;}
	
	/// <summary>
	/// Init
	/// </summary>
	public void Init( QuestUnitCtrl controller, Transform parent, Vector3 position, int layer ) {
		this.controller = controller;
		// Needs Data to be set first, since the counter-skill manager is created in the Data
		// setter.
		this.data.CounterSkillManager.InvokeHandler = this.controller.ShowAutoSkillDescription;
		position.z += StartPositionOffsetZ;
		transform.parent = parent;
		transform.localPosition = position;
		transform.localScale = CharacterScale;
		// Applies the given render layer to the SkinnedMeshRenderer objects under this transform.
		Jalvezo.Utils.Unity.SetLayer<SkinnedMeshRenderer>( transform, layer );
		this.InChainEffect = false;
	}
	
	/// <summary>
	/// スキル発動
	/// </summary>
	public void InvokeSkill( QuestPuzzleCtrl puzzleController, List<QuestEnemyUnit> targets )
	{
		Vector3 originPosition = transform.position;
		// The action receives the puzzle controller's finish callbacks; its hit and finish
		// handlers are stored here so the animation events OnSkillHit and OnSkillActionFinish can
		// forward to it.
		CharacterActionBase action = QuestCharacterActionSkillCtrl.Instance.CreateAction( this, targets );
		action.SetEvent( puzzleController.OnSkillFinish, puzzleController.OnSkillOptionFinish );
		skillHitHandler = action.OnHit;
		skillFinishHandler = action.OnSkillFinish;
		action.Invoke();
	}
	
	/// <summary>
	/// 有効なパネルのタイプか判定
	/// </summary>
	public bool IsValidPanelType( QuestPanelColorType panelType )
	{
		// None means the unit accepts any color. For Red, Blue and Yellow panels the unit's type
		// must match exactly; any other panel color is accepted. Example: type Red with a Blue
		// panel gives false, with a Red panel gives true.
		if ( this.validPanelType.Equals( QuestPanelColorType.None ) ) {
			return true;
		}
		switch( panelType ) {
		case QuestPanelColorType.Red:
		    return ( this.validPanelType.Equals( QuestPanelColorType.Red )) ? true : false;
		case QuestPanelColorType.Blue:
		    return ( this.validPanelType.Equals( QuestPanelColorType.Blue )) ? true : false;
		case QuestPanelColorType.Yellow:
		    return ( this.validPanelType.Equals( QuestPanelColorType.Yellow )) ? true : false;
		default:
		    return true;
		}
	}
	
	/// <summary>
	/// パネルの判定
	/// </summary>
	public bool IsValidPanel( QuestPanel panel )
	{
		// A color mismatch is forgiven only for almighty panels. Jammer panels are always
		// rejected, as is a panel occupied by a unit that cannot chain, such as a stunned one.
		if ( IsValidPanelType( panel.PanelColorType ) == false && panel.IsKindOfAlmighty == false ) {
			return false;
		}
		if ( panel.PanelStateType == QuestPanelStateType.Jammer ) {
			return false;
		}
		if ( panel.OnUnit != null && panel.OnUnit.IsValidChain == false ) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// 敵を運ぶエフェクト
	/// </summary>
	public void ShowChainApealEffect() {
		// At most one appeal effect exists at a time; a second call while it is shown does
		// nothing.
		if ( chainApealEffect != null ) {
			return;
		}
		chainApealEffect = QuestEffectManager.Instance.CharacterApealChain( this );
		// The effect's parent object is attached under this unit so it follows the character.
		Jalvezo.Utils.Unity.AddChild( gameObject, chainApealEffect.transform.parent.gameObject );
	}
	
	/// <summary>
	/// 敵を運ぶエフェクト終了
	/// </summary>
	public void DismissChainApealEffect() {
		if ( chainApealEffect == null ) {
			return;
		}
		EffectLifeController ele = chainApealEffect.GetComponent<EffectLifeController>();
		// The effect is removed through its EffectLifeController, and the reference is cleared so
		// ShowChainApealEffect can create a new one.
		ele.Destroy();
		chainApealEffect = null;
	}
	
	/// <summary>
	/// 回転を戻す
	/// </summary>
	public void RotateToDefault()
	{
		transform.localRotation = Quaternion.Euler( Vector3.zero );
	}
	
	/// <summary>
	/// 入力位置に合わせて移動
	/// </summary>
	public void MovingByInput( Vector3 srcPos, float endTime, System.Action<QuestCharacterUnit> handler = null ) {
		// Stops any running tween so iTween does not fight the pointer-driven positioning done in
		// Update.
		iTween.Stop( gameObject );
		
		this.moveFrom = transform.position;			// 移動時の始点
		this.moveTo = srcPos;						// 目標座標
		this.moveDir = Vector3.Normalize( moveTo - moveFrom ); // 単位座標
		
		// Handlers are combined with +=, and moveHandler is cleared once the move completes and
		// the handlers have fired.
		this.moveHandler += handler;				// 終了イベントをつける
		
		// 回転行列
		float atan2 = Mathf.Atan2( srcPos.x - moveFrom.x, srcPos.z - moveFrom.z );
		float angle = atan2 * 180.0f / Mathf.PI;
		
		transform.rotation = Quaternion.Euler( 0.0f, angle, 0.0f );
		isMovingByInput = true;
		isMoving = true;
		animator.SetBool( "run", true );
		// The delegate captures this call's srcPos. If a later call has changed moveTo, the
		// comparison fails and only the latest call's timer snaps the unit to its target and fires
		// the handlers.
		TimeManager.Instance.Add( endTime, delegate() {
			if ( srcPos.Equals( moveTo ) == true ) {
				transform.position = srcPos;		// 座標を切り替え
				isMoving = false;
				isMovingByInput = false;
			    animator.SetBool( "run", false );
				if ( moveHandler != null ) {
					moveHandler( this );			// コールバック
				}
				moveHandler = null;
			}
		} );
	}
	
	/// <summary>
	/// 指定された座標まで, アニメーション時間(スカラー)で割って移動
	/// </summary>
	public void SetMoveToPositionByScala( Vector3 pos, float time, System.Action<QuestCharacterUnit> handler = null )
	{
		// If a move is already running, only the target and handler are updated; the running tween
		// finishes and OnCompleteMoveByScala restarts it toward the new moveTo.
		moveTo = pos;
		moveTime = time;
		moveHandler += handler;
		
		if ( !isMoving ) {
			isMoving = true;
			// The time value is passed to iTween as a speed, so the duration depends on the
			// distance.
			StartMoveWithAnimationByScala();
		}
	}
	
	
	/// <summary>
	/// 指定された座標まで, アニメーション時間で移動移動
	/// </summary>
	public void SetMoveToPositionByTime( Vector3 pos, float time, System.Action<QuestCharacterUnit> handler = null )
	{
		// Same update-while-moving pattern as the speed version, but with a fixed duration in
		// local space.
		moveTo = pos;
		moveTime = time;
		moveHandler += handler;

		if ( !isMoving ) {
			isMoving = true;
			StartMoveWithAnimationByTime();
		}
	}
	
	
	public void InitTraking()
	{
		if ( Panel != null ) {
			// Seeds the tracking controller with the anchor of the panel the unit currently stands
			// on; without a panel nothing is reset.
			trackingController.InitPosition( controller.GetAnchorPosition( Panel.Index ) );
		}
	}
	
	public void MoveToTracking( Vector3 position )
	{
		trackingController.Add( position );
	}
	
	/// <summary>
	/// 攻撃の前の処理
	/// </summary>
	public void MoveBeginSkillPosition( List<QuestEnemyUnit> targets )
	{
		// Attack skills move to the single target's x, or to x 0 for wider targeting; buff,
		// debuff, heal and time skills move to the center. The two-argument Vector3 leaves z at 0.
		// Panel-change skills do not move.
		switch( Data.ActionSkill.skill_type ) {
		case ActionSkillType.attack:
		case ActionSkillType.attack_fixed:
		case ActionSkillType.attack_throgh_protections:
			if ( Data.ActionSkill.skill_target == Targetting.one ) {
				// Requires targets to hold at least one enemy when the skill targets one.
				QuestEnemyUnit enemy = targets[ 0 ];
				Vector3 enemyPosition = new Vector3( enemy.transform.position.x, transform.position.y );
				// A duration of 0 makes the time-based tween finish at once, so this is
				// effectively a snap.
				SetMoveToPositionByTime( enemyPosition, 0f );
			}
			else {
				Vector3 enemyPosition = new Vector3( 0f, transform.position.y );
				SetMoveToPositionByTime( enemyPosition, 0f );
			}
		    break;
		case ActionSkillType.effect_buf:
		case ActionSkillType.effect_debuf:
		case ActionSkillType.heal_hp:
		case ActionSkillType.operationable_time:
           	Vector3 centerPosition = new Vector3( 0f, transform.position.y );
			SetMoveToPositionByTime( centerPosition, 0f );
		    break;
		case ActionSkillType.panelchange:
		    break;
		}
		// Runs after the move starts, overriding the facing rotation that the move just set.
		RotateToDefault();
	}
	
	/// <summary>
	/// 攻撃を開始し、終了イベントをセットする
	/// </summary>
	public void StartAttack( QuestEnemyUnit target, int damage, System.Action finishHandler, bool isLast, bool isCounter = false ) {
		isLastAttack = isLast;
		isCounterAttack = isCounter;
		
		// 吸収攻撃
		int n = Data.Decision( QuestProbabiliityType.Drain );
		// A non-negative result is used as the drain rate in percent. Example: damage 200 with n
		// 25 heals 50 after the delay, plus the fixed heal bonus that Heal adds.
		if ( n >= 0 ) {
			TimeManager.Instance.Add<int>( QuestConstantManager.DelayTimeOfInvokeAutoDrain, new System.Action<int>( ( int value ) => {
				float fvalue = (float)value / 100.0f;
				int diff = (int)((float)damage * fvalue);
				Heal( diff );
				QuestEffectManager.Instance.CharacterHealEffect( this );
				this.controller.ShowAutoSkillDescription( PassiveCharacterEffect.hp_drain );
			}), n);
		}
		
		damageValue = damage;
		
		// エフェクト名を取得して呼び出す
		// JobNormalAttackTypeによって攻撃表現が異なるー
		if ( target == null ) {
			if (finishHandler != null)
				finishHandler();
			
			isLastAttackCurrentTurn = false;
			return;
		}
		
		attackFinishHandler += finishHandler;
		attackTarget = new List<QuestEnemyUnit>() { target };
		// ダメージ表現
		switch(Data.Job.jobModelMaster.normal_attack_type)
		{
		// 近接攻撃
		    case JobNormalAttackType.nearby:
    		    // Incremented before ShortRangeAttack so it can pick a different landing offset
    		    // for the second and third jumper on the same enemy.
    		    target.NumOfHitShortRangeAttack++;
    		    ShortRangeAttack( target );
			    // サウンドエフェクト
				SoundManager.Instance.PostEvent( SoundEvents.Se.Quest.Player.PlayJump );
		        break;
		// 遠隔攻撃
		    case JobNormalAttackType.far:
    		    // Long-range attacks report finished at once; the damage still lands later through
    		    // the hit animation event.
    		    LongRangeAttack( target );
    		    break;
		    default:
    		    LongRangeAttack( target );
    		    break;
		}
		CharacterVoiceManager.Instance.Play( CharacterVoiceManager.Events.Attack, data.CharacterId );
	}
	
	
	/// <summary>
	/// RUNアニメーション呼び出し
	/// </summary>
	/// <param name="isRun"></param>
	public void Run( bool isRun )
	{
		// Fetched on demand because Run can be called before Start has cached the animator.
		if ( animator == null ) {
    		animator = GetComponent<Animator>();
		}
		animator.SetBool( "run", isRun );
	}
	
	/// <summary>
	/// 被ダメージアニメーション
	/// </summary>
	public void PlayDamageAnimation()
	{
		// Restarts the damage state from time 0 on layer 0 so back-to-back hits replay it from the
		// beginning.
		animator.Play( "damage", 0, 0f );
		CharacterVoiceManager.Instance.Play( CharacterVoiceManager.Events.Damaged, data.CharacterId );
	}
	
	/// <summary>
	/// 喜びアニメーション
	/// </summary>
	public void PlayGladAnimation()
	{
		animator.Play( "glad" );
	}
	
	/// <summary>
	/// 待機アニメーション
	/// </summary>
	public void PlayIdleAnimation()
	{
		animator.Play( "idle" );
	}
	
	/// <summary>
	/// アニメーションを呼び出す
	/// </summary>
	public void InvokeAnimation( string state )
	{
		animator.Play( state );
	}
	
	/// <summary>
	/// アニメーションを呼び出し、渡されたデータを攻撃対象とする
	/// </summary>
	public void InvokeAnimation( string state, List<QuestEnemyUnit> target )
	{
		attackTarget = target;
		animator.Play( state );
	}
	
	public void PlaySkillVoice()
	{
		switch( data.ActionSkill.skill_type ) {
		case ActionSkillType.attack:
		case ActionSkillType.attack_fixed:
		case ActionSkillType.attack_throgh_protections:
			CharacterVoiceManager.Instance.Play( CharacterVoiceManager.Events.SkillAttack, data.CharacterId );
		    break;
		default:
			CharacterVoiceManager.Instance.Play( CharacterVoiceManager.Events.SkillSupport, data.CharacterId );
		    break;
		}
	}
	
	public void Death()
	{
		animator.SetBool( "death", true );
		// The death bool keeps the animator in the death state until Revival clears it.
		animator.Play( "death" );
	}
	
	public void Revival()
	{
		animator.SetBool( "death", false );
	}
	
	/// <summary>
	/// 連鎖盤が数値を増加させるときの挙動
	/// </summary>
	public void Chain()
	{
		// Builds a two-point path from 0.3 above the current spot back down to it, giving a small
		// hop.
		Vector3 pathStart = transform.position;
		pathStart.y += 0.3f;
		Vector3[] path = new Vector3[ 2 ];
		path[ 0 ] = pathStart;
		path[ 1 ] = transform.position;
		
		// InChainEffect stays true until the 0.5 second move calls OnCompleteChainEffect, which
		// happens before the 0.6 second rotation ends.
		this.InChainEffect = true;
		iTween.RotateTo( gameObject, iTween.Hash( "y", 1430, "time", 0.6f ) );
		iTween.MoveTo( gameObject, iTween.Hash(
			"path", path,
			"time", 0.5f,
			"oncomplete", "OnCompleteChainEffect"
	    ) );
		CharacterVoiceManager.Instance.Play( CharacterVoiceManager.Events.Chain, data.CharacterId );
	}
	
	private void OnCompleteChainEffect() {
		this.InChainEffect = false;
	}
	
	/// <summary>
	/// 毒ダメージ、毒アニメーションイベント呼び出し
	/// </summary>
	public void InvokePoison( System.Action<QuestCharacterUnit, int> damageResult )
	{
		// Damage is max HP times the poison rate, truncated to int. For example, HP 1000 at rate
		// 0.05 gives 50. The callback, not this method, applies it.
		float value = Data.Job.Hp * QuestConstantManager.Instance.PosionDamageRatePC;
		if (damageResult != null)
			damageResult( this, (int)value );
		
		SoundManager.Instance.PostEvent( SoundEvents.Se.Quest.Status.PlayPoison );
	}
	
	/// <summary>
	/// ダメージ
	/// ダメージに違いがある
	/// </summary>
	public void Damage( int value, QuestEnemyUnit enemy )
	{
		// Forwards to the IQuestUnit overload so the enemy can be recorded for counters.
		Damage( value, (IQuestUnit)enemy );
	}
	
	/// <summary>
	/// ダメージ
	/// ダメージに違いがある
	/// </summary>
	public void Damage( int value )
	{
		// A null attacker means the damage is applied but no counter skill is registered.
		Damage( value, (IQuestUnit)null );
	}
	
	public void Heal( int value )
	{
		// The fixed heal bonus is added to every heal and the sum goes straight into the shared
		// CurrentHP.
		int addedValue = value + data.HealFixedValue;	
		// 回復によるHP増加
		QuestDamageManager.Instance.BattleInfo.CurrentHP += addedValue;
	}
	
	/// <summary>
	/// ダメージをデータに格納
	/// </summary>
	/// <param name="value"></param>
	public void Damage( int value, IQuestUnit attackUnit )
	{
		// ダメージスコアを送信
		QuestScoreManager.Instance.PlayerDamage( value );
		
		// ダメージフォントをアニメーションさせる
		controller.ShowDamage( this, value );
		
		// The damage animation plays while the party is alive, and also on the hit that kills it
		// right now.
		if ( controller.IsDead == false || controller.IsDeadNow == true ) {
			// 被ダメージアニメーション
		    PlayDamageAnimation();
		}
		
		// HP表示更新
		if ( QuestDamageManager.Instance.BattleInfo.CurrentHP - value <= 0 )
		{
			QuestDamageManager.Instance.BattleInfo.CurrentHP = 0;				// ゼロで変動)
			controller.Death( this ); // HP無くなると死亡
		}else{
			QuestDamageManager.Instance.BattleInfo.CurrentHP -= value;
			
			// カウンター登録
			if ( attackUnit != null ) {
				// The cast yields null when the attacker is not an enemy unit, and that null is
				// passed on to RegisterCounter.
				QuestEnemyUnit enemy = attackUnit as QuestEnemyUnit;
				RegisterCounter( enemy, value );
			}
		}
	}
	
	/// <summary>
	/// 近接攻撃アニメーション
	/// </summary>
	void ShortRangeAttack(QuestEnemyUnit target)
	{
		Vector3 hitPoint;
		Quaternion rotate;
		// The second and third melee attackers land beside the enemy and angled toward it; the
		// first and any later ones land on the front node itself.
		switch( target.NumOfHitShortRangeAttack ) {
		case 2: hitPoint = new Vector3( -1.0f, 0.0f, 0.2f );
			    rotate = Quaternion.Euler( new Vector3( 0.0f, 45.0f, 0.0f ) );
		        break;
		case 3: hitPoint = new Vector3( 1.8f, 0.0f, 0.2f );
			    rotate = Quaternion.Euler( new Vector3( 0.0f, -45.0f, 0.0f ) );
		        break;
		default:
		    hitPoint = Vector3.zero;
		    rotate = Quaternion.Euler( Vector3.zero );
		    break;
		}
		
		Vector3[] path = new Vector3[ 3 ];
		GameObject front = target.Nodes.BirthNode;
		Vector3 hitPosition = new Vector3(
			front.transform.position.x + hitPoint.x, 
			front.transform.position.y, 
			front.transform.position.z + hitPoint.z
		);
		
		// Arc path: the first point is halfway in x at height 3, the second is a sixth of the gap
		// away from the hit point at height 4, and the third is the hit spot. Example: unit x 6
		// and hit x 0 give path x values 3, 1 and 0.
		path[ 0 ].Set( hitPosition.x + (transform.position.x - hitPosition.x) / 2, 3, hitPosition.z / 3.0f );
		path[ 1 ].Set( hitPosition.x + (transform.position.x - hitPosition.x) / 6, 4, hitPosition.z / 2.0f );
		path[ 2 ].Set( hitPosition.x, hitPosition.y, hitPosition.z );
		transform.rotation = rotate;
		iTween.MoveTo( gameObject, iTween.Hash(
			"path", path,
			"time", QuestConstantManager.TimeOfCharacterNearAttackJump,
			"easetype", "linear",
			"onCompleteTarget", gameObject,
			"onComplete", "OnCompleteMoveToShortRangeAttackAnimation",
			"onCompleteParams", transform.localPosition
	    ) );
		
		// Forcing idle first lets the attack trigger start from a known state.
		animator.Play( "idle" );
		animator.SetTrigger( "attack" );
	}
	
	/// <summary>
	/// 遠隔攻撃アニメーション
	/// </summary>
	void LongRangeAttack( QuestEnemyUnit target ) {
		animator.Play( "idle" );
		animator.SetTrigger( "attack" );

		if ( attackFinishHandler != null ) {
			attackFinishHandler();
		}
		// Cleared after firing so the handler runs once per attack.
		attackFinishHandler = null;
		isLastAttackCurrentTurn = false;
	}
	
	/// <summary>
	/// 移動、アニメーション開始
	/// </summary>
	void StartMoveWithAnimationByScala()
	{
		iTween.Stop( gameObject );
		iTween.MoveTo( gameObject, iTween.Hash(
			"position", moveTo,
			"speed", moveTime,
			"easetype", "linear",
			"oncomplete", "OnCompleteMoveByScala"
		) );
	    // Faces the unit toward the target in the xz plane using the same atan2 yaw as
	    // MovingByInput.
	    float atan2 = Mathf.Atan2( moveTo.x - transform.position.x, moveTo.z - transform.position.z );
		float angle = atan2 * 180.0f / Mathf.PI;
		transform.rotation = Quaternion.Euler( 0.0f, angle, 0.0f );
		
		Run( true );
	}
	
	void OnCompleteMoveByScala()
	{
		// Arrival is checked on the world position truncated to 0.1 units; if iTween stopped short, the
		// move is restarted from the current spot instead of firing the handler. moveHandler is
		// cleared after firing, so each added handler runs once per completed move.
		if ( Mathf.Floor( transform.position.x * 10f ) == Mathf.Floor( moveTo.x * 10f ) &&
		    Mathf.Floor( transform.position.z * 10f ) == Mathf.Floor( moveTo.z * 10f )) {
			isMoving = false;
			Run( false );
			if ( moveHandler != null ) {
				moveHandler( this );
			}
			moveHandler = null;
		}else{
			StartMoveWithAnimationByScala();
		}
	}
	
	/// <summary>
	/// 移動、アニメーション開始
	/// </summary>
	void StartMoveWithAnimationByTime()
	{
		iTween.Stop( gameObject );
		iTween.MoveTo( gameObject, iTween.Hash(
			"position", moveTo,
			"time", moveTime,
			"easetype", "linear",
			"isLocal", true,
			"oncomplete", "OnCompleteMoveByTime"
		) );
	    float atan2 = Mathf.Atan2( moveTo.x - transform.position.x, moveTo.z - transform.position.z );
		float angle = atan2 * 180.0f / Mathf.PI;
		transform.rotation = Quaternion.Euler( 0.0f, angle, 0.0f );
		
		Run( true );
	}
	
	void OnCompleteMoveByTime()
	{
		// Arrival is checked in local space, matching the isLocal tween, with coordinates
		// truncated to 0.1 units. For example, 1.26 and 1.21 both floor to 12 and count as
		// arrived; a miss restarts the tween from the current spot.
		if ( Mathf.Floor( transform.localPosition.x * 10f ) == Mathf.Floor( moveTo.x * 10f ) &&
		    Mathf.Floor( transform.localPosition.z * 10f ) == Mathf.Floor( moveTo.z * 10f )) {
			isMoving = false;
			Run( false );
			if ( moveHandler != null ) {
				moveHandler( this );
			}
			moveHandler = null;
		}else{
			StartMoveWithAnimationByTime();
		}
	}
	
	/// <summary>
	/// ショートレンジアニメーション終了、カメラ戻す
	/// </summary>
	private void OnCompleteMoveToShortRangeAttackAnimation( Vector3 originalPosition )
	{
		// Waits for the melee hold time, then tweens back to the pre-jump position, and only then
		// fires the finish handler and resets the rotation.
		TimeManager.Instance.Add( QuestConstantManager.TimeOfCharacterNearAttack, delegate() {
			
			TransitionManager.Instance.MoveTo( gameObject, originalPosition, QuestConstantManager.TimeOfCharacterNearAttackBack, delegate() {
				if (attackFinishHandler != null)
					attackFinishHandler();
				
				attackFinishHandler = null;
				isLastAttackCurrentTurn = false;
				RotateToDefault();
			});
		});
	}
	
	private void RegisterCounter( QuestEnemyUnit enemy, int damage )
	{
		// Each counter type is rolled independently, so poison, stun and attack counters can all
		// be queued from one hit; a non-negative result is passed on as n. A stunned unit
		// registers none.
		int n = Data.Decision( QuestProbabiliityType.CounterPoison );
		if ( n >= 0 ) {
			if ( !Data.IsStun ) {
			Data.CounterSkillManager.Add( enemy, UnitCounterSkillManager.CounterType.Poison, n, damage );
			}
		}
		n = Data.Decision( QuestProbabiliityType.CounterStun );
		if ( n >= 0 ) {
			if ( !Data.IsStun ) {
				Data.CounterSkillManager.Add( enemy, UnitCounterSkillManager.CounterType.Stun, n, damage );
			}
		}
		n = Data.Decision( QuestProbabiliityType.CounterAttack );
		if ( n >= 0 ) {
			if ( !Data.IsStun ) {
				Data.CounterSkillManager.Add( enemy, UnitCounterSkillManager.CounterType.Attack, n, damage );
			}
		}
	}
	
	/// <summary>
	/// ヒットインベント
	/// </summary>
	void OnHitAttack( AnimationEvent args ) {
		Jalvezo.ModelManage.HitEventObject ho = Jalvezo.ModelManage.ModelManageUtility.GetHit( args );
		// The hit effect is spawned at the first target's front node only when the animation event
		// names an effect file.
		if ( string.IsNullOrEmpty( ho.filepath ) == false ) {
			// 相手に当たったらエフェクト(仮)
		QuestEffectManager.Instance.Play( BundlePathTool.GetPrefabBundlePathFormat( ho.filepath ), null, attackTarget[ 0 ].GetComponent<EnemyModelNodes>().FrontNode.transform.position, null, 0, true, true, false );
		}
		
		// ダメージを当てる
		if ( isCounterAttack == false ) {
			// Counter attacks deal neutral-typed damage without an attacker, while normal attacks
			// credit this unit.
			attackTarget[ 0 ].Damage( damageValue, this, true );
		}else{
			attackTarget[ 0 ].Damage( damageValue, QuestDamageType.Neutral );
		}
		// The counter flag only lasts for one hit.
		isCounterAttack = false;
		if ( isLastAttack == true ) {
			// On the last attack, a target already marked to die that is also the last enemy is
			// killed here instead of waiting for another trigger.
			if ( attackTarget[ 0 ].IsDeterminedToDie == true ) {
				if ( attackTarget[ 0 ].IsLast == true ) {
					// 自動的に死亡させる
					attackTarget[ 0 ].OnDeath();
				}
			}
		}
	}
	
	void OnSkillActionStart()
	{
		Vector3 position = transform.position;
		// Moves only in z to line up with the first target's birth node, keeping the current x and
		// y.
		position.z = attackTarget[ 0 ].Nodes.BirthNode.transform.position.z;
		TransitionManager.Instance.MoveTo( gameObject, position, QuestConstantManager.TimeOfCharacterActionSkillAttack );
	}
	
	void OnSkillHit( AnimationEvent args )
	{
		GameObject effect = null;
		Jalvezo.ModelManage.HitEventObject ho = Jalvezo.ModelManage.ModelManageUtility.GetHit( args );
		if (skillHitHandler != null)
			skillHitHandler(ho.filepath);
		
		// Cleared so further hit events do nothing until the next InvokeSkill installs a handler.
		skillHitHandler = null;
	}
	
	void OnSkillActionFinish()
	{
		if (skillFinishHandler != null)
			skillFinishHandler();
		
		skillFinishHandler = null;
	}
	
	void OnTargetKnockBack()
	{
		if (attackTarget != null)
		{
			// Knock-back applies to every stored target, unlike the hit handler, which uses only
			// the first.
			foreach( QuestEnemyUnit target in attackTarget )
			{
				target.DamageAnimation();
			}
		}
	}
	
	void OnChangePoisonStatus( bool isPoison )
	{
		if ( isPoison == true ) {
			animator.SetTrigger( "damage" );
			QuestEffectManager.Instance.CharacterPoisonEffect( this );
		}
	}
	
	void OnChangeStunStatus( bool isStun )
	{
		if ( isStun == true ) {
			animator.SetTrigger( "damage" );
			animator.SetBool( "abnormal", true );
			// Only one stun effect is created; it is destroyed and the reference is cleared when
			// the stun ends.
			if ( stunEffect == null ) {
			    stunEffect = QuestEffectManager.Instance.CharacterStunEffect( this );
			}
			
			// サウンドエフェクト
			SoundManager.Instance.PostEvent( SoundEvents.Se.Quest.Status.PlayStun );
		} else
		{
			animator.SetBool( "abnormal", false );
			if ( stunEffect != null ) {
			    QuestEffectManager.Instance.Destroy( stunEffect );
			    stunEffect = null;
			}
		}
	}
	
	void OnChangeSealStatus( bool isSeal )
	{
		if ( isSeal ) {
			QuestEffectManager.Instance.CharacterSealEffect( this );
			// サウンドエフェクト
			SoundManager.Instance.PostEvent( SoundEvents.Se.Quest.Status.PlaySeal );
		}
	}
	
	void OnChangeAbnormalState( bool isAbnormal )
	{
		if ( isAbnormal ) {
			// Only the start of an abnormal status is scored; recovery records nothing.
			QuestScoreManager.Instance.TakeAbnormalStatus();
		}
	}
	
	void OnProtectAbnormalStatus()
	{
		QuestEffectManager.Instance.CharacterProtectAbnormalEffect( this );
	}
	
	Vector3 InputToPosition( Vector3 inputPos )
	{
		// With no planned move, the target itself is returned, which also avoids normalizing a
		// zero vector.
		if ( moveTo.Equals( moveFrom ) ) {
			return moveTo;
		}
		
		Vector3 move = moveTo - moveFrom;
		Vector3 moved = inputPos - moveFrom;
		// Cosine between the planned direction and the direction to the pointer, so a pointer
		// behind the start pulls the result backward.
		float len = Vector3.Dot( moveDir, Vector3.Normalize( moved ) );
		
		Vector3 pos = Vector3.zero;
		float moveRate = 0.3f;				// マウスによる移動倍率
	    float limitRate = 1 - moveRate;		// 終点優位率
	
	    // Mixes 70% of the planned move with 30% of the pointer offset, both scaled by len.
	    // Example: from (0,0,0), to (10,0,0), pointer (5,0,5) gives len 0.707 and a result of
	    // about (6.01, 0, 1.06).
	    pos.x = moveFrom.x + (move.x * ( len * limitRate ) + moved.x * ( len * moveRate ) );
	    pos.z = moveFrom.z + (move.z * ( len * limitRate ) + moved.z * ( len * moveRate ) );
		
		return pos;
	}
	
	Vector3? GetAnchorPoint( Vector3 position )
	{
		Camera camera = QuestCameraAnimationManager.Instance.UnitCamera;
	    // The z value sets the depth in front of the camera at which the screen point becomes a
	    // world point.
	    position.z = 30;
	    Vector3 origin = camera.ScreenToWorldPoint( position );
	    
	    Vector3 cameraPosition = camera.transform.position;
	    Vector3 dist = origin - cameraPosition;
	    
	    float vdist = cameraPosition.y - origin.y;
		
	    float originy = cameraPosition.y;
	    // Scale factor that stretches the camera-to-point ray down to the plane y=0. Example:
	    // camera y=20 and origin y=14 give vdist=6 and scale=20/6, about 3.33.
	    float scale = originy / vdist;

	    Vector3 pos = new Vector3(
	        cameraPosition.x + ( origin.x - cameraPosition.x ) * scale,
	        0,
	        cameraPosition.z + ( origin.z - cameraPosition.z ) * scale
	    );
		
		// Pointer positions whose ground point falls outside the square from -10 to 10 on x and z
		// are ignored.
		if ( pos.x > 10f || pos.x < -10f ) {
			return null;
		}
		if ( pos.z > 10f || pos.z < -10f ) {
			return null;
		}

		return pos;
	}
	
	void Start ()
	{
	    animator = GetComponent<Animator>();
		playable = GetComponent<MotionPlayable>();
		container = GetComponent<CharacterModelContainer>();
		nodes = GetComponent<CharacterModelNodes>();
	    meshes = GetComponentsInChildren<SkinnedMeshRenderer>();
		
		SubUnitsOfManaburst = new List<QuestCharacterUnit>();
		
		// コールバック
		playable.HitAttackHandler += OnHitAttack;
		playable.SkillActionStartHandler += OnSkillActionStart;
		playable.SkillHitHandler += OnSkillHit;
		playable.SkillActionFinishHandler += OnSkillActionFinish;
		playable.TargetKnockBackHandler += OnTargetKnockBack;
		playable.IsEnableEvents = true;
		
		// Needs this unit instance; InitTraking and MoveToTracking use it after Start.
		trackingController = new QuestCharacterTrackingController( this );
	}
	
	void Update()
	{
		// While a pointer move is active, the unit follows the pointer each frame. Once it is
		// within the 0.1-unit grid of the target, running stops here, and the timer from
		// MovingByInput finishes the move.
		if ( this.isMovingByInput == true ) {
		    Vector3? pointPosition = GetAnchorPoint( Input.mousePosition );
		    if ( pointPosition.HasValue ) {
		        Vector3 pos = InputToPosition( pointPosition.Value );
				if ( Mathf.Floor( pos.x * 10f ) == Mathf.Floor( moveTo.x * 10f ) && Mathf.Floor( pos.z * 10f ) == Mathf.Floor( moveTo.z * 10f )) {
	                animator.SetBool( "run", false );
					isMoving = false;
					isMovingByInput = false;
				}
				transform.localPosition = pos;
		    }
		}
		
		// The tracking controller is updated every frame, whether or not a pointer move is active.
		trackingController.Update();
	}
	
}

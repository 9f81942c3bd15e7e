/*
 * Plays the side effects of a character model's animations. Initialize validates the model info,
 * spawns a shadow under the model and adds a PwAnimationEventController that ModelManageUtility
 * fills with the motion events. That controller later calls the On* methods here at each event's
 * time. They either act directly (shadow scale, mesh and shadow visibility, sound, camera shake,
 * effects) or forward to the handler delegates that battle code assigns. The shadow and the mesh
 * renderer are set up in Initialize, so the shadow properties and the Draw and Erase methods need
 * Initialize to have run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Jalvezo;
using Jalvezo.Common;
using Jalvezo.Utils;
using Jalvezo.ModelManage;

/// <summary>
/// モーション再生クラス
/// </summary>
public class MotionPlayable : MonoBehaviour, IMotionEvent
{
	static readonly string ShadowShader = "GarreNo/ShadowShader";	// 影に使用するシェーダの名前
	private const string ShadowObjectPrefabPath = "Default/Effects/Prefabs/Quest/Other/1100201010/1100201010"; // 影のテクスチャを格納している

	/// <summary>モデルの情報</summary>
	public ModelInfo ModelInfo { get; private set; }

	/// <summary>攻撃ヒット時に発生するイベント</summary>
	public Action<AnimationEvent> HitAttackHandler { get; set; } 

	/// <summary>スキル発動時に発生するイベント</summary>
	public Action SkillActionStartHandler { get; set; }

	/// <summary>スキルヒット時に発生するイベント</summary>
	public Action<AnimationEvent> SkillHitHandler { get; set; }

	/// <summary>スキル発動終了時に発生するイベント</summary>
	public Action SkillActionFinishHandler { get; set; }
	
	/// <summary>ターゲットノックバック時に発生するイベント</summary>
	public Action TargetKnockBackHandler { get; set; }

	/// <summary>移動先に到着したタイミングで発生するイベント</summary>
	public Action ArrivalHandler { get; set; }

	/// <summary>画面揺れ時に発生するイベント</summary>
	public Action<AnimationEvent> ShakeHandler { get; set; }
	
	/// <summary>キャラクターの影</summary>
	public GameObject Shadow {
		get { return shadow; }
		set { shadow = value; }
	}
	GameObject shadow; // 影のゲームオブジェクト

	/// <summary>キャラクターのメッシュ</summary>
	SkinnedMeshRenderer meshRenderer;

	/// <summary>影とキャラクターの高さの差※フラグ立った場合参考する初期値</summary>
	float shadowPositionY;

	/// <summary>影の位置を固定するか</summary>
	public bool IsFixedShadowPositon { 
		get { return isFixedShadowPositon; }
		set {
			isFixedShadowPositon = value;
			
			// Turning pinning off snaps the shadow back under the model and records its world
			// height as the new reference.
			if (!isFixedShadowPositon) {
				shadow.transform.localPosition = Vector3.zero;
				shadowPositionY = shadow.transform.position.y;
			}
		}
	}
	bool isFixedShadowPositon = true;

	/// <summary>影の有効フラグ</summary>
	public bool IsEnableShadow {
		// Reads the shadow's own active flag, so EraseObject makes this report false.
		get { return shadow.gameObject.activeSelf; }
		set { shadow.gameObject.SetActive(value); }
	}

	/// <summary>エフェクト・アクションのイベント組み込みが有効かどうか</summary>
	public bool IsEnableEvents {
		// Before Initialize adds the controller, this reads false and setting it does nothing.
		get { return pwAnimatonController != null ? pwAnimatonController.IsEnableEvents : false; }
		set {
			if (pwAnimatonController != null) {
				pwAnimatonController.IsEnableEvents = value;
			}
		}
	}

	PwAnimationEventController pwAnimatonController;

	/// <summary>
	/// モデル情報・アニメーションコントローラ・アニメーション情報で初期化
	/// </summary>
	public void Initialize(ModelInfo info, RuntimeAnimatorController controller = null, Dictionary<string, AnimationClip> animationClips = null)
	{
		// 使用するキャラクターのSkinnedMeshRenderer
		meshRenderer = transform.GetComponentInChildren<SkinnedMeshRenderer> ();

		// モデル情報のチェック
		if (info == null)
		{
			throw new Exception("モデル情報がありません");
		}
		try {
			// モデル情報チェック
			ModelInfo.Validate (info);
		} catch(Exception e) {
			throw e;
		}
		// ModelInfo must be assigned before DrawShadow runs, because GetShadowSize reads its
		// shadowType.
		ModelInfo = info;

		// 影の表示
		DrawShadow(info.shadowType);

		// アニメーションコントローラの追加
		pwAnimatonController = gameObject.AddComponent<PwAnimationEventController>();

		// JSONからのアニメーション設定
		try {
			// The controller added just above must exist before events are registered on it. The
			// overload that takes a controller and clips runs only when both are given; if either
			// is null, neither is passed.
			if (controller == null || animationClips == null) {
				ModelManageUtility.AttachMotionEvent(pwAnimatonController, gameObject, ModelInfo);
			} else {
				ModelManageUtility.AttachMotionEvent(pwAnimatonController, gameObject, ModelInfo, controller, animationClips);
			}
		} catch (Exception e) {
			throw e;
		}

	}

	void DrawShadow(ShadowType type)
	{
		// Spawns the shadow prefab as a child of the model, turned 180 degrees about Y. Its size
		// comes from ModelInfo.shadowType through GetShadowSize.
		shadow = Instantiate(Resources.Load(ShadowObjectPrefabPath)) as GameObject;
		shadow.transform.parent = this.transform;
		shadow.transform.localScale = GetShadowSize();
		shadow.transform.localPosition = Vector3.zero;
		shadow.transform.localRotation = Quaternion.Euler(new Vector3(0, -180, 0));
		shadowPositionY = shadow.transform.position.y;
		shadow.transform.SetLayer(0);
	}

	/// <summary>
	/// 指定ステートのモーションに指定メソッドを登録
	/// </summary>
	/// <param name="state">登録の対象となるステート名</param>
	/// <param name="function">登録するメソッドの「名称」</param>
	public void AttachEventToMotionEnd(string state, string function)
	{
		
		try {
			ModelManageUtility.AttackEventToMotionEnd (pwAnimatonController, gameObject, state, function);
		} catch (Exception e) {
			throw e;
		}

	}

	Vector3 GetShadowSize()
	{
		// Scale for each shadow type: Small 1, Middle 2 and Large 5 on every axis. Any other type
		// gives zero scale, which hides the shadow.
		switch(ModelInfo.shadowType)
		{
			case ShadowType.Small:
				return Vector3.one;
			case ShadowType.Middle:
				return new Vector3(2, 2, 2);
			case ShadowType.Large:
				return new Vector3(5, 5, 5);
			default:
				return Vector3.zero;
		}
	}

	/// <summary>JSONに設定された拡張項目を再生する</summary>
	public void OnAction(AnimationEvent args)
	{
		// The extra string names the action to run; values other than the four listed are ignored.
		MotionEventInfo info = ModelManageUtility.GetMotionEventInfo(args);
		if (!string.IsNullOrEmpty (info.extra)) {
			switch (info.extra) {
			case "DrawShadow": 			DrawShadow ();		break;
			case "EraseShadow": 		EraseShadow ();		break;
			case "DrawObject": 			DrawObject ();		break;
			case "EraseObject": 			EraseObject ();		break;
			}
		}
	}

	/// <summary>エフェクトの再生</summary>
	public void OnEffect(AnimationEvent args)
	{
		// Any exception from PlayEffect is caught and discarded here, so a failed effect does not
		// reach the event controller that called this.
		try {
			// モデルのオブジェクト名を取り出し、親ノードの名前がそのオブジェクトの名称と一致しているか検査
			// 不一致なら親ノードの検索対象から外す : We insist no unnecessary instantiation.
			PlayEffect (gameObject, args);
		} catch (Exception) {
		}

	}

	/// <summary>音声の再生</summary>
	public void OnSound(AnimationEvent args)
	{
		MotionEventInfo info = ModelManageUtility.GetMotionEventInfo(args);
		if (!string.IsNullOrEmpty (info.extra)) {
			// The extra string is posted directly as the sound event name; an empty extra plays
			// nothing.
			SoundManager.Instance.PostEvent (info.extra);
		}

	}

	/// <summary>ヒットイベント</summary>
	public void OnHit(AnimationEvent args)
	{
		if (HitAttackHandler != null) HitAttackHandler (args);
	}

	/// <summary>画面揺れイベント</summary>
	public void OnShake(AnimationEvent args)
	{
		var info = ModelManageUtility.GetShake (args);
		// Plays the camera animator state named by the shake info's clipName. Nothing happens when
		// no camera manager exists.
		if (QuestCameraAnimationManager.Instance != null) QuestCameraAnimationManager.Instance.Play (info.clipName);
	}
	
	/// <summary>戦闘時の開始イベント</summary>
	public void OnSkillActionStart(AnimationEvent args)
	{
		if (SkillActionStartHandler != null) SkillActionStartHandler ();
	}

	/// <summary>戦闘時の攻撃イベント</summary>
	public void OnSkillHit(AnimationEvent args) {
		if (SkillHitHandler != null) SkillHitHandler (args);
	}
	
	/// <summary>戦闘時の終了イベント</summary>
	public void OnSkillActionFinish(AnimationEvent args)
	{
		if (SkillActionFinishHandler != null) SkillActionFinishHandler ();
	}

	/// <summary>戦闘時の対象への攻撃イベント</summary>
	public void OnTargetKnockBack(AnimationEvent args) {
		if (TargetKnockBackHandler != null) TargetKnockBackHandler ();
	}
	
	/// <summary>移動先への到着イベント</summary>
	public void OnArrivalEnd()
	{
		if (ArrivalHandler != null) ArrivalHandler ();
	}

	/// <summary>影の再生を指示(1.0f)</summary>
	public void DrawShadow()
	{
		// Animates the scale from its current value back to the type's size over 0.2 seconds,
		// undoing EraseShadow gradually.
		iTween.ScaleTo (shadow.gameObject, iTween.Hash ("scale", GetShadowSize(), "time", 0.2f, "easetype", "linear"));
	}

	/// <summary>影の削除を指示(0.0f)</summary>
	public void EraseShadow()
	{
		// Hides the shadow at once by collapsing its scale; its GameObject stays active.
		shadow.transform.localScale = Vector3.zero;
	}

	/// <summary>オブジェクト表示(true)開始</summary>
	public void DrawObject()
	{
		// Unlike the scale-based shadow methods, these show and hide the mesh and the shadow
		// together by activating or deactivating their GameObjects.
		meshRenderer.gameObject.SetActive (true);
		shadow.SetActive (true);
	}

	/// <summary>オブジェクト消す(false)開始</summary>
	public void EraseObject()
	{
		meshRenderer.gameObject.SetActive (false);
		shadow.SetActive (false);
	}

	/// <summary>
	/// エフェクト再生
	/// </summary>
	/// <param name="target">呼び出すUnit</param>
	/// <param name="args">エフェクト用パラメータ</param>
	void PlayEffect(GameObject target, AnimationEvent args)
	{
		if (target == null || args == null) {
			throw new Exception ("正しい引数を指定してください");
		}
		EffectEventObject eventInfo = null;
		try {
			eventInfo = ModelManageUtility.GetEffect (args);
		} catch (Exception e) {
			throw e;
		}

		// 親の検索
		GameObject node = target.gameObject;
		if (!string.IsNullOrEmpty (eventInfo.nodeName)) {
			// nodeName may start with the model name and one separator character. For a target
			// named "chr01" and the nodeName "chr01/Bone/Hand", 6 characters are stripped, leaving
			// "Bone/Hand". A nodeName without the model name is used as given.
			string nodeName = eventInfo.nodeName.IndexOf (target.name) == -1 ? eventInfo.nodeName : eventInfo.nodeName.Substring (target.name.Length+1);
			Transform o = target.transform.FindChild (nodeName);			
			// 親ノードの検索結果はnullまたは同名の自分自身なのでモデル名を外して検索
			if (o == null) {
				// If the first lookup finds nothing, the lookup is retried with the model-name
				// prefix stripped.
				nodeName = eventInfo.nodeName.Substring (target.name.Length + 1);
				o = target.transform.FindChild (nodeName);
			}
			if (o != null) {
				node = o.gameObject;
			} else {
				// node is null when no path is given or no child is found, and that null is what
				// gets passed to QuestEffectManager.Play.
				node = null;
			}
		} else {
			node = null;
		}

		// エフェクトの再生
		Vector3 pos = node != null ? node.transform.position : Vector3.zero;
		// The effect's filepath is turned into a bundle prefab path, and the zero vector is passed
		// as the position.
		string path = BundlePathTool.GetPrefabBundlePathFormat (eventInfo.filepath);
        GameObject effect = QuestEffectManager.Instance.Play(path, node, Vector3.zero);

	}

	/// <summary>音声情報の取得</summary>
	void PlaySound(GameObject target, AnimationEvent args)
	{
		if (target == null || args == null) {
			throw new Exception ("正しい引数を指定してください");
		}
		SoundEventObject ev = null;
		try {
			ev = ModelManageUtility.GetSound (args);
		} catch (Exception e) {
			throw e;
		}

	}

	void Start() {
		
	}
	void Update() {
		
	}
}

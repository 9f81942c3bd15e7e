/*
 * Base for result-scene steps, which passes Unity lifecycle events on to virtual hooks. Begin
 * stores the scene controller, runs StartUpdate and then lets OnUpdate run every frame. Pause and
 * Restart switch that on and off, and End stops it and calls SetEndStatus.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;

// クエストリザルト シーンのベースコントローラー
public class QuestResultBaseController : MonoBehaviour {

	private bool isUpdate;
	protected bool isTouch;
	protected QuestResultSceneController sceneController;

	public void Begin( QuestResultSceneController sceneController ) {
		this.sceneController = sceneController;
		// StartUpdate runs before updating is switched on, so it happens before the first
		// OnUpdate.
		StartUpdate();
		this.isUpdate = true;
	}

	public void Pause() {
		this.isUpdate = false;
	}

	public void Restart() {
		this.isUpdate = true;
	}

	public void End() {
		this.isUpdate = false;
		SetEndStatus();
	}

	//タッチ時処理
	public void OnClick(){
		isTouch = true;
	}


#region virtual

	protected virtual void OnAwake() {
	}

    protected virtual void OnStart() {
	}

	protected virtual void OnUpdate() {
	}
	
	protected virtual void OnDisabled() {
	}
	
	protected virtual void OnDestroyed() {
	}
	
	protected virtual void StartUpdate() {
	}
	
	protected virtual void SetEndStatus() {
	}
#endregion

	private void Awake() {
		OnAwake();
	}

	private void Start() {
		OnStart();
	}
	
	private void Update() {
		if( isUpdate ) OnUpdate();
		// The touch flag lives for one frame only and is cleared even while paused, so a tap made
		// during a pause is dropped.
		isTouch = false;
	}
	
	private void OnDisable() {
		OnDisabled();
	}
	
	private void OnDestroy() {
		OnDestroyed();
	}
}

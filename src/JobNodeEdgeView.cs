/*
 * Draws the line between a parent node and a child node in the job tree. Initialize stores both
 * node transforms and jobs and hides the edge when there is no parent; the positive line shows
 * only when both jobs are owned. Update keeps the edge placed at the parent and rotated toward the
 * child whenever their offset changes. The tween methods grow a line from its minimum height to
 * the full distance in a coroutine, then run a callback.
 */
using System;
using System.Collections;
using UnityEngine;
using Jalvezo.Common;
using Jackpot;
using Peldaria;

public class JobNodeEdgeView : MonoBehaviour {

	[SerializeField] private UISprite positiveEdge;
	[SerializeField] GameObject positiveEdgeEffectContainer;
	[SerializeField] UISprite negativeEdge;
	[SerializeField] GameObject negativeEdgeEffectContainer;

	const string GrowEffectPrefabPath = "Default/Effects/Prefabs/Home/JobTree/2040101200/2040101200";

	const float TweenLinkSec = 1.3f;
	const float TweenGrowSec = 0.7f;

	Transform start;
	Transform end;
	Vector3 direction;

	Job current;
	Job parent;

	IEnumerator linkRoutine;

	public void Initialize( JobNodeView parentView, JobNodeView currentView, JobTreeViewModel treeVM ) {
		if ( parentView == null ) {
			gameObject.SetActive ( false );
			return;
		}

		start = parentView.transform;
		end = currentView.transform;
		current = currentView.Job;
		parent = parentView.Job;

		treeVM.SelectJob.Bind ( OnUpdatedSelectJob );
		InitView ( );
	}

	public void TweenLink( Action callback ) {
		StartLinkRoutine ( positiveEdge, TweenLinkSec, callback );
	}

	public void TweenGrow( Action callback ) {
		UISprite edge;
		GameObject effectContainer;

		// Grows whichever line is visible. If the positive line is shown, the negative one is
		// hidden so that only one line animates.
		if ( positiveEdge.gameObject.activeSelf ) {
			edge = positiveEdge;
			effectContainer = positiveEdgeEffectContainer;
			negativeEdge.gameObject.SetActive ( false );
		} else {
			edge = negativeEdge;
			effectContainer = negativeEdgeEffectContainer;
		}

		var tipEffect = EffectManager.Instance.Play ( GrowEffectPrefabPath, effectContainer, Vector3.zero );
		// The tip effect is destroyed when the callback runs at the end of the growth.
		callback += ( ) => Destroy ( tipEffect );

		StartLinkRoutine ( edge, TweenGrowSec, callback );
	}

	void InitView( ) {
		positiveEdge.gameObject.SetActive ( current.status == JobStatus.having && parent.status == JobStatus.having );
		Link ( );
	}

	/// <summary>
	/// 親に対して自身の位置を合わせる。
	/// 補完実行中であれば補完完了時のサイズを定義する（途中で変わると補完が終わらない）
	/// </summary>
	void Link( ) {
		transform.position = start.position;
		direction = end.position - start.position;
		if ( direction != Vector3.zero ) {
			transform.rotation = Quaternion.FromToRotation ( Vector3.up, direction );
		}
		if ( linkRoutine == null ) {
			var distance = CalcDistance ( );
			positiveEdge.height = distance;
			negativeEdge.height = distance;
		}
	}

	int CalcDistance( ) {
		// The length is the child's position in the parent's local space, measured from its origin
		// and rounded up; Vector2.Distance drops the z component.
		return Mathf.CeilToInt ( Vector2.Distance ( Vector3.zero, start.InverseTransformPoint ( end.position ) ) );
	}

	void OnUpdatedSelectJob( object sender, PropertyChangedEventArgs <Job> e ) {
		// Only selection changes for this edge's own two jobs refresh its state; other jobs are
		// ignored.
		if ( e.NewValue.master.id == current.master.id ) {
			current = e.NewValue;
		}
		else if ( e.NewValue.master.id == parent.master.id ) {
			parent = e.NewValue;
		}
		else {
			return;
		}
		InitView ( );
	}

	void StartLinkRoutine( UISprite edge, float sec, Action callback ) {
		Link ( );
		linkRoutine = CreateLinkRoutine ( edge, sec, callback );
		StartCoroutine ( linkRoutine );
	}

	IEnumerator CreateLinkRoutine( UISprite edge, float sec, Action callback ) {
		SoundManager.Instance.PostEvent ( SoundEvents.Se.JobTree.PlayLineLinking );

		var distance = CalcDistance ( );
		edge.height = edge.minHeight;

		edge.gameObject.SetActive ( true );
		// Each frame adds distance times dt/sec. Example: distance 130, sec 1.3, dt 0.01 adds 1
		// per frame, about 1.3 s total. Each frame advances the edge by at least 1.
		while ( edge.height <= distance ) {
			yield return null;
			var currentDistance = Mathf.Max ( 1, Mathf.RoundToInt ( distance * ( Time.deltaTime / sec ) ) );
			edge.height += currentDistance;
		}

		SoundManager.Instance.PostEvent ( SoundEvents.Se.JobTree.PlayLineLinked );
		// Clearing the routine lets Link resize both lines again.
		linkRoutine = null;
		callback ( );
	}

	void Update( ) {
		if ( start == null || end == null )
			return;

		var newDirection = end.position - start.position;
		// Link runs only when the parent-to-child vector has moved since the last Link.
		if ( direction == newDirection )
			return;

		Link( );
	}
}

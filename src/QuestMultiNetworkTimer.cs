/*
 * Keeps one shared elapsed-time counter, advanced each frame in Update, and fires a callback once
 * whenever an armed wait passes its limit. TurnStart, OwnerPlaying, StartAttack and
 * WaitingTurnStart reset that counter and choose which waits are armed, so each wait is measured
 * from the latest reset. Each check disarms its wait before calling the handler.
 */
using UnityEngine;
using System;

public class QuestMultiNetworkTimer : MonoBehaviour
{
	private static readonly float TurnStartTimeupTime = 20.0f;
    private static readonly float MasterWaitTime = 10.0f;
    private static readonly float StartAttackTimeupTime = 10.0f;
	
	/// <summary>
	/// Shared by all four waits, so any reset restarts every armed wait.
	/// </summary>
	private float time;

	public float OwnerTimeupTime { get; protected set; }
	public float MasterWaitTimeupTime { get; protected set; }
	
    public Action TurnStartTimeupHandler { get; set; }
    public Action OwnerTimeupHandler { get; set; }
    public Action MasterWaitTimeupHandler { get; set; }
    public Action StartAttackTimeupHandler { get; set; }
	
    public bool isWaitingTurnStart { get; protected set; }
	public bool isWaitingOwner { get; protected set; }
	public bool isWaitingMaster { get; protected set; }
    public bool isWaitingStartAttack { get; protected set; }
	
	
	public static QuestMultiNetworkTimer Create()
	{
		var obj = new GameObject("QuestMultiNetworkTimer");
		var mng = obj.AddComponent<QuestMultiNetworkTimer>();
        mng.isWaitingTurnStart = false;
		mng.isWaitingOwner = false;
		mng.isWaitingMaster = false;
		mng.OwnerTimeupTime = QuestConstantManager.Instance.MultiOwnerTimeUp;
		// The master wait ends ten seconds after the owner limit; with an owner limit of 30, the
		// master limit is 40.
		mng.MasterWaitTimeupTime = mng.OwnerTimeupTime + QuestMultiNetworkTimer.MasterWaitTime;
		return mng;
	}
	
	public float OwnerCountDownTime
	{
		// Clamped at zero; with a limit of 30 and time 12.5 this gives 17.5, and past 30 it gives
		// 0.
		get { return this.time > OwnerTimeupTime ? 0f : OwnerTimeupTime - time; }
	}
	
    public void WaitingTurnStart()
    {
        // Resetting time here would lengthen a running owner or master wait, so the call is
        // ignored while either is armed.
        if (isWaitingOwner || isWaitingMaster) 
            return;
        
        this.time = 0f;
        isWaitingTurnStart = true;
    }

	public void TurnStart()
	{
		this.time = 0f;
        isWaitingTurnStart = false;
		isWaitingOwner = true;
		isWaitingMaster = true;
		isWaitingStartAttack = false;
	}
	
	public void OwnerPlaying()
	{
		isWaitingOwner = false;
		isWaitingMaster = false;
		this.time = 0f;
	}

    public void StartAttack()
    {
        this.time = 0f;
        isWaitingTurnStart = false;
        isWaitingOwner = false;
        isWaitingMaster = false;
        isWaitingStartAttack = true;
    }
    
	public void Stop()
	{
		isWaitingOwner = false;
		isWaitingMaster = false;
        isWaitingStartAttack = false;
	}

	 
	
	void Update()
	{
		// Keeps growing with nothing armed, and the checks use a strict greater-than test.
		time += Time.deltaTime;
        
        if (isWaitingTurnStart && time > TurnStartTimeupTime)
        {
            isWaitingTurnStart = false;
            if (TurnStartTimeupHandler != null)
                TurnStartTimeupHandler();
        }

        // Armed together by TurnStart, the owner wait fires first, then the master wait, unless
        // OwnerPlaying disarms both.
        if (isWaitingOwner && time > OwnerTimeupTime)
        {
            isWaitingOwner = false;
            if (OwnerTimeupHandler != null)
                OwnerTimeupHandler();
        }

        if (isWaitingMaster && time > MasterWaitTimeupTime)
        {
            isWaitingMaster = false;
            if (MasterWaitTimeupHandler != null)
                MasterWaitTimeupHandler();
        }
        
        if (isWaitingStartAttack && time > StartAttackTimeupTime)
        {
            isWaitingStartAttack = false;
            if (StartAttackTimeupHandler != null)
                StartAttackTimeupHandler();
        }
	}
}

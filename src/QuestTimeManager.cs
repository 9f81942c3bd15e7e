/*
 * Tracks the per-turn operation timer of a quest as a lazily created singleton MonoBehaviour.
 * TimerStart sets the standard time from constants (or a given time) plus the auto-add bonus; the
 * total time also adds the timer-status bonus except in manaburst. Update then accumulates elapsed
 * time each frame and calls TimeupHandler on every frame once elapsed exceeds the total. While
 * paused, elapsed time stops and a separate pause clock runs; when it reaches the limit, pausing
 * is disabled and PauseTimeLimitHandler fires. TimerStop ends the turn and uses up one turn of the
 * timer bonus, and ResetPauseTime shrinks the pause allowance on each call with panels.
 */
using UnityEngine;

public class QuestTimeManager : MonoBehaviour
{
	/// <summary>
	/// Release clears this reference without destroying the existing GameObject.
	/// </summary>
	private static QuestTimeManager instance;

    /// <summary>
    /// AlertTime is standard time divided by this, so a 60-second standard time gives 20.
    /// </summary>
    private static readonly float AlertTimeDiv = 3f;

	private float standardTime;

	/// <summary>
	/// 基準時間に追加タイマーを足した現在の全体時間値（タイマスコアに足される前の状態を想定）
	/// </summary>
	private float totalTime;

	/// <summary>
	/// 挑戦時間の間計測された時間値
	/// </summary>
	private float deltaTime;

	private float pauseLimitTimeBase;

	private float pauseLimitTime;

	private float pauseDeltaTime;

	private bool isTimerStart;

	private bool isTimerPause;

	private bool isTimerStop;

	private bool isEnableTimeStop;

    private bool isManaburst;

	private QuestTimerStatus timerStatus = new QuestTimerStatus(0, 0);

	private QuestTimerStatus autoAddTimeStatus = new QuestTimerStatus(0, 0);

	/// <summary>
	/// シングルトンインスタンスの取得
	/// </summary>
	public static QuestTimeManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("QuestTimeManager");
				instance = go.AddComponent<QuestTimeManager>();
				// Created on first access and hidden from the hierarchy.
				go.hideFlags = HideFlags.HideInHierarchy;
			}

			return instance;
		}
	}

	/// <summary>
	/// タイムアップハンドラー
	/// </summary>
	public System.Action TimeupHandler { get; set; }

	/// <summary>
	/// 操作停止時間タイムアウトハンドラー
	/// </summary>
	public System.Action PauseTimeLimitHandler { get; set; }

    public float StandardTime
    {
        get { return this.standardTime; }
    }

    public float BonusTime
    {
        // The timer-status bonus is ignored during manaburst.
        get { return isManaburst ? 0f : this.timerStatus.value; }
    }

    public float CurrentTime
    {
		get { return this.deltaTime; }
    }

    public float RemainTime
    {
        // With standard 30, elapsed 12 and bonus 5, the result is 23; it is floored at 0.
        get { return Mathf.Max(0, this.StandardTime - this.CurrentTime + this.BonusTime); }
    }

    public float RemainPauseTime
    {
        get { return this.pauseLimitTime - this.pauseDeltaTime; }
    }

    public float AlertTime { get; private set; }

    public bool IsTimerStart
    {
        get { return this.isTimerStart; }
    }

    public bool IsTimerPause
    {
        get { return this.isTimerPause; }
    }

    public bool IsEnableTimeStop
    {
        get { return this.isEnableTimeStop; }
    }

    public QuestTimerStatus TimerStatus
    {
        get { return this.timerStatus; }
        set { this.timerStatus = value; }
    }

    public QuestTimerStatus AutoAddTimeStatus
    {
        get { return this.autoAddTimeStatus; }
        set { this.autoAddTimeStatus = value; }
    }

    public bool IsBonusTime
    {
        get
        {
            // True while the bonus has turns left, outside manaburst, and elapsed time is still
            // below the bonus value.
            if (0 < this.timerStatus.turn && ! this.isManaburst && 
                this.deltaTime < this.timerStatus.value)
            {
                return true;
            }

            return false;
        }
    }

    public bool IsAddTime { get; private set; }

    /// <summary>
    /// 初期化
    /// </summary>
    public static void Release()
    {
        instance = null;
    }

    /// <summary>
    /// 時間を追加（減算）する処理。
    ///  - 指定秒数のみ時間を引く処理。
    ///  - アイテムの効果による時間増加などで使用する
    /// </summary>
    /// <param name="time">減らす時間</param>
    public void AddTime(float time)
    {
        // Lowers elapsed time, clamped at 0: elapsed 4 and time 6 give 0. A negative time raises
        // elapsed. IsAddTime stays set until TimerRestart or TimerStart(bool) clears it.
        this.deltaTime = this.deltaTime - time < 0 ? 0f : this.deltaTime - time;
        this.IsAddTime = time > 0;
    }

    public void ResetPauseTime(int panelCount)
    {
        // 操作停止時間をリセットする処理
        this.pauseDeltaTime = 0f;

        // Each call with panels lowers the base by OperationPauseTimeSub, down to
        // OperationPauseTimeMin; for example base 5, step 1 and minimum 2 give 4, 3, 2, 2.
        if (panelCount > 0)
        {
            this.pauseLimitTimeBase -= QuestConstantManager.Instance.OperationPauseTimeSub;
            if (this.pauseLimitTimeBase < QuestConstantManager.Instance.OperationPauseTimeMin)
            {
                this.pauseLimitTimeBase = QuestConstantManager.Instance.OperationPauseTimeMin;
            }

		    this.pauseLimitTime = this.pauseLimitTimeBase;
        }
        else
        {
		    // With no panels, the limit is 0, so time stop is disabled for this turn.
		    this.pauseLimitTime = 0;
        }

		this.isEnableTimeStop = this.pauseLimitTime > 0;
    }

	/// <summary>
	/// タイマー起動（入場時にまだ起動していないことを前提とした処理)。
    /// 処理対象：　standardTime,  totalTime, isEnableTimeStop, pauseLimitTime, pauseDeltaTime, 
    ///         isTimerStart, deltaTime, AlertTime
	/// </summary>
	/// <param name="isManaburst">マナバースト時の挑戦時間判定フラグ</param>
	public void TimerStart(bool isManaburst)
	{
		// If the timer is already running, this only unpauses and clears IsAddTime; start values
		// are not recomputed.
		if (isTimerStart)
		{
			// 再起動に置き換え。起動中に呼ばれた場合も対応する必要があるため。
			this.TimerRestart();
			return;
		}

		this.isTimerStart = true;
		this.isEnableTimeStop = true;
        this.IsAddTime = false;
        this.isManaburst = isManaburst;

        // Manaburst uses its own constant and skips both the auto-add and timer-status bonuses.
        float operationTime = isManaburst ?
		    (float)QuestConstantManager.Instance.OperationTimeInManaburst :
		    (float)QuestConstantManager.Instance.OperationTimeInNormal;

		this.deltaTime = 0;

		this.pauseLimitTimeBase = QuestConstantManager.Instance.OperationPauseTimeMax;

		this.pauseLimitTime = this.pauseLimitTimeBase;
		this.pauseDeltaTime = 0;

		// 通常ダンジョンの場合、オートスキルの効果で減る計算 
		this.standardTime = isManaburst ? operationTime :
				operationTime + this.AutoAddTimeStatus.value;

		// In normal mode, 30 operation plus 5 auto-add gives a standard time of 35, and adding a
		// timer status of 10 gives a total of 45.
		this.totalTime = isManaburst ? this.standardTime :
			    this.standardTime + this.TimerStatus.value;

		this.AlertTime = this.standardTime / AlertTimeDiv;
	}

    /// <summary>
    /// Overload taking an explicit base time; it always runs in normal mode and leaves IsAddTime
    /// unchanged.
    /// </summary>
    public void TimerStart(float time)
    {
        if (isTimerStart)
        {
            // 再起動に置き換え。起動中に呼ばれた場合も対応する必要があるため。
            this.TimerRestart();
            return;
        }

        this.isTimerStart = true;
		this.isEnableTimeStop = true;
        this.isManaburst = false;

		this.deltaTime = 0;

        this.pauseLimitTimeBase = QuestConstantManager.Instance.OperationPauseTimeMax;

		this.pauseLimitTime = this.pauseLimitTimeBase;
		this.pauseDeltaTime = 0;

        // 通常ダンジョンの場合、オートスキルの効果で減る計算 
        this.standardTime = time + this.AutoAddTimeStatus.value;

        this.totalTime = this.standardTime + this.TimerStatus.value;
        this.AlertTime = this.standardTime / AlertTimeDiv;
    }

    public void TimerPause()
    {
        // Pausing only works while time stop is enabled; once the pause limit expires, it stays
        // disabled until TimerStart or ResetPauseTime.
        if (isEnableTimeStop)
        {
		    this.isTimerPause = true;
        }
    }

    public void TimerRestart()
    {
        this.isTimerPause = false;
        this.IsAddTime = false;
    }

	public void ForceTimerStop()
	{
		// Freezes Update entirely, stopping both the elapsed and pause clocks, independently of
		// pausing.
		this.isTimerStop = true;
	}

	public void ReleaseForceTimerStop()
	{
		this.isTimerStop = false;
	}

    /// <summary>
    /// タイマー停止 (入場時でまだタイマーが起動している場合を想定した処理)。
    /// 処理対象：　standardTime, deltaTime, pauseDeltaTime, pauseLimitTime, pauseLimitTimeBase,
    ///         isTimerStart, isEnableTimeStop, turn, value
    /// </summary>
    public void TimerStop()
    {
        this.standardTime = 0.0f;
		this.deltaTime = 0;
        this.pauseDeltaTime = 0;
        this.pauseLimitTime = 0;
        this.pauseLimitTimeBase = 0;
        this.isTimerStart = false;
		this.isEnableTimeStop = false;

        // In normal mode, each stop uses one bonus turn; turn 1 with value 10 becomes turn 0 with
        // value 0.
        if (0 < this.timerStatus.turn && ! this.isManaburst)
        {
            this.timerStatus.turn--;
            if (this.timerStatus.turn <= 0)
            {
                this.timerStatus.value = 0f;
            }
        }
    }

	/// <summary>
	/// 起動時刻
	/// </summary>
	private void Start()
	{
		// Gives the base a value before any TimerStart, which overwrites it anyway.
		this.pauseLimitTimeBase = QuestConstantManager.Instance.OperationPauseTimeMax;
	}

	/// <summary>
	/// フレーム毎更新処理
	/// </summary>
	private void Update()
	{
		// 時間の計測を開始したか
		if (!isTimerStart || isTimerStop)
		{
			return;
		}
        
		if (isTimerPause)
		{
			// 操作停止時間が開始されている場合
			pauseDeltaTime = pauseDeltaTime + Time.deltaTime;

			// Once the limit is reached, the code falls through, so this frame's time also counts
			// toward elapsed time.
			if (pauseLimitTime <= pauseDeltaTime)
			{
				// - 操作停止時間を超えた場合は操作を再開させる
				// - 時間停止を強制的に停止させてなくなったフラグを立てる
				this.isTimerPause = false;
				this.isEnableTimeStop = false;

				// 操作停止が終了したので、ハンドラを呼び出してスキルなどにも通知する
				if (PauseTimeLimitHandler != null)
				{
					PauseTimeLimitHandler();
				}
			}
            else
            {
                // Still within the pause allowance, so elapsed time does not advance.
                return;
            }
		}

        deltaTime += Time.deltaTime;

		// 挑戦時間の残りが 0 か
		if (totalTime < deltaTime)
		{
			if (TimeupHandler != null)
			{
				TimeupHandler();
			}
		}
    }
}

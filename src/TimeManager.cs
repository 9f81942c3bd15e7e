/*
 * Runs time-based and frame-counted callbacks from one hidden object that survives scene loads.
 * The Add methods queue timers in a pending list. Each Update first moves pending timers into the
 * active list, then applies any release requests, then advances the unique timer and every active
 * timer by Time.deltaTime, dropping those whose Update returns true. A single unique timer runs
 * alongside the list and can be queried and released on its own.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalvezo.Common;

public class TimeManager : MonoBehaviour {

  private static TimeManager instance;
  private List<Timer> timerList;
  /// <summary>
  /// Two pending lists, so the second can take new timers while the first is being merged.
  /// </summary>
  private List<Timer>[] addList;
  private RealTimeTimer uniqueTimer;

  private bool isLockFirstList;
  private bool isReleaseTimer;
  private bool isReleaseUnique;
  private static readonly int AddStackList = 2;


  public static TimeManager Instance{
    get{
      if (instance == null)
      {
        GameObject gameObject = new GameObject( "TimeManager" );
        instance = gameObject.AddComponent<TimeManager>();
        gameObject.hideFlags = HideFlags.HideInHierarchy;
        DontDestroyOnLoad( gameObject );
      }

      return instance;
    }
  }

  /// <summary>
  /// The float selects the time-based timer: Add(1f, f) waits on time, while Add(1, f) waits on
  /// frames.
  /// </summary>
  public void Add(float limitTime , System.Action endEvent)
  {
    AddList( new RealTimeTimer( limitTime , endEvent ) );
  }

  public void Add(int limitFrame, System.Action endEvent)
  {
    AddList( new FrameTimer( limitFrame , endEvent ) );
  }

  /// <summary>
  /// The TriggerWait is returned so the caller keeps a handle on it.
  /// </summary>
  public TriggerWait AddTrigger( System.Action triggerEvent , System.Func<bool> executeJudgeFunction = null ) {
    TriggerWait trigger = new TriggerWait( triggerEvent , executeJudgeFunction );
    AddList( trigger );
    return trigger;
  }

  public void Add<T>(float limitTime , System.Action<T> endEvent, T target)
  {
    AddList( new RealTimeExtendTimer<T>( limitTime , endEvent , target ) );
  }

  public void Add<T>(int limitFrame, System.Action<T> endEvent, T target)
  {
    AddList( new FrameExtendTimer<T>( limitFrame , endEvent , target ) );
  }

  public bool AddUnique(float limitTime, System.Action endEvent)
  {
    // Only one unique timer can run at a time; a second request is refused until the first ends or
    // is released.
    if ( uniqueTimer != null )
    {
      return false;
    }

    uniqueTimer = new RealTimeTimer( limitTime, endEvent );
    return true;
  }

  public float GetCurrentTime()
  {
    if (uniqueTimer == null)
    {
      // -1 marks that no unique timer is running.
      return -1;
    }

    return uniqueTimer.LifeTime;
  }

  public int ReleaseTimer()
  {
    // Counts the active timers plus both pending lists; the release itself waits for the next
    // Update, after pending timers have been merged.
    int count = timerList.Count + addList[ 0 ].Count + addList[ 1 ].Count;

    if ( count > 0 ) {
      isReleaseTimer = true;
    }
    return count;
  }

  public bool ReleaseUnique()
  {
    if( uniqueTimer != null )
    {
      isReleaseUnique = true;
      return true;
    }
    return false;
  }

  public bool ReleaseAll()
  {
    // The non-short-circuit | makes both release requests run even when the first one returns
    // true.
    return ReleaseUnique() | ReleaseTimer() > 0;
  }

  /// <summary>
  /// Releases at once instead of in Update; pending timers that have not been merged yet are not
  /// released.
  /// </summary>
  public void ForceRelease() {
    ReleaseUniqueA();
    ReleaseTimerA();
  }

  void Awake()
  {
    uniqueTimer = null;
    timerList = new List<Timer>();

    addList = new List<Timer>[ AddStackList ];

    for ( int i = 0; i < AddStackList; ++i ) {
      addList[ i ] = new List<Timer>();
    }
  }

  void Update()
  {

    // リストに追加
    if ( addList[ 0 ].Count > 0 ) {
      // While this flag is set, AddList sends new timers to the second pending list.
      isLockFirstList = true;

      timerList.AddRange( addList[ 0 ] );
      addList[ 0 ].Clear();

      isLockFirstList = false;
    }
    if( addList[ 1 ].Count > 0 ) {
      timerList.AddRange( addList[ 1 ] );
      addList[ 1 ].Clear();
    }

    // 解放
    if ( isReleaseUnique ) {
      ReleaseUniqueA();
    }
    if ( isReleaseTimer ) {
      ReleaseTimerA();
    }

    // 時間計測
    if( uniqueTimer != null
      && uniqueTimer.Update( Time.deltaTime ) )
    {
      // A true return means the unique timer has finished, so it is dropped.
      uniqueTimer = null;
    }

    if ( timerList.Count > 0 )
    {
      // Finished timers are collected and removed after the loop, because removing from timerList
      // inside the foreach would throw; timers added from callbacks land in a pending list and
      // start on the next frame.
      List<Timer> releasingList = null;

      foreach( Timer timer in timerList )
      {
        if ( timer.Update( Time.deltaTime ) ) {

          if ( releasingList == null ) {
            releasingList = new List<Timer>();
          }
          releasingList.Add( timer );
        }
      }

      if ( releasingList != null ) {
        foreach ( Timer timer in releasingList ) {
          timerList.Remove( timer );
        }
      }
    }
  }

  private void AddList( Timer timer )
  {
    if ( isLockFirstList == false )
    {
      addList[ 0 ].Add( timer );
    } else {
      addList[ 1 ].Add( timer );
    }
  }

  private void ReleaseUniqueA()
  {
    if( uniqueTimer != null )
    {
      uniqueTimer.Release();
      uniqueTimer = null;
    }
    isReleaseUnique = false;
  }

  private void ReleaseTimerA()
  {
    if ( timerList.Count > 0 ) {
      foreach ( Timer timer in timerList ) {
        timer.Release();
      }
    }
    // The request flag is cleared whether or not any timers were active.
    isReleaseTimer = false;
  }
}

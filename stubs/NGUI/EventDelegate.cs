// Stand-in for NGUI (EventDelegate): a call to a C# callback, or to a method named on a target
// MonoBehaviour; Execute runs a list of them in order.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Wraps either a C# callback or a parameterless method looked up by name on a target MonoBehaviour
/// through reflection. Execute(list) runs the entries in order, dropping null entries and removing
/// one-shot entries after they run.
/// </summary>
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    public bool oneShot = false;

    Callback mCachedCallback;

    public EventDelegate() { }

    public EventDelegate(Callback call)
    {
        Set(call);
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        Set(target, methodName);
    }

    public MonoBehaviour target
    {
        get { return mTarget; }
        set { mTarget = value; mCachedCallback = null; }
    }

    public string methodName
    {
        get { return mMethodName; }
        set { mMethodName = value; mCachedCallback = null; }
    }

    public bool isValid
    {
        get { return mCachedCallback != null || ((object)mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
    }

    public void Set(Callback call)
    {
        mCachedCallback = call;
        mTarget = call != null ? call.Target as MonoBehaviour : null;
        mMethodName = call != null ? call.Method.Name : null;
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
        mCachedCallback = null;
    }

    /// <summary>Calls the callback, or the target's method of that name with no parameters.</summary>
    public bool Execute()
    {
        if (mCachedCallback != null)
        {
            mCachedCallback();
            return true;
        }
        if ((object)mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        var m = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        if (m == null)
        {
            Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
            return false;
        }
        m.Invoke(m.IsStatic ? null : mTarget, null);
        return true;
    }

    /// <summary>Runs each delegate of the list in order; one-shot delegates are removed after running.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del == null) { list.RemoveAt(i); continue; }
            del.Execute();
            if (i >= list.Count) break;
            if (list[i] != del) continue;
            if (del.oneShot) { list.RemoveAt(i); continue; }
            ++i;
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list != null) foreach (var d in list) if (d != null && d.isValid) return true;
        return false;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        var d = new EventDelegate(callback);
        list.Add(d);
        return d;
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return;
        list.Clear();
        list.Add(new EventDelegate(callback));
    }
}

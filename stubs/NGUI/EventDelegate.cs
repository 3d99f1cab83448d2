// Stands in for NGUI's EventDelegate (the callback lists of buttons, toggles, inputs and tweens)
// and NGUIDebug (NGUI's on-screen log, here written to Debug.Log).
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    // What a prefab wires (a view's "UIButton.onClick=@Script.Method"): a script and a method name.
    public MonoBehaviour target;
    public string methodName;

    Callback mCallback;

    public EventDelegate(Callback call) { mCallback = call; }

    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    public bool Execute()
    {
        Callback call = mCallback ?? (target != null ? (Callback)Delegate.CreateDelegate(typeof(Callback), target, methodName) : null);
        if (call == null) return false;
        call();
        return true;
    }

    public override bool Equals(object obj) =>
        obj is Callback c ? mCallback == c : obj is EventDelegate d && mCallback == d.mCallback;

    public override int GetHashCode() => mCallback == null ? 0 : mCallback.GetHashCode();

    /// <summary>Runs every delegate of the list; a callback may change the list while it runs.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; ++i) list[i]?.Execute();
    }

    /// <summary>Clears the list, then adds the callback.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        list.Clear();
        var del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    /// <summary>Adds the callback unless the list already holds it.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list)
            if (d != null && d.Equals(callback)) return d;
        var del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }
}

public static class NGUIDebug
{
    public static void Log(params object[] objs) => Debug.Log(string.Join(", ", objs));
}

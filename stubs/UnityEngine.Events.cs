// Stands in for UnityEngine.Events: UnityEvent with the persistent listeners that Unity's Inspector
// stores (added here through UnityEditor.Events.UnityEventTools).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events;

public delegate void UnityAction();
public delegate void UnityAction<T0>(T0 arg0);

// One Inspector entry: the method to call and its fixed argument, if any. Instantiate copies it with the event.
[Serializable]
class PersistentCall
{
    public Delegate call;
    public object arg;
}

public abstract class UnityEventBase
{
    List<PersistentCall> persistent = new List<PersistentCall>();

    public int GetPersistentEventCount() => persistent.Count;

    internal void AddPersistent(Delegate call, object arg) => persistent.Add(new PersistentCall { call = call, arg = arg });

    // A persistent call with a fixed argument gets that argument,
    // one without parameters (AddVoidPersistentListener) gets none.
    protected void Fire(params object[] args)
    {
        foreach (PersistentCall p in persistent.ToArray())
            Call(p.call, p.arg != null ? new[] { p.arg } : p.call.Method.GetParameters().Length == 0 ? null : args);
    }

    static void Call(Delegate d, object[] args)
    {
        try { d.DynamicInvoke(args); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
    }
}

public class UnityEvent : UnityEventBase
{
    public void Invoke() => Fire();
}

public class UnityEvent<T0> : UnityEventBase
{
    public void Invoke(T0 arg0) => Fire(arg0);
}

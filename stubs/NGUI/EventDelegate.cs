// Stand-in for the NGUI UI library: EventDelegate, a call bound by target and method name,
// run by reflection. Written from our scripts' calls.
using System;
using System.Collections.Generic;
using System.Reflection;

public class EventDelegate
{
    /// <summary>One argument of the bound method: a Unity object, or any value.</summary>
    public class Parameter
    {
        public UnityEngine.Object obj;
        public Type expectedType;
        private object m_Value;

        public object value
        {
            get { return obj != null ? obj : m_Value; }
            set { m_Value = value; }
        }
    }

    private const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public |
                                     BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    private UnityEngine.MonoBehaviour m_Target;
    private string m_MethodName;
    private MethodInfo m_Method;
    private Parameter[] m_Parameters = new Parameter[0];

    public Parameter[] parameters { get { return m_Parameters; } }

    public EventDelegate(UnityEngine.MonoBehaviour target, string methodName)
    {
        m_Target = target;
        m_MethodName = methodName;
        if ((object)target == null || methodName == null)
            return;

        // 대상 타입부터 부모 타입까지 이름으로 찾는다 (접근 제한 무관)
        for (Type t = target.GetType(); t != null && m_Method == null; t = t.BaseType)
        {
            foreach (MethodInfo mi in t.GetMethods(ANY))
            {
                if (mi.Name == methodName) { m_Method = mi; break; }
            }
        }
        if (m_Method == null)
        {
            UnityEngine.Debug.LogError("EventDelegate: no method " + methodName + " on " + target.GetType().Name);
            return;
        }

        ParameterInfo[] infos = m_Method.GetParameters();
        m_Parameters = new Parameter[infos.Length];
        for (int i = 0; i < infos.Length; ++i)
            m_Parameters[i] = new Parameter { expectedType = infos[i].ParameterType };
    }

    /// <summary>Calls the method; false when the target is gone or the method was not found.</summary>
    public bool Execute()
    {
        if (m_Target == null || m_Method == null)
            return false;

        ParameterInfo[] infos = m_Method.GetParameters();
        object[] args = new object[infos.Length];
        for (int i = 0; i < infos.Length; ++i)
        {
            Parameter p = i < m_Parameters.Length ? m_Parameters[i] : null;
            object v = p != null ? p.value : null;
            if (v == null)
            {
                Type pt = infos[i].ParameterType;
                v = infos[i].HasDefaultValue ? infos[i].DefaultValue
                                             : (pt.IsValueType ? Activator.CreateInstance(pt) : null);
            }
            args[i] = v;
        }
        m_Method.Invoke(m_Method.IsStatic ? null : m_Target, BindingFlags.DoNotWrapExceptions, null, args, null);
        return true;
    }

    /// <summary>Runs every delegate of a copy of the list, so a handler may change the list.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        foreach (EventDelegate ev in new List<EventDelegate>(list))
        {
            if (ev != null)
                ev.Execute();
        }
    }

    /// <summary>Adds ev unless an equal delegate (same target and method) is already there.</summary>
    public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null || ev == null)
            return ev;
        foreach (EventDelegate e in list)
        {
            if (ev.Equals(e))
                return ev;
        }
        list.Add(ev);
        return ev;
    }

    public static void Set(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null)
            return;
        list.Clear();
        Add(list, ev);
    }

    public override bool Equals(object o)
    {
        EventDelegate other = o as EventDelegate;
        return other != null && ReferenceEquals(other.m_Target, m_Target) && other.m_MethodName == m_MethodName;
    }

    public override int GetHashCode()
    {
        int h = (object)m_Target == null ? 0 : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(m_Target);
        return h ^ (m_MethodName == null ? 0 : m_MethodName.GetHashCode());
    }
}

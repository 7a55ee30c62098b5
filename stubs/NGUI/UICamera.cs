// Stand-in for the NGUI UI library: UICamera, the UI's input. There is no screen or touch here: the
// host names the object that is clicked, pressed or dragged, and the event goes to that object as
// NGUI sends it, provided the object is active and has an enabled collider.
using System;
using System.Reflection;
using UnityEngine;

public static class UICamera
{
    public static bool Click(GameObject go) { return Notify(go, "OnClick", Type.EmptyTypes, new object[0]); }

    public static bool Press(GameObject go, bool pressed)
    {
        return Notify(go, "OnPress", new[] { typeof(bool) }, new object[] { pressed });
    }

    public static bool Drag(GameObject go, Vector2 delta)
    {
        return Notify(go, "OnDrag", new[] { typeof(Vector2) }, new object[] { delta });
    }

    /// <summary>Sends the message to every script on go that has it; false when go cannot take input.</summary>
    private static bool Notify(GameObject go, string message, Type[] argTypes, object[] args)
    {
        if (go == null || !go.activeInHierarchy || !HasEnabledCollider(go))
            return false;

        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = FindMethod(mb.GetType(), message, argTypes);
            if (m == null || mb == null)
                continue;
            try
            {
                m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception ex)
            {
                // Unity logs an exception thrown by an input handler and carries on
                Debug.LogError("Exception in " + mb.GetType().Name + "." + message + ": " + ex);
            }
        }
        return true;
    }

    private static bool HasEnabledCollider(GameObject go)
    {
        foreach (Collider c in go.GetComponents<Collider>())
        {
            if (c.enabled)
                return true;
        }
        return false;
    }

    private static MethodInfo FindMethod(Type type, string name, Type[] argTypes)
    {
        const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(name, ANY, null, argTypes, null);
            if (m != null)
                return m;
        }
        return null;
    }
}

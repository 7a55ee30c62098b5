// Stand-in for the NGUI UI library: the smaller pieces the scripts touch (UIRoot, UIAtlas,
// UIDragScrollView, UIScrollView, SpringPanel, NGUITools). There is no drawing and no atlas art;
// the scroll view and the spring only move their transform.
using UnityEngine;

public class UIRoot : MonoBehaviour { }

public class UIAtlas : MonoBehaviour { }

public class UIDragScrollView : MonoBehaviour { }

public class UIScrollView : MonoBehaviour
{
    private Vector3 m_StartPos;
    private bool m_bAwake = false;

    void Awake()
    {
        m_StartPos = transform.localPosition;
        m_bAwake = true;
    }

    /// <summary>Puts the content back where it was when the view woke.</summary>
    public void ResetPosition()
    {
        if (m_bAwake)
            transform.localPosition = m_StartPos;
    }
}

/// <summary>Moves its object's localPosition toward target, a little each frame, then stops.</summary>
public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null)
            sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        if (!enabled)
            return;
        Vector3 next = Vector3.Lerp(transform.localPosition, target, strength * Time.deltaTime);
        if (Vector3.Distance(next, target) < 0.5f)
        {
            next = target;
            enabled = false;
        }
        transform.localPosition = next;
    }
}

public static class NGUITools
{
    public static float soundVolume { get; set; } = 1f;
}

// Stand-in for the NGUI UI library: the tweens (UITweener, TweenPosition, TweenScale, UIPlayTween).
// A tween plays in Update while enabled, sets its value each frame and runs onFinished once at the
// end. One-shot play only (no loop or ping-pong styles, no delay).
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float m_Factor = 0f;
    private bool m_Forward = true;

    /// <summary>0 = from, 1 = to.</summary>
    public float factor { get { return m_Factor; } }

    public void AddOnFinished(EventDelegate ev)
    {
        EventDelegate.Add(onFinished, ev);
    }

    /// <summary>Back to the start of the current direction, with the value applied.</summary>
    public void ResetToBeginning()
    {
        m_Factor = m_Forward ? 0f : 1f;
        OnUpdate(m_Factor);
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    public void Play(bool forward)
    {
        m_Forward = forward;
        enabled = true;
    }

    void Update()
    {
        if (!enabled)
            return;
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        m_Factor = Mathf.Clamp01(m_Factor + (m_Forward ? step : -step));
        OnUpdate(m_Factor);

        if (m_Factor == (m_Forward ? 1f : 0f))
        {
            enabled = false;
            // 복사본으로 실행하므로 핸들러가 onFinished 를 비워도 된다
            EventDelegate.Execute(onFinished);
        }
    }

    /// <summary>Applies the value at factor f.</summary>
    protected abstract void OnUpdate(float f);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float f)
    {
        transform.localPosition = from + (to - from) * f;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float f)
    {
        transform.localScale = from + (to - from) * f;
    }
}

/// <summary>Plays every tween of a target together and runs onFinished once all have stopped.</summary>
public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public bool includeChildren;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private List<UITweener> m_Playing = new List<UITweener>();
    private bool m_bPlaying = false;

    void Awake()
    {
        if (tweenTarget == null)
            tweenTarget = gameObject;
    }

    public void Play(bool forward)
    {
        GameObject target = tweenTarget != null ? tweenTarget : gameObject;
        UITweener[] tweens = includeChildren ? target.GetComponentsInChildren<UITweener>()
                                             : target.GetComponents<UITweener>();
        m_Playing.Clear();
        foreach (UITweener tw in tweens)
        {
            tw.Play(forward);
            tw.ResetToBeginning();
            m_Playing.Add(tw);
        }
        m_bPlaying = true;
    }

    void Update()
    {
        if (!m_bPlaying || !enabled)
            return;
        foreach (UITweener tw in m_Playing)
        {
            if (tw != null && tw.isActiveAndEnabled)
                return;
        }
        m_bPlaying = false;
        m_Playing.Clear();
        EventDelegate.Execute(onFinished);
    }
}

/*
 * Reveals a table string in a UILabel one character at a time while a UIPlayTween plays. Skip
 * jumps straight to the full text and, after a delay, hands control to a next LabelAction. Update
 * draws nothing until Init has run, and Skip reads the builder that Init creates.
 */
using UnityEngine;
using System.Text;

public class LabelAction : MonoBehaviour 
{
    public UILabel m_Text;
    public int m_iDicriptionID;
    private string m_DialogList = string.Empty;
    
    private StringBuilder m_Builder = null;
    private float ElapsedTime = 0f;
    private int m_EndIndex = 1;
    private bool m_bInit = false;
    private EventDelegate m_pCollback = null;
    private CBFunc func = null;
    private GameObject m_objNext = null;
    public float m_fDelayTime = 0f;


    public void Init(EventDelegate _p, CBFunc pFunc)
    {
        m_DialogList = Table_String.Getins.GetString(m_iDicriptionID);
        m_pCollback = _p;
        func = pFunc;
        
        m_Builder = new StringBuilder();

        m_Builder.Remove(0, m_Builder.Length);
        // Starting at 1 shows the first character on the first frame Update draws.
        ElapsedTime = 1f;
        m_EndIndex = 1;
        m_Builder.Append(m_DialogList);

        UIPlayTween pTween = base.GetComponent<UIPlayTween>();
        pTween.onFinished.Clear();
        // _p runs when the tween finishes; the list is cleared first so a reused label does not
        // fire earlier callbacks.
        pTween.onFinished.Add(_p);
        pTween.Play(true);

        m_bInit = true;
    }
    public void Skip(GameObject _next, float _delayTime)
    {
        // One extra fixed step keeps a zero delay above zero, so FixedUpdate still fires the
        // hand-off on its next step.
        m_fDelayTime = _delayTime + Time.fixedDeltaTime;
        m_objNext = _next;

        ElapsedTime = m_Builder.Length;
        m_EndIndex = m_Builder.Length;

        UIPlayTween pTween = base.GetComponent<UIPlayTween>();
		// Clearing onFinished stops the tween's callback, so only the delayed hand-off in
		// FixedUpdate moves on.
		pTween.onFinished.Clear();

        TweenPosition[] pAllTween = transform.GetComponentsInChildren<TweenPosition>();
        foreach (TweenPosition item in pAllTween)
        {
            Vector3 end = item.to;

            item.transform.localPosition = end;
            // Setting from to the end position keeps a replayed tween from moving the child back.
            item.from = end;
        }
    }

    #region Default Functions
    void FixedUpdate()
    {
        if (m_fDelayTime > 0f)
        {
            m_fDelayTime -= Time.fixedDeltaTime;

            if (m_fDelayTime <= 0f)
            {
                gameObject.SetActive(false);
                // The next label gets the same callback and func, so it reports to the same owner;
                // func then runs, which in OpeningScene is PlayAction.
                m_objNext.GetComponent<LabelAction>().Init(m_pCollback, func);
                func();
            }
        }
    }

    void Update()
    {
        if (!m_bInit)
            return;

        m_Text.text = m_Builder.ToString(0, m_EndIndex);

        // The rate uses Time.fixedDeltaTime but is applied once per rendered frame: with a 0.02
        // fixed step, 0.12 is added per frame, so a new character appears about every 8 to 9
        // frames.
        ElapsedTime += Time.fixedDeltaTime * 6.0f;
        m_EndIndex = (int)ElapsedTime;
        if (m_EndIndex >= m_Builder.Length)
        {
            m_EndIndex = m_Builder.Length;
        }
    }
    #endregion
}

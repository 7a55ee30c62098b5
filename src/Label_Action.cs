/*
 * Runs a three-phase label sequence from Update: it waits out the start delay, reveals a table
 * string character by character, then waits out the end delay and invokes unityEvent once.
 * isPlaying gates the reveal and must be set together with a loaded builder, which OnPlay does.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

public class Label_Action : MonoBehaviour
{
    public Action<Label_Action> paction;

    public float m_startDelayTime;     // action시 딜레이
    public float m_endDelayTime;
    public bool isPlaying;
    private string m_DialogList = string.Empty;

    private StringBuilder m_Builder = null;
    public float m_ElapsedTime;
    public int m_iDicriptionID;
    private int m_EndIndex;
    public UnityEvent unityEvent;

    private void OnPlay()
    {
        InitBuilder(Table_String.Getins.GetString(m_iDicriptionID));
        isPlaying = true;
    }

    private void InitBuilder(string str)
    {
        m_Builder = new StringBuilder();
        m_Builder.Remove(0, m_Builder.Length);
        m_ElapsedTime = 1f;
        m_EndIndex = 1;

        m_Builder.Append(str);
    }

    void Update()
    {
        // A start delay of exactly zero still waits one frame, because the test is >= 0.
        if (m_startDelayTime >= 0.0f)
        {
            m_startDelayTime -= Time.deltaTime;
        }
        else if(isPlaying)
        {
            m_DialogList = m_Builder.ToString(0, m_EndIndex);

            m_ElapsedTime += Time.fixedDeltaTime * 6.0f;
            m_EndIndex = (int)m_ElapsedTime;
            // The strict > lets one more frame draw the full text before playing stops, since
            // m_DialogList was built from the previous index.
            if (m_EndIndex > m_Builder.Length)
            {
                m_EndIndex = m_Builder.Length;
                isPlaying = false;
            }
            GetComponent<UILabel>().text = m_DialogList;
        }
        else if (m_endDelayTime >= 0f)
        {
            m_endDelayTime -= Time.deltaTime;
            if (m_endDelayTime < 0f)
            {
                unityEvent.Invoke();
            }
        }
    }
}

/*
 * Lazily creates one GameObject that survives scene loads and holds two AudioSources, one for
 * music and one for effects. It also holds clip arrays that Load fills from fixed Resources names.
 * Load must run before any Play call, or the arrays hold only nulls. PlayBGM replaces whatever
 * music is playing, while PlaySFX fires one-shots, so effects can overlap on the single effect
 * source.
 */
using UnityEngine;

/// <summary>
/// 사운드 매니져 (BGM 1채널, SFX 1채널)
/// </summary>
public class SoundMng : MonoBehaviour
{
    public enum List
    {
        /// <summary>
        /// Enum values are SFX indices: QUEST_COMPLETE plays sfx_12, the last of the 13.
        /// </summary>
        QUEST_COMPLETE = 12,
    }

    private const int BGM_COUNT = 7;    // Sound/BGM/bgm_0 .. bgm_6
    private const int SFX_COUNT = 13;   // Sound/SFX/sfx_0 .. sfx_12

    private AudioSource m_BGMSource = null;
    private AudioSource m_SFXSource = null;

    private AudioClip[] m_BGMClips = new AudioClip[BGM_COUNT];
    private AudioClip[] m_SFXClips = new AudioClip[SFX_COUNT];

    private static SoundMng instance = null;

    /// <summary>
    /// 사운드매니져 싱글턴 (씬이 바뀌어도 유지)
    /// </summary>
    public static SoundMng GetIns
    {
        get
        {
            if (null == instance)
            {
                GameObject obj = new GameObject();
                obj.name = "SoundMng";
                DontDestroyOnLoad(obj);

                // AddComponent runs Awake at once, so both sources exist before the getter
                // returns.
                instance = obj.AddComponent<SoundMng>();
            }

            return instance;
        }
    }

    void Awake()
    {
        m_BGMSource = gameObject.AddComponent<AudioSource>();
        m_SFXSource = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// 사운드 리소스 로드
    /// </summary>
    public void Load()
    {
        for (int i = 0; i < BGM_COUNT; ++i)
            m_BGMClips[i] = Resources.Load<AudioClip>("Sound/BGM/bgm_" + i);

        for (int i = 0; i < SFX_COUNT; ++i)
            m_SFXClips[i] = Resources.Load<AudioClip>("Sound/SFX/sfx_" + i);
    }

    public void PlayBGM(int index, bool loop = true)
    {
        m_BGMSource.Stop();
        // An index below zero or of BGM_COUNT or more throws IndexOutOfRangeException before
        // anything plays; the old music is already stopped at that point.
        m_BGMSource.clip = m_BGMClips[index];
        m_BGMSource.loop = loop;
        m_BGMSource.Play();
        Debug.Log("PlayBGM : " + index + " loop " + loop);
    }

    public void StopBGM()
    {
        m_BGMSource.Stop();
    }

    public void PlaySFX(int index)
    {
        // PlayOneShot leaves the source's clip untouched and does not cut short effects already
        // playing.
        m_SFXSource.PlayOneShot(m_SFXClips[index]);
    }

    public void PlaySFX(List sfx)
    {
        PlaySFX((int)sfx);
    }

    public void MuteBGM(bool mute)
    {
        m_BGMSource.mute = mute;
    }

    public void MuteSFX(bool mute)
    {
        m_SFXSource.mute = mute;
    }
}

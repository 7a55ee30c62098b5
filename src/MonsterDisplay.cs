/*
 * Shows a monster's current/max HP in a label that sits under a 3D UI root and follows the monster
 * every frame, and tracks effects spawned from the "3DEffectpool" pool as the monster's children.
 * Create must run before the first Update, because RefreshHP reads m_Data and m_HPLabel, and only
 * Create sets them. The label is made once and reused on every later Create, hidden in OnDisable
 * and destroyed along with the monster.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 몬스터의 HP 라벨(3D UI 캔버스 위)과 몬스터에 붙인 이펙트.
/// </summary>
public class MonsterDisplay : MonoBehaviour {
    public GameObject shieldFx;
    /// <summary>
    /// 켜 두면 몬스터가 Despawn 될 때 붙은 이펙트를 모두 돌려놓고 꺼진다.
    /// </summary>
    public bool detachAllEffect = false;

    private UILabel m_HPLabel;
    private MonsterData m_Data;
    private List<Transform> m_Effects = new List<Transform>();

    public void Create(Transform ui3dManager)
    {
        m_Data = GetComponent<MonsterData>();

        // 풀에서 다시 꺼낸 몬스터에 지난번 이펙트가 남아 있으면 정리.
        if (detachAllEffect)
            DetachAllEffect();

        // The label survives pooling, so only the first Create builds it; later calls just
        // re-parent and show it.
        if (m_HPLabel == null)
        {
            GameObject label = new GameObject(name + "_HP");
            m_HPLabel = label.AddComponent<UILabel>();
        }
        m_HPLabel.transform.parent = ui3dManager;
        m_HPLabel.gameObject.SetActive(true);
        RefreshHP();
    }

    void Update()
    {
        RefreshHP();
    }

    void RefreshHP()
    {
        m_HPLabel.text = m_Data.m_CurrentHP + "/" + m_Data.m_MaxHP;
        m_HPLabel.transform.position = transform.position;
    }

    public void AttachEffect(Transform effectPrefab)
    {
        Transform effect = SpawnManager.Spawn("3DEffectpool", effectPrefab.name, transform);
        effect.localPosition = Vector3.zero;
        m_Effects.Add(effect);
    }

    void DetachAllEffect()
    {
        for (int i = 0; i < m_Effects.Count; i++)
            SpawnManager.Despawn("3DEffectpool", m_Effects[i]);
        m_Effects.Clear();
        // Clearing the flag makes the despawn one-shot, so it must be set again before the next
        // OnDisable or Create clears any effects.
        detachAllEffect = false;
    }

    void OnDisable()
    {
        // OnDisable can run before Create ever made the label.
        if (m_HPLabel != null)
            m_HPLabel.gameObject.SetActive(false);

        if (detachAllEffect)
            DetachAllEffect();
    }

    void OnDestroy()
    {
        if (m_HPLabel != null)
            Destroy(m_HPLabel.gameObject);
    }
}

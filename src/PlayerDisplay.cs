using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 플레이어의 모양 상태(일반 / 각성)와 플레이어에 붙은 이펙트.
/// </summary>
public class PlayerDisplay : MonoBehaviour {
    public enum ModelState { Normal, Awake }

    public ModelState m_ModelState = ModelState.Normal;

    // 붙인 이펙트 (프리팹 이름, 인스턴스)
    private List<KeyValuePair<string, Transform>> m_Effects = new List<KeyValuePair<string, Transform>>();

    /// <summary>
    /// 각성 모양으로 바꾼다 (모델은 빈 자리표시라 상태만 기록).
    /// </summary>
    public void SetModelState(ModelState state)
    {
        m_ModelState = state;
        Debug.Log(name + " model state : " + state);
    }

    public void AttachEffect(Transform effectPrefab)
    {
        // 같은 이펙트는 하나만 (전체 버프가 개별 버프의 해제 타이머를 멈추므로 두 번 붙이면 하나가 남는다).
        if (m_Effects.Exists(e => e.Key.Equals(effectPrefab.name)))
            return;
        Transform effect = SpawnManager.Spawn("3DEffectpool", effectPrefab.name, transform);
        effect.localPosition = Vector3.zero;
        m_Effects.Add(new KeyValuePair<string, Transform>(effectPrefab.name, effect));
    }

    public void DetachEffect(Transform effectPrefab)
    {
        for (int i = 0; i < m_Effects.Count; i++)
        {
            if (m_Effects[i].Key.Equals(effectPrefab.name))
            {
                SpawnManager.Despawn("3DEffectpool", m_Effects[i].Value);
                m_Effects.RemoveAt(i);
                return;
            }
        }
    }
}

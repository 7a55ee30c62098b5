using UnityEngine;

/// <summary>
/// 몬스터의 HP 와 보상. Enemy/{name} 테이블의 기본 줄(stage_001)에서 읽는다.
/// </summary>
public class MonsterData : MonoBehaviour {
    public int m_MaxHP;
    public int m_CurrentHP;
    public int exp;
    public int chip;
    public int mapkey;
    /// <summary>
    /// 켜져 있으면 첫 충돌은 방패만 깨진다.
    /// </summary>
    public bool shield;

    public void Create(GameTable monsterInfo)
    {
        m_MaxHP = int.Parse(monsterInfo["hp"]);
        m_CurrentHP = m_MaxHP;
        exp = int.Parse(monsterInfo["exp"]);
        chip = int.Parse(monsterInfo["chip"]);
        mapkey = int.Parse(monsterInfo["mapkey"]);
    }
}

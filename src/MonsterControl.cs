using UnityEngine;
using System;

/// <summary>
/// 몬스터의 피격과 사망. 사망하면 미션, 퀘스트, 경험치를 처리하고 Create 로 받은 콜백으로 제거를 알린다.
/// </summary>
public class MonsterControl : MonoBehaviour {
    private Action<Transform> m_OnRemove;
    private bool m_bDead = false;

    /// <summary>
    /// 풀에서 재사용되므로 생성할 때마다 다시 살아난다.
    /// </summary>
    public void Create(Action<Transform> onRemove)
    {
        m_OnRemove = onRemove;
        m_bDead = false;
    }

    public void InDamage(int damage)
    {
        if (m_bDead)
            return;

        MonsterData data = GetComponent<MonsterData>();
        data.m_CurrentHP -= damage;
        if (data.m_CurrentHP > 0)
            return;

        data.m_CurrentHP = 0;
        m_bDead = true;
        Dead(data);
    }

    void Dead(MonsterData data)
    {
        GameEventController gameEvent = GameEventController.Instance;

        // 미션 (이름은 "<프리팹>(Clone)")
        gameEvent.MissionTargetCall(name);

        // 퀘스트
        if (data.chip > 0)
            gameEvent.QuestMissionCall(QuestUIController.CollectionItemType.MonsterChip, data.chip);
        if (data.mapkey > 0)
            gameEvent.QuestMissionCall(QuestUIController.CollectionItemType.MonsterNextMapKey, data.mapkey);
        if (name.Replace("(Clone)", string.Empty).Equals(SpawnManager.SpawnType.eventmonster.ToString()))
            gameEvent.QuestMissionCall(QuestUIController.CollectionItemType.EventMonster, 1);

        AddExp(data.exp);

        Debug.Log(name + " dead");
        m_OnRemove(transform);
    }

    /// <summary>
    /// 경험치를 더하고 레벨업을 처리한다. 레벨 L 에서 L+1 이 되려면 Table_Level[L].Exp 가 필요하다.
    /// </summary>
    void AddExp(int exp)
    {
        JFxData userInfo = UserData.Instance.gameData.Dic("UserInfo");
        int level = int.Parse(userInfo.Str("level"));
        int currentExp = int.Parse(userInfo.Str("currentexp")) + exp;
        int startLevel = level;

        while (level < LobbyMain.m_iMaxLevel && currentExp >= Table_Level.Getins.pDic[level].Exp)
        {
            currentExp -= Table_Level.Getins.pDic[level].Exp;
            level++;
        }

        userInfo.AddStr("currentexp", currentExp.ToString());
        userInfo.AddStr("level", level.ToString());
        UserData.Instance.SaveGameData();

        if (level > startLevel)
            GameEventController.Instance.LevelUpComplete(startLevel, level - startLevel);
    }

    /// <summary>
    /// 날아간 플레이어와 부딪힘: 방패가 있으면 방패만 깨지고, 없으면 플레이어의 데미지를 받는다.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        PlayerControl player = other.GetComponent<PlayerControl>();
        if (player == null || !player.IsFly || m_bDead)
            return;

        MonsterData data = GetComponent<MonsterData>();
        if (data.shield)
        {
            data.shield = false;
            GetComponent<MonsterDisplay>().shieldFx.SetActive(false);
            return;
        }

        InDamage(player.damage);
    }
}

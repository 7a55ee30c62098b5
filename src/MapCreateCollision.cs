using UnityEngine;
using System.Collections;

/// <summary>
/// 맵의 상자. 날아간 플레이어가 처음 들어오면 createTime 마다 몬스터를 만든다 (모두 createCount 마리).
/// </summary>
public class MapCreateCollision : MonoBehaviour {
    public int createCount;
    public float createTime;
    /// <summary>
    /// 만들 몬스터 프리팹 (이름이 풀의 프리팹 이름)
    /// </summary>
    public Transform createPrefabs;
    public Transform spawnPos;
    public Transform enemyManager;
    public Transform ghostSprite;

    private bool m_bTriggered = false;

    /// <summary>
    /// 상자의 트리거를 켜고 고스트 이미지를 보여준다.
    /// </summary>
    public void EnableObject(bool enable)
    {
        BoxCollider coll = GetComponent<BoxCollider>();
        coll.isTrigger = true;
        coll.enabled = enable;

        ghostSprite.gameObject.SetActive(enable);
    }

    void OnTriggerEnter(Collider other)
    {
        // 날아가는 플레이어만, 한 번만.
        PlayerControl player = other.GetComponent<PlayerControl>();
        if (m_bTriggered || player == null || !player.IsFly)
            return;

        m_bTriggered = true;
        ghostSprite.gameObject.SetActive(false);

        Debug.Log(name + " : create " + createCount + " monsters every " + createTime + "s");
        StartCoroutine(CreateMonsters());
    }

    IEnumerator CreateMonsters()
    {
        EnemyManager manager = enemyManager.GetComponent<EnemyManager>();
        for (int i = 0; i < createCount; i++)
        {
            yield return new WaitForSeconds(createTime);
            manager.CreateMonster(createPrefabs.name, spawnPos.position);
        }
    }
}

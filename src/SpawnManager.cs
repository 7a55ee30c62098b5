using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 이름으로 나뉜 풀에서 프리팹 인스턴스를 꺼내고 돌려놓는다.
/// Despawn 된(비활성) 인스턴스를 먼저 재사용하고, 없으면 Resources 에서 새로 만든다.
/// </summary>
public static class SpawnManager
{
    /// <summary>
    /// 값의 이름이 몬스터 프리팹 이름이다. EnemyManager.Monster 와 값을 맞춘다.
    /// </summary>
    public enum SpawnType { normal = 0, respawnenemy = 1, eventmonster = 3 }

    // 풀 이름 -> 프리팹이 있는 Resources 폴더
    static readonly Dictionary<string, string> m_PoolPaths = new Dictionary<string, string>()
    {
        { "3DObjectpool", "GamePrefabs/Models/Enemys/Normal/" },
        { "3DEffectpool", "GamePrefabs/Effects/" },
    };

    // 풀 이름 -> 프리팹 이름 -> 쉬고 있는 인스턴스
    static readonly Dictionary<string, Dictionary<string, List<Transform>>> m_Pools = new Dictionary<string, Dictionary<string, List<Transform>>>();

    public static Transform Spawn(string poolName, string prefabName, Transform parent = null)
    {
        List<Transform> despawned = GetList(poolName, prefabName);
        Transform instance = null;

        while (despawned.Count > 0)
        {
            Transform t = despawned[despawned.Count - 1];
            despawned.RemoveAt(despawned.Count - 1);
            // 씬 전환 등으로 파괴된 것은 버린다.
            if (t != null)
            {
                instance = t;
                break;
            }
        }

        if (instance != null)
        {
            instance.parent = parent;
            instance.gameObject.SetActive(true);
            return instance;
        }

        GameObject prefab = Resources.Load(m_PoolPaths[poolName] + prefabName) as GameObject;
        GameObject obj = Object.Instantiate(prefab);
        // 유니티의 프리팹 이름(파일 이름) + "(Clone)"
        obj.name = prefabName + "(Clone)";
        obj.SetActive(true);
        if (parent != null)
            obj.transform.parent = parent;
        return obj.transform;
    }

    public static Transform EnemySpawn(SpawnType type, Transform parent)
    {
        return Spawn("3DObjectpool", type.ToString(), parent);
    }

    public static void Despawn(string poolName, Transform instance)
    {
        instance.gameObject.SetActive(false);

        List<Transform> despawned = GetList(poolName, PrefabName(instance.name));
        despawned.Add(instance);
    }

    static List<Transform> GetList(string poolName, string prefabName)
    {
        Dictionary<string, List<Transform>> pool;
        if (!m_Pools.TryGetValue(poolName, out pool))
        {
            pool = new Dictionary<string, List<Transform>>();
            m_Pools.Add(poolName, pool);
        }

        List<Transform> list;
        if (!pool.TryGetValue(prefabName, out list))
        {
            list = new List<Transform>();
            pool.Add(prefabName, list);
        }
        return list;
    }

    static string PrefabName(string instanceName)
    {
        int index = instanceName.IndexOf("(Clone)");
        return index < 0 ? instanceName : instanceName.Substring(0, index);
    }
}

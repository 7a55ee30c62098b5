using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Spawns this stage's monsters from per-map tables, tracks the living ones and ends the stage when
/// the tracked list empties and no spawns are left.
/// </summary>
public class EnemyManager : MonoBehaviour {
    public enum Monster { normal = 0, respawnenemy = 1, eventmonster = 3 } // SpawnManager.SpawnType 과 값을 맞춘다.

    /// <summary>
    /// 생성되는 몬스터 들을 담을 부모
    /// </summary>
    public Transform createdMonstersRoot;
    /// <summary>
    /// HPUI를 3D오브젝트에 띄울 캔버스
    /// </summary>
    public Transform ui3dManager;
    /// <summary>
    /// 이 스테이지에 생성되는 몬스터 개체의 수
    /// </summary>
    public int maxCreateMonsters = 0;

    /// <summary>
    /// Create position을 담는다.
    /// </summary>
    public Transform createPositionsRoot;
    /// <summary>
    /// Ghost image 위치
    /// </summary>
    public Transform ghostSpritePanel;
    /// <summary>
    /// Test
    /// </summary>
    public int selectMap = 0;

    /// <summary>
    /// 생성된 몬스터들을 담는다.
    /// </summary>
    public List<Transform> creadtedMonsters = new List<Transform>();

    /// <summary>
    /// Keyed by monster name as listed in the createpool table; a spawned monster's name minus
    /// "(Clone)" must match a key here.
    /// </summary>
    Dictionary<string, GameTable> createMonsterTables = new Dictionary<string, GameTable>();

    public float createTime = 1f;

    List<Transform> createPositions = new List<Transform>();

    /// <summary>
    /// 플레이 몬스터가 생성된 타이밍에 컬리젼에서 죽을 수 있어 사망처리 되는 문제가 있어서 추가
    /// </summary>
	bool isSpawncoll = true;
    /// <summary>
    /// 스테이지에 배치된 몬스터들을 생성
    /// </summary>

    public IEnumerator Create(Transform mapsetprefabs)
    {
        LoadTable();
        JFxData userinfo = SingletonMono<UserData>.Instance.gameData.Dic("UserInfo");
        // Drops the first three characters of the selectmap value and parses the rest as the map
        // number, so the remainder must be digits.
        string select = userinfo.Str("selectmap").Substring(3);
        selectMap = int.Parse(select);

        // 맵 상자 정보 불러오기
        GameTable boxtable = new GameTable();
        SingletonMono<UserData>.Instance.LoadGameTable(SingletonMono<UtilityMethod>.Instance.Format("map/boxposition_{0}", userinfo.Str("selectmap")),boxtable);

        // mapset 에서 몬스터 생성 집합 정보에서 컬리젼 정보를 가지고 와서
        for (int i = 0; i < boxtable.table.Count; i++)
        {
            MapCreateCollision mapcoll = null;
            // tr 중에 selectbox에 있는 것을 찾는다.
            for (int col = 0; col < mapsetprefabs.GetComponent<MapSet>().createCollisions.Count; col++)
            {
                // Only boxes whose collision object name matches a table row get a trigger; rows
                // with no match are skipped silently.
                if (mapsetprefabs.GetComponent<MapSet>().createCollisions[col].name.Equals(boxtable[i, "positionname"]))
                {
                    mapcoll = mapsetprefabs.GetComponent<MapSet>().createCollisions[col].gameObject.AddComponent<MapCreateCollision>();
                    break;
                }
            }

            if (mapcoll)
            {
                mapcoll.createCount = int.Parse(boxtable[i, "createcount"]);
                mapcoll.createTime = float.Parse(boxtable[i, "createtime"]);

                string path = SingletonMono<UtilityMethod>.Instance.Format("GamePrefabs/Models/Enemys/Normal/{0}", boxtable[i, "createmonster"]);
                // Needs a prefab at this Resources path, because mon.transform is read with no
                // null check.
                GameObject mon = Resources.Load(path) as GameObject;
                mapcoll.createPrefabs = mon.transform;

                mapcoll.spawnPos = mapcoll.transform.FindChild("SpawnPos");

                // The total sums every box's createcount and also sets how many times
                // AutoCreateMonster spawns.
                maxCreateMonsters += int.Parse(boxtable[i, "createcount"]);
                Debug.Log(maxCreateMonsters);
                mapcoll.enemyManager = transform;
                
                mapcoll.ghostSprite = Instantiate(Resources.Load("GamePrefabs/UI/ghostSprite") as GameObject).transform;
                // Reparented under the ghost panel, then scale is forced back to one.
                mapcoll.ghostSprite.parent = ghostSpritePanel;
                mapcoll.ghostSprite.position = mapcoll.transform.position;
                mapcoll.ghostSprite.localScale = Vector3.one;

                mapcoll.EnableObject(true);
            }
        }

        Debug.Log("maxCreateMonsters :"+maxCreateMonsters);
        createPositionsRoot = mapsetprefabs.GetComponent<MapSet>().CreatePositions;
        // GetComponentsInChildren also returns the root itself, so the name filter keeps only the
        // spawn points.
        Transform[] childs = createPositionsRoot.GetComponentsInChildren<Transform>();
        for (int i = 0; i < childs.Length; i++)
        {
            if (childs[i].name.Contains("SpawnPos"))
            {
                createPositions.Add(childs[i]);
            }
        }

        // Started only after createPositions is filled, because AddMonster draws its spawn point
        // from that list.
        StartCoroutine(AutoCreateMonster());

        SingletonMono<GameEventController>.Instance.StartStageEvent(transform, StageClearData.StateClearType.EnemyAllClear);

        yield break;
    }

    /// <summary>
    /// 몬스터 정보를 json을 잃어서 Dictionary<string, GameTable> 으로 만듬
    /// </summary>
    void LoadTable()
    {
        JFxData userinfo = SingletonMono<UserData>.Instance.gameData.Dic("UserInfo");

        GameTable createPool = new GameTable();
        SingletonMono<UserData>.Instance.LoadGameTable(SingletonMono<UtilityMethod>.Instance.Format("map/createpoolobjects_{0}",userinfo.Str("selectmap")), createPool);

        for (int i = 0; i < createPool.table.Count; i++)
        {
            GameTable monsterInfo = new GameTable();
            string path = SingletonMono<UtilityMethod>.Instance.Format("Enemy/{0}", createPool[i, "names"]);
            SingletonMono<UserData>.Instance.LoadGameTable(path, monsterInfo, "stage_001");
            // Dictionary.Add throws if the pool table lists the same name twice.
            createMonsterTables.Add(createPool[i, "names"], monsterInfo);
        }
    }


    public void CreateMonster(string name, Vector3 position)
    {
        Transform mon = SpawnManager.Spawn("3DObjectpool", name, createdMonstersRoot);
		mon.position = position;

        // Relies on the pooled instance keeping Unity's "(Clone)" suffix; without it IndexOf
        // returns -1 and Substring throws.
        int startIndex = mon.name.IndexOf("(Clone)");
        string monName = mon.name.Substring(0, startIndex);
        mon.gameObject.GetComponent<MonsterData>().Create(createMonsterTables[monName]);
        mon.gameObject.GetComponent<MonsterDisplay>().Create(ui3dManager);
        mon.gameObject.GetComponent<MonsterControl>().Create(RemoveMonster);
        // The shield flag comes from the stage table entry for selectMap, which must exist.
        mon.GetComponent<MonsterDisplay>().shieldFx.SetActive(Table_Stage.Getins.pdic[selectMap].IsShield); 
        mon.gameObject.GetComponent<MonsterData>().shield = Table_Stage.Getins.pdic[selectMap].IsShield;

        creadtedMonsters.Add(mon.transform);
    }

    /// <summary>
    /// AutoCreateMonster 가 아직 생성할 몬스터 수
    /// </summary>
    int monsterCount = 0;

    /// <summary>
    /// 생성위치 랜덤으로
    /// </summary>
    /// <returns></returns>
    IEnumerator AutoCreateMonster()
    {
        // Counts down in monsterCount, so maxCreateMonsters itself stays unchanged, and spawns one
        // monster every createTime seconds.
        monsterCount = maxCreateMonsters;
        while (monsterCount > 0)
        {
            yield return new WaitForSeconds(createTime);
            AddMonster((int)Monster.normal);
            monsterCount--;
        }
    }


    public void AddMonster(int type)
    {
        // Random.Range with ints excludes the upper bound, so the index stays valid; an empty list
        // still gives 0 and the lookup fails.
        int spawnPositionNum = Random.Range(0, createPositions.Count);
        Transform mon = SpawnManager.EnemySpawn((SpawnManager.SpawnType)type,createdMonstersRoot);
        mon.position = createPositions[spawnPositionNum].position;

        int startIndex = mon.name.IndexOf("(Clone)");
        string monName = mon.name.Substring(0, startIndex);
        mon.gameObject.GetComponent<MonsterData>().Create(createMonsterTables[monName]);
        mon.gameObject.GetComponent<MonsterDisplay>().Create(ui3dManager);
        mon.gameObject.GetComponent<MonsterControl>().Create(RemoveMonster);
        mon.GetComponent<MonsterDisplay>().shieldFx.SetActive(Table_Stage.Getins.pdic[selectMap].IsShield);
        mon.gameObject.GetComponent<MonsterData>().shield = Table_Stage.Getins.pdic[selectMap].IsShield;

        creadtedMonsters.Add(mon.transform);
    }

    public void RemoveMonster(Transform mons)
    {
		creadtedMonsters.Remove (mons);

        // Completion fires when the list empties and AutoCreateMonster has no spawns left to make.
        if (0 >= creadtedMonsters.Count && 0 >= monsterCount)
        {
            SingletonMono<GameEventController>.Instance.CompleteStageEvent(transform, StageClearData.StateClearType.Complete);
        }

		// The monster is despawned after the completion check, so it is gone from the list before
		// the stage event runs.
		SpawnManager.Despawn ("3DObjectpool", mons);
    }
}

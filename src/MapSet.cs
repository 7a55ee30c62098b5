using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 맵 프리팹의 루트. 몬스터 생성 상자(컬리젼)들과 스폰 위치 루트를 EnemyManager 에 넘겨준다.
/// </summary>
public class MapSet : MonoBehaviour {
    /// <summary>
    /// 상자 오브젝트들. 이름이 boxposition 테이블의 positionname 과 같아야 한다.
    /// </summary>
    public List<Transform> createCollisions;
    /// <summary>
    /// 스폰 위치 루트. 이름에 "SpawnPos" 가 들어간 자식들이 스폰 위치다.
    /// </summary>
    public Transform CreatePositions;
}

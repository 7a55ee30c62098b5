using UnityEngine;
using System.Collections;

/// <summary>
/// 인게임 시작: 선택한 맵을 불러오고 플레이어, 메뉴, 몬스터, 플레이어 버튼을 만든다.
/// </summary>
public class CreateInGameProcess : MonoBehaviour {
    public Transform menuUIController;
    public Transform enemyManager;
    public Transform playerManager;
    public Transform playerButtonController;
    /// <summary>
    /// 맵 프리팹을 붙일 부모
    /// </summary>
    public Transform mapRoot;

    IEnumerator Start()
    {
        MainSystem.pInGameProcess = this;

        // 씬의 다른 Start (MenuUIController, UI_Option 등) 가 끝난 뒤에 만든다.
        yield return null;

        string selectmap = UserData.Instance.gameData.Dic("UserInfo").Str("selectmap");
        GameObject mapPrefab = Resources.Load("GamePrefabs/Maps/" + selectmap) as GameObject;
        Transform mapset = Instantiate(mapPrefab).transform;
        // 부모 아래에 프리팹의 로컬 위치로 붙인다.
        mapset.parent = mapRoot;
        mapset.localPosition = mapPrefab.transform.localPosition;

        playerManager.GetComponent<PlayerManager>().Create();
        menuUIController.GetComponent<MenuUIController>().Create(mapset);
        StartCoroutine(enemyManager.GetComponent<EnemyManager>().Create(mapset));
        playerButtonController.GetComponent<PlayerButtonController>().Create(menuUIController);

        Debug.Log("CreateInGameProcess : " + selectmap + " started");
    }
}

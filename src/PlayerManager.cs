/*
 * Builds one player object for each PLAYER row of the character table and puts it under the next
 * wait position. Each player gets a box collider, PlayerControl, PlayerDisplay, a hidden Dummy
 * child, a model chosen by armor and a damage value read from a weapon table. m_Controls and
 * m_Displays are filled in the same step, so one index names the same player in both lists and
 * matches its wait position. The remaining methods pass calls on to those lists by index or to
 * every player.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// PLAYER 캐릭터들을 대기 위치에 만들고, 버튼/아이템 스크립트가 쓰는 플레이어 조작을 모아 둔다.
/// </summary>
public class PlayerManager : MonoBehaviour {
    /// <summary>
    /// 플레이어 대기 위치 (3개)
    /// </summary>
    public List<Transform> waitPositions = new List<Transform>();

    /// <summary>
    /// 조준할 드래그 위치 (월드)
    /// </summary>
    public Vector3 m_DragPosition = Vector3.zero;

    private List<PlayerControl> m_Controls = new List<PlayerControl>();
    private List<PlayerDisplay> m_Displays = new List<PlayerDisplay>();

    /// <summary>
    /// Table_Char 의 PLAYER 캐릭터를 순서대로 대기 위치에 만든다. CreateInGameProcess 가 부른다.
    /// </summary>
    public void Create()
    {
        JFxData userInfo = UserData.Instance.gameData.Dic("UserInfo");
        JFxData userInven = UserData.Instance.gameData.Dic("UserInven");

        // index counts only PLAYER rows, so waitPositions needs at least that many entries;
        // otherwise the indexer throws ArgumentOutOfRangeException partway through.
        int index = 0;
        // Players are placed in the order pList.Values yields them. Rows of other types are
        // skipped and use no wait position.
        foreach (TableData_Char data in Table_Char.Getins.pList.Values)
        {
            if (!data.PlayerType.Equals("PLAYER"))
                continue;

            GameObject player = new GameObject(data.JsonIndex);
            player.transform.parent = waitPositions[index];
            player.transform.localPosition = Vector3.zero;

            BoxCollider coll = player.AddComponent<BoxCollider>();
            coll.isTrigger = false;
            // A solid, non-trigger box 60 units on each side, centred on the player because
            // localPosition is zero.
            coll.size = new Vector3(60f, 60f, 60f);

            PlayerControl control = player.AddComponent<PlayerControl>();
            PlayerDisplay display = player.AddComponent<PlayerDisplay>();

            // 방향 표시
            GameObject dummy = new GameObject("Dummy");
            dummy.transform.parent = player.transform;
            dummy.transform.localPosition = Vector3.zero;
            // The Dummy starts hidden, and the control gets it below as m_Dummy.
            dummy.SetActive(false);

            // 모델 (아머별)
            string modelPath = "GamePrefabs/Models/Players/" + data.JsonIndex + userInven.Str("armor");
            // The path is the prefix plus JsonIndex plus the inventory's armor string, joined with
            // no separator: JsonIndex "A" with armor "1" loads "GamePrefabs/Models/Players/A1". A
            // missing resource makes the cast give null, and Instantiate then fails.
            GameObject model = Instantiate(Resources.Load(modelPath) as GameObject);
            model.transform.parent = player.transform;
            model.transform.localPosition = Vector3.zero;

            // 데미지: Player/<JsonIndex><weapon> 테이블의 현재 레벨 줄
            GameTable playerTable = new GameTable();
            // The table name is "Player/" + JsonIndex + the weapon string, and the user's level
            // string is the third argument. The row's damage text must be a plain integer;
            // otherwise int.Parse throws FormatException and the remaining players are not built.
            UserData.Instance.LoadGameTable("Player/" + data.JsonIndex + userInven.Str("weapon"), playerTable, userInfo.Str("level"));
            control.damage = int.Parse(playerTable["damage"]);

            control.m_Dummy = dummy;
            control.m_Model = model.transform;
            control.m_Manager = this;

            m_Controls.Add(control);
            m_Displays.Add(display);
            index++;
        }

        Debug.Log("PlayerManager : created " + m_Controls.Count + " players");
    }

    public int Size()
    {
        return m_Controls.Count;
    }

    public PlayerControl GetControls(int index)
    {
        return m_Controls[index];
    }

    public List<PlayerControl> GetControlsAll()
    {
        // Returns the live list, not a copy, so a caller's changes show up in the manager.
        return m_Controls;
    }

    /// <summary>
    /// 드래그 위치(이 오브젝트 기준 로컬)를 월드로 바꿔 둔다. 플레이어들이 이 위치를 조준한다.
    /// </summary>
    public void HitDragPostion(Vector3 pos)
    {
        // Only this object's position is added; its rotation and scale are ignored. A pos of
        // (1,0,0) with this object at (5,2,0) gives (6,2,0).
        m_DragPosition = pos + transform.position;
    }

    /// <summary>
    /// index 번 플레이어를 자기 대기 위치 아래로 되돌린다.
    /// </summary>
    public void SetParentCreateWaitPosition(Transform parent, int index)
    {
        m_Controls[index].transform.parent = waitPositions[index];
    }

    public void ChangeAllPlayer(PlayerDisplay.ModelState state)
    {
        for (int i = 0; i < m_Displays.Count; i++)
            m_Displays[i].SetModelState(state);
    }

    public void AllPlayerEffect(Transform effectPrefab, bool attach)
    {
        for (int i = 0; i < m_Displays.Count; i++)
        {
            // With attach false, the same prefab is detached from every player instead.
            if (attach)
                m_Displays[i].AttachEffect(effectPrefab);
            else
                m_Displays[i].DetachEffect(effectPrefab);
        }
    }

    public void AttachPlayerEffect(int index, Transform effectPrefab)
    {
        m_Displays[index].AttachEffect(effectPrefab);
    }

    public void DetachPlayerEffect(int index, Transform effectPrefab)
    {
        m_Displays[index].DetachEffect(effectPrefab);
    }
}

/*
 * Loads the selected map's missions from a table and fills the mission sprites and popups from
 * them. Each mission is registered with GameEventController; when a mission finishes,
 * ClearMissionPopup shows the clear popup, greys that mission and credits its reward through
 * MenuUIController.SetMoneyMenu. missionSprites, missionPopup and missionDatas are parallel lists
 * matched by index.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

#region 미션 데이터 클래스
[Serializable]
public class MissionData {
    public int missionIndex;
    public string targetSpriteName;
    public MissionClearType clearType;
    public int clearCount;
    public int rewardCount;
    public RewardType rewardType;
    public int stringTableIndex;

    public enum MissionClearType { EnemyClear }
    /// <summary>
    /// These names are also used as text: as the reward sprite name and as the "MoneyMenu" key
    /// prefix, e.g. "chip" becomes "chipcount".
    /// </summary>
    public enum RewardType { coin, chip, bead }
}
#endregion

public class MissionUIController : MonoBehaviour {

    public Transform missionClearPopup;

    public List<Transform> missionSprites = new List<Transform>();
    public List<Transform> missionPopup = new List<Transform>();
    public List<MissionData> missionDatas = new List<MissionData>();

    public void Create(Transform mapsetprefabs) {
        #region 미션 초기화 & 팝업 갱신
        CreateMissionData();

        // The loop is bounded by missionSprites.Count, so missionDatas and missionPopup need at
        // least as many entries, and extra table rows are never registered.
        for (int i = 0; i < missionSprites.Count; i++) {
            // Renaming the sprite to missionIndex is how ClearMissionPopup finds it later.
            missionSprites[i].name = missionDatas[i].missionIndex.ToString();
            missionSprites[i].GetComponent<UISprite>().spriteName = missionDatas[i].targetSpriteName;

            var childrents = missionPopup[i].GetComponentsInChildren<Transform>();
            for (int j = 0; j < childrents.Length; j++) {
                if (childrents[j].name.Equals("MonsterSprite")) {
                    childrents[j].GetComponent<UISprite>().spriteName = missionDatas[i].targetSpriteName;
                }
                else if (childrents[j].name.Equals("ClearLabel")) {
                    // The string table entry is used as a format, with clearCount filling {0}.
                    childrents[j].GetComponent<UILabel>().text = SingletonMono<UtilityMethod>.Instance.Format(Table_String.Getins.GetString(missionDatas[i].stringTableIndex), missionDatas[i].clearCount);
                }
                else if (childrents[j].name.Equals("RewardLabel")) {
                    childrents[j].GetComponent<UILabel>().text = SingletonMono<UtilityMethod>.Instance.Format("x{0}", missionDatas[i].rewardCount);
                }
            }

            SingletonMono<GameEventController>.Instance.PushMissionEvent(missionDatas[i]);
        }
        #endregion
    }

    private void CreateMissionData() {
        var tempData = SingletonMono<UserData>.Instance.gameData.Dic("UserInfo");

        GameTable table = new GameTable();
        // The table path is "map/mapmission_" followed by the stored selectmap value.
        SingletonMono<UserData>.Instance.LoadGameTable(SingletonMono<UtilityMethod>.Instance.Format("map/mapmission_{0}", tempData.Str("selectmap")), table);

        for (int i = 0; i < table.table.Count; i++) {
            MissionData temp = new MissionData();

            temp.missionIndex = int.Parse(table[i, "missionindex"]);
            temp.targetSpriteName = table[i, "targetspritename"];

            string[] tempclearTypeString = Enum.GetNames(typeof(MissionData.MissionClearType));
            for (int j = 0; j < tempclearTypeString.Length; j++) {
                // The text is matched to enum names, and the position j is cast to the enum; this
                // works because the values run 0..n-1 in declaration order. An unmatched name
                // leaves the first value.
                if (table[i, "cleartype"].Equals(tempclearTypeString[j])) {
                    temp.clearType = (MissionData.MissionClearType)j;
                    break;
                }
            }

            temp.clearCount = int.Parse(table[i, "clearcount"]);
            temp.rewardCount = int.Parse(table[i, "rewardcount"]);

            string[] tempRewardTypeString = Enum.GetNames(typeof(MissionData.RewardType));
            for (int j = 0; j < tempRewardTypeString.Length; j++) {
                if (table[i, "rewardtype"].Equals(tempRewardTypeString[j])) {
                    temp.rewardType = (MissionData.RewardType)j;
                    break;
                }
            }

            temp.stringTableIndex = int.Parse(table[i, "stringtableindex"]);

            missionDatas.Add(temp);
        }
    }

    public void ClearMissionPopup(MissionData data) {
        // Shows the popup first, then fills its MonsterSprite, RewardSprite and RewardLabel
        // children by name.
        transform.parent.GetComponent<MenuUIController>().uiControl.EnableGameObject(missionClearPopup.gameObject);

        var childrents = missionClearPopup.GetComponentsInChildren<Transform>();

        for (int i = 0; i < childrents.Length; i++) {
            if (childrents[i].name.Equals("MonsterSprite")) {
                childrents[i].GetComponent<UISprite>().spriteName = data.targetSpriteName;
            }
            else if (childrents[i].name.Equals("RewardSprite")) {
                childrents[i].GetComponent<UISprite>().spriteName = data.rewardType.ToString();
            }
            else if (childrents[i].name.Equals("RewardLabel")) {
                childrents[i].GetComponent<UILabel>().text = SingletonMono<UtilityMethod>.Instance.Format("x{0}", data.rewardCount);
            }
        }

        for (int i = 0; i < missionSprites.Count; i++) {
            // Matches the name set to missionIndex in Create, and greys only the first match.
            if (missionSprites[i].name.Equals(data.missionIndex.ToString())) {
                missionSprites[i].GetComponent<UISprite>().color = Color.gray;
                missionPopup[i].FindChild("ClearBG").gameObject.SetActive(true);
                break;
            }
        }


        // The reward type name becomes the currency key, and the amount is added and saved.
        transform.parent.GetComponent<MenuUIController>().SetMoneyMenu(data.rewardType.ToString(), data.rewardCount);

        SoundMng.GetIns.PlaySFX(11);
    }
}

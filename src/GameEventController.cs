/*
 * Acts as a singleton that routes gameplay events between controllers. Stage objectives are
 * registered per Transform, and the stage is cleared when every remaining entry is Complete.
 * Missions pushed by MissionUIController are counted down by enemy names and popped into the
 * mission clear popup. Monster, quest and level-up calls are passed straight to their controllers.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageClearData {
    public Transform registTr;
    public StateClearType type = StateClearType.Wait;
    /// <summary>
    /// The numeric values matter: CompleteStageEvent treats only Complete (0) as cleared.
    /// </summary>
    public enum StateClearType { Complete = 0 , Wait = 1, EnemyAllClear = 2 }
}

public class GameEventController : SingletonMono<GameEventController> {
    public Transform menuUIController;
    public Transform missionUIController;
    public Transform questUIController;
    public Transform enemyManager;

    private List<MissionData> missions = new List<MissionData>();

    private List<StageClearData> stagedatas = new List<StageClearData>();

    public void StartStageEvent(Transform registdata, StageClearData.StateClearType type) {
        for (int i = 0; i < stagedatas.Count; i++) {
            // A Transform already registered is ignored, so its first type stays.
            if (stagedatas[i].registTr.Equals(registdata)) {
                return;
            }
        }

        StageClearData data = new StageClearData();
        data.registTr = registdata;
        data.type = type;
        stagedatas.Add(data);
    }

    public void CompleteStageEvent(Transform registdata, StageClearData.StateClearType type) {
        int removeindex = -1;
        bool isClear = true;
        int clearvalue = 0;

        // The matching entry is updated before its type is compared, so the caller's type counts.
        // For example, completing one of two entries while the other is Wait (1) leaves isClear
        // false.
        for (int i = 0; i < stagedatas.Count; i++) {
            if (stagedatas[i].registTr.Equals(registdata)) {
                stagedatas[i].type = type;
                removeindex = i;
            }
            if ((int)stagedatas[i].type > clearvalue) {
                isClear = false;
            }
        }
        // If registdata was never registered, removeindex is still -1 and RemoveAt throws
        // ArgumentOutOfRangeException.
        stagedatas.RemoveAt(removeindex);

        if (isClear) {
            menuUIController.GetComponent<MenuUIController>().GameClear();
        }

    }

    public void PushMissionEvent(MissionData data) {
        missions.Add(data);
    }

    private void PopMissionEvent(MissionData data) {
        missionUIController.GetComponent<MissionUIController>().ClearMissionPopup(data);
        missions.Remove(data);
    }

    public void MissionTargetCall(string name) {
        // The name must contain "(Clone)", or IndexOf returns -1 and Substring throws; "X(Clone)"
        // becomes "X".
        int filterindex = name.IndexOf("(Clone)");
        string sprite = name.Substring(0, filterindex);

        for (int i = 0; i < missions.Count; i++) {
            // Only the first matching EnemyClear mission is decremented per call, and it is popped
            // once its count reaches zero.
            if (missions[i].targetSpriteName.Equals(sprite) && missions[i].clearType == MissionData.MissionClearType.EnemyClear) {
                missions[i].clearCount -= 1;
                if (missions[i].clearCount <= 0) {
                    PopMissionEvent(missions[i]);
                }
                break;
            }
        }
    }

    public void AddMonster(int type) {
        enemyManager.GetComponent<EnemyManager>().AddMonster(type);
    }

    public void QuestMissionCall(QuestUIController.CollectionItemType type, int count) {
        questUIController.GetComponent<QuestUIController>().AddQuestCountEvent(type, count);
    }

    public void LevelUpComplete(int startlevel, int levelupcount) {
        menuUIController.GetComponent<MenuUIController>().LevelUpPopup(startlevel, levelupcount);
    }
}

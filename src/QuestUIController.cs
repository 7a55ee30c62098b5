/*
 * Runs a cycle of timed collection quests backed by the InGame/Quest save data and the quest
 * table. Create resumes a quest in progress or schedules the next one; NextQuest waits a delay
 * from the QuestQueue list, then NextQuestTime picks the queued table row, advances the queue
 * indices and calls QuestStartEvent, which stores a finish time and starts the RefreshRewardTime
 * countdown. Progress arrives through AddQuestCountEvent; reaching the maximum calls
 * QuestComplete, while the countdown running out calls QuestTimeOver. Both lead to EndQuest, which
 * resets the saved quest and calls NextQuest again, closing the loop. Save data is written after
 * each change so a restart resumes from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestUIController : MonoBehaviour
{
    public Transform questMenuIconRoot;
    public Transform questMenuPopupRoot;
    public Transform rewardtimeLabel;
    public Transform questcountLabel;
    public Transform descriptionLabel;
    public Transform rewardCountLable;
    public Transform rewardSprite;
    public Transform completeButton;

    public Transform[] questcharSprite = new Transform[2];
    public List<Transform> atlas = new List<Transform>();

    /// <summary>
    /// questCount mirrors the saved questcount; questMaxCount comes from the row's maxcount column.
    /// </summary>
    int questCount;
    int questMaxCount;

    public enum QuestMissionType
    {
        chipcollection, mapkeycollection
    }
    public QuestMissionType questType;

    public enum CollectionItemType
    {
        None, MonsterChip, MonsterNextMapKey, EventMonster
    }
    public CollectionItemType collectionItemType;

    JFxData questData;
    public GameTable questTable = new GameTable();

    public enum Index
    {
        index, questspritename, collectiontarget, collectionitemtype
    }

    /// <summary>
    /// Handles are kept so that restarting a coroutine first stops the earlier run instead of
    /// leaving two running.
    /// </summary>
    Coroutine refreshrewardtime;
    Coroutine nextquesttime;
    Coroutine addeventmonster;

    public void Create()
    {
        questData = UserData.Instance.gameData.Dic("InGame").Dic("Quest");
        UserData.Instance.LoadGameTable("quest", questTable);

        // Any isquest value other than "true" counts as no active quest, and the next one is
        // scheduled.
        if (questData.Str("isquest").Equals("true"))
        {
            questMenuIconRoot.gameObject.SetActive(true);
            SetQuestData();

            if (refreshrewardtime != null)
                StopCoroutine(refreshrewardtime);
            refreshrewardtime = StartCoroutine(RefreshRewardTime());
        }
        else
        {
            questMenuIconRoot.gameObject.SetActive(false);
            questMenuPopupRoot.gameObject.SetActive(false);

            NextQuest();
        }
    }

    /// <summary>
    /// Starts the quest whose row NextQuestTime stored in questindex. The finish time is now plus
    /// the processtime column read as H:M:S, e.g. 01:30:00 gives now plus 1 h 30 min; it is saved
    /// in the yyyy-MM-dd,HH:mm:ss form that RefreshRewardTime parses back.
    /// </summary>
    public void QuestStartEvent()
    {
        questMenuIconRoot.gameObject.SetActive(true);

        questCount = 0;
        questData.AddStr("isquest", "true");
        questData.AddStr("questcount", questCount.ToString());
        SetQuestData();

        string[] processtimestr = questTable["processtime"].Split(':');
        System.DateTime currenttime = System.DateTime.Now;
        System.DateTime finishtime = currenttime.Add(new System.TimeSpan(
            int.Parse(processtimestr[0]), int.Parse(processtimestr[1]), int.Parse(processtimestr[2])));

        questData.AddStr("questfinishtime", finishtime.ToString("yyyy-MM-dd,HH:mm:ss"));
        UserData.Instance.SaveGameData();

        refreshrewardtime = StartCoroutine(RefreshRewardTime());
    }

    private void SetQuestData()
    {
        TweenPosition tween = questMenuIconRoot.GetComponent<TweenPosition>();
        tween.enabled = true;
        tween.ResetToBeginning();
        tween.PlayForward();

        string index = questData.Str("questindex");
        questCount = int.Parse(questData.Str("questcount"));

        // Selects the current row, so the single-key questTable lookups below read it.
        questTable.SetDefaultIndex(int.Parse(index));
        questcharSprite[0].GetComponent<UISprite>().spriteName = questTable["questspritename"];
        questcharSprite[1].GetComponent<UISprite>().spriteName = questTable["questspritename"];

        // Matches the row's text against the enum names; position i equals the enum value because
        // the enum uses default numbering, and with no match the previous type is kept.
        string[] ctypenames = System.Enum.GetNames(typeof(CollectionItemType));
        for (int i = 0; i < ctypenames.Length; i++)
        {
            if (questTable["collectionitemtype"].Equals(ctypenames[i]))
            {
                collectionItemType = (CollectionItemType)i;
                break;
            }
        }

        if (collectionItemType == CollectionItemType.EventMonster)
        {
            if (addeventmonster != null)
                StopCoroutine(addeventmonster);
            addeventmonster = StartCoroutine(AddEventMonster());
        }

        questMaxCount = int.Parse(questTable["maxcount"]);
        questcountLabel.GetComponent<UILabel>().text =
            UtilityMethod.Instance.Format("{0}/{1}", questCount, questMaxCount);

        // The description comes from the string table entry named by stringindex, with the maximum
        // count filled in as its first argument.
        string desctext = UtilityMethod.Instance.Format(
            Table_String.Getins.GetString(int.Parse(questTable["stringindex"])), questMaxCount);
        descriptionLabel.GetComponent<UILabel>().text = desctext;

        rewardCountLable.GetComponent<UILabel>().text =
            UtilityMethod.Instance.Format("x{0}", questTable["rewardcount"]);

        // The reward atlas is found by GameObject name; with no match the sprite keeps its current
        // atlas.
        for (int i = 0; i < atlas.Count; i++)
        {
            if (atlas[i].name.Equals(questTable["rewardatlas"]))
            {
                rewardSprite.GetComponent<UISprite>().atlas = atlas[i].GetComponent<UIAtlas>();
                break;
            }
        }
        rewardSprite.GetComponent<UISprite>().spriteName = questTable["rewardsprite"];

        //complete button 
        completeButton.GetComponent<BoxCollider>().enabled = false;
        // The button stays grey with its collider off until QuestComplete turns it white and
        // clickable.
        completeButton.GetComponent<UISprite>().color = Color.gray;
        completeButton.FindChild("Label").GetComponent<UILabel>().color = Color.gray;
    }

    /// <summary>
    /// Spawns ten event monsters, each after a random 5 to 20 second wait, until EndQuest stops it.
    /// </summary>
    IEnumerator AddEventMonster()
    {
        int count = 10;
        while (count > 0)
        {
            yield return new WaitForSeconds(Random.Range(5.0f, 20.0f));
            GameEventController.Instance.AddMonster((int)EnemyManager.Monster.eventmonster);
            count--;
        }
    }

    /// <summary>
    /// The finish time is read once; then each second the loop ends the quest if it was marked over
    /// or its time ran out, and otherwise shows the remaining time. TimeSpan.Hours leaves out whole
    /// days, so 1 day 2 h 5 min shows 02:05:00.
    /// </summary>
    IEnumerator RefreshRewardTime()
    {
        System.DateTime currenttime = System.DateTime.Now;
        System.DateTime finishtime = System.DateTime.Parse(questData.Str("questfinishtime"));
        while (true)
        {
            if (questData.Str("isquest").Equals("false"))
            {
                QuestTimeOver();
                break;
            }

            currenttime = System.DateTime.Now;
            System.TimeSpan finishgap = finishtime - currenttime;
            if (finishgap <= System.TimeSpan.Zero)
            {
                QuestTimeOver();
                break;
            }

            string timeLabel = UtilityMethod.Instance.Format(
                "{0:00}:{1:00}:{2:00}", finishgap.Hours, finishgap.Minutes, finishgap.Seconds);

            rewardtimeLabel.GetComponent<UILabel>().text = timeLabel;

            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Counts only while a quest is active and the item type matches. The count may pass the
    /// maximum: with a maximum of 10 and 9 collected, adding 3 gives 12 and completes the quest.
    /// </summary>
    public void AddQuestCountEvent(CollectionItemType type, int count)
    {
        if (questData.Str("isquest").Equals("true") && collectionItemType == type)
        {
            questCount += count;
            questcountLabel.GetComponent<UILabel>().text =
            UtilityMethod.Instance.Format("{0}/{1}", questCount, questMaxCount);

            questData.AddStr("questcount", questCount.ToString());
            UserData.Instance.SaveGameData();

            if (questCount >= questMaxCount)
            {
                QuestComplete();
            }
        }
    }

    /// <summary>
    /// The savegamedata column holds a section and key joined by a dot; rewardcount is added to the
    /// value stored there, e.g. 4 plus a reward of 2 saves 6.
    /// </summary>
    private void QuestComplete()
    {
        //reward
        string[] rewardpath = questTable["savegamedata"].Split('.');
        JFxData userRewarddata = UserData.Instance.gameData.Dic(rewardpath[0]);
        int count = int.Parse(userRewarddata.Str(rewardpath[1])) + int.Parse(questTable["rewardcount"]);
        userRewarddata.AddStr(rewardpath[1], count.ToString());
        UserData.Instance.SaveGameData();

        questMenuIconRoot.gameObject.SetActive(false);
        transform.parent.GetComponent<MenuUIController>().uiControl.EnableGameObject(questMenuPopupRoot.gameObject);

        completeButton.GetComponent<BoxCollider>().enabled = true;
        completeButton.GetComponent<UISprite>().color = Color.white;
        completeButton.FindChild("Label").GetComponent<UILabel>().color = Color.white;

        transform.parent.GetComponent<MenuUIController>().RefreshUI();
        SoundMng.GetIns.PlaySFX(SoundMng.List.QUEST_COMPLETE);
        // Stopped before EndQuest sets isquest to false, so the countdown does not also run
        // QuestTimeOver.
        StopCoroutine(refreshrewardtime);
        EndQuest();
    }

    public void GameQuit()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Ends a quest without a reward, hiding both the icon and the popup.
    /// </summary>
    public void QuestTimeOver()
    {
        questMenuIconRoot.gameObject.SetActive(false);
        questMenuPopupRoot.gameObject.SetActive(false);

        EndQuest();
    }

    /// <summary>
    /// Shared by completion and timeout: stops spawning, rewinds the icon tween, saves count 0 and
    /// isquest false, then schedules the next quest. isquest must be false first, since
    /// NextQuestTime only proceeds in that state.
    /// </summary>
    private void EndQuest()
    {
        if (addeventmonster != null)
            StopCoroutine(addeventmonster);

        TweenPosition tween = questMenuIconRoot.GetComponent<TweenPosition>();
        tween.enabled = false;
        tween.ResetToBeginning();

        questCount = 0;
        questData.AddStr("questcount", "0");
        questData.AddStr("isquest", "false");
        UserData.Instance.SaveGameData();
        NextQuest();
    }

    /// <summary>
    /// The wait comes from nextquestwaits at loopindex, e.g. waits of 30 and 60 with loopindex 1
    /// give 60 seconds.
    /// </summary>
    private void NextQuest()
    {
        JFxData queue = UserData.Instance.gameData.Dic("InGame").Dic("QuestQueue");
        int loopindex = int.Parse(queue.Str("loopindex"));
        string[] nextquestwaits = queue.List("nextquestwaits");

        if (nextquesttime != null)
            StopCoroutine(nextquesttime);
        nextquesttime = StartCoroutine(NextQuestTime(float.Parse(nextquestwaits[loopindex])));
    }

    IEnumerator NextQuestTime(float waittime)
    {
        // Checked before waiting, so if a quest is already active this run ends without starting
        // one.
        if (questData.Str("isquest").Equals("false"))
        {
            yield return new WaitForSeconds(waittime);
            JFxData questQueueData = UserData.Instance.gameData.Dic("InGame").Dic("QuestQueue");
            questData.AddStr("questindex", questQueueData.Str("nextquestindex"));

            // Advances the queued row, wrapping at the table size: with 4 rows, 3 becomes 0.
            int tableindex = int.Parse(questQueueData.Str("nextquestindex"));
            tableindex += 1;
            tableindex %= questTable.table.Count;
            questQueueData.AddStr("nextquestindex", tableindex.ToString());

            int loopindex = int.Parse(questQueueData.Str("loopindex"));
            int looplength = int.Parse(questQueueData.Str("looplength"));
            // NextQuest indexes nextquestwaits with loopindex, so looplength must not exceed that
            // list's length.
            loopindex += 1;
            loopindex %= looplength;
            questQueueData.AddStr("loopindex", loopindex.ToString());
            UserData.Instance.SaveGameData();

            QuestStartEvent();
        }
    }
}

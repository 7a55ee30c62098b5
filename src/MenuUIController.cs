/*
 * Runs the in-game menu: Create loads "MoneyMenu" data, builds the mission, quest, buff and
 * scroll-purchase controllers and refreshes the UI. Start wires the button handlers and takes
 * optionPanel from LobbyMain. The mapae item wakes all players for 60 seconds with an effect and a
 * music change. The sotang item queues every live monster, which FixedUpdate then kills one per
 * physics step. Level-up rewards are shown one popup per level, and GameOver, GameClear and
 * GameQuit end the round.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

public class MenuUIController : MonoBehaviour {
    public UIControl uiControl;
    public Transform optionPanel;

    private JFxData moneyMenuData;

    public Transform gameoverSprite;
    public Transform gameclearSprite;
    public Transform levelUPSprite;

    #region 맵에 player를 다 잡히게 하는 아이템 변수

    public Transform mapaeSprite;

    /// <summary>
    /// True from a mapae press until TimeOutMapae finishes 60 seconds later.
    /// </summary>
    public bool useMapaeItem = false;

    public Transform mapaeEffectPrefab;
    public Transform mapaeActiveEffectPrefab;

    #endregion

    #region 맵에 뿌려진 monster를 다 잡히게 하는 아이템 변수

    public Transform sotangSprite;

    public Transform sotangActiveEffectPrefab;
    public Transform sotangEffectPrefab;

    #endregion

    #region 미션UI 컨트롤러 프리팹 및 변수

    public Transform missionUIController;

    #endregion

    #region 퀘스트UI 컨트롤러 프리팹 및 변수

    public Transform questUIController;

    #endregion

    #region 캐릭터 버프UI 컨트롤러 프리팹 및 변수

    public Transform buffCharUIController;

    #endregion

    #region 스크롤 구매 팝업 UI 컨트롤러 프리팹 및 변수

    public Transform slidePurchasePopupUIController;

    #endregion

    public Transform playerManager;
    public Transform enemyManager;

    /// <summary>
    /// Filled by ActiveEffectSotang and drained one monster per FixedUpdate.
    /// </summary>
    private List<Transform> tempremoveMonsters = new List<Transform>();

    public void Create(Transform mapsetprefabs) {
        moneyMenuData = SingletonMono<UserData>.Instance.gameData.Dic("MoneyMenu");

        gameoverSprite.gameObject.SetActive(false);
        gameclearSprite.gameObject.SetActive(false);

        // 미션 생성.
        missionUIController.GetComponent<MissionUIController>().Create(mapsetprefabs);
        // 퀘스트 생성.
        questUIController.GetComponent<QuestUIController>().Create();
        // 버프 생성.
        buffCharUIController.GetComponent<BuffCharUIController>().Create();
        // 스크롤 구매 UI 생성.
        slidePurchasePopupUIController.GetComponent<SlidePurchasePopupUIController>().Create();

        // RefreshUI reads optionPanel, so that field must already hold a panel when Create runs.
        RefreshUI();
    }

    public void Start() {
        // 버튼 이벤트 등록.
        SingletonMono<UtilityMethod>.Instance.AddOnClickEvent(OnPressActiveMapae, mapaeSprite.GetComponent<UIButton>());
        SingletonMono<UtilityMethod>.Instance.AddOnClickEvent(OnPressLevelUpComplete, levelUPSprite.FindChild("Button").GetComponent<UIButton>());
        SingletonMono<UtilityMethod>.Instance.AddOnClickEvent(OnPressActiveSotang, sotangSprite.GetComponent<UIButton>());

        // 게임오버, 게임클리어 버튼 이벤트.
        SingletonMono<UtilityMethod>.Instance.AddOnClickEvent(GameQuit, gameoverSprite.FindChild("button").GetComponent<UIButton>());
        SingletonMono<UtilityMethod>.Instance.AddOnClickEvent(GameQuit, gameclearSprite.FindChild("button").GetComponent<UIButton>());

        // Replaces any inspector value with the lobby's option panel.
        optionPanel = LobbyMain.m_pOption.transform;
    }

    public void SetMoneyMenu(string typename, int valuecount) {
        // The key is built as "<typename>count", e.g. "coin" becomes "coincount"; valuecount may
        // be negative, and the key must already hold a number for int.Parse.
        var keyname = SingletonMono<UtilityMethod>.Instance.Format("{0}count", typename);
        int currentcount = int.Parse(moneyMenuData.Str(keyname));
        currentcount += valuecount;

        moneyMenuData.AddStr(keyname, currentcount.ToString());
        SingletonMono<UserData>.Instance.SaveGameData();

        RefreshUIMoneyMenu();
    }

    // 마나, 버프데이터 UI를 갱신.
    public void RefreshUIMoneyMenu() {
        optionPanel.GetComponent<UI_Option>().UpdateJsonData();
    }

    // 아이템, 마나, 버프데이터 UI를 갱신.
    public void RefreshUI() {
        RefreshUIMoneyMenu();
        RefreshMapaeUI();
        RefreshSotangUI();

        buffCharUIController.GetComponent<BuffCharUIController>().RefreshUI();
    }

    #region 아이템 갱신 메서드 & 이벤트
    private void RefreshMapaeUI() {
        var tempData = SingletonMono<UserData>.Instance.gameData.Dic("UserInfo");
        var count = int.Parse(tempData.Str("mapae"));

        // 보유 아이템 카운트가 0보다 크면 아이템을 생성하고, 작거나 같으면 아이템을 보여주지 않는다.
        if (count > 0) {
            mapaeSprite.gameObject.SetActive(true);
            mapaeSprite.transform.FindChild("Label").GetComponent<UILabel>().text = "x" + count.ToString();
        }
        else {
            mapaeSprite.gameObject.SetActive(false);
        }
    }

    private void RefreshSotangUI() {
        var tempData = SingletonMono<UserData>.Instance.gameData.Dic("UserInfo");
        var count = int.Parse(tempData.Str("sotang"));

        // 보유 아이템 카운트가 0보다 크면 아이템을 생성하고, 작거나 같으면 아이템을 보여주지 않는다.
        if (count > 0) {
            sotangSprite.gameObject.SetActive(true);
            sotangSprite.transform.FindChild("Label").GetComponent<UILabel>().text = "x" + count.ToString();
        }
        else {
            sotangSprite.gameObject.SetActive(false);
        }
    }

    public void OnPressActiveMapae() {
        var tempData = SingletonMono<UserData>.Instance.gameData.Dic("UserInfo");
        var count = int.Parse(tempData.Str("mapae"));

        if (count > 0) {
            // A press with a count of zero does nothing at all.
            useMapaeItem = true;
            // 아이템을 사용하면 값을 갱신.
            count -= 1;
            tempData.AddStr("mapae", count.ToString());

            // 사용후 데이터 파일 저장.
            SingletonMono<UserData>.Instance.SaveGameData();

            var tempPlayer = playerManager.GetComponent<PlayerManager>();

            var effect = SpawnManager.Spawn("3DEffectpool", mapaeActiveEffectPrefab.name);
            effect.localPosition = mapaeActiveEffectPrefab.localPosition;
            effect.localRotation = mapaeActiveEffectPrefab.localRotation;

            StartCoroutine(DespawnMapae(2.0f, effect));

            // 버튼을 비활성화.
            mapaeSprite.GetComponent<UISprite>().color = Color.gray;
            // The button is disabled before RefreshMapaeUI runs; that refresh only shows or hides
            // it, so it stays grey until TimeOutMapae.
            mapaeSprite.GetComponent<BoxCollider>().enabled = false;

            RefreshMapaeUI();

            tempPlayer.ChangeAllPlayer(PlayerDisplay.ModelState.Awake);
            tempPlayer.AllPlayerEffect(mapaeEffectPrefab, true);

            SoundMng.GetIns.StopBGM();
            SoundMng.GetIns.PlayBGM(6, true);

            // Background track 6 plays while the effect lasts, and TimeOutMapae switches back to
            // track 1.
            StartCoroutine(TimeOutMapae(60.0f, tempPlayer));
        }
    }

    IEnumerator DespawnMapae(float waitTime, Transform effect) {
        // 일정시간이 지나면 이펙트 비활성화.
        yield return new WaitForSeconds(waitTime);
        SpawnManager.Despawn("3DEffectpool", effect);
    }

    IEnumerator TimeOutMapae(float waitTime, PlayerManager manager) {
        // 일정시간이 지나면 효과 비활성.
        yield return new WaitForSeconds(waitTime);
        useMapaeItem = false;

        // 버튼 활성화.
        mapaeSprite.GetComponent<UISprite>().color = Color.white;
        mapaeSprite.GetComponent<BoxCollider>().enabled = true;

        // 전체 플레이어 일반형으로 조정.
        manager.ChangeAllPlayer(PlayerDisplay.ModelState.Normal);
        manager.AllPlayerEffect(mapaeEffectPrefab, false);

        SoundMng.GetIns.StopBGM();
        SoundMng.GetIns.PlayBGM(1, true);
    }

    public void OnPressActiveSotang() {
        // The effect and sound play at once, but the sotang count is checked and spent only one
        // second later in ActiveEffectSotang.
        var effect = SpawnManager.Spawn("3DEffectpool", sotangActiveEffectPrefab.name);
        var position = effect.localPosition;
        position.y = 1.0f;
        effect.localPosition = position;

        SoundMng.GetIns.PlaySFX(9);

        // Player 이펙트가 시작되고 1초후 적이 사라진다.
        StartCoroutine(ActiveEffectSotang(1.0f));
        // The effect is returned to the pool after 2 seconds, one second after the monsters are
        // queued.
        StartCoroutine(DeActiveEffectSotang(2.0f, effect));
    }

    IEnumerator ActiveEffectSotang(float waitTime) {
        yield return new WaitForSeconds(waitTime);

        var tempData = SingletonMono<UserData>.Instance.gameData.Dic("UserInfo");
        var count = int.Parse(tempData.Str("sotang"));

        if (count > 0) {
            count -= 1;
            tempData.AddStr("sotang", count.ToString());
            SingletonMono<UserData>.Instance.SaveGameData();

            // 보유 몬스터 삭제.
            EnemyManager tempEnemy = enemyManager.GetComponent<EnemyManager>();

            int i = 0;
            // Monsters are copied into the queue instead of being damaged here, and FixedUpdate
            // handles them one per step.
            while (i < tempEnemy.creadtedMonsters.Count) {
                tempremoveMonsters.Add(tempEnemy.creadtedMonsters[i]);
                i++;
            }

            RefreshSotangUI();
        }
    }

    IEnumerator DeActiveEffectSotang(float waitTime, Transform effect) {
        yield return new WaitForSeconds(waitTime);
        SpawnManager.Despawn("3DEffectpool", effect);
    }
    #endregion

    #region 레벨업 보상UI
    // 레벨업 보상 UI 출력.
    public void LevelUpPopup(int startlevel, int levelupcount) {
        StartCoroutine(LevelupPopupProcess(startlevel, levelupcount));
    }

    // 레벨업 보상에 대한 처리.
    public void OnPressLevelUpComplete() {
        uiControl.DisableGameObject(levelUPSprite.gameObject);
    }

    // 플레이어 레벨 연산 및 보상 처리.
    IEnumerator LevelupPopupProcess(int startlevel, int levelupcount) {
        // Each loop pass waits until the popup is closed through OnPressLevelUpComplete, then
        // applies one level. For example, startlevel 3 with levelupcount 2 shows level 4's reward,
        // waits for the close, then shows level 5's. Between checks it polls every 0.1 s.
        int nextlevel = startlevel;
        var tempData = SingletonMono<UserData>.Instance.gameData.Dic("MoneyMenu");

        while (levelupcount > 0) {
            if (!levelUPSprite.gameObject.activeSelf) {
                levelupcount -= 1;
                nextlevel += 1;
                // coinmax becomes the new level's CoinMax, and coincount is raised to it if lower.
                tempData.AddStr("coinmax", Table_Level.Getins.pDic[nextlevel].CoinMax.ToString());
                if (int.Parse(tempData.Str("coincount")) < Table_Level.Getins.pDic[nextlevel].CoinMax)
                    tempData.AddStr("coincount", Table_Level.Getins.pDic[nextlevel].CoinMax.ToString());

                levelUPSprite.FindChild("RewardSprite").GetComponent<UISprite>().spriteName = Table_Level.Getins.pDic[nextlevel].RewardSprite;
                levelUPSprite.FindChild("RewardLabel").GetComponent<UILabel>().text = SingletonMono<UtilityMethod>.Instance.Format("x{0}", Table_Level.Getins.pDic[nextlevel].RewardCount);

                // 보상 저장.
                string[] path = Table_Level.Getins.pDic[nextlevel].SavePath.Split('.');
                // SavePath is split on '.', and its second part is the "MoneyMenu" key credited
                // with RewardCount, e.g. "a.b" credits "b".
                int addcount = int.Parse(tempData.Str(path[1])) + Table_Level.Getins.pDic[nextlevel].RewardCount;
                tempData.AddStr(path[1], addcount.ToString());
                RefreshUIMoneyMenu();

                uiControl.EnableGameObject(levelUPSprite.gameObject);

                SoundMng.GetIns.PlaySFX(11);
                yield return new WaitForSeconds(1.0f);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    #endregion

    private void FixedUpdate() {
        // Damage equal to the current HP is dealt so each queued monster dies in one hit.
        if (tempremoveMonsters.Count > 0) {
            var tempMonster = tempremoveMonsters[0];
            var mon_remainhp = tempMonster.GetComponent<MonsterData>().m_CurrentHP;
            tempMonster.GetComponent<MonsterControl>().InDamage(mon_remainhp);
            tempMonster.GetComponent<MonsterDisplay>().AttachEffect(sotangEffectPrefab);
            tempMonster.GetComponent<MonsterDisplay>().detachAllEffect = true;
            tempremoveMonsters.Remove(tempMonster);
        }
    }

    // 게임 끝나서 팝업창 처리.
    public void GameOver() {
        // Refreshing first makes the final counts show behind the popup.
        RefreshUI();
        gameoverSprite.gameObject.SetActive(true);
    }

    public void GameClear() {
        RefreshUI();
        gameclearSprite.gameObject.SetActive(true);
    }

    // 메뉴 씬 이동.
    public void GameQuit() {

        #region 스크롤 구매 UI 컨트롤러 리셋
        slidePurchasePopupUIController.GetComponent<SlidePurchasePopupUIController>().GameQuit();
        #endregion

        #region 퀘스트UI 컨트롤러 리셋
        questUIController.GetComponent<QuestUIController>().GameQuit();
        #endregion
        // Stops pending mapae, sotang and level-up coroutines so they cannot run after the scene
        // changes.
        StopAllCoroutines();
        uiControl.BackScene();
    }
}

// In-game (JOBS.md 14-25): scene 03.ingame started from the lobby as the editor's Play button does, driven
// through the host's commands. Field (InGameScene.cs): players wait at x -200/0/200, y -400 and fly up through
// (0, 100); every path crosses Box01 (y -150) and Box02 (y 300); path 0/1/2 meets the spawn point at x 140/0/-140,
// y 450, where Box01 makes its monsters on path 0 and Box02 on path 2. EnemyManager adds one every 2 s, 6 in all.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Shared helpers for the in-game tests: ToInGame enters the stage and records its start, so RunTo
/// and every stage-time comment below count from that moment and need ToInGame to have run first.
/// </summary>
public abstract class InGameTest : GameTest
{
    /// <summary>
    /// Path prefixes joined to child names, e.g. B + "CharButton1" gives
    /// "InGameUI/PlayerButtons/CharButton1"; S and Q nest under M.
    /// </summary>
    protected const string M = "InGameUI/Menu/", B = "InGameUI/PlayerButtons/", P = "Field/PlayerManager/";
    protected const string TOP = "UI_Option/TopMenu/", S = M + "SlidePurchase/", Q = M + "Quest/", HUD = "UI_Option/Button/InGameOption/";
    /// <summary>
    /// Index i ties a name to WaitPos i and CharButton i, so index 0 is the player waiting at x
    /// -200 on path 0.
    /// </summary>
    protected static readonly string[] NAMES = { "altoran", "arahan", "sildai" };
    /// <summary>
    /// Time.time at the frame the stage was found built; stage time is Time.time minus this.
    /// </summary>
    private float m_Start;

    /// <summary>The lobby, then 03.ingame until CreateInGameProcess has built the stage (stage time 0).</summary>
    protected void ToInGame()
    {
        ToLobby();
        Do("scene 03.ingame");
        // The map clone appearing is the sign the stage is built, and m_Start is read only after
        // it, so stage time 0 is that frame.
        Assert.True(RunUntil(() => Find("Field/MapRoot/map001(Clone)") != null, 1), "stage not built");
        m_Start = Time.time;
    }

    /// <summary>
    /// The 0.001 slack lets a float time landing just under the target count, e.g. 2.0999 for 2.1;
    /// the result is not checked, so the assertions that follow catch a missed target.
    /// </summary>
    protected void RunTo(float stageTime) { RunUntil(() => Time.time - m_Start >= stageTime - 0.001f, 600); }
    protected Transform[] Monsters(string name = "")
    {
        // Only direct children of Field/Monsters that are themselves active count, which is why
        // Kill waits for activeSelf to turn false; the empty default prefix matches every name.
        return Find("Field/Monsters").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.name.StartsWith(name)).ToArray();
    }
    /// <summary>
    /// Press and release go in one Do: the press aims and the release launches, so no time passes
    /// between them here.
    /// </summary>
    protected void Launch(string button) { Do("press " + B + button, "release " + B + button); }
    /// <summary>
    /// A player is home only while it sits under its WaitPos; in flight it hangs directly under
    /// PlayerManager (the launch test finds it at P + "arahan"), so this turns false.
    /// </summary>
    protected bool Home(int i) { return Find(P + "WaitPos" + i + "/" + NAMES[i]) != null; }
    protected Transform Player(int i) { return Find(P + "WaitPos" + i + "/" + NAMES[i]).transform; }
    /// <summary>
    /// Reads the child's own activeSelf, not activeInHierarchy, and gives false when the child is
    /// missing.
    /// </summary>
    protected bool Active(Transform parent, string child) { Transform t = parent.FindChild(child); return t != null && t.gameObject.activeSelf; }

    /// <summary>Launches the character whose path meets the monster's spawn point, until the monster is gone.</summary>
    protected void Kill(Transform monster)
    {
        // Maps the monster's x to its path: (140 - 140) / 140 = 0, (140 - 0) / 140 = 1, (140 +
        // 140) / 140 = 2; Round absorbs float error, and the double prints as a bare digit, giving
        // "CharButton1" and so on.
        Launch("CharButton" + Math.Round((140 - monster.position.x) / 140));
        Assert.True(RunUntil(() => !monster.gameObject.activeSelf, 2), "monster not killed");
    }

    /// <summary>All through both boxes (3 monsters each), EnemyManager's 6 made by 12 s, then All kills the 12 (or those left).</summary>
    protected void ClearTheField(int left = 12)
    {
        // The first All sends all three through both boxes, each making three monsters; by 12.1 s
        // EnemyManager has made its six (at 2, 4 ... 12 s), so 3 + 3 + 6 = 12 unless some died
        // earlier, which left accounts for.
        Launch("AllButton");
        RunTo(12.1f);
        Assert.Equal(left, Monsters().Length);
        Launch("AllButton");
        Assert.True(RunUntil(() => Monsters().Length == 0, 2), "field not cleared");
    }

    /// <summary>
    /// Money, Info and the Saved reads throughout look at what the game wrote; InGame and Save are
    /// filled only before ToInGame.
    /// </summary>
    protected string Money(string key) { return Saved("MoneyMenu").Str(key); }
    protected string Info(string key) { return Saved("UserInfo").Str(key); }
    protected JFxData InGame(string section) { return Save("InGame").Dic(section); }
    /// <summary>A quest in progress in the save (the scene resumes it), ending minutesLeft from now.</summary>
    protected void SavedQuest(string index, string count, double minutesLeft)
    {
        InGame("Quest").AddStr("isquest", "true");
        InGame("Quest").AddStr("questindex", index);
        InGame("Quest").AddStr("questcount", count);
        // A negative minutesLeft gives a finish time already past, which the time-over test relies
        // on.
        InGame("Quest").AddStr("questfinishtime", DateTime.Now.AddMinutes(minutesLeft).ToString("yyyy-MM-dd,HH:mm:ss"));
    }
    /// <summary>
    /// Compared by exact Color equality against white or gray in the tests.
    /// </summary>
    protected Color Tint(string path) { return Find(path).GetComponent<UISprite>().color; }
}

public class InGameTests : InGameTest
{
    [Fact]
    public void StageStart_BuildsMapPlayersMenu_EnemyManagerAddsOneMonsterEveryTwoSecondsUpToTheBoxTotal()
    {
        // Checks the built stage, then the EnemyManager timeline: none at 1.9 s, one at 2.1 s,
        // five at 11.9 s (made at 2, 4, 6, 8, 10), and still six at 16 s because it stops at six.
        ToInGame();
        Assert.Equal(new[] { -200f, 0f, 200f }, Enumerable.Range(0, 3).Select(i => Player(i).position.x));
        Transform ghosts = Find("Field/GhostPanel").transform;
        // Only the ghosts at the two box heights are active at the start; the box test later sees
        // them switch off.
        Assert.Equal(new[] { -150f, 300f }, ghosts.Cast<Transform>().Where(g => g.gameObject.activeSelf).Select(g => g.position.y));
        Assert.Equal("respawnenemy", SpriteName(M + "Mission/1"));
        Assert.Equal(new[] { "x1", "x1", "1" }, new[] { Text(M + "mapaeSprite/Label"), Text(M + "sotangSprite/Label"), Text(M + "Buff/gosunButton/countLabel") });
        Assert.False(Shown(S + "Offer"));

        RunTo(1.9f);
        Assert.Empty(Monsters());
        RunTo(2.1f);
        Vector3 pos = Assert.Single(Monsters()).position;
        // The first monster stands exactly on one of the map's create positions.
        Assert.Contains(pos, Find("Field/MapRoot/map001(Clone)/CreatePositions").transform.Cast<Transform>().Select(t => t.position));
        Assert.Equal("10/10", Text("Field/HPCanvas/normal(Clone)_HP"));
        RunTo(11.9f);
        Assert.Equal(5, Monsters().Length);
        RunTo(16f);
        Assert.Equal(6, Monsters().Length);
    }

    [Fact]
    public void PlayerButton_PressAims_ReleaseLaunchesForACoin_ItComesBackWhenItLeavesTheBounds()
    {
        ToInGame();
        // The press alone shows the Dummy aim marker and spends nothing; the coin goes only on
        // release, 30 to 29, with the label showing count over maximum.
        Do("press " + B + "CharButton1", "wait 0.1");
        Assert.True(Active(Player(1), "Dummy"));
        Assert.Equal("30", Money("coincount"));
        Do("release " + B + "CharButton1");
        Assert.Equal("29", Money("coincount"));
        Assert.Equal("29 / 30", Text(TOP + "GoldLabel"));
        // Once launched the player sits directly under PlayerManager, where this path finds it,
        // and the aim marker is off.
        Transform arahan = Find(P + "arahan").transform;
        Assert.False(Active(arahan, "Dummy"));
        float y = arahan.position.y;
        Do("wait 0.1");
        // More than 50 units up within 0.1 s shows it is flying.
        Assert.True(arahan.position.y > y + 50);
        Assert.True(RunUntil(() => Home(1), 2));
        // Back home it is placed at the wait height of -400 again.
        Assert.Equal(-400f, arahan.position.y);
        Assert.True(Home(0) && Home(2));
    }

    [Fact]
    public void AllButton_LaunchesEveryIdleCharacterForThreeCoins()
    {
        ToInGame();
        // One coin for each of the three idle players: 30 to 27.
        Launch("AllButton");
        Assert.Equal("27", Money("coincount"));
        Assert.All(NAMES, n => Assert.NotNull(Find(P + n)));
        Assert.True(RunUntil(() => Home(0) && Home(1) && Home(2), 2));
    }

    [Fact]
    public void PlayerButtons_AtZeroCoinsLock_GameOverWhenTheLastIsBack_ATopUpUnlocks()
    {
        // One coin: the first launch leaves 0, every button then shows its enable overlay and a
        // second press is only logged as taking no input.
        Save("MoneyMenu").AddStr("coincount", "1");
        ToInGame();
        Launch("CharButton0");
        Assert.Equal("0", Money("coincount"));
        Assert.All(new[] { "CharButton0", "CharButton1", "CharButton2", "AllButton" }, b => Assert.True(Shown(B + b + "/enable")));
        Launch("CharButton1");
        Assert.Contains("(InGameUI/PlayerButtons/CharButton1 takes no input now)", Log.ToString());
        // Game over waits until the last launched player is home, not the moment coins reach zero.
        Assert.False(Shown(M + "GameOver"));
        Assert.True(RunUntil(() => Home(0), 2));
        Assert.True(Shown(M + "GameOver"));

        // Buying item 101 from the gold label's shop unlocks the buttons; 0 plus the purchase
        // minus the launch's coin leaves 4, so the item gave 5.
        Do("click " + TOP + "GoldLabel/button", "click UI_Option/UI_PopupOption/Scroll View/101", "click 101/Item/OkBtn");
        Assert.False(Shown(B + "CharButton1/enable"));
        Launch("CharButton1");
        Assert.False(Home(1));
        Assert.Equal("4", Money("coincount"));
    }

    [Fact]
    public void BoxTrigger_ALaunchedCharacterMakesTheBoxCreateItsMonstersOneASecondThreeInAll()
    {
        ToInGame();
        string map = "Field/MapRoot/map001(Clone)/";
        // Box01's ghost is the one at y -150; path 2 crosses Box01 first on its way up.
        Transform ghost01 = Find("Field/GhostPanel").transform.Cast<Transform>().Single(g => g.position.y == -150f);
        Launch("CharButton2");
        Assert.True(RunUntil(() => !ghost01.gameObject.activeSelf, 1));
        // The box's first monster comes about a second after the trigger: none at 0.96 s, one by
        // 1.02 s, at Box01's SpawnPos.
        Do("wait 0.96");
        Assert.Empty(Monsters());
        Do("wait 0.06");
        Assert.Equal(Find(map + "Box01/SpawnPos").transform.position, Assert.Single(Monsters()).position);
        RunTo(9.5f);
        Assert.Equal(3 + 3 + 4, Monsters().Length);  // Box01, Box02, EnemyManager's one per 2 s
        // Both boxes have fired, so no ghost is left active.
        Assert.DoesNotContain(Find("Field/GhostPanel").transform.Cast<Transform>(), g => g.gameObject.activeSelf);
    }

    /// <summary>
    /// The first AudioSource on SoundMng is the music one whose clip name the mapae test reads.
    /// </summary>
    AudioSource Bgm() { return Find("SoundMng").GetComponents<AudioSource>()[0]; }

    [Fact]
    public void Mapae_SpendsOne_PlayersAwakeWithItsEffectAndBgm6_PressesFreeFor60Seconds()
    {
        // Two mapae in stock: the click spends one (2 to 1), a second click while active spends
        // nothing, and launches within the 60 s cost no coin, so 30 stays after two.
        Save("UserInfo").AddStr("mapae", "2");
        ToInGame();
        PlayerDisplay[] players = Enumerable.Range(0, 3).Select(i => Player(i).GetComponent<PlayerDisplay>()).ToArray();
        Do("click " + M + "mapaeSprite");
        Assert.Equal("1", Info("mapae"));
        Assert.Equal("x1", Text(M + "mapaeSprite/Label"));
        Assert.All(players, p => Assert.True(p.m_ModelState == PlayerDisplay.ModelState.Awake && Active(p.transform, "MapaeEffect(Clone)")));
        Assert.Equal("bgm_6", Bgm().clip.name);
        Do("click " + M + "mapaeSprite");
        Assert.Equal("1", Info("mapae"));
        Launch("CharButton0");
        Do("wait 58.9");
        Launch("CharButton1");
        Assert.Equal("30", Money("coincount"));

        // Crossing 60 s ends it: players back to Normal, effect off, bgm_1 again and the sprite
        // white.
        Do("wait 1");
        Assert.All(players, p => Assert.True(p.m_ModelState == PlayerDisplay.ModelState.Normal && !Active(p.transform, "MapaeEffect(Clone)")));
        Assert.Equal("bgm_1", Bgm().clip.name);
        Assert.Equal(Color.white, Tint(M + "mapaeSprite"));
        Do("wait 2");
        // The count is read first so the check is only that one launch now costs one coin.
        int coins = int.Parse(Money("coincount"));
        Launch("CharButton2");
        Assert.Equal((coins - 1).ToString(), Money("coincount"));
    }

    [Fact]
    public void Sotang_AfterOneSecondSpendsOneAndKillsEveryMonsterOnePerStepThroughTheDamagePath()
    {
        ToInGame();
        // At 4.1 s two monsters exist (made at 2 and 4 s).
        RunTo(4.1f);
        Assert.Equal(2, Monsters().Length);
        Do("click " + M + "sotangSprite");
        Assert.True(Shown("SotangActiveEffect(Clone)"));
        Do("wait 0.96");
        Assert.Equal(2, Monsters().Length);
        // The stock reaches "0" about a second after the click, yet both monsters are still there
        // that frame; each later frame kills one, 2 to 1 to 0.
        Assert.True(RunUntil(() => Info("sotang") == "0", 0.1f));
        Assert.Equal(2, Monsters().Length);
        Host.Frame();
        Assert.Single(Monsters());
        Host.Frame();
        Assert.Empty(Monsters());
        // Two kills at 3 exp each give 6; with the stock spent the sprite is hidden.
        Assert.Equal("6", Info("currentexp"));
        Assert.False(Shown(M + "sotangSprite"));
        Do("wait 1");
        Assert.False(Shown("SotangActiveEffect(Clone)"));
    }

    [Fact]
    public void MonsterDeath_RemovesAndDespawns_CountsForMissionQuestAndExp_EmptyFieldClearsTheStageOnceNoSpawnsAreLeft()
    {
        ToInGame();
        RunTo(2.1f);
        // The sotang kill gives 3 exp; five EnemyManager monsters are still to come.
        Do("click " + M + "sotangSprite", "wait 1.1");  // the one monster dies; EnemyManager still has 5 to make
        Assert.Empty(Monsters());
        Assert.False(Shown(M + "GameClear"));
        ClearTheField(10);  // the first All, at 3.2 s, also meets EnemyManager's second on its way
        Assert.Empty(Host.Errors);
        // creadtedMonsters empties and every HP label is off once all are dead.
        Assert.Empty(Find("Field/EnemyManager").GetComponent<EnemyManager>().creadtedMonsters);
        Assert.DoesNotContain(Find("Field/HPCanvas").transform.Cast<Transform>(), l => l.gameObject.activeSelf);
        Assert.True(Shown(M + "Mission/ClearPopup"));
        Assert.True(Shown(Q + "Popup"));
        // 36 exp from level 1: 10 to reach level 2, 15 to reach 3, 11 left.
        Assert.Equal(new[] { "3", "11" }, new[] { Info("level"), Info("currentexp") });  // 12 x 3 exp
        Assert.True(Shown(M + "LevelUp"));
        Assert.True(Shown(M + "GameClear"));
        Do("click " + M + "GameClear/button");
        Assert.True(RunUntil(() => Scene == "02.01.lobby", 1));
    }

    [Fact]
    public void StageClear_WaitsForEveryRegisteredEntry()
    {
        ToInGame();
        // A stage event registered in Wait state keeps GameClear back after the field is empty;
        // completing it shows GameClear.
        Transform boss = new GameObject("BossEvent").transform;
        GameEventController.Instance.StartStageEvent(boss, StageClearData.StateClearType.Wait);
        ClearTheField();
        Assert.False(Shown(M + "GameClear"));
        GameEventController.Instance.CompleteStageEvent(boss, StageClearData.StateClearType.Complete);
        Assert.True(Shown(M + "GameClear"));
    }

    [Fact]
    public void Missions_TableFillsSpritesAndPopups_ACompletedOneShowsItsClearPopupGreysAndPaysItsReward()
    {
        ToInGame();
        Assert.Equal(new[] { "normal", "요괴 3마리 물리치기", "x5", "되살아난 요괴 5마리 물리치기", "x3" }, new[] { SpriteName(M + "Mission/0"),
            Text(M + "Mission/Popup0/ClearLabel"), Text(M + "Mission/Popup0/RewardLabel"), Text(M + "Mission/Popup1/ClearLabel"), Text(M + "Mission/Popup1/RewardLabel") });
        Assert.False(Shown(M + "Mission/Popup0/ClearBG"));
        // Box01 makes its monsters at x 140, the path 0 spawn point, which the wait below counts.
        Launch("CharButton0");  // through Box01: three normal monsters on path 0
        Assert.True(RunUntil(() => Home(0) && Monsters().Count(m => m.position.x == 140f) >= 3, 5));
        // The second launch meets those three; 30 minus two launches leaves 28.
        Launch("CharButton0");
        Assert.Equal("28", Money("coincount"));
        Assert.True(RunUntil(() => Shown(M + "Mission/ClearPopup"), 2));
        string pop = M + "Mission/ClearPopup/";
        Assert.Equal(new[] { "normal", "coin", "x5" }, new[] { SpriteName(pop + "MonsterSprite"), SpriteName(pop + "RewardSprite"), Text(pop + "RewardLabel") });
        // Mission 0 cleared: its sprite greys, its popup background shows, mission 1 stays white,
        // and its reward of 5 coins gives 28 + 5 = 33.
        Assert.Equal(Color.gray, Tint(M + "Mission/0"));
        Assert.True(Shown(M + "Mission/Popup0/ClearBG"));
        Assert.Equal(Color.white, Tint(M + "Mission/1"));
        Assert.Equal("33", Money("coincount"));
        Assert.StartsWith("33 / ", Text(TOP + "GoldLabel"));
    }

    [Fact]
    public void Quest_CountsItsItem_CompleteRewardsAndShowsThePopup_TheNextStartsAfterTheLoopsWait()
    {
        // Quest 0 resumed at count 2 of 3 with 3 minutes left; the timer pattern allows either
        // side of a minute boundary.
        SavedQuest("0", "2", 3);
        InGame("QuestQueue").AddStr("nextquestindex", "1");
        InGame("QuestQueue").AddStr("loopindex", "1");
        ToInGame();
        Assert.Equal(new[] { "2/3", "조각 3개 모으기" }, new[] { Text(Q + "Icon/Count"), Text(Q + "Icon/Description") });
        Assert.Matches(@"^00:0[23]:\d\d$", Text(Q + "Icon/Time"));
        RunTo(2.1f);
        // The kill brings the third item, completing the quest: reward 10 chips, 100 to 110, and
        // the save no longer marks a quest in progress.
        Kill(Assert.Single(Monsters()));  // one chip
        Assert.True(Shown(Q + "Popup"));
        Assert.False(Shown(Q + "Icon"));
        Assert.Equal(new[] { "ICON_CHIP", "x10" }, new[] { SpriteName(Q + "Popup/RewardSprite"), Text(Q + "Popup/RewardCount") });
        Assert.Equal("110", Money("chipcount"));
        Assert.Equal("false", Saved("InGame").Dic("Quest").Str("isquest"));
        Do("wait 1.1");
        Assert.True(Shown(Q + "Popup"));  // stays until its OK
        Do("click " + Q + "Popup/Complete");
        Assert.False(Shown(Q + "Popup"));
        // The OK only closes the popup; the reward is not paid again.
        Assert.Equal("110", Money("chipcount"));

        Do("wait 8.4");  // nextquestwaits[1] = 10 s
        Assert.False(Shown(Q + "Icon"));
        // After the wait the next quest (index 1) appears, and both saved counters advance from 1
        // to 2.
        Assert.True(RunUntil(() => Shown(Q + "Icon"), 2));
        Assert.Equal(new[] { "0/1", "열쇠 1개 모으기" }, new[] { Text(Q + "Icon/Count"), Text(Q + "Icon/Description") });
        Assert.Equal(new[] { "2", "2" }, new[] { Saved("InGame").Dic("QuestQueue").Str("nextquestindex"), Saved("InGame").Dic("QuestQueue").Str("loopindex") });
        GameEventController.Instance.AddMonster(1);  // a respawn monster carries a map key
        // Killing the respawn monster brings the one key, completing quest 1 and paying its bead
        // reward.
        Kill(Assert.Single(Monsters("respawnenemy")));
        Assert.False(Shown(Q + "Icon"));
        Assert.Equal("12", Money("beadcount"));
    }

    [Fact]
    public void Quest_TimeOverEndsItWithoutReward_QuestAndLoopIndicesWrap()
    {
        // Quest 3 ended a minute before the scene loads, so it is closed on load with count 0 and
        // chips left at 100.
        SavedQuest("3", "4", -1);
        InGame("QuestQueue").AddStr("nextquestindex", "3");
        InGame("QuestQueue").AddStr("loopindex", "2");
        ToInGame();
        Assert.False(Shown(Q + "Icon") || Shown(Q + "Popup"));
        Assert.Equal(new[] { "false", "0" }, new[] { Saved("InGame").Dic("Quest").Str("isquest"), Saved("InGame").Dic("Quest").Str("questcount") });
        Assert.Equal("100", Money("chipcount"));
        RunTo(14.5f);  // nextquestwaits[2] = 15 s
        Assert.False(Shown(Q + "Icon"));
        Assert.True(RunUntil(() => Shown(Q + "Icon"), 1));
        Assert.Equal("0/5", Text(Q + "Icon/Count"));
        JFxData queue = Saved("InGame").Dic("QuestQueue");
        // The new quest takes index 3 from the queue, and both the next-quest and loop counters
        // wrap to 0.
        Assert.Equal(new[] { "3", "0", "0" }, new[] { Saved("InGame").Dic("Quest").Str("questindex"), queue.Str("nextquestindex"), queue.Str("loopindex") });
    }

    [Fact]
    public void Quest_EventMonsterQuestSpawnsTenEventMonsters_EachKillCounts()
    {
        SavedQuest("2", "0", 10);
        ToInGame();
        // The event monster quest fills the field with ten event monsters, and the next 25 s add
        // none.
        Assert.True(RunUntil(() => Monsters("eventmonster").Length == 10, 201));
        Do("wait 25");
        Assert.Equal(10, Monsters("eventmonster").Length);
        Do("click " + M + "sotangSprite");  // kills the field one a step
        // The first sotang kill raises the count to 1/2 in the icon and the save; the second
        // completes it and shows the popup.
        Assert.True(RunUntil(() => Text(Q + "Icon/Count") != "0/2", 2));
        Assert.Equal(new[] { "1/2", "1" }, new[] { Text(Q + "Icon/Count"), Saved("InGame").Dic("Quest").Str("questcount") });
        Assert.True(RunUntil(() => Shown(Q + "Popup"), 1));
        Assert.Equal("13", Money("beadcount"));
    }

    [Fact]
    public void Buff_SpendsOneGreysOutBuffsItsPlayerForTwentySeconds_WithNoStockOpensTheItemShop_ThePurchaseKeepsKillExpAndTheSpentMapae()
    {
        const string CHOSUN = M + "Buff/chosunButton";
        ToInGame();
        // The one chosun in stock is spent, its button greys and shows the empty sprite, and only
        // player 0 gets the buff effect.
        Do("click " + CHOSUN);
        Assert.Equal("0", Info("chosun"));
        Assert.Equal(Color.gray, Tint(CHOSUN + "/buffSprite"));
        Assert.True(Shown(CHOSUN + "/emptySprite"));
        Assert.True(Active(Player(0), "BuffEffect(Clone)"));
        Assert.False(Active(Player(1), "BuffEffect(Clone)"));
        Assert.True(Shown("BuffActiveEffect(Clone)"));
        Do("wait 5");
        Assert.False(Shown("BuffActiveEffect(Clone)"));
        // At 19.5 s it is still grey; by 20 s it is white and the effect is gone.
        Do("wait 14.5");
        Assert.Equal(Color.gray, Tint(CHOSUN + "/buffSprite"));
        Do("wait 0.5");
        Assert.Equal(Color.white, Tint(CHOSUN + "/buffSprite"));
        Assert.False(Active(Player(0), "BuffEffect(Clone)"));
        Kill(Monsters()[0]);  // two on its path: 6 exp
        Do("click " + M + "mapaeSprite");  // 1 -> 0

        // With no stock the click opens the item shop at item 601; buying it and closing the list
        // leaves the popup shut.
        Do("click " + CHOSUN);
        Assert.True(Shown("UI_Option/UI_PopupOption/Scroll View/601"));
        Do("click UI_Option/UI_PopupOption/Scroll View/601", "click 601/Item/OkBtn", "click UI_Option/UI_PopupOption/OpenShopLists/cancelButton");
        Assert.False(Shown("UI_Option/UI_PopupOption"));
        Assert.False(Shown(CHOSUN + "/emptySprite"));
        Assert.Equal(new[] { "1", "6", "1", "0" }, new[] { Info("level"), Info("currentexp"), Info("chosun"), Info("mapae") });  // the kill's exp and the spent mapae survive the purchase
    }

    [Fact]
    public void Okhwanghoo_GreysAllFourButtonsAndBuffsEveryPlayer_OneTimerRestoresThemAll()
    {
        ToInGame();
        // Okhwanghoo is clicked while chosun's timer still runs, 5 s in.
        Do("click " + M + "Buff/chosunButton", "wait 5", "click " + M + "Buff/okhwanghooButton");
        string[] sprites = new[] { "chosun", "jungsun", "gosun", "okhwanghoo" }.Select(b => M + "Buff/" + b + "Button/buffSprite").ToArray();
        Assert.All(sprites, s => Assert.Equal(Color.gray, Tint(s)));
        // Player 0 has exactly one active buff effect, not one from each buff.
        Assert.All(Enumerable.Range(0, 3), i => Assert.Single(Player(i).Cast<Transform>(), t => t.name == "BuffEffect(Clone)" && t.gameObject.activeSelf));
        // At 20.5 s after chosun its own timer is over, yet its button stays grey under
        // okhwanghoo's.
        Do("wait 15.5");  // chosun's own 20 s are over
        Assert.Equal(Color.gray, Tint(sprites[0]));
        // 20 s after okhwanghoo all four buttons and all three players are restored together.
        Do("wait 5");
        Assert.All(sprites, s => Assert.Equal(Color.white, Tint(s)));
        Assert.All(Enumerable.Range(0, 3), i => Assert.False(Active(Player(i), "BuffEffect(Clone)")));
    }

    [Fact]
    public void SlidePurchase_ATrueOfferSlidesIn_PressOpensTheMessage_OkTradesOrSpawnsRespawnMonsters_CancelCloses()
    {
        // Zero mapae makes the mapae offer true.
        Save("UserInfo").AddStr("mapae", "0");
        ToInGame();
        Assert.True(RunUntil(() => Shown(S + "Offer"), 11));  // one row every 2 s: mapae is the 6th
        Assert.Equal(new[] { "ICON_MAPAE", "ICON_CHIP", "x20" }, new[] { SpriteName(S + "Offer/Get"), SpriteName(S + "Offer/Need"), Text(S + "Offer/NeedCount") });
        Do("click " + S + "Offer");
        Assert.Equal(new[] { "ICON_MAPAE", "ICON_CHIP", "x20" }, new[] { SpriteName(S + "MessageTwo/getitem"), SpriteName(S + "MessageTwo/needitem"), Text(S + "MessageTwo/needlabel") });
        Do("click " + S + "MessageTwo/Cancel");
        Assert.False(Shown(S + "MessageTwo"));
        Do("click " + S + "Offer", "wait 12.5");  // OK after the offer slid out and the loop moved on
        Assert.False(Shown(S + "Offer"));
        Do("click " + S + "MessageTwo/OK");
        Assert.False(Shown(S + "MessageTwo"));
        // The trade takes 20 chips (100 to 80) for one mapae; sotang and beads are untouched.
        Assert.Equal(new[] { "80", "1", "1", "10" }, new[] { Money("chipcount"), Info("mapae"), Info("sotang"), Money("beadcount") });
        Assert.Equal("x1", Text(M + "mapaeSprite/Label"));

        Assert.True(RunUntil(() => Shown(S + "Offer"), 20));  // respawnenemy01: 5 < monsters < 20
        Assert.Equal("ICON_RESPAWN_01", SpriteName(S + "Offer/Get"));
        Do("click " + S + "Offer", "click " + S + "MessageTwo/OK");
        // The respawn offer costs 5 chips, 80 to 75, shown at once on the piece label.
        Assert.Equal("75", Text(TOP + "PieceLabel"));
        Do("wait 0.5");
        // Its monsters come over time: between 6 and 18 after 0.5 s, all 24 after 1.5 s.
        Assert.InRange(Monsters("respawnenemy").Length, 6, 18);
        Do("wait 1");
        Assert.Equal(8 * 3, Monsters("respawnenemy").Length);
        Assert.Equal("75", Money("chipcount"));
    }

    [Fact]
    public void SlidePurchase_OffersFollowTheirConditions_TooFewGivesTheNotEnoughMessage()
    {
        JFxData cond = InGame("SlidePurchasePopupCondition");
        Save("UserInfo").AddStr("sotang", "0");
        cond.AddStr("sotang_enemycount", "6");      // true at 6 monsters
        cond.AddStr("okhwanghoo_count", "1");       // 1 <= 1: true
        // Two-value ranges list the upper bound first, then the lower; both bounds are excluded.
        cond.AddList("respawnenemy01_count", new[] { "20", "6" });  // 6 monsters: false (lower bound excluded)
        cond.AddList("respawnenemy02_count", new[] { "7", "5" });   // true
        cond.AddList("respawnenemy03_count", new[] { "6", "0" });   // false (upper bound excluded)
        // Two beads are too few for the okhwanghoo offer, so OK shows the not-enough message and
        // nothing is spent.
        Save("MoneyMenu").AddStr("beadcount", "2");
        ToInGame();
        Assert.True(RunUntil(() => Shown(S + "Offer"), 3));
        Assert.Equal("ICON_OKHWANGHOO", SpriteName(S + "Offer/Get"));
        Do("click " + S + "Offer", "click " + S + "MessageTwo/OK");
        Assert.False(Shown(S + "MessageTwo"));
        Assert.Equal("재료가 부족합니다.", Text(S + "MessageOne/message"));
        Assert.Equal(new[] { "2", "1" }, new[] { Money("beadcount"), Info("okhwanghoo") });
        Do("click " + S + "MessageOne/OK");
        Assert.False(Shown(S + "MessageOne"));

        var offers = new System.Collections.Generic.List<string>();
        bool was = false;
        // Records each offer's icon once, when it slides in; returning false keeps RunUntil going
        // for all 41.
        RunUntil(() =>
        {
            bool shown = Shown(S + "Offer");
            if (shown && !was) offers.Add(SpriteName(S + "Offer/Get"));
            was = shown;
            return false;
        }, 41);
        Assert.Equal(new[] { "ICON_RESPAWN_02", "ICON_SOTANG" }, offers);
    }

    [Fact]
    public void LevelUp_PopupShowsTheReward_CoinMaxRaisedCoinsToppedUpRewardSaved_ButtonCloses()
    {
        // 9 + 3 = 12 exp; level 2 costs 10, leaving 2.
        Save("UserInfo").AddStr("currentexp", "9");
        ToInGame();
        RunTo(2.1f);
        Kill(Assert.Single(Monsters()));  // 3 exp: level 2
        Assert.True(Shown(M + "LevelUp"));
        Assert.Equal(new[] { "ICON_CHIP", "x7" }, new[] { SpriteName(M + "LevelUp/RewardSprite"), Text(M + "LevelUp/RewardLabel") });
        Assert.Equal(new[] { "2", "2" }, new[] { Info("level"), Info("currentexp") });
        // The level raises the coin cap from 30 to 31, tops coins up to the new cap, and the
        // reward of 7 chips gives 107.
        Assert.Equal(new[] { "31", "31", "107" }, new[] { Money("coinmax"), Money("coincount"), Money("chipcount") });
        Assert.Equal(new[] { "31 / 31", "107" }, new[] { Text(TOP + "GoldLabel"), Text(TOP + "PieceLabel") });
        Do("click " + M + "LevelUp/Button");
        Assert.False(Shown(M + "LevelUp"));
        Do("wait 2");
        Assert.False(Shown(M + "LevelUp"));
    }

    [Fact]
    public void LevelUp_OnePopupPerLevelEachWithItsOwnRewardPath_CoinsAboveTheCapStay()
    {
        // Coins start at 40, above the cap.
        Save("UserInfo").AddStr("level", "4");
        Save("UserInfo").AddStr("currentexp", "52");
        Save("MoneyMenu").AddStr("coincount", "40");
        ToInGame();
        RunTo(2.1f);
        Kill(Assert.Single(Monsters()));  // 55 exp = 25 (4 -> 5) + 30 (5 -> 6)
        Assert.Equal(new[] { "6", "0" }, new[] { Info("level"), Info("currentexp") });
        Assert.Equal(new[] { "ICON_BEAD", "x2" }, new[] { SpriteName(M + "LevelUp/RewardSprite"), Text(M + "LevelUp/RewardLabel") });
        // The level 5 popup pays 2 beads and raises the cap to 34; coins stay 39 (40 minus the
        // launch), not cut to the cap.
        Assert.Equal(new[] { "34", "39", "12", "100" }, new[] { Money("coinmax"), Money("coincount"), Money("beadcount"), Money("chipcount") });
        Do("wait 2");
        Assert.Equal("x2", Text(M + "LevelUp/RewardLabel"));
        Do("click " + M + "LevelUp/Button");
        // The level 6 popup follows the button: the cap rises to 35 and 11 chips give 111.
        Assert.True(RunUntil(() => Shown(M + "LevelUp"), 0.2f));
        Assert.Equal(new[] { "ICON_CHIP", "x11" }, new[] { SpriteName(M + "LevelUp/RewardSprite"), Text(M + "LevelUp/RewardLabel") });
        Assert.Equal(new[] { "35", "39", "12", "111" }, new[] { Money("coinmax"), Money("coincount"), Money("beadcount"), Money("chipcount") });
    }

    [Fact]
    public void Quit_HudOptionSfxBgmShopWork_LobbyAndTheGameOverButtonGoBackToTheLobby()
    {
        Save("MoneyMenu").AddStr("coincount", "1");
        ToInGame();
        Do("click UI_Option/Button/HUD");
        Assert.True(Shown(HUD + "Lobby"));
        // Both toggles save "False", mute every AudioSource on SoundMng and show their off
        // markers.
        Do("click " + HUD + "Sfx", "click " + HUD + "Bgm");
        Assert.Equal(new[] { "False", "False" }, new[] { Saved("ini").Str("sfx"), Saved("ini").Str("bgm") });
        Assert.True(Find("SoundMng").GetComponents<AudioSource>().All(a => a.mute) && Shown(HUD + "Sfx/off") && Shown(HUD + "Bgm/off"));
        Do("click " + HUD + "Shop");
        Assert.True(Shown("UI_Option/UI_PopupShop"));
        // Option closes the HUD menu, so it is opened again before Lobby.
        Do("click " + HUD + "Option");
        Assert.False(Shown(HUD + "Lobby"));
        Do("click UI_Option/Button/HUD", "click " + HUD + "Lobby");
        Assert.True(RunUntil(() => Scene == "02.01.lobby", 1));

        // Re-entered straight from the lobby; the saved single coin was not spent by the HUD
        // checks.
        Do("scene 03.ingame", "wait 0.1");
        Launch("CharButton0");
        // The launch spends the last coin, so game over follows once the player is home.
        Assert.True(RunUntil(() => Shown(M + "GameOver"), 2));
        Do("click " + M + "GameOver/button");
        Assert.True(RunUntil(() => Scene == "02.01.lobby", 1));
        Assert.True(Shown("LobbyScene/MainPanel"));
    }
}

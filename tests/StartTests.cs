// Start-up and scenes (JOBS.md 1-4) and the public calls (26).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    /// <summary>
    /// Path of the loading overlay that SceneSwitchManager shows while scenes load; each test
    /// expects it hidden once the time scale is back to 1.
    /// </summary>
    const string LOADING_UI = "SceneSwitchManager/LoadingUI";

    [Fact]
    public void Boot_CopiesTemplates_RegistersManagers_NextLoadsOpeningThroughLoadingUI()
    {
        string system = File.ReadAllText(Path.Combine(DataPath, "systemdata.sav"));
        Assert.Contains("ReadState=read", system);
        Assert.Contains("MusicOn=True", system);
        // The pattern only checks the yyyy-MM-dd,HH:mm:ss shape, so any boot time passes.
        Assert.Matches(@"Time=\d{4}-\d\d-\d\d,\d\d:\d\d:\d\d", system);
        Assert.Equal("30", Saved("MoneyMenu").Str("coincount"));
        Assert.Equal(new[] { "UserData", "UtilityMethod", "DontDestroyManager", "SceneSwitchManager" },
            DontDestroyManager.Instance.managelist.Select(t => t.name));

        // Held so the test can prove that the scene change keeps the same UserData singleton.
        UserData data = UserData.Instance;
        Do("click DataLoadProcess/Next");
        Assert.True(Shown(LOADING_UI));
        Assert.Equal(0.1f, Time.timeScale);
        // RunUntil steps frames until the predicate holds; the time scale going back to 1 marks
        // the end of loading.
        Assert.True(RunUntil(() => Time.timeScale == 1f));
        Assert.Equal("01.opening", Scene);
        Assert.Equal(1f, SceneSwitchManager.Instance.m_currentLoadSceneprogress);
        Assert.False(Shown(LOADING_UI));
        Assert.Same(data, UserData.Instance);
        // The boot object lived in the unloaded scene and was never registered as kept, so it is
        // gone.
        Assert.Null(Find("DataLoadProcess"));
    }

    [Fact]
    public void Boot_SecondRunKeepsTheSavedSystemFileAndSave()
    {
        File.WriteAllText(Path.Combine(DataPath, "systemdata.sav"),
            "[System]\nReadState=read\nTime=2000-01-01,00:00:00\n[Options]\nMusicOn=False\nSoundOn=False\n");
        Save("MoneyMenu").AddStr("chipcount", "7");
        // The save is flushed to disk before Boot so the chip count read afterwards comes from the
        // file.
        UserData.Instance.SaveGameData();
        Boot();
        string time = null, music = null;
        UserData.Instance.SystemLoad("System", "Time", ref time);
        UserData.Instance.SystemLoad("Options", "MusicOn", ref music);
        Assert.Equal("2000-01-01,00:00:00", time);
        Assert.Equal("False", music);
        Assert.Equal("7", Save("MoneyMenu").Str("chipcount"));
    }

    [Fact]
    public void Opening_ReadsLanguage_TypesFirstLine_TapSkipsAndHandsOn_SkipButtonLoadsLobby()
    {
        // The ini save's language picks the Japanese logo and labels checked below.
        Save("ini").AddStr("language", "JAPAN");
        ToOpening();
        Assert.Equal(eString_Trancelate.JAPAN, LobbyMain.eTrancelate);
        Assert.Equal("UI_LOGO_JP", SpriteName("OpeningScene/Logo"));
        Assert.Equal("スキップ", Text("OpeningScene/Skip/Label"));
        const string LINE0 = "昔々、妖怪が村を襲った。";
        string typed = Text("OpeningScene/Line0/Text");
        // Just after the scene loads, the typing effect shows only one to three characters, and
        // they must be a prefix of the full line.
        Assert.True(typed.Length > 0 && typed.Length < 4 && LINE0.StartsWith(typed), typed);
        Do("wait 0.5");
        Assert.True(Text("OpeningScene/Line0/Text").Length > typed.Length);

        // Tapping a line that is still typing completes it at once and resets the text's local
        // position to zero.
        Do("click OpeningScene/Line0");
        Assert.Equal(LINE0, Text("OpeningScene/Line0/Text"));
        Assert.Equal(Vector3.zero, Find("OpeningScene/Line0/Text").transform.localPosition);
        // About 0.6 seconds after completion the line hides and the next line starts typing.
        Do("wait 0.6");
        Assert.False(Shown("OpeningScene/Line0"));
        Assert.StartsWith("御", Text("OpeningScene/Line1/Text"));

        Do("click OpeningScene/Skip");
        Assert.Equal("02.01.lobby", Scene);
    }

    [Fact]
    public void Opening_LineTweenEndStartsTheNextLine_TheLastLoadsTheLobby_OpeningSkipFlagGoesStraightToLobby()
    {
        ToOpening();
        // With no input, the first line is still shown at 4.5 seconds and hidden by 5.5; the lines
        // then chain on until the last one loads the lobby within 10.5 more seconds.
        Do("wait 4.5");
        Assert.True(Shown("OpeningScene/Line0"));
        Do("wait 1");
        Assert.False(Shown("OpeningScene/Line0"));
        Assert.NotEqual("", Text("OpeningScene/Line1/Text"));
        Assert.True(RunUntil(() => Scene == "02.01.lobby", 10.5f));

        // After a fresh boot, setting the static opening-skip flag makes Next load the lobby
        // instead of the opening.
        Boot();
        LobbyMain.m_bOpeningSkip = true;
        Do("click DataLoadProcess/Next");
        Assert.True(RunUntil(() => Scene == "02.01.lobby"));
    }

    [Fact]
    public void LabelAction_NoticeWaitsItsDelay_TypesItsString_ThenInvokesItsEventOnce()
    {
        ToOpening();
        int fired = 0;
        // The counter on the notice's event shows how many times the event fires.
        Find("OpeningScene/Notice").GetComponent<Label_Action>().unityEvent.AddListener(() => fired++);
        // At 1 second the delay is still running, so the text is empty; by 1.8 seconds typing has
        // started but fewer than nine characters are shown.
        Do("wait 1");
        Assert.Equal("", Text("OpeningScene/Notice"));
        Do("wait 0.8");
        string typed = Text("OpeningScene/Notice");
        Assert.True(typed.Length > 0 && typed.Length < 9 && "화면을 눌러 시작".StartsWith(typed), typed);
        Assert.True(RunUntil(() => Text("OpeningScene/Notice") == "화면을 눌러 시작"));
        // The event waits a further pause after typing ends: it has not fired within 0.9 seconds,
        // it fires within the next 0.5, and one more second shows it fired only once.
        Do("wait 0.9");
        Assert.Equal(0, fired);
        Assert.True(RunUntil(() => fired == 1, 0.5f));
        Do("wait 1");
        Assert.Equal(1, fired);
    }

    [Fact]
    public void OtherLoads_LoadSceneComponentWaitsThenLoads_StartLoadSceneLoadsAListInOrder()
    {
        ToLobby();
        // The loadlobby scene's load component waits between 0.2 and 0.3 seconds before it loads
        // the lobby.
        Do("scene 02.00.loadlobby", "wait 0.2");
        Assert.Equal("02.00.loadlobby", Scene);
        Do("wait 0.1");
        Assert.Equal("02.01.lobby", Scene);
        Assert.NotNull(Find("LoadingTip"));  // kept by the scene's DontDestroyRegister

        // Records each distinct active scene frame by frame, starting with the current lobby, so
        // the load order can be compared.
        List<string> seen = new List<string>();
        SceneSwitchManager.Instance.StartLoadScene(new List<SceneLoadStateInfo> {
            new SceneLoadStateInfo("01.opening", LoadSceneMode.Single), new SceneLoadStateInfo("02.01.lobby", LoadSceneMode.Single) });
        Assert.True(RunUntil(() => { if (seen.LastOrDefault() != Scene) seen.Add(Scene); return Time.timeScale == 1f; }));
        Assert.Equal(new[] { "02.01.lobby", "01.opening", "02.01.lobby" }, seen);
        Assert.False(Shown(LOADING_UI));
    }

    [Fact]
    public void SceneSwitchManager_SkipsAnUnknownSceneAndLoadsTheRest()
    {
        // The unknown name is logged as an error and skipped, and the next entry still loads with
        // progress reaching 1.
        SceneSwitchManager.Instance.StartLoadScene(new List<SceneLoadStateInfo> {
            new SceneLoadStateInfo("no.such.scene", LoadSceneMode.Single), new SceneLoadStateInfo("01.opening", LoadSceneMode.Single) });
        Assert.True(RunUntil(() => Time.timeScale == 1f));
        Assert.Equal("01.opening", Scene);
        Assert.Equal(1f, SceneSwitchManager.Instance.m_currentLoadSceneprogress);
        Assert.False(Shown(LOADING_UI));
        Assert.Contains(Host.Errors, e => e.Contains("no.such.scene"));
    }

    [Fact]
    public void DontDestroyManager_SkipsDuplicateNames_SoAReloadedGameManagersKeepsOneOfEach()
    {
        UserData first = UserData.Instance;
        // Loading the manager scene again would register its managers a second time; the list
        // stays at four because names already listed are skipped, and only one UserData root
        // remains.
        Do("scene 00.GameManagers");
        Assert.Equal(4, DontDestroyManager.Instance.managelist.Count);
        ToOpening();
        Assert.Single(Host.Roots(), r => r.name == "UserData");
        Assert.Same(first, UserData.Instance);
    }

    /// <summary>
    /// Records each callback's argument in call order so the click test can compare the whole
    /// sequence.
    /// </summary>
    public class Probe : MonoBehaviour
    {
        public List<object> calls = new List<object>();
        public void Hit() { calls.Add("hit"); }
        public void HitObject(GameObject go) { calls.Add(go); }
        public void HitValue(object value) { calls.Add(value); }
    }

    [Fact]
    public void PublicCalls_UtilityMethod()
    {
        UtilityMethod u = UtilityMethod.Instance;
        Assert.Equal("a1", u.Format("a{0}", 1));
        Assert.Equal("1-2", u.Format("{0}-{1}", 1, 2));
        Assert.Equal("1-2-3", u.Format("{0}-{1}-{2}", 1, 2, 3));
        Assert.Equal("Box01", u.DeleteClone("Box01(Clone)"));
        Assert.Equal("Box01", u.DeleteClone("Box01"));
        // Looking from the origin toward +x gives 90 degrees around y, compared to three decimal
        // places.
        Assert.Equal(90f, u.GetRotFromVectors(Vector3.zero, new Vector3(1, 0, 0)).eulerAngles.y, 3);

        Material material = new Material { shader = Shader.Find("Mobile/Diffuse") };
        Shader old = material.shader;
        GameObject model = new GameObject("Model");
        new GameObject("Mesh").transform.parent = model.transform;
        model.transform.FindChild("Mesh").gameObject.AddComponent<Renderer>().materials = new[] { material };
        // ReAssignShader gives the child renderer's material a different shader object with the
        // same name.
        u.ReAssignShader(model);
        Assert.NotSame(old, material.shader);
        Assert.Equal("Mobile/Diffuse", material.shader.name);

        Probe probe = new GameObject("Probe").AddComponent<Probe>();
        UIButton button = Kit.Button(null, "Btn").GetComponent<UIButton>();
        // Three handlers go on one button: one without arguments, one given the button's
        // GameObject and one given the fixed value 7; a single click calls them in the order they
        // were added.
        u.AddOnClickEvent(probe.Hit, button);
        u.AddOnClickEvent(probe.HitObject, button);
        u.AddOnClickEvent(probe.HitValue, button, 7);
        Do("click Btn");
        Assert.Equal(new object[] { "hit", button.gameObject, 7 }, probe.calls);
    }

    [Fact]
    public void PublicCalls_DontDestroyManagerRegistAndRemove_UserDataSystemSaveLoadAndGameTime()
    {
        GameObject kept = new GameObject("Kept"), other = new GameObject("Other");
        // A registered transform survives the scene load while an unregistered one is destroyed;
        // once removed, the object is gone after one frame and the list is back to the four
        // managers.
        DontDestroyManager.Instance.RegistTransform(kept.transform);
        Do("scene 01.opening");
        Assert.NotNull(Find("Kept"));
        Assert.Null(Find("Other"));
        DontDestroyManager.Instance.RemoveTransform(kept.transform);
        Host.Frame();
        Assert.Null(Find("Kept"));
        Assert.Equal(4, DontDestroyManager.Instance.managelist.Count);

        UserData data = UserData.Instance;
        Func<string> system = () => File.ReadAllText(Path.Combine(DataPath, "systemdata.sav"));
        int number = 0;
        string name = null;
        // SystemSave writes straight to the system file, so each value is on disk before it is
        // loaded back.
        data.SystemSave("Options", "Volume", 3);
        Assert.Contains("Volume=3", system());
        data.SystemSave("Options", "Name", "abc");
        Assert.Contains("Name=abc", system());
        data.SystemLoad("Options", "Volume", ref number);
        data.SystemLoad("Options", "Name", ref name);
        Assert.Equal(3, number);
        Assert.Equal("abc", name);
        // An explicit DateTime is written in the same format; with no argument the current time is
        // written, bounded between one second before the call and the moment after.
        data.SaveGameTime(new DateTime(2020, 1, 2, 3, 4, 5));
        Assert.Contains("Time=2020-01-02,03:04:05", system());
        DateTime before = DateTime.Now.AddSeconds(-1);
        data.SaveGameTime();
        // Takes the one Time= line and drops its five-character key prefix.
        string now = system().Split('\n').Single(l => l.StartsWith("Time=")).Substring(5).Trim();
        Assert.InRange(DateTime.ParseExact(now, "yyyy-MM-dd,HH:mm:ss", null), before, DateTime.Now);
    }
}

// Base of the test classes: each test starts the program afresh (engine reset, new data path, the
// host's scenes, 00.GameManagers booted) and drives it as the host does (commands, frames, clicks).
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public abstract class GameTest : IDisposable
{
    /// <summary>The data path of this test (Application.persistentDataPath).</summary>
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
    /// <summary>Everything the program printed (Debug.Log, Application.OpenURL, the host's echo).</summary>
    protected readonly StringWriter Log = new StringWriter();
    private readonly TextWriter m_Console = Console.Out;

    protected GameTest()
    {
        Console.SetOut(Log);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        Boot();
    }

    public virtual void Dispose()
    {
        Host.Reset();
        ResetStatics();
        Console.SetOut(m_Console);
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }

    /// <summary>The game's static state that outlives a scene, back to how the program starts.</summary>
    protected virtual void ResetStatics()
    {
        LobbyMain.m_bOpeningSkip = false;
        LobbyMain.eTrancelate = eString_Trancelate.KOREA;
        LobbyMain.m_pLobbyScene = null;
        LobbyMain.m_pOption = null;
        LobbyMain.m_pAcount = null;
        LobbyMain.pone = null;
        IabUnity.AnswerPaid = false;
        NGUITools.soundVolume = 1f;
    }

    /// <summary>Starts the program on this test's data path (again: as the app restarted), in 00.GameManagers.</summary>
    protected void Boot()
    {
        Host.Reset();
        ResetStatics();
        Scenes.Register();
        Host.LoadScene("00.GameManagers");
        Host.Frame();
    }

    /// <summary>Runs host commands (Program.Execute), one a string.</summary>
    protected void Do(params string[] commands)
    {
        foreach (string c in commands) Program.Execute(c);
    }

    /// <summary>Runs frames until cond holds (true) or maxSeconds of frames have run (false).</summary>
    protected bool RunUntil(Func<bool> cond, float maxSeconds = 10f)
    {
        for (int i = 0; i < maxSeconds / Host.FrameTime; i++)
        {
            if (cond()) return true;
            Host.Frame();
        }
        return cond();
    }

    protected string Scene { get { return SceneManager.GetActiveScene().name; } }
    protected GameObject Find(string path) { return Host.Find(path); }
    protected bool Shown(string path) { GameObject go = Find(path); return go != null && go.activeInHierarchy; }
    protected string Text(string path) { return Find(path).GetComponent<UILabel>().text; }
    protected string SpriteName(string path) { return Find(path).GetComponent<UISprite>().spriteName; }

    /// <summary>A section of the save in memory.</summary>
    protected JFxData Save(string section) { return UserData.Instance.gameData.Dic(section); }

    /// <summary>A section of the save file as written in the data path.</summary>
    protected JFxData Saved(string section)
    {
        using (JsonTextReader reader = new JsonTextReader(new StringReader(File.ReadAllText(Path.Combine(DataPath, "samsingidata.json")))))
        {
            reader.DateParseHandling = DateParseHandling.None;
            return new JFxData(JObject.Load(reader)).Dic(section);
        }
    }

    /// <summary>From 00.GameManagers: the next sprite, until the opening has loaded and the loading UI is done.</summary>
    protected void ToOpening()
    {
        Do("click DataLoadProcess/Next");
        Assert.True(RunUntil(() => Scene == "01.opening" && Time.timeScale == 1f), "opening not reached");
    }

    /// <summary>From 00.GameManagers: the opening, its Skip button, until the lobby has started.</summary>
    protected void ToLobby()
    {
        ToOpening();
        Do("click OpeningScene/Skip");
        Assert.True(RunUntil(() => Scene == "02.01.lobby"), "lobby not reached");
        Host.Frame();
    }
}

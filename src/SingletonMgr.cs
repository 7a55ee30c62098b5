/*
 * Gathers shared services: objects kept across scene loads, an in-app purchase front that picks a
 * backend by platform, a scene loader that reports progress, save and table loading for user data,
 * and helpers for shaders, rotation, strings and button events. DontDestroyRegister feeds
 * DontDestroyManager, which marks each new object to survive loads. SceneSwitchManager slows time
 * while it loads scenes one after another. UserData loads its save files in Start, so gameData
 * reads depend on that having run.
 */
using System;

public class physdata : UnityEngine.MonoBehaviour
{
    public System.Collections.Generic.List<UnityEngine.Vector3> GravitySetting = new System.Collections.Generic.List<UnityEngine.Vector3>();
}
/// <summary>
/// Keeps a list of transforms marked to survive scene loads, matched by object name; managelist
/// must be assigned before either method runs.
/// </summary>
public class DontDestroyManager : SingletonMono<DontDestroyManager>
{
    public System.Collections.Generic.List<UnityEngine.Transform> managelist = null;

    public void RegistTransform(UnityEngine.Transform tr)
    {
        // A new transform is skipped when any listed name equals or contains its name. For
        // example, a listed UIRoot(Clone) blocks a new UIRoot, so each name survives once and
        // later copies stay with their own scene.
        bool isCheck = false;

        for (int i = 0; i < managelist.Count; ++i)
        {
            if (managelist[i].name.Equals(tr.name) || managelist[i].name.Contains(tr.name))
                isCheck = true;
        }

        if (isCheck == false)
        {
            managelist.Add(tr);
            UnityEngine.Object.DontDestroyOnLoad(tr.gameObject);
        }
    }

    public void RemoveTransform(UnityEngine.Transform tr)
    {
        // Matching uses the same name rule as RegistTransform; on a match, tr itself is taken out
        // of the list and its object is destroyed.
        for (int i = 0; i < managelist.Count; ++i)
        {
            if (managelist[i].name.Equals(tr.name) || managelist[i].name.Contains(tr.name))
            {
                managelist.Remove(tr);
                UnityEngine.Object.Destroy(tr.gameObject);
            }
        }
    }
}
public class DontDestroyRegister : UnityEngine.MonoBehaviour
{
    // destroyList 를 검색해서 넣습니다
    public System.Collections.Generic.List<UnityEngine.Transform> destroyList;

    /// <summary>
    /// Called at scene start by DataLoadProcess and LoadScene; it goes through the manager's
    /// singleton, so objects listed in any scene end up in one list.
    /// </summary>
    public void CreateList()
    {
        for (int i = 0; i < destroyList.Count; ++i)
        {
            SingletonMono<DontDestroyManager>.Instance.RegistTransform(destroyList[i]);
        }
    }
}
/// <summary>
/// 인앱스토어매니져
/// </summary>
public class IABManager : UnityEngine.MonoBehaviour
{
    private bool m_bInit = false;     // 인앱스토어 초기화 여부
    private IapSample iapOneStore;    // 원스토어 인앱스토어 객체
    private IabUnity iabUnity;        // 유니티 인앱스토어 객체  iOS 와 Android 공용

    public IABManager()
    {

    }

    private static IABManager instance = null;

    /// <summary>
    /// 인앱스토어메니져 싱글턴
    /// </summary>
    public static IABManager Getins
    {
        // The first access creates a named holder object that survives loads and adds this
        // component to it; later accesses return that instance.
        get
        {
            if (null == instance)
            {
                UnityEngine.GameObject obj = new UnityEngine.GameObject();
                obj.name = "IABManager";
                DontDestroyOnLoad(obj);

                instance = obj.AddComponent<IABManager>();
            }

            return instance;
        }
    }

    /// <summary>
    /// 초기화 
    /// </summary>
    /// <param name="_prodect"> 상품코드 리스트 </param>
    public void OnInit(System.Collections.Generic.List<string> _prodect = null)
    {
        // On ePlatform.ONE_STORE no backend is created here; purchases then go through
        // LobbyMain.pone instead.
        if (LobbyMain.ePlatform == ePlatform.ONE_STORE)
        {
            UnityEngine.Debug.Log("OneStore Not Init");
        }
        else
        {
            // The Unity backend lives on the same persistent object and receives the product ids.
            iabUnity = base.gameObject.AddComponent<IabUnity>();
            iabUnity.OnInit(_prodect);
        }

        // Set on both branches, which lets BuyProductID proceed after any OnInit call.
        m_bInit = true;
    }

    /// <summary>
    /// 구매시 상품코드를 이용해 구매
    /// </summary>
    /// <param name="productId"> 상품코드 </param>
    /// <param name="_collBack"> 구매시 콜백함수</param>
    /// <param name="productName"> 원스토어에서 구매시 상품명</param>
    public void BuyProductID(string productId, CBFuncToBool _collBack, string productName = "")
    {
        UnityEngine.Debug.Log("BuyProductID");
        // Before OnInit, the call returns without invoking _collBack.
        if (m_bInit == false)
            return;

        // A null callback is only logged; the purchase still goes ahead.
        if (_collBack == null)
            UnityEngine.Debug.Log("NUll!!!!!!!!!!!!!!!!!!!!!!!!!!");

        if (LobbyMain.ePlatform == ePlatform.ONE_STORE)
        {
            // productName is used only on this path.
            LobbyMain.pone.BuyItem(productId, productName, _collBack);
        }
        else
        {
            iabUnity.BuyProductID(productId, _collBack);
        }
    }
}
public class LoadScene : UnityEngine.MonoBehaviour
{
    public string scenename;
    public UnityEngine.Transform destroyRegister;

    /// <summary>
    /// Registering first makes the listed objects survive the load below; the 0.25 s wait counts
    /// scaled time.
    /// </summary>
    System.Collections.IEnumerator Start()
    {
        destroyRegister.GetComponent<DontDestroyRegister>().CreateList();
        yield return new UnityEngine.WaitForSeconds(0.25f);
        UnityEngine.SceneManagement.SceneManager.LoadScene(scenename);
    }
}
/// <summary>
/// Pairs a scene name with the mode it is loaded in.
/// </summary>
public class SceneLoadStateInfo
{
    public string SceneName;
    public UnityEngine.SceneManagement.LoadSceneMode m_IsMode;

    public SceneLoadStateInfo(string name, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        SceneName = name;
        m_IsMode = mode;
    }
}
public class SceneSwitchManager : SingletonMono<SceneSwitchManager>
{
    /// <summary>
    /// LoadSceneProcess writes m_loadState and m_currentLoadSceneprogress for other code to read.
    /// </summary>
    public LoadState m_loadState = LoadState.loading;
    public float m_currentLoadSceneprogress = 0;    // 현재 진 행 로드상황
    public string m_currentLoadScene = null;
    public UnityEngine.Transform m_activeUIRoot = null;

    public enum LoadState
    {
        loading = 0,
        loadcomplete,
    }

    public void SetActiveUI(bool value)
    {
        // m_activeUIRoot must be assigned, because both StartLoadScene overloads call this first.
        m_activeUIRoot.gameObject.SetActive(value);
    }

    public void StartLoadScene(string scenename)
    {
        SetActiveUI(true);
        System.Collections.Generic.List<SceneLoadStateInfo> loadlist = new System.Collections.Generic.List<SceneLoadStateInfo>();
        // A single scene loads in Single mode, which replaces the open scenes.
        loadlist.Add(new SceneLoadStateInfo(scenename, UnityEngine.SceneManagement.LoadSceneMode.Single));
        StartCoroutine(LoadSceneProcess(loadlist));
    }
    public void StartLoadScene(System.Collections.Generic.List<SceneLoadStateInfo> loadlists)
    {
        SetActiveUI(true);
        StartCoroutine(LoadSceneProcess(loadlists));
    }
    private System.Collections.IEnumerator LoadSceneProcess(System.Collections.Generic.List<SceneLoadStateInfo> loadlists)
    {
        // Time runs at a tenth while loading, and WaitForSeconds counts scaled time, so each 0.01
        // s wait below lasts about 0.1 s of real time.
        UnityEngine.Time.timeScale = 0.1f;
        UnityEngine.Debug.Log("LoadSceneProcess]  Time.timeScale " + UnityEngine.Time.timeScale);
        UnityEngine.AsyncOperation request = null;

        m_loadState = LoadState.loading;
        m_currentLoadSceneprogress = 0.0f;

        int idx = 0;
        // Scenes load strictly one after another: the next request starts only after the previous
        // one is done.
        while (idx < loadlists.Count)
        {
            SceneLoadStateInfo data = loadlists[idx];
            UnityEngine.Debug.Log(data.SceneName);
            request = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(data.SceneName, data.m_IsMode);

            // A null request skips that scene and moves on to the next.
            if (request != null)
            {
                while (!request.isDone)
                {
                    UnityEngine.Debug.Log(data.SceneName + " Load progress" + request.progress);
                    // This is the current scene's own progress, so with two scenes it climbs from
                    // zero twice before the final 1.
                    m_currentLoadSceneprogress = request.progress;
                    yield return new UnityEngine.WaitForSeconds(0.01f);
                }
            }
            idx += 1;
        }

        // Completion is flagged before the UI hides, which leaves one short wait in which readers
        // see 1.0.
        m_loadState = LoadState.loadcomplete;
        m_currentLoadSceneprogress = 1.0f;

        yield return new UnityEngine.WaitForSeconds(0.01f);

        SetActiveUI(false);
        // Normal time is restored only here, at the end of the coroutine.
        UnityEngine.Time.timeScale = 1f;
        UnityEngine.Debug.Log("LoadSceneProcess]  Time.timeScale " + UnityEngine.Time.timeScale);
    }
}
public class UserData : SingletonMono<UserData>
{
    private Registry systemReg;
    private JsonRegistry gamedataReg;
    private System.Text.StringBuilder localsz = new System.Text.StringBuilder();

    private string resourceDataPath = "LocalData/Common/";
    fgCSVReader reader = new fgCSVReader();

    /// <summary>
    /// System data loads before game data; gameData has no registry until LoadGameSaveData runs.
    /// </summary>
    void Start()
    {
        LoadSystemData();
        LoadGameSaveData();
    }

    void OnApplicationQuit()
    {
    }

    // Load System Data
    private void LoadSystemData()
    {
        string filePath = "systemdata.sav";
        string resourcepath = resourceDataPath + "systemdata_empty.txt";
        // dataPath 에 파일이 없다면 LocalData/ 에 있는 파일을 복사한다
        systemReg = new Registry(filePath, resourcepath, true);

        // 첫 시작일 경우 로컬데이터를 만들어준다
        string str = string.Empty;
        // A ReadState of none marks a first start: the defaults are written and saved once, and
        // later starts read read and skip this block.
        systemReg.GetValue("System", "ReadState", ref str);
        if (str.Equals("none"))
        {
            systemReg.SetValue("System", "ReadState", "read");
            systemReg.SetValue("System", "Time", System.DateTime.Now.ToString("yyyy-MM-dd,HH:mm:ss"));

            systemReg.SetValue("Options", "MusicOn", true);
            systemReg.SetValue("Options", "SoundOn", true);
            systemReg.SaveFileInDataPath();
        }
    }

    /// <summary>
    /// Each save method here calls SaveFileInDataPath right after setting the value; both
    /// SaveGameTime overloads use the same time format as the first start.
    /// </summary>
    public void SaveGameTime()
    {
        string timestr = System.DateTime.Now.ToString("yyyy-MM-dd,HH:mm:ss");
        systemReg.SetValue("System", "Time", timestr);
        systemReg.SaveFileInDataPath();
    }

    public void SaveGameTime(System.DateTime time)
    {
        string timestr = time.ToString("yyyy-MM-dd,HH:mm:ss");
        systemReg.SetValue("System", "Time", timestr);
        systemReg.SaveFileInDataPath();
    }

    public void SystemSave(string keyname, string model, int value)
    {
        systemReg.SetValue(keyname, model, value);
        systemReg.SaveFileInDataPath();
    }

    public void SystemLoad(string keyname, string model, ref int value)
    {
        systemReg.GetValue(keyname, model, ref value);
    }

    public void SystemSave(string keyname, string model, string name)
    {
        systemReg.SetValue(keyname, model, name);
        systemReg.SaveFileInDataPath();
    }

    public void SystemLoad(string keyname, string model, ref string name)
    {
        systemReg.GetValue(keyname, model, ref name);
    }

    /// <summary>
    /// The first CSV row is moved into fieldNames and removed from the table, so the table must
    /// have at least one row or table[0] throws. A GameTable already loaded is left as it is.
    /// </summary>
    public void LoadGameTable(string filePath, GameTable gametable)
    {
        if (gametable.fieldNames.Count > 0)
            return;
        LoadGameTable(filePath, gametable.table);
        gametable.fieldNames.Add(gametable.table[0]);
        gametable.table.RemoveAt(0);
    }

    /// <summary>
    /// Field names load with the condition firstfieldload and rows with lineName; each list loads
    /// only if it is still empty.
    /// </summary>
    public void LoadGameTable(string filePath, GameTable gametable, string lineName)
    {
        LoadGameTable(filePath, gametable.fieldNames, "firstfieldload");

        LoadGameTable(filePath, gametable.table, lineName);
    }

    /// <summary>
    /// Only an empty table is filled, so a second call does nothing. The path is
    /// LocalData/Common/Table/ plus filePath; for example, Stage.csv gives
    /// LocalData/Common/Table/Stage.csv.
    /// </summary>
    public void LoadGameTable(string filePath, System.Collections.Generic.List<System.Collections.Generic.List<string>> table)
    {
        if (table.Count == 0)
        {
            // The shared builder is cleared first, because the other loads reuse it.
            localsz.Length = 0;
            reader.LoadFromFile(localsz.AppendFormat("LocalData/Common/Table/{0}", filePath).ToString(), table);
        }
    }
    public void LoadGameTable(string filePath, System.Collections.Generic.List<System.Collections.Generic.List<string>> table, string lineName)
    {
        if (table.Count == 0)
        {
            System.Collections.Generic.List<string> l = new System.Collections.Generic.List<string>();
            // lineName goes to the reader as the only entry of its condition list.
            l.Add(lineName);
            localsz.Length = 0;
            reader.LoadFromFileCondition(localsz.AppendFormat("LocalData/Common/Table/{0}", filePath).ToString(), table, l);
        }
    }

    private void LoadGameSaveData()
    {
        string filePath = "samsingidata.json";
        string resourcepath = resourceDataPath + "samsingidata_empty.json";
        // dataPath 에 파일이 없다면 LocalData/ 에 있는 파일을 복사한다
        gamedataReg = new JsonRegistry(filePath, resourcepath, true);

        // 계정 정보는 세이브를 읽을 때 만든다 (UI_Option.UpdateJsonData 가 채운다)
        LobbyMain.m_pAcount = new CAcount();
        // Each load replaces the account with empty collections, so nothing from a previous
        // account is kept.
        LobbyMain.m_pAcount.pDicChar = new System.Collections.Generic.Dictionary<int, CharterIndexData>();
        LobbyMain.m_pAcount.mapkeycount = new System.Collections.Generic.List<int>();
        LobbyMain.m_pAcount.BuyItem = new System.Collections.Generic.List<int>();
    }

    /// <summary>
    /// Returns the loaded JSON data, which exists only after LoadGameSaveData has run.
    /// </summary>
    public JFxData gameData { get { return gamedataReg.jfxdata; } }

    public void SaveGameData()
    {
        // dataPath 에 파일이 생성된다
        gamedataReg.SaveFileInDataPath();
    }



}


public class UtilityMethod : SingletonMono<UtilityMethod>
{
    private System.Text.StringBuilder localsz = new System.Text.StringBuilder();
    void Start()
    {
    }

    public void ReAssignShader(UnityEngine.GameObject obj)
    {
        UnityEngine.Debug.Log("find object : " + obj);

        // The true argument includes inactive children.
        UnityEngine.Renderer[] rendall = obj.transform.GetComponentsInChildren<UnityEngine.Renderer>(true);
        foreach (UnityEngine.Renderer r in rendall)
        {
            if (r.materials != null)
            {
                foreach (UnityEngine.Material m in r.materials)
                {
                    UnityEngine.Shader shader = m.shader;
                    // Looking the shader up by its own name swaps in whatever Shader.Find returns;
                    // a name it cannot find leaves the material unchanged.
                    shader = UnityEngine.Shader.Find(shader.name);
                    if (shader != null)
                        m.shader = shader;
                }
            }
        }
    }

    public UnityEngine.Quaternion GetRotFromVectors(UnityEngine.Vector3 target, UnityEngine.Vector3 startPos)
    {
        // Gives a yaw-only rotation from target toward startPos, using Atan2 of the x and z
        // offsets in degrees. For startPos (1,0,0) and target at the origin, Atan2(1,0) is 90°, so
        // forward points along +x.
        return UnityEngine.Quaternion.Euler(0, UnityEngine.Mathf.Atan2(startPos.x - target.x, startPos.z - target.z) * 180 / UnityEngine.Mathf.PI, 0);
    }

    /// <summary>
    /// 스트링빌더로 문자열 하나를 변환
    /// </summary>
    /// <param name="sz"></param>
    /// <param name="obj1"></param>
    /// <returns></returns>
    public string Format(string sz, object obj1)
    {
        // The shared builder is cleared on each call, so every Format call returns a new string
        // without text from earlier calls.
        localsz.Length = 0;
        return localsz.AppendFormat(sz, obj1).ToString();
    }

    /// <summary>
    /// 스트링빌더로 문자열 두개를 변환
    /// </summary>
    /// <param name="sz"></param>
    /// <param name="obj1"></param>
    /// <returns></returns>
    public string Format(string sz, object obj1, object obj2)
    {
        localsz.Length = 0;
        return localsz.AppendFormat(sz, obj1, obj2).ToString();
    }

    /// <summary>
    /// 스트링빌더로 문자열 셋을 변환
    /// </summary>
    /// <param name="sz"></param>
    /// <param name="obj1"></param>
    /// <returns></returns>
    public string Format(string sz, object obj1, object obj2, object obj3)
    {
        localsz.Length = 0;
        return localsz.AppendFormat(sz, obj1, obj2, obj3).ToString();
    }

    /// <summary>
    /// (Clone) 단어가 붙을시 제거해서 추출해줌
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public string DeleteClone(string data)
    {
        // Everything from the first (Clone) on is cut: Enemy(Clone) gives Enemy, and
        // A(Clone)(Clone) gives A.
        if (data.Contains("(Clone)"))
        {
            int index = data.IndexOf("(Clone)");
            string resultstr = data.Substring(0, index);
            return resultstr;
        }
        else
        {
            return data;
        }
    }

    /// <summary>
    /// OnButtonClick 삽입용
    /// </summary>
    /// <param name="call">함수이벤트</param>
    /// <param name="btn">컴포넌트</param>
    public void AddOnClickEvent(System.Action call, UIButton btn)
    {
        if (call != null)
        {
            // The delegate is rebuilt from the target and the method name, so call must be an
            // instance method of a MonoBehaviour; otherwise mono is null.
            UnityEngine.MonoBehaviour mono = call.Target as UnityEngine.MonoBehaviour;
            EventDelegate eventdelegate = new EventDelegate(mono, call.Method.Name);
            EventDelegate.Add(btn.onClick, eventdelegate);
        }
    }

    /// <summary>
    /// OnButtonClick 삽입용
    /// 파라미터 게임 오브젝트
    /// </summary>
    /// <param name="call"></param>
    /// <param name="btn"></param>
    public void AddOnClickEvent(System.Action<UnityEngine.GameObject> call, UIButton btn)
    {
        if (call != null)
        {
            UnityEngine.MonoBehaviour mono = call.Target as UnityEngine.MonoBehaviour;
            EventDelegate eventdelegate = new EventDelegate(mono, call.Method.Name);
            EventDelegate.Parameter parameter = new EventDelegate.Parameter();
            parameter.obj = btn.gameObject;
            parameter.expectedType = btn.gameObject.GetType();
            // The button's own GameObject is bound as the single argument.
            eventdelegate.parameters[0] = parameter;
            EventDelegate.Add(btn.onClick, eventdelegate);
        }
    }

    /// <summary>
    /// OnButtonClick 삽입용
    /// 파라미터 타입형식 인넴 변수를 넣을수있음
    /// </summary>
    /// <param name="call"></param>
    /// <param name="btn"></param>
    /// <param name="value"></param>
    public void AddOnClickEvent(System.Action<object> call, UIButton btn, object value)
    {
        if (call != null)
        {
            UnityEngine.MonoBehaviour mono = call.Target as UnityEngine.MonoBehaviour;
            EventDelegate eventdelegate = new EventDelegate(mono, call.Method.Name);

            EventDelegate.Parameter parameter = new EventDelegate.Parameter();
            // value is stored as given, and its runtime type becomes the expected argument type.
            parameter.value = value;
            parameter.expectedType = value.GetType();
            eventdelegate.parameters[0] = parameter;
            EventDelegate.Add(btn.onClick, eventdelegate);
        }
    }
}

/*
 * Loads the language and the game tables on wake, then plays a chain of LabelAction lines, each of
 * which starts the next through PlayAction. m_sceneName loads when the chain ends or when Skip is
 * tapped. m_iCurIndex tracks the line on screen and starts at zero.
 */
using UnityEngine;

public class OpeningScene : MonoBehaviour
{
    public LabelAction[] m_pActions;
    public string m_sceneName;
    private int m_iCurIndex;
    public bool isLoad = false;


    private void Awake()
    {
        string stringcode = UserData.Instance.gameData.Dic("ini").Str("language");
        // Enum.Parse throws if the saved text is not a member name of eString_Trancelate.
        LobbyMain.eTrancelate = (eString_Trancelate)System.Enum.Parse(typeof(eString_Trancelate), stringcode);

        SoundMng.GetIns.Load();
        Table_String.Getins.Load();
        Table_Shop.Getins.Load();
        // 인앱스토어는 상점 상품코드로 한번 초기화한다
        IABManager.Getins.OnInit(Table_Shop.Getins.GetProductIds());
        Table_Stage.Getins.Load();
        Table_Char.Getins.Load();
        Table_Level.Getins.Load();

    }
    void Start()
    {
        // With the skip flag set, no line plays and the scene loads at once.
        if(LobbyMain.m_bOpeningSkip)
        {
            ClickNextScene();
        }
        else
        {
            GameObject obj = transform.FindChild("Skip").gameObject;
            LobbyUtil.SetBtnEvent(obj, new EventDelegate(this, "ClickSkip"), obj);

            m_pActions[0].gameObject.SetActive(true);
            // PlayAction is passed both as the tween's finish delegate and as the callback a skip
            // hand-off runs.
            m_pActions[0].Init(new EventDelegate(this, "PlayAction"), PlayAction);


            SoundMng.GetIns.PlayBGM(0, true);
        }
    }


    private void ClickSkip(GameObject _obj)
    {
        ClickNextScene();
    }

    private void PlayAction()
    {
        Debug.Log("PlayAction");
        m_pActions[m_iCurIndex].gameObject.SetActive(false);
        // The next line starts when this one ends (after a tap's hand-off it is only started again in
        // the same frame); after the last line the lobby loads.
        if (++m_iCurIndex < m_pActions.Length)
        {
            m_pActions[m_iCurIndex].gameObject.SetActive(true);
            m_pActions[m_iCurIndex].Init(new EventDelegate(this, "PlayAction"), PlayAction);
        }
        else
            ClickNextScene();
    }


    public void ClickNextScene()
    {
		// The guard lets a Skip tap and the end of the last line both arrive while the scene still
		// loads only once.
		if(isLoad==true)
			return;
		isLoad =true;
		UnityEngine.SceneManagement.SceneManager.LoadScene(m_sceneName);
    }
}

/*
 * Holds static state shared across scenes: popup and shop objects, cameras, the account, debug and
 * skip flags, gift settings, the current language and the target platform.
 */
using UnityEngine;

public static class LobbyMain
{
    public static GameObject m_objPopup = null;
    public static GameObject m_objShop = null;

	public static string m_homePageAdress = "http://unity3d.com/";

    public static LobbyScene m_pLobbyScene = null;
    public static UI_Option m_pOption = null;

    public static IapSample pone = null;
    public static bool m_bGife = false;

    public static int m_iGiftHours = 24;   // 선물 주기
    public static int m_iGiftCoinCount = 100;  // 1시간에 선물 코인

    // 화면당 비율
    public static Vector3 m_Resoul = Vector3.zero;
    public static Vector3 m_ScrRes = Vector3.zero;
    


    public static Camera m_pUICamera = null;
    public static Camera m_pMainCamera = null;
    public static CAcount m_pAcount = null;

    public static bool m_bDebugMode = false;
    public static bool m_bOpeningSkip = false;

    public static int BreakStage = 4;
	public static string m_sStageKey = string.Empty;

    /// <summary>
    /// OpeningScene.Awake overwrites this default with the saved language setting.
    /// </summary>
    public static eString_Trancelate eTrancelate = eString_Trancelate.KOREA;
    public static int m_iMaxLevel = 100;

    /// <summary>
    /// IABManager chooses its purchase backend from this value.
    /// </summary>
    public static ePlatform ePlatform = ePlatform.ANDROID;

}

using UnityEngine;

/// <summary>
/// 로비 씬 (메인 패널 관리)
/// </summary>
public class LobbyScene : MonoBehaviour
{
    public GameObject m_objMainPanel;

    void Awake()
    {
        LobbyMain.m_pLobbyScene = this;
    }

    /// <summary>
    /// 상점, 장비, 도감 팝업이 열리고 닫힐 때 메인 패널을 숨기거나 보인다
    /// </summary>
    public void ActiveMainPanel(bool _active)
    {
        m_objMainPanel.SetActive(_active);
    }
}

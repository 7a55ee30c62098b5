using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 인게임 팝업 표시 / 씬 복귀
/// </summary>
public class UIControl : MonoBehaviour
{
    public void EnableGameObject(GameObject _popup)
    {
        _popup.SetActive(true);
    }

    public void DisableGameObject(GameObject _popup)
    {
        _popup.SetActive(false);
    }

    /// <summary>
    /// 로비로 돌아간다
    /// </summary>
    public void BackScene()
    {
        SceneManager.LoadScene("02.01.lobby");
    }
}

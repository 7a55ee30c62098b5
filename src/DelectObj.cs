using System.Collections;
using UnityEngine;

/// <summary>
/// 일정 시간 뒤 자신을 삭제 (알림 팝업 등)
/// </summary>
public class DelectObj : MonoBehaviour
{
    public void Init(float _seconds)
    {
        StartCoroutine(DelayDestroy(_seconds));
    }

    IEnumerator DelayDestroy(float _seconds)
    {
        yield return new WaitForSeconds(_seconds);
        Destroy(gameObject);
    }
}

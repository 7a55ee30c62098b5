using UnityEngine;

/// <summary>
/// 드래그로 캐릭터 미리보기를 y 축 회전
/// </summary>
public class UI_DragRotation : MonoBehaviour
{
    private GameObject m_objTarget = null;
    private float m_fAngle = 0f;
    private const float ROTATE_SPEED = 0.5f;

    /// <param name="_target"> 회전시킬 오브젝트 </param>
    /// <param name="_dragArea"> 드래그 영역 </param>
    /// <param name="_v"> 시작 회전값 </param>
    public void Init(GameObject _target, GameObject _dragArea, Vector3 _v)
    {
        m_objTarget = _target;
        m_fAngle = _v.y;
        m_objTarget.transform.localRotation = Quaternion.Euler(_v);

        UIEventListener.Get(_dragArea).onDrag = OnDragArea;
    }

    void OnDragArea(GameObject _go, Vector2 _delta)
    {
        m_fAngle += -_delta.x * ROTATE_SPEED;
        m_objTarget.transform.localRotation = Quaternion.Euler(0, m_fAngle, 0);
        Debug.Log("DragRotation : " + m_fAngle);
    }
}

using UnityEngine;

/// <summary>
/// 한 플레이어의 조준과 발사. 버튼을 누르는 동안 드래그 위치를 조준하고, 떼면 대기 위치를 떠나
/// 그 방향으로 날아간다. 돌아오면 PlayerButtonController 가 대기 위치로 되돌린다.
/// </summary>
public class PlayerControl : MonoBehaviour {
    /// <summary>
    /// None: 대기 중(발사 가능), WaitPosition: 방금 대기 위치로 돌아옴 (다음 프레임에 None).
    /// </summary>
    public enum PlayersState { None, WaitPosition }
    public PlayersState m_State = PlayersState.None;

    /// <summary>
    /// 방향 표시 (화살표)
    /// </summary>
    public GameObject m_Dummy;
    public Transform m_Model;
    public PlayerManager m_Manager;

    public int damage;
    public float speed = 800f;

    private Vector3 m_Direction = Vector3.zero;
    private bool m_bTouch = false;
    private bool m_bFly = false;

    public bool IsFly { get { return m_bFly; } }

    public void DymmySetActive(bool active)
    {
        m_Dummy.SetActive(active);
    }

    public void OnTouchBegan()
    {
        if (m_bFly)
            return;
        m_bTouch = true;
        Aim();
    }

    public void OnTouchMove()
    {
        if (!m_bTouch)
            return;
        Aim();
    }

    public void OnTouchEnded()
    {
        if (!m_bTouch)
            return;
        m_bTouch = false;
        DymmySetActive(false);

        Aim();

        // 대기 위치를 떠나 PlayerManager 아래로 (parent 는 월드 위치를 유지한다).
        transform.parent = m_Manager.transform;

        m_bFly = true;
        Debug.Log(name + " launch " + m_Direction.x + "," + m_Direction.y + "," + m_Direction.z + " damage " + damage);
    }

    void Aim()
    {
        m_Direction = (m_Manager.m_DragPosition - transform.position).normalized;
        m_Dummy.transform.localRotation = DirectionRotation(m_Direction);
    }

    void Update()
    {
        if (m_bFly)
        {
            transform.position = transform.position + m_Direction * speed * Time.deltaTime;
        }
        else if (m_State == PlayersState.WaitPosition)
        {
            // 대기 위치로 돌아왔으니 다시 발사 가능.
            m_State = PlayersState.None;
        }
    }

    /// <summary>
    /// 날아가는 방향 또는 조준 방향으로 모델을 돌린다.
    /// </summary>
    public void UpdateModelDirection()
    {
        if (m_Direction.magnitude > 0f)
            m_Model.localRotation = DirectionRotation(m_Direction);
    }

    static Quaternion DirectionRotation(Vector3 dir)
    {
        // 화면(x-y) 평면으로 날면 z 축 회전, 바닥(x-z) 평면이면 y 축 회전.
        if (Mathf.Abs(dir.y) > Mathf.Abs(dir.z))
            return Quaternion.Euler(0f, 0f, -Mathf.Atan2(dir.x, dir.y) * 180f / Mathf.PI);
        return Quaternion.Euler(0f, Mathf.Atan2(dir.x, dir.z) * 180f / Mathf.PI, 0f);
    }

    public void SetSleep()
    {
        m_bFly = false;
        m_bTouch = false;
    }

    public void ResetWaitPosition()
    {
        transform.localPosition = Vector3.zero;
    }

    public void SetState(PlayersState state)
    {
        m_State = state;
    }
}

using UnityEngine;

/// <summary>
/// MonoBehaviour 싱글턴 베이스.
/// 살아있는 인스턴스를 캐시하고, 없으면(파괴되었으면) 씬에서 찾고, 그래도 없으면 새로 만든다.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_Instance = null;

    public static T Instance
    {
        get
        {
            // 파괴된 오브젝트는 Unity null 로 비교된다
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<T>();

                if (m_Instance == null)
                {
                    GameObject obj = new GameObject(typeof(T).Name);
                    m_Instance = obj.AddComponent<T>();
                }
            }

            return m_Instance;
        }
    }
}

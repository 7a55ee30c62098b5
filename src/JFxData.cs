using Newtonsoft.Json.Linq;

/// <summary>
/// 세이브 데이터(JSON)의 한 섹션. 값은 모두 문자열이거나 문자열 배열이다.
/// </summary>
public class JFxData
{
    private JObject m_pObject;

    public JFxData(JObject obj)
    {
        m_pObject = obj;
    }

    /// <summary>
    /// 하위 섹션. 없으면 만들어서 돌려준다 (AddStr 로 바로 채울 수 있도록).
    /// </summary>
    public JFxData Dic(string key)
    {
        JObject child = m_pObject[key] as JObject;
        if (child == null)
        {
            child = new JObject();
            m_pObject[key] = child;
        }
        return new JFxData(child);
    }

    /// <summary>
    /// 값. 키가 없으면 "" 를 돌려준다.
    /// </summary>
    public string Str(string key)
    {
        JValue value = m_pObject[key] as JValue;
        if (value == null)
            return string.Empty;
        return System.Convert.ToString(value.Value, System.Globalization.CultureInfo.InvariantCulture);
    }

    public void AddStr(string key, string value)
    {
        m_pObject[key] = value;
    }

    /// <summary>
    /// 문자열 배열.
    /// </summary>
    public string[] List(string key)
    {
        JArray array = m_pObject[key] as JArray;

        string[] result = new string[array.Count];
        for (int i = 0; i < array.Count; ++i)
        {
            result[i] = array[i].ToString();
        }
        return result;
    }

    public void AddList(string key, string[] values)
    {
        m_pObject[key] = new JArray(values);
    }

    public override string ToString()
    {
        return m_pObject.ToString();
    }
}

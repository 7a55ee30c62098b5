using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// CSV 테이블. fieldNames[0] 이 컬럼 이름, table 이 데이터 줄.
/// </summary>
public class GameTable
{
    public List<List<string>> table = new List<List<string>>();
    public List<List<string>> fieldNames = new List<List<string>>();

    private int m_iDefaultIndex = 0;

    public string this[int row, string field]
    {
        get
        {
            int index = fieldNames[0].IndexOf(field);
            return table[row][index];
        }
    }

    public string this[string field]
    {
        get { return this[m_iDefaultIndex, field]; }
    }

    public void SetDefaultIndex(int row)
    {
        m_iDefaultIndex = row;
    }

    /// <summary>
    /// 한 줄을 TableData 로 채운다: 컬럼 이름과 같은 이름의 public 필드에 int / bool / enum(이름) / string 으로.
    /// </summary>
    public T GetRowData<T>(int row) where T : new()
    {
        T data = new T();
        foreach (FieldInfo info in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            string value = this[row, info.Name];
            if (info.FieldType.IsEnum)
                info.SetValue(data, System.Enum.Parse(info.FieldType, value));
            else
                info.SetValue(data, System.Convert.ChangeType(value, info.FieldType, CultureInfo.InvariantCulture));
        }
        return data;
    }

    /// <summary>
    /// Table/{name} 의 모든 데이터 줄을 TableData 로 읽는다 (Table_* 의 Load 가 쓴다).
    /// </summary>
    public static List<T> LoadRows<T>(string name) where T : new()
    {
        GameTable gameTable = new GameTable();
        SingletonMono<UserData>.Instance.LoadGameTable(name, gameTable);

        List<T> rows = new List<T>();
        for (int i = 0; i < gameTable.table.Count; ++i)
            rows.Add(gameTable.GetRowData<T>(i));
        return rows;
    }
}

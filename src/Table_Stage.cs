/*
 * Lazily created singleton; Load clears pdic and refills it from the "stage" rows keyed by ID,
 * with a duplicate ID keeping the last row.
 */
using System.Collections.Generic;

/// <summary>
/// 스테이지 테이블, 맵 번호(map001 -> 1)를 키로.
/// </summary>
public class Table_Stage
{
    private static Table_Stage instance = null;
    public static Table_Stage Getins
    {
        get
        {
            if (instance == null)
                instance = new Table_Stage();
            return instance;
        }
    }

    public Dictionary<int, TableData_Stage> pdic = new Dictionary<int, TableData_Stage>();

    public void Load()
    {
        pdic.Clear();

        foreach (TableData_Stage data in GameTable.LoadRows<TableData_Stage>("stage"))
            pdic[data.ID] = data;
    }
}

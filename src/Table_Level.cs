/*
 * Lazily created singleton that maps a level number to its row. Load empties pDic and refills it
 * from the "level" rows, so calling it again rebuilds the table, and a duplicate Level keeps the
 * last row.
 */
using System.Collections.Generic;

/// <summary>
/// 레벨 테이블, 레벨을 키로.
/// </summary>
public class Table_Level
{
    private static Table_Level instance = null;
    public static Table_Level Getins
    {
        get
        {
            if (instance == null)
                instance = new Table_Level();
            return instance;
        }
    }

    public Dictionary<int, TableData_Level> pDic = new Dictionary<int, TableData_Level>();

    public void Load()
    {
        pDic.Clear();

        foreach (TableData_Level data in GameTable.LoadRows<TableData_Level>("level"))
            pDic[data.Level] = data;
    }
}

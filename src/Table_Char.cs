using System.Collections.Generic;

/// <summary>
/// 캐릭터 테이블 (PLAYER 와 BUFF), 캐릭터 ID 를 키로. 테이블 순서대로 열거된다.
/// </summary>
public class Table_Char
{
    private static Table_Char instance = null;
    public static Table_Char Getins
    {
        get
        {
            if (instance == null)
                instance = new Table_Char();
            return instance;
        }
    }

    public Dictionary<int, TableData_Char> pList = new Dictionary<int, TableData_Char>();

    public void Load()
    {
        pList.Clear();

        foreach (TableData_Char data in GameTable.LoadRows<TableData_Char>("char"))
            pList[data.ID] = data;
    }
}

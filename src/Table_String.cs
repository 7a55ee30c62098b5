/*
 * Lazily created singleton that holds one language's strings by integer ID. Load must run before
 * GetString, and again after the language changes, since only one column is kept.
 */
using System.Collections.Generic;

/// <summary>
/// 문자열 테이블. 현재 언어(LobbyMain.eTrancelate) 컬럼을 읽는다; 언어를 바꾸면 Load 를 다시 부른다.
/// </summary>
public class Table_String
{
    private static Table_String instance = null;
    public static Table_String Getins
    {
        get
        {
            if (instance == null)
                instance = new Table_String();
            return instance;
        }
    }

    private Dictionary<int, string> m_pDic = new Dictionary<int, string>();

    public void Load()
    {
        m_pDic.Clear();

        GameTable gameTable = new GameTable();
        SingletonMono<UserData>.Instance.LoadGameTable("string", gameTable);

        string language = LobbyMain.eTrancelate.ToString();
        for (int i = 0; i < gameTable.table.Count; ++i)
        {
            // The column name is the language enum's ToString. Each id must parse as an int, or
            // int.Parse throws, and a repeated id keeps the last row.
            m_pDic[int.Parse(gameTable[i, "id"])] = gameTable[i, language];
        }
    }

    public string GetString(int id)
    {
        // An unknown id throws KeyNotFoundException rather than returning null.
        return m_pDic[id];
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Resources 의 CSV 텍스트를 읽는다. 쉼표로 나누고 (따옴표 없음) 빈 줄은 건너뛴다.
/// 첫 줄은 컬럼 이름, 첫 칸은 줄 이름.
/// </summary>
public class fgCSVReader
{
    private List<List<string>> ReadRows(string path)
    {
        List<List<string>> rows = new List<List<string>>();
        TextAsset asset = Resources.Load<TextAsset>(path);

        foreach (string line in asset.text.Split('\n'))
        {
            if (line.Trim().Length == 0)
                continue;

            List<string> row = new List<string>();
            foreach (string cell in line.Split(','))
            {
                row.Add(cell.Trim());
            }
            rows.Add(row);
        }
        return rows;
    }

    public void LoadFromFile(string path, List<List<string>> table)
    {
        table.AddRange(ReadRows(path));
    }

    /// <summary>
    /// 첫 칸이 lineNames 중 하나인 줄만 넣는다. "firstfieldload" 는 컬럼 이름 줄 (0번 줄).
    /// </summary>
    public void LoadFromFileCondition(string path, List<List<string>> table, List<string> lineNames)
    {
        List<List<string>> rows = ReadRows(path);
        for (int i = 0; i < rows.Count; ++i)
        {
            if (i == 0)
            {
                if (lineNames.Contains("firstfieldload"))
                    table.Add(rows[i]);
            }
            else if (lineNames.Contains(rows[i][0]))
            {
                table.Add(rows[i]);
            }
        }
    }
}

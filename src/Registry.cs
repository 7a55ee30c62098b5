/*
 * Keeps a map of section to key to value, parsed from a text file under
 * Application.persistentDataPath. The first time, the file is created from a Resources text asset.
 * The constructor reads and parses once, GetValue reads from the map and SetValue changes only the
 * map. Nothing reaches disk until SaveFileInDataPath rewrites the whole file.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// dataPath 의 INI 시스템 파일 ([Section], key=value). 파일이 없으면 Resources 의 빈 템플릿을 복사한다.
/// </summary>
public class Registry
{
    private string m_sFullPath;
    private Dictionary<string, Dictionary<string, string>> m_pSections = new Dictionary<string, Dictionary<string, string>>();

    public Registry(string filePath, string resourcePath, bool copyTemplate)
    {
        m_sFullPath = Path.Combine(Application.persistentDataPath, filePath);

        string text = ReadOrCopyTemplate(m_sFullPath, resourcePath);

        Dictionary<string, string> section = null;
        // Splitting on '\n' leaves a '\r' at the end of Windows-style lines; Trim removes it along
        // with spaces.
        foreach (string raw in text.Split('\n'))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                continue;

            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                // A repeated header reopens the same dictionary, so keys from both blocks merge.
                section = GetSection(line.Substring(1, line.Length - 2).Trim());
            }
            else if (section != null && line.IndexOf('=') > 0)
            {
                // Lines before any header, and lines starting with '=', are dropped. Only the
                // first '=' splits, and a repeated key keeps its last value: "a = b=c" gives key
                // "a" and value "b=c".
                int index = line.IndexOf('=');
                section[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
            }
        }
    }

    private Dictionary<string, string> GetSection(string name)
    {
        Dictionary<string, string> section;
        if (!m_pSections.TryGetValue(name, out section))
        {
            section = new Dictionary<string, string>();
            m_pSections.Add(name, section);
        }
        return section;
    }

    /// <summary>
    /// 값이 없으면 value 는 그대로 둔다.
    /// </summary>
    public void GetValue(string section, string key, ref string value)
    {
        Dictionary<string, string> dic;
        string str;
        if (m_pSections.TryGetValue(section, out dic) && dic.TryGetValue(key, out str))
            value = str;
    }

    public void GetValue(string section, string key, ref int value)
    {
        string str = null;
        GetValue(section, key, ref str);
        int result;
        // A missing or unparsable value leaves value as passed in, so the incoming value works as
        // the default.
        if (str != null && int.TryParse(str, out result))
            value = result;
    }

    public void SetValue(string section, string key, string value)
    {
        GetSection(section)[key] = value;
    }

    public void SetValue(string section, string key, bool value)
    {
        // bool.ToString stores "True" or "False".
        SetValue(section, key, value.ToString());
    }

    public void SetValue(string section, string key, int value)
    {
        SetValue(section, key, value.ToString());
    }

    public void SaveFileInDataPath()
    {
        StringBuilder sb = new StringBuilder();
        // Only sections and pairs held in the map are written, so comments and blank lines from
        // the read file are lost on save.
        foreach (KeyValuePair<string, Dictionary<string, string>> section in m_pSections)
        {
            sb.Append('[').Append(section.Key).Append("]\n");
            foreach (KeyValuePair<string, string> item in section.Value)
            {
                sb.Append(item.Key).Append('=').Append(item.Value).Append('\n');
            }
        }
        File.WriteAllText(m_sFullPath, sb.ToString());
    }

    /// <summary>
    /// dataPath 의 파일을 읽는다. 없으면 Resources 의 템플릿을 복사한다 (Resources 경로에는 확장자가 없다).
    /// </summary>
    public static string ReadOrCopyTemplate(string fullPath, string resourcePath)
    {
        if (File.Exists(fullPath))
            return File.ReadAllText(fullPath);

        // ChangeExtension with null strips the extension, because Resources paths carry none:
        // "Data/system.ini" becomes "Data/system". A missing asset makes Load return null, and
        // .text then throws.
        string text = Resources.Load<TextAsset>(Path.ChangeExtension(resourcePath, null)).text;
        // Once the template is written to disk, later runs take the File.Exists branch and never
        // touch it again.
        File.WriteAllText(fullPath, text);
        return text;
    }
}

using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// dataPath 의 JSON 세이브 파일. 파일이 없으면 Resources 의 빈 템플릿을 복사해서 시작한다.
/// </summary>
public class JsonRegistry
{
    private string m_sFullPath;
    private JObject m_pRoot;

    public JFxData jfxdata { get; private set; }

    public JsonRegistry(string filePath, string resourcePath, bool copyTemplate)
    {
        m_sFullPath = Path.Combine(Application.persistentDataPath, filePath);

        string text = Registry.ReadOrCopyTemplate(m_sFullPath, resourcePath);

        // 날짜 모양의 문자열도 문자열 그대로 둔다.
        using (JsonTextReader reader = new JsonTextReader(new StringReader(text)))
        {
            reader.DateParseHandling = DateParseHandling.None;
            m_pRoot = JObject.Load(reader);
        }
        jfxdata = new JFxData(m_pRoot);
    }

    public void SaveFileInDataPath()
    {
        File.WriteAllText(m_sFullPath, m_pRoot.ToString(Formatting.Indented));
    }
}

// Stand-in for the NGUI UI library: the widgets (UIWidget, UISprite, UISpriteData, UILabel).
// They keep what the scripts set; nothing is drawn. A sprite has no art here, so its size is a
// blank placeholder.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] private Color m_Color = Color.white;
    [SerializeField] private int m_Width = 100;
    [SerializeField] private int m_Height = 100;

    public Color color { get { return m_Color; } set { m_Color = value; } }
    public int width { get { return m_Width; } set { m_Width = value; } }
    public int height { get { return m_Height; } set { m_Height = value; } }
    public Vector2 localSize { get { return new Vector2(m_Width, m_Height); } }

    public void SetDimensions(int w, int h)
    {
        m_Width = w;
        m_Height = h;
    }

    public virtual void MakePixelPerfect() { }
}

/// <summary>Size of a sprite in its atlas.</summary>
public class UISpriteData
{
    public int width;
    public int height;
}

public class UISprite : UIWidget
{
    /// <summary>아틀라스 이미지가 없으므로 모든 스프라이트는 이 크기로 본다</summary>
    private const int PLACEHOLDER_SIZE = 100;

    [SerializeField] private string m_SpriteName = "";
    [SerializeField] private UIAtlas m_Atlas;

    public string spriteName { get { return m_SpriteName; } set { m_SpriteName = value; } }
    public UIAtlas atlas { get { return m_Atlas; } set { m_Atlas = value; } }

    public UISpriteData GetAtlasSprite()
    {
        return new UISpriteData { width = PLACEHOLDER_SIZE, height = PLACEHOLDER_SIZE };
    }

    public override void MakePixelPerfect()
    {
        UISpriteData sd = GetAtlasSprite();
        SetDimensions(sd.width, sd.height);
    }
}

public class UILabel : UIWidget
{
    [SerializeField] private string m_Text = "";

    public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
}

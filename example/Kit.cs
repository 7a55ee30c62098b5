// Helpers for building scene objects in code. Scenes and prefabs are engine assets and are not written:
// the host creates only the objects, components and Inspector values that the scripts look up.
using UnityEngine;

public static class Kit
{
    /// <summary>The object at a slash path under root, creating the missing ones (root null: a new root object).</summary>
    public static GameObject Path(Transform root, string path)
    {
        Transform cur = root;
        foreach (string part in path.Split('/'))
        {
            Transform next = cur == null ? null : cur.FindChild(part);
            if (next == null)
            {
                next = new GameObject(part).transform;
                if (cur != null) next.SetParent(cur, false);
            }
            cur = next;
        }
        return cur.gameObject;
    }

    public static GameObject At(GameObject go, float x, float y)
    {
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static UILabel Label(Transform root, string path, string text = "")
    {
        GameObject go = Path(root, path);
        UILabel label = go.GetComponent<UILabel>() ?? go.AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    public static UISprite Sprite(Transform root, string path, string spriteName = "")
    {
        GameObject go = Path(root, path);
        UISprite sprite = go.GetComponent<UISprite>() ?? go.AddComponent<UISprite>();
        sprite.spriteName = spriteName;
        return sprite;
    }

    /// <summary>An NGUI button: a sprite, a UIButton and the collider that takes the touch.</summary>
    public static GameObject Button(Transform root, string path, string spriteName = "")
    {
        GameObject go = Sprite(root, path, spriteName).gameObject;
        if (go.GetComponent<UIButton>() == null) go.AddComponent<UIButton>();
        if (go.GetComponent<BoxCollider>() == null) go.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
        return go;
    }

    public static T Add<T>(Transform root, string path) where T : Component
    {
        GameObject go = Path(root, path);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}

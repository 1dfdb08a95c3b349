// Stand-in for NGUI: widgets (UIWidget, UILabel, UISprite, UITexture), UIPanel, UIAtlas and BetterList.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int depth;
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    public float alpha
    {
        get { return color.a; }
        set { color.a = Mathf.Clamp01(value); }
    }

    /// <summary>Without art the size stays as it is.</summary>
    public void MakePixelPerfect()
    {
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName;
    public UIAtlas atlas;
}

public class UITexture : UIWidget
{
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public int depth;
}

public class UIAtlas : MonoBehaviour
{
    /// <summary>Names of the atlas's sprites, set by the scene.</summary>
    public List<string> spriteNames = new List<string>();

    public BetterList<string> GetListOfSprites()
    {
        BetterList<string> list = new BetterList<string>();
        foreach (string name in spriteNames)
        {
            list.Add(name);
        }
        return list;
    }
}

public class BetterList<T>
{
    private readonly List<T> items = new List<T>();

    /// <summary>
    /// Unlike NGUI's BetterList, where size is a public field beside a public buffer array, this
    /// one wraps a List and exposes no buffer.
    /// </summary>
    public int size
    {
        get { return items.Count; }
    }

    public T this[int index]
    {
        get { return items[index]; }
        set { items[index] = value; }
    }

    public void Add(T item)
    {
        items.Add(item);
    }

    public bool Remove(T item)
    {
        return items.Remove(item);
    }
}

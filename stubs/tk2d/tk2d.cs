// Stand-in for the 2D Toolkit (tk2d) plug-in: sprites from the image files of one card folder, UI items with
// click and release events, and drag items. Not tk2d.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class tk2dSpriteCollectionData
{
    readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

    // Every PNG or JPEG of the folder, by name without extension.
    public tk2dSpriteCollectionData(string folder)
    {
        foreach (string file in Directory.GetFiles(folder))
        {
            Texture2D texture = new Texture2D(0, 0);
            if (texture.LoadImage(File.ReadAllBytes(file)))
            {
                texture.name = Path.GetFileNameWithoutExtension(file);
                textures[texture.name] = texture;
            }
        }
    }

    internal Texture2D Get(string name)
    {
        textures.TryGetValue(name, out Texture2D texture);
        return texture;
    }
}

public class tk2dSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData Collection;
    public Texture2D CurrentSprite;
    public int SortingOrder;

    public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
    {
        Collection = newCollection;
        return SetSprite(spriteName);
    }

    public bool SetSprite(string spriteName)
    {
        Texture2D texture = Collection == null ? null : Collection.Get(spriteName);
        if (texture == null)
        {
            Debug.LogError("tk2dSprite: no sprite named " + spriteName);
            return false;
        }
        CurrentSprite = texture;
        return true;
    }

    // Local bounds: the image's pixel size, scaled, centred on the object.
    public Bounds GetBounds()
    {
        float w = CurrentSprite == null ? 0 : CurrentSprite.width, h = CurrentSprite == null ? 0 : CurrentSprite.height;
        return new Bounds(Vector3.zero, new Vector3(w * transform.localScale.x, h * transform.localScale.y, 0));
    }
}

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnClick;
    public event Action OnRelease;

    internal bool Touchable
    {
        get
        {
            BoxCollider box = GetComponent<BoxCollider>();
            return enabled && gameObject.activeInHierarchy && (box == null || box.enabled);
        }
    }

    public void SimulateClick()
    {
        if (Touchable && OnClick != null) OnClick();
    }

    internal void Release()
    {
        if (OnRelease != null) OnRelease();
    }
}

public class tk2dUIDragItem : MonoBehaviour
{
    // Stand-in only: a drag that ends at that world position.
    public void DragTo(Vector3 position)
    {
        tk2dUIItem item = GetComponent<tk2dUIItem>();
        if (!enabled || !item.Touchable) return;
        transform.position = position;
        item.Release();
    }
}

namespace tk2dRuntime.TileMap
{
    internal class TileMapStandIn { }
}

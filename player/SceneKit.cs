using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shorthands for the scene builders: objects with their components, as a scene or prefab holds them,
/// blank placeholder art named after what it stands for, and prefabs kept out of the scene.
/// </summary>
public static class SceneKit
{
    static GameObject prefabs;

    /// <summary>A new scene's camera; its prefabs sit under an inactive root, so they never wake.</summary>
    public static void BeginScene()
    {
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Obj("Main Camera", null, new Vector3(0, 0, -10), typeof(Camera));
    }

    /// <summary>The music on one source and the sound effects, each a clip named after its field, on another.</summary>
    public static AudioClipManager Audio(string music)
    {
        var audio = Add<AudioClipManager>("AudioClipManager");
        audio.music = Add<AudioSource>("Music", audio.transform);
        audio.music.clip = new AudioClip { name = music };
        audio.sound = Add<AudioSource>("Sound", audio.transform);
        foreach (FieldInfo f in typeof(AudioClipManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(audio, new AudioClip { name = f.Name });
        return audio;
    }

    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static GameObject Obj(string name, Transform parent, Vector3 position, params Type[] components)
    {
        GameObject go = Obj(name, parent, components);
        go.transform.position = position;
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component => Obj(name, parent).AddComponent<T>();

    public static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    public static GameObject Prefab(string name, params Type[] components) => Obj(name, prefabs.transform, components);

    public static Sprite Blank(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>A prefab of placeholder art: a blank sprite named after it, and an Animator.</summary>
    public static GameObject Art(string name) => Painted(Prefab(name, typeof(SpriteRenderer), typeof(Animator)));

    /// <summary>Placeholder art in the scene.</summary>
    public static GameObject SceneArt(string name, Transform parent = null) => Painted(Obj(name, parent, typeof(SpriteRenderer), typeof(Animator)));

    static GameObject Painted(GameObject go)
    {
        go.GetComponent<SpriteRenderer>().sprite = Blank(go.name);
        return go;
    }

    public static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Obj(name, parent, typeof(RectTransform)).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static Image Picture(string name, Transform parent, float fill = 1f)
    {
        Image image = Obj(name, parent, typeof(RectTransform)).AddComponent<Image>();
        image.sprite = Blank(name);
        image.fillAmount = fill;
        return image;
    }

    public static Button Press(string name, Transform parent) => Obj(name, parent, typeof(RectTransform)).AddComponent<Button>();

    /// <summary>The store's entries, one a booster, each a button with its price, icon and owned count.</summary>
    public static BoosterItem[] StoreEntries(Transform store) =>
        Enum.GetValues(typeof(Configurations.BoosterItem)).Cast<Configurations.BoosterItem>().Take(CoinManager.KEYITEM.Length).Select(item =>
        {
            var entry = Obj("Store" + item, store, typeof(RectTransform), typeof(Button)).AddComponent<BoosterItem>();
            entry.item = item;
            entry.price = Label("Price", entry.transform, CoinManager.BOOSTER_PRICE[(int)item].ToString());
            entry.icon = Picture("Icon", entry.transform);
            entry.count = Label("Count", entry.transform);
            return entry;
        }).ToArray();

    /// <summary>A UI panel: a rectangle of that size centred at a screen pixel.</summary>
    public static RectTransform Panel(string name, Transform parent, float x, float y, float width, float height)
    {
        var rect = (RectTransform)Obj(name, parent, typeof(RectTransform)).transform;
        rect.position = new Vector3(x, y, 0);
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }
}

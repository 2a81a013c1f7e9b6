using UnityEngine;

public class SpriteManager : MonoBehaviour
{
    public static SpriteManager _instance;
    /// <summary>The plain colour bubbles' sprites, by ID (0 blue, 1 red, 2 yellow, 3 green).</summary>
    public Sprite[] bubbles;
    /// <summary>Icon and description of every booster item, by (int)Configurations.BoosterItem.</summary>
    public Sprite[] helps;
    public string[] descs;
    public Sprite TransparentBubble;

    void Awake()
    {
        _instance = this;
    }

    /// <summary>The sprite of a colour bubble; state 0 is its plain look, the only one there is.</summary>
    public static Sprite GetSprite(int id, int state)
    {
        return _instance.bubbles[id];
    }
}

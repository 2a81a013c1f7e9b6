using UnityEngine;
using System.Collections.Generic;

/// <summary>The prefab of every bubble type and part by its ID, and the effects the bubbles spawn.</summary>
public class BubblePrefabManager : MonoBehaviour
{
    public static BubblePrefabManager _instance;

    [System.Serializable]
    public class Entry
    {
        public int id;
        public GameObject prefab;
    }

    public List<Entry> prefabs = new List<Entry>();
    public GameObject giftExplosion;
    public GameObject face;
    public GameObject Particle;
    public GameObject LanternFill;
    public GameObject RedParticle;
    public GameObject BlueParticle;
    public GameObject GreenParticle;
    public GameObject YellowParticle;

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// The prefab of that ID, or null. newID would name the ID a prefab stands for; every prefab here
    /// is its own ID's, so newID is left as it is.
    /// </summary>
    public static GameObject GetPrefab(int id, ref int newID)
    {
        foreach (Entry entry in _instance.prefabs)
        {
            if (entry.id == id)
                return entry.prefab;
        }
        return null;
    }
}

// Stand-in for the PlayerPrefsX helper script: a bool array kept in PlayerPrefs as a string of 0s
// and 1s.
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
    public static void SetBoolArray(string key, bool[] boolArray) =>
        PlayerPrefs.SetString(key, new string(boolArray.Select(b => b ? '1' : '0').ToArray()));

    /// <summary>Empty when the key is missing.</summary>
    public static bool[] GetBoolArray(string key) => PlayerPrefs.GetString(key, string.Empty).Select(c => c == '1').ToArray();
}

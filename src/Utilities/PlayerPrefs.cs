namespace Utilities
{
    /// <summary>A bool kept in UnityEngine.PlayerPrefs as the int 1 or 0.</summary>
    public class PlayerPrefs
    {
        public static bool GetBool(string key, bool defaultValue)
        {
            return UnityEngine.PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        }
    }
}

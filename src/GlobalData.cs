using UnityEngine;

public class GlobalData
{
    public enum GameMode
    {
        NORMAL_MODE,
        ENDLESS_MODE
    }

    public static GameMode gameMode = GameMode.NORMAL_MODE;

    /// <summary>The level to play, kept in PlayerPrefs under "CurrentLevel"; 1 when none is kept.</summary>
    public static int GetCurrentLevel()
    {
        return PlayerPrefs.GetInt("CurrentLevel", 1);
    }
}

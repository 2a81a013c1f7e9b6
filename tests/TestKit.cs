using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene the way the player does, on a clean engine, clean PlayerPrefs and a fixed seed.</summary>
public static class TestKit
{
    public static void Open(string scene, int level = 1)
    {
        Engine.Reset();
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-tests.prefs");
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("CurrentLevel", level);
        UnityEngine.Random.InitState(7);
        VGAdsController.isFirstTime = true;
        VGLib.vgLib = null;
        Bottle.isShowed = false;
        Bottle.lastLevel = 0;
        Program.Register();
        Engine.LoadScene(scene);
    }

    /// <summary>Taps the screen pixel over a board cell, as a player aims at it.</summary>
    public static void TapCell(int x, int y)
    {
        BubbleBoard board = GameplayController.Instance._bubbleBoard;
        Vector3 world = board.transform.TransformPoint(board.IndexToPosition(x, y));
        Camera camera = Camera.main;
        float height = 2 * camera.orthographicSize;
        Engine.Tap((world.x - camera.transform.position.x) / (height * camera.aspect) * Screen.width + Screen.width / 2f,
            (world.y - camera.transform.position.y) / height * Screen.height + Screen.height / 2f);
    }
}

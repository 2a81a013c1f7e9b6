/*
 * Checks that Loading stays at scene index 0 through four seconds, then switches to HomeScene and
 * drops its own controller.
 */
using UnityEngine;
using Xunit;

public class LoadingTests
{
    [Fact]
    public void LoadingGoesOnToHomeSceneAfterFourSeconds()
    {
        TestKit.Open("Loading");
        Engine.Run(4f);
        Assert.Equal(0, Application.loadedLevel);
        Engine.Run(0.1f);
        Assert.Equal(1, Application.loadedLevel);
        Assert.NotNull(GameObject.Find("HomeScene"));
        Assert.Null(GameObject.Find("LoadingController"));
    }
}

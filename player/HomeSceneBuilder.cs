using UnityEngine;

/// <summary>The HomeScene as the Unity scene would hold it.</summary>
public static class HomeSceneBuilder
{
    public static void Build()
    {
        SceneKit.BeginScene();
        SceneKit.Obj("Main Camera", null, new Vector3(0, 0, -10), typeof(Camera));
        SceneKit.Add<HomeScene>("HomeScene");
    }
}

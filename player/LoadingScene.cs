using UnityEngine;

/// <summary>The Loading scene: a camera and the LoadingController that goes on to HomeScene.</summary>
public static class LoadingScene
{
    public static void Build()
    {
        SceneKit.BeginScene();
        SceneKit.Obj("Main Camera", null, new Vector3(0, 0, -10), typeof(Camera));
        SceneKit.Add<LoadingController>("LoadingController");
    }
}

/// <summary>The Loading scene: a camera and the LoadingController that goes on to HomeScene.</summary>
public static class LoadingScene
{
    public static void Build()
    {
        SceneKit.BeginScene();
        SceneKit.Add<LoadingController>("LoadingController");
    }
}

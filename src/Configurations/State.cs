namespace Configurations
{
    /// <summary>What the home screen is showing on top of itself.</summary>
    public enum State
    {
        NOTHING,
        FULLSCREEN,
        MOREAPP
    }
}

/// <summary>The moment a tutorial is shown at.</summary>
public enum TutorialAppear
{
    laternIsFull
}

/// <summary>A level's tutorial entry; the shipped levels carry none.</summary>
public class TutorialItem
{
}

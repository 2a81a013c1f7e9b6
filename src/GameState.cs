/// <summary>
/// GameplayController.State values. 100 and 101 are set directly: a rainbow or dragon bubble loaded
/// by a booster (100) or by the wild power-up (101).
/// </summary>
public class GameState
{
    public const int Playing = 0;
    public const int Finished = 4;
    public const int Failed = 5;
    public const int LanternEffect = 6;
    public const int WaitingLastEffect = 7;
}

/*
 * Plays levels 1 and 2 through TestKit.Open and screen taps. The tests check how the board loads,
 * how a shot travels, lands, pops, scores and drops bubbles, and how a level ends in a win or a
 * loss. Shoot taps the pixel over a board cell with TestKit.TapCell, then runs the engine so the
 * shot and its follow-on effects settle before the asserts read the board. Every test reopens the
 * scene, so the fixed seed and clean PlayerPrefs give the same loaded and waiting bubbles each
 * time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A level played through the GameScene builder: its board, the shot cycle and its outcomes.</summary>
public class GameplayTests
{
    static GameplayController Game => GameplayController.Instance;
    static BubbleBoard Board => Game._bubbleBoard;

    /// <summary>
    /// Three seconds covers a plain shot. Callers pass more where a burst or the end-of-level
    /// sequence needs longer.
    /// </summary>
    static void Shoot(int x, int y, float seconds = 3f)
    {
        TestKit.TapCell(x, y);
        Engine.Run(seconds);
    }

    [Fact]
    public void LevelLoadsItsBoardFromTheFile()
    {
        TestKit.Open("GameScene", 1);
        Engine.Run(0.1f);
        // Level 1 holds 23 bubbles. A bubble's links are its neighbours, so (6, 0) links to (5, 0)
        // and (7, 0) on its row and (6, 1) below.
        Assert.Equal(23, Board.GetBubbleList().Count);
        Assert.Equal(1, Board.GetBubble(6, 0).ID);
        Assert.Equal(51, Board.GetBubble(6, 0).subID);
        Assert.Equal(Board.IndexToPosition(3, 1), Board.GetBubble(3, 1).transform.localPosition);
        Assert.True(Board.GetBubble(6, 0).linkedBubbles.ToHashSet().SetEquals(new[] { Board.GetBubble(5, 0), Board.GetBubble(7, 0), Board.GetBubble(6, 1) }));
        GameManager manager = GameManager.currentInstance;
        // Level 1 asks for two pandas, with star scores at 500, 1000 and 1500 and eight shots. The
        // bubble with ID 1 starts loaded and the one with ID 0 waits.
        Assert.Equal(2, manager.targetPanda);
        Assert.Equal(new[] { 500, 1000, 1500 }, manager.StarTargets);
        Assert.Equal(8, Game.shots);
        Assert.Equal(1, Game._loadedBubble.ID);
        Assert.Equal(0, Game._postWaitingBubble.ID);
        Assert.Equal("8", GameObject.Find("Shots").GetComponent<UnityEngine.UI.Text>().text);
        // The squirrel's face has already slid to its target.
        Assert.Equal(-2.2f, GameObject.Find("Squirrel").transform.position.x, 3);
    }

    [Fact]
    public void AShotAtAGroupOfThreePopsItScoresAndDropsWhatFloats()
    {
        TestKit.Open("GameScene", 1);
        Engine.Run(0.1f);
        Bubble hanging = Board.GetBubble(6, 1);
        Kid kid = Board.GetBubble(6, 0).GetComponentInChildren<Kid>();
        // The shot lands at (5, 1) and pops with its group. Then (6, 1), left hanging, is marked
        // and given a rigidbody to fall, which counts as the one drop, while (4, 0) stays.
        Shoot(5, 1);
        foreach (var (x, y) in new[] { (5, 0), (6, 0), (7, 0), (5, 1), (6, 1) })
            Assert.Null(Board.GetBubble(x, y));
        Assert.NotNull(Board.GetBubble(4, 0));
        Assert.True(hanging.markedToKill);
        Assert.NotNull(hanging.rigid);
        Assert.Equal(1, Game.shootScoredCount);
        Assert.Equal(1, Game.shootDropedCount);
        // Three pops at 10, the kid's at 510, the drop at 20 + 40.
        Assert.Equal(600, GameManager.currentInstance.CurrentScore);
        // One shot is spent (8 → 7) and power progress reaches 4. The waiting ID-0 bubble moves up
        // to loaded, and the boosters are usable again.
        Assert.Equal(4f, Game.powerUp.progress);
        Assert.Equal(7, Game.shots);
        Assert.Equal(0, Game._loadedBubble.ID);
        Assert.True(Game.booster.rainBow.GetComponent<UnityEngine.UI.Button>().interactable);
        // The freed kid is on its way to the left edge.
        Assert.InRange(kid.transform.position.x, -2.9f, -0.1f);
    }

    [Fact]
    public void AShotThatPopsNothingStaysAndResetsTheCount()
    {
        TestKit.Open("GameScene", 1);
        Engine.Run(0.1f);
        Shoot(5, 1);
        // The second shot is the ID-0 bubble aimed at (4, 1). It matches nothing, so it stays in
        // that cell and both counts reset to zero.
        Shoot(4, 1);
        Assert.Equal(0, Board.GetBubble(4, 1).ID);
        Assert.Equal(0, Game.shootScoredCount);
        Assert.Equal(0, Game.shootDropedCount);
    }

    [Fact]
    public void AShotBouncesOffTheLeftWall()
    {
        TestKit.Open("GameScene", 1);
        Engine.Run(0.1f);
        Bubble shot = Game._loadedBubble;
        // A tap at the screen's left edge aims into the wall. The shot is moving straight after
        // the tap and has stopped, with metWall set, after 3 s.
        Engine.Tap(0, 250);
        Assert.True(shot.isMoving);
        Engine.Run(3f);
        Assert.True(shot.metWall);
        Assert.False(shot.isMoving);
        // Off the wall it flew right, up into the board, where it landed and popped the reds there.
        Assert.Equal((4, 1), (shot._positionX, shot._positionY));
        Assert.Null(Board.GetBubble(5, 0));
    }

    [Fact]
    public void SavingEveryKidWinsAndUnlocksTheNextLevel()
    {
        TestKit.Open("GameScene", 1);
        Engine.Run(0.1f);
        // The first shot frees one kid, giving result 1 with the level not yet complete. The shot
        // at (11, 2), given six seconds for the end sequence, frees the second. That brings result
        // to 2, sets Finished, shows the win panel and unlocks level 2.
        Shoot(5, 1);
        Assert.Equal(1, GameManager.currentInstance.result);
        Assert.False(GameManager.currentInstance.isCompleted);
        Shoot(11, 2, 6f);
        Assert.Equal(2, GameManager.currentInstance.result);
        Assert.Equal(GameState.Finished, Game.State);
        Assert.True(GameObject.Find("WinPanel") != null);
        Assert.True(Utilities.PlayerPrefs.GetBool("LevelUnlocked-2", false));
        // The six unused shots fly up for 500 each.
        Assert.True(GameManager.currentInstance.CurrentScore >= 3000);
        Assert.Equal(2, GameObject.Find("KitList").transform.childCount);
    }

    [Fact]
    public void RunningOutOfShotsLoses()
    {
        TestKit.Open("GameScene", 1);
        Engine.Run(0.1f);
        // Shots alternate between (0, 3) and (0, 4) until all eight are spent. A tap after the
        // loss fires nothing, since no bubble is loaded.
        for (int i = 0; i < 8; i++)
            Shoot(0, 3 + i % 2);
        Assert.Equal(0, Game.shots);
        Assert.True(Game.gameEnded);
        Assert.Equal(GameState.Failed, Game.State);
        Assert.NotNull(GameObject.Find("LosePanel"));
        TestKit.TapCell(6, 5);
        Assert.Null(Game._loadedBubble);
    }

    [Fact]
    public void AFireBubbleBurstsTwoRingsAround()
    {
        TestKit.Open("GameScene", 1);
        Engine.Run(0.1f);
        // UpdateLoadedBubble(5) gives the loaded bubble effect 1. Fired at (5, 1) with 4 s to
        // burst, it clears (4, 0), (3, 1), (6, 1) and (7, 0) but leaves (3, 0), (8, 0) and (2, 1),
        // which lie farther out.
        Game.UpdateLoadedBubble(5);
        Assert.Equal(1, Game._loadedBubble.effectID);
        Shoot(5, 1, 4f);
        foreach (var (x, y) in new[] { (4, 0), (3, 1), (6, 1), (7, 0) })
            Assert.Null(Board.GetBubble(x, y));
        foreach (var (x, y) in new[] { (3, 0), (8, 0), (2, 1) })
            Assert.NotNull(Board.GetBubble(x, y));
    }

    [Fact]
    public void PoppingTheDeathBubbleLoses()
    {
        TestKit.Open("GameScene", 2);
        Engine.Run(0.1f);
        // In level 2 the same loaded effect, shot at (4, 2), ends the game as a loss with the lose
        // panel shown.
        Game.UpdateLoadedBubble(5);
        Shoot(4, 2, 4f);
        Assert.True(Game.gameEnded);
        Assert.Equal(GameState.Failed, Game.State);
        Assert.NotNull(GameObject.Find("LosePanel"));
    }

    [Fact]
    public void TheCannonFiresIntoTheNearestFreeCell()
    {
        TestKit.Open("GameScene", 2);
        Engine.Run(0.1f);
        // Cell (5, 1) is empty at the start. The shot at (11, 1) must leave a bubble there with ID
        // 0 or 3, placed exactly at the cell's grid position.
        Assert.Null(Board.GetBubble(5, 1));
        Shoot(11, 1);
        Bubble fired = Board.GetBubble(5, 1);
        Assert.NotNull(fired);
        Assert.Contains(fired.ID, new[] { 0, 3 });
        Assert.Equal(Board.IndexToPosition(5, 1), fired.transform.localPosition);
    }
}

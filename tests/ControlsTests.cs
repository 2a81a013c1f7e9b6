/*
 * Drives the GameScene's controls in a running level through the GameplayController singleton and
 * its booster, bottle and power-up parts. Each test checks the effects on the board, the game
 * state and the booster counts kept in PlayerPrefs. Every test first calls Open, which goes
 * through TestKit.Open to reset the engine and PlayerPrefs. Open writes the given booster counts
 * after the scene loads and before any time passes. Time moves only through Engine.Run, so asserts
 * that follow a shot or a lantern effect rely on the seconds run before them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The GameScene's buttons in a running level: boosters, lanterns, power-ups, the shop and pause.</summary>
public class ControlsTests
{
    /// <summary>
    /// Re-evaluated on every access, so it always follows whatever controller the latest
    /// TestKit.Open put in place.
    /// </summary>
    static GameplayController Game => GameplayController.Instance;
    static BoosterManager Boosters => Game.booster;

    /// <summary>
    /// Each pair sets a count under CoinManager.KEYITEM[key]. For example, (0, 2) gives key 0,
    /// which these tests read as the rainbow, two uses. The writes must follow TestKit.Open, which
    /// clears PlayerPrefs, and come before the 0.1 s run.
    /// </summary>
    static void Open(int level, params (int key, int count)[] boosters)
    {
        TestKit.Open("GameScene", level);
        foreach (var (key, count) in boosters)
            PlayerPrefs.SetInt(CoinManager.KEYITEM[key], count);
        Engine.Run(0.1f);
    }

    /// <summary>
    /// Both helpers read a booster button by child index: child 3 holds the count text and child 2
    /// is the marker active when none are left. Reordering the button's children breaks every
    /// booster test here.
    /// </summary>
    static string CountText(GameObject button) => button.transform.GetChild(3).GetComponent<Text>().text;
    static bool Empty(GameObject button) => button.transform.GetChild(2).gameObject.activeSelf;

    [Fact]
    public void ShowBoosterShowsTheKeptCounts()
    {
        // Only key 0 gets a count, so superAim's key stays unset and shows an empty text with its
        // marker on.
        Open(1, (0, 2));
        Assert.Equal("2", CountText(Boosters.rainBow));
        Assert.False(Empty(Boosters.rainBow));
        Assert.Equal(string.Empty, CountText(Boosters.superAim));
        Assert.True(Empty(Boosters.superAim));
    }

    [Fact]
    public void RainbowGoesOnTheLoadedBubbleOnlyOnce()
    {
        Open(1, (0, 2));
        Boosters.UseBooster(Boosters.rainBow);
        Assert.Equal(16, Game._loadedBubble.effectID);
        Assert.NotNull(Game._loadedBubble._rainbowPart);
        Assert.Equal(100, Game.State);
        // One use takes the kept count from 2 to 1, and both the button and the store item show
        // the new 1.
        Assert.Equal(1, PlayerPrefs.GetInt(CoinManager.KEYITEM[0]));
        Assert.Equal("1", CountText(Boosters.rainBow));
        Assert.Equal("1", Boosters.shop.storeItems[0].count.text);
        // A second use while the rainbow already sits on the loaded bubble leaves the count at 1.
        Boosters.UseBooster(Boosters.rainBow);
        Assert.Equal(1, PlayerPrefs.GetInt(CoinManager.KEYITEM[0]));
    }

    [Fact]
    public void DragonEggSweepsItsRowsWithFireAndWater()
    {
        // Key 3 with one use, so the button shows its empty marker right after the use.
        Open(1, (3, 1));
        Boosters.UseBooster(Boosters.dragonBubble);
        Assert.Equal(15, Game._loadedBubble.effectID);
        Assert.True(Empty(Boosters.dragonBubble));
        Assert.NotNull(Effect.instance.bird4Prefab);
        // The egg is fired at cell (5, 1), and four seconds let the bird animation and the sweep
        // finish; by then the board holds no bubbles.
        TestKit.TapCell(5, 1);
        Engine.Run(4f);
        Assert.Equal("fly", BirdFly.instance.bird.GetComponent<Spine.Unity.SkeletonAnimation>().playing);
        Assert.Empty(Game._bubbleBoard.GetBubbleList());
    }

    [Fact]
    public void SuperAimDimsAllButTheLoadedColour()
    {
        Open(1, (1, 1));
        Boosters.UseBooster(Boosters.superAim);
        Assert.True(Game.IsSuperAim);
        Assert.Equal(0, PlayerPrefs.GetInt(CoinManager.KEYITEM[1]));
        // Cell (6, 0) is expected to match the loaded colour and keep full alpha, while (4, 0),
        // another colour, is dimmed below alpha 1.
        Bubble red = Game._bubbleBoard.GetBubble(6, 0), green = Game._bubbleBoard.GetBubble(4, 0);
        Assert.False(red.IsBlured);
        Assert.Equal(1f, red.ShowingPart.GetComponent<SpriteRenderer>().color.a);
        Assert.True(green.IsBlured);
        Assert.True(green.ShowingPart.GetComponent<SpriteRenderer>().color.a < 1f);
    }

    [Fact]
    public void SuperSwapRecoloursTheWaitingBubbleOnce()
    {
        // Two uses are kept. A swap shows sprites[0] on the barrel and keeps the same waiting
        // bubble object, whose ID must still be a colour on the board. The count drops 2 → 1, and
        // a second use in the same turn changes nothing.
        Open(1, (2, 2));
        Bubble waiting = Game._postWaitingBubble;
        Boosters.UseBooster(Boosters.superSwap);
        Assert.Same(Boosters.sprites[0], Boosters.barrel.GetComponent<SpriteRenderer>().sprite);
        Assert.Same(waiting, Game._postWaitingBubble);
        Assert.Contains(waiting.ID, Game._bubbleBoard.GetBubbleList().Select(b => b.ID));
        Assert.Equal(1, PlayerPrefs.GetInt(CoinManager.KEYITEM[2]));
        Boosters.UseBooster(Boosters.superSwap);
        Assert.Equal(1, PlayerPrefs.GetInt(CoinManager.KEYITEM[2]));
    }

    [Fact]
    public void AntiBoosterResetsTheBadBubblesOfItsType()
    {
        // Level 2 holds a bad bubble, so the anti booster replaces the dragon egg on the bar. Its
        // one use is spent and its button is left non-interactive.
        Open(2, (4, 1));
        Assert.True(Boosters.antiBadboon.activeSelf);
        Assert.False(Boosters.dragonBubble.activeSelf);
        Boosters.UseBooster(Boosters.antiBadboon);
        Bubble badboon = Game._bubbleBoard.GetBubble(2, 0);
        Assert.Equal(999, badboon.ID);
        Assert.Equal(-1, badboon.subID);
        Assert.False(Boosters.antiBadboon.GetComponent<Button>().interactable);
        Assert.Equal(0, PlayerPrefs.GetInt(CoinManager.KEYITEM[4]));
    }

    [Fact]
    public void WithNoneLeftTheStoreOpensAndInFlightNothingHappens()
    {
        // Only the rainbow has a use, so asking for superAim with none opens the store popup
        // instead.
        Open(1, (0, 1));
        Boosters.UseBooster(Boosters.superAim);
        Assert.True(Boosters.shop.storePopup.activeSelf);
        Boosters.ShowAddExtraBubblePopup();
        Assert.True(Boosters.shop.addExtraBubblePopup.activeSelf);
        // The tap fires a shot. While it is in flight the booster buttons are not interactive, and
        // UseBooster leaves the rainbow's single use untouched.
        TestKit.TapCell(0, 3);
        Assert.True(Game.isShooting);
        Assert.False(Boosters.rainBow.GetComponent<Button>().interactable);
        Boosters.UseBooster(Boosters.rainBow);
        Assert.Equal(1, PlayerPrefs.GetInt(CoinManager.KEYITEM[0]));
    }

    [Fact]
    public void AFullLanternLoadsItsElementAndEmpties()
    {
        Open(2);
        // The red pair holds a lantern-fill bubble: popping it fills the red lantern.
        TestKit.TapCell(0, 1);
        // Three seconds let the shot land and pop the pair, leaving the red lantern at exactly 1.
        Engine.Run(3f);
        Assert.Equal(1f, Game.bottles.redWater.fillAmount);
        // UseBottle(1) on a full red lantern enters LanternEffect. After 2 s play resumes with
        // effect 1 on the loaded bubble, the same effectID that UpdateLoadedBubble(5) gives in
        // GameplayTests.
        Game.bottles.UseBottle(1);
        Assert.Equal(GameState.LanternEffect, Game.State);
        Engine.Run(2f);
        Assert.Equal(GameState.Playing, Game.State);
        Assert.Equal(1, Game._loadedBubble.effectID);
        // A further 1.5 s drains the lantern to zero. This first lantern use also shows the
        // tutorial and records level 2 in Bottle.lastLevel, which TestKit.Open resets to 0 for
        // every test.
        Engine.Run(1.5f);
        Assert.True(Game.bottles.redWater.fillAmount <= 0f);
        Assert.True(TutorialController.instance.tutorialPanel.activeSelf);
        Assert.Equal(2, Bottle.lastLevel);
    }

    [Fact]
    public void APoppedDrainBubbleDrainsEveryLantern()
    {
        Open(2);
        Game.bottles.redWater.fillAmount = 0.5f;
        Game.bottles.blueWater.fillAmount = 0.75f;
        // The lanterns are part-filled by hand. The loaded bubble is then set and fired at (9, 2),
        // which must clear (8, 2) and empty both lanterns, with red playing RedDeactive.
        Game.UpdateLoadedBubble(5);
        TestKit.TapCell(9, 2);
        Engine.Run(3f);
        Assert.Null(Game._bubbleBoard.GetBubble(8, 2));
        Assert.Equal("RedDeactive", Game.bottles.redAnim.lastPlayed);
        Assert.True(Game.bottles.redWater.fillAmount <= 0f && Game.bottles.blueWater.fillAmount <= 0f);
    }

    [Fact]
    public void CheckValidRefusesALanternTwiceForOneBubbleAndAllWhileWaiting()
    {
        Open(2);
        Game.bottles.redWater.fillAmount = 1f;
        Game.bottles.blueWater.fillAmount = 1f;
        // Red is used once. After it is refilled, a second red use while the same loaded bubble
        // holds its effect keeps the state at Playing. Blue is still accepted and sets EffectID 3.
        // Once WaitingLastEffect is forced, UseBottle(3) leaves EffectID at 3 even with green
        // full.
        Game.bottles.UseBottle(1);
        Engine.Run(3f);
        Game.bottles.redWater.fillAmount = 1f;
        Game.bottles.UseBottle(1);
        Assert.Equal(GameState.Playing, Game.State);
        Game.bottles.UseBottle(2);
        Assert.Equal(GameState.LanternEffect, Game.State);
        Assert.Equal(3, Game.bottles.EffectID);
        Engine.Run(3f);
        Game.State = GameState.WaitingLastEffect;
        Game.bottles.greenWater.fillAmount = 1f;
        Game.bottles.UseBottle(3);
        Assert.Equal(3, Game.bottles.EffectID);
    }

    [Fact]
    public void ALanternNotFullOffersItsRefill()
    {
        Open(2);
        // Blue is not full here, so UseBottle(2) opens the buy-booster popup. Its icon, price and
        // description are each read at the LANDTERNFILL_BLUE index.
        Game.bottles.UseBottle(2);
        CartController shop = Boosters.shop;
        Assert.True(shop.buyBoosterPopup.activeSelf);
        Assert.Same(SpriteManager._instance.helps[(int)Configurations.BoosterItem.LANDTERNFILL_BLUE], shop.buyBoosterIcon.sprite);
        Assert.Equal(CoinManager.BOOSTER_PRICE[(int)Configurations.BoosterItem.LANDTERNFILL_BLUE].ToString(), shop.buyBoosterPrice.text);
        Assert.Equal(SpriteManager._instance.descs[(int)Configurations.BoosterItem.LANDTERNFILL_BLUE], shop.buyBoosterDescription.text);
    }

    [Fact]
    public void PowerMeterUnlocksAtTenAndTwentyAndPowersCostIt()
    {
        Open(1);
        PowerUpController power = Game.powerUp;
        // The thresholds are 10 and 20. At 9 the power button stays locked; 10 unlocks bomb and
        // wild; 20 also unlocks upgrade arrow and more turns.
        power.progress = 9;
        power.UpdatePower();
        Assert.False(power.PowerButton.interactable);
        power.progress = 10;
        power.UpdatePower();
        Assert.True(power.BtnBomb.interactable && power.BtnWild.interactable);
        Assert.False(power.BtnUpgradeArrow.interactable);
        power.progress = 20;
        power.UpdatePower();
        Assert.True(power.BtnUpgradeArrow.interactable && power.BtnMoreTurn.interactable);
        // Opening the panel pauses the game. ChoosePower(0) resumes it, takes 10 (20 → 10) and
        // gives the loaded bubble effect 1. ChoosePower(3) takes 20 (20 → 0) and adds MORE_TURNS
        // to the 8 starting shots.
        power.ShowPowerPanel();
        Assert.True(Game.gamePaused);
        power.ChoosePower(0);
        Assert.False(Game.gamePaused);
        Assert.Equal(10f, power.progress);
        Assert.Equal(1, Game._loadedBubble.effectID);
        power.progress = 20;
        power.ChoosePower(3);
        Assert.Equal(0f, power.progress);
        Assert.Equal(8 + GameplayController.MORE_TURNS, Game.shots);
    }

    [Fact]
    public void PauseClosesOnATapOutsideOnlyAndFiresNothing()
    {
        Open(1);
        GameSceneController.instance.ShowPause();
        Assert.True(Game.gamePaused);
        // The tap at (240, 400) falls inside the pause panel and leaves it open; the tap at (240,
        // 750) is outside, closes it and unpauses. Neither tap fires a shot, so none is in flight
        // and the count stays at 8.
        Engine.Tap(240, 400);
        Assert.True(GameSceneController.instance.pausePanel.activeSelf);
        Engine.Tap(240, 750);
        Assert.False(GameSceneController.instance.pausePanel.activeSelf);
        Assert.False(Game.gamePaused);
        Assert.False(Game.isShooting);
        Assert.Equal(8, Game.shots);
    }
}

/*
 * Runs HomeScene against a promotions file written to a temp folder. It checks the daily reward,
 * the promotion popups, the more-apps list, the video reward and the get-coin buttons. Open writes
 * two small PNG heads and a JSON file listing three smart apps, nine more-apps and a fullscreen
 * ad. It points VGLib.file at that file, or at a name never written when promotions is false, and
 * then opens the scene through TestKit.Open. Scene objects are reached by name and through
 * Program.Call. Dispose restores the static VGLib.file and Engine.internetReachable after each
 * test, since both outlive it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeSceneTests : IDisposable
{
    /// <summary>
    /// One folder serves the whole class. It is created when the type is first used, and each Open
    /// overwrites the files in it.
    /// </summary>
    static readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "home-scene-tests")).FullName;

    /// <summary>The head of a PNG of that size: all that LoadImage reads.</summary>
    static string Png(string name, int width, int height)
    {
        // Writes the bytes to dir/name and returns the full path, which the JSON then gives as an
        // image URL. Width and height each go into a single byte, so they must stay below 256.
        string path = Path.Combine(dir, name);
        File.WriteAllBytes(path, new byte[] { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, (byte)width, 0, 0, 0, (byte)height });
        return path;
    }

    /// <summary>HomeScene with the SDK answering three smart apps (the third's icon a .jpeg), nine more-apps and a fullscreen ad.</summary>
    static void Open(bool promotions = true)
    {
        string icon = Png("icon.png", 64, 32), full = Png("full.png", 48, 80);
        // All nine more-app entries share the same 64×32 icon. The doubled braces in the
        // interpolated string come out as single JSON braces.
        string apps = string.Join(",", Enumerable.Range(1, 9).Select(i => $"{{\"title\":\"App{i}\",\"star\":\"4\",\"description\":\"d\",\"thumbnailUrl\":\"{icon}\"}}"));
        // With promotions false the SDK reads none.json, which nothing here writes, so no
        // promotions load. promotions.json is written either way.
        VGLib.file = Path.Combine(dir, promotions ? "promotions.json" : "none.json");
        // The third smart app's icon path only swaps the extension to .jpeg; no file is ever
        // written there.
        File.WriteAllText(Path.Combine(dir, "promotions.json"), "{\"smartMoreApps\":[{\"url\":\"https://s/1\",\"image\":\"" + icon + "\"},{\"url\":\"https://s/2\",\"image\":\"" + icon +
            "\"},{\"url\":\"https://s/3\",\"image\":\"" + Path.ChangeExtension(icon, "jpeg") + "\"}],\"moreApps\":[" + apps + "],\"dataInfo\":{\"thumbnailUrl\":\"" + full + "\",\"appUrl\":\"https://s/full\"}}");
        TestKit.Open("HomeScene");
    }

    public void Dispose()
    {
        // Both statics go back to their defaults, so a later test neither reads this class's file
        // nor runs offline.
        VGLib.file = "promotions.json";
        Engine.internetReachable = true;
    }

    /// <summary>
    /// Each day's cell is a scene object named by its number; its btn_Add and img_Cp children are
    /// found by name.
    /// </summary>
    static GameObject Day(int day, string child) => GameObject.Find(day.ToString()).transform.FindChild(child).gameObject;

    [Theory]
    [InlineData(-1, 0, 0, "0000000", 1)] // the first day
    [InlineData(3, 0, 3, "1110000", 4)]  // three days on, yesterday's gift claimed
    [InlineData(3, 0, 2, "1100000", 1)]  // a day skipped: the streak starts again
    [InlineData(3, 1, 0, "0000000", 7)]  // started last year
    public void UnlockedDayFollowsTheStartDayAndTheClaims(int daysAgo, int yearsAgo, int dayGifted, string claimed, int expected)
    {
        Open();
        // A daysAgo of -1 stores no start, which is the first-run case. Otherwise the start is
        // stored as day-of-year and year kept apart, so the row started three days and one year
        // back expects day 7 rather than 4.
        if (daysAgo >= 0)
        {
            DateTime start = DateTime.Today.AddDays(-daysAgo).AddYears(-yearsAgo);
            PlayerPrefs.SetInt("current_day", start.DayOfYear);
            PlayerPrefs.SetInt("current_year", start.Year);
            PlayerPrefs.SetString(RewardSystem.key_data_daily_gift, claimed);
        }
        // daygifted is the last claimed day. For a start three days back, a value of 3 keeps the
        // streak and opens day 4, while 2 means a day was skipped and drops back to day 1.
        if (dayGifted > 0) PlayerPrefs.SetInt("daygifted", dayGifted);
        Engine.Run(1.1f);

        Assert.Equal("Day" + expected, GameObject.Find("DayText").GetComponent<Text>().text);
        string flags = PlayerPrefs.GetString(RewardSystem.key_data_daily_gift);
        // With expected 4 and flags "1110000", days 1–3 show img_Cp, day 4 shows btn_Add, and days
        // 5–7 show neither.
        for (int day = 1; day <= 7; day++)
        {
            Assert.Equal(day <= expected && flags[day - 1] == '0', Day(day, "btn_Add").activeSelf);
            Assert.Equal(day <= expected && flags[day - 1] == '1', Day(day, "img_Cp").activeSelf);
        }
        // On day 1 the stored start becomes today, whether it was unset before or the streak
        // restarted.
        if (expected == 1) Assert.Equal(DateTime.Today.DayOfYear, PlayerPrefs.GetInt("current_day"));

        // The countdown runs to midnight.
        string time = GameObject.Find("Countdown").GetComponent<Text>().text;
        Assert.Matches(new Regex(@"^\d\d:\d\d:\d\d$"), time);
        // The shown time must equal the seconds left to midnight: 86400 minus the time of day,
        // allowing 5 s below and 1 s above. For example, at 18:00 that is 21600 s, shown as
        // 06:00:00.
        Assert.InRange(TimeSpan.Parse(time).TotalSeconds, 86400 - DateTime.Now.TimeOfDay.TotalSeconds - 5, 86400 - DateTime.Now.TimeOfDay.TotalSeconds + 1);
    }

    [Fact]
    public void ClaimGivesTheDaysBoostersAndRestartsTheCountdown()
    {
        Open();
        // The start was five days back, days 1–5 are claimed and daygifted is 5, so day 6 is open;
        // Day starts at 2.
        PlayerPrefs.SetInt("current_day", DateTime.Today.DayOfYear - 5);
        PlayerPrefs.SetInt("current_year", DateTime.Today.Year);
        PlayerPrefs.SetString(RewardSystem.key_data_daily_gift, "1111100");
        PlayerPrefs.SetInt("daygifted", 5);
        PlayerPrefs.SetInt("Day", 2);
        Engine.Run(0.1f);

        // Taking item 6 and then claiming gives one each to the first three booster keys and none
        // to the fourth. It flips day 6's flag (1111100 → 1111110) and moves daygifted 5 → 6 and
        // Day 2 → 3.
        Program.Call("6", "ItemGift.GetIt", null);
        Program.Call("RewardSystem", "RewardSystem.ClaimOn", null);
        Assert.Equal(new[] { 1, 1, 1, 0 }, CoinManager.KEYITEM.Take(4).Select(key => PlayerPrefs.GetInt(key)));
        Assert.Equal("1111110", PlayerPrefs.GetString(RewardSystem.key_data_daily_gift));
        Assert.Equal(6, PlayerPrefs.GetInt("daygifted"));
        Assert.Equal(3, PlayerPrefs.GetInt("Day"));
        Assert.True(Day(6, "img_Cp").activeSelf);
        Assert.False(Day(6, "btn_Add").activeSelf);
        // Two seconds after the claim the countdown reads 23:59:58, so it restarted from a full
        // day.
        Engine.Run(2f);
        Assert.Equal("23:59:58", GameObject.Find("Countdown").GetComponent<Text>().text);

        // ShowDialog with "false" closes the daily reward dialog.
        Program.Call("RewardSystem", "RewardSystem.ShowDialog", "false");
        Assert.Null(GameObject.Find("DailyReward"));
    }

    [Fact]
    public void SmartPopupShowsOnceARunWithLevelTwoUnlocked()
    {
        // Level 2 is unlocked and TestKit.Open has set VGAdsController.isFirstTime, so the smart
        // popup comes up instead of the fullscreen ad.
        Open();
        PlayerPrefs.SetInt("LevelUnlocked-2", 1);
        Engine.Run(0.1f);

        Assert.NotNull(GameObject.Find("SmartMoreApp"));
        Assert.Null(GameObject.Find("FullScreen"));
        Assert.Equal(Configurations.State.MOREAPP, HomeScene.home.state);
        // Items 1 and 2 hold the 64-pixel-wide icon and show download rather than loading.
        foreach (string name in new[] { "SmartItem1", "SmartItem2" })
        {
            var item = GameObject.Find(name).GetComponent<SmartMoreAppItem>();
            Assert.Equal(64, item.imageAds.sprite.texture.width);
            Assert.True(item.downloadBtn.activeSelf);
            Assert.False(item.loading.activeSelf);
        }
        // An icon that is no three-letter file is not asked for: no picture and no wait.
        var jpeg = GameObject.Find("SmartItem3").GetComponent<SmartMoreAppItem>();
        Assert.False(jpeg.loading.activeSelf);
        Assert.False(jpeg.downloadBtn.activeSelf);
        // Three smart apps give three items, so no fourth exists.
        Assert.Null(GameObject.Find("SmartItem4"));

        Program.Call("VGAdsController", "VGAdsController.HideSmartMoreApps", null);
        Assert.Null(GameObject.Find("SmartMoreApp"));
        Assert.Equal(Configurations.State.NOTHING, HomeScene.home.state);

        // Reloading HomeScene without TestKit.Open keeps the static first-time flag, so neither
        // popup returns in the same run.
        Engine.LoadScene("HomeScene");
        Engine.Run(0.1f);
        Assert.Null(GameObject.Find("SmartMoreApp"));
        Assert.Null(GameObject.Find("FullScreen"));
    }

    [Fact]
    public void FullscreenAdShowsWithoutTheSmartPopupAndClosesOnClick()
    {
        // Without level 2 unlocked, the first run shows the fullscreen ad with the 48×80 image.
        // Clicking it closes the ad and sets the state back to NOTHING.
        Open();
        Engine.Run(0.1f);

        Assert.Null(GameObject.Find("SmartMoreApp"));
        Assert.Equal(Configurations.State.FULLSCREEN, HomeScene.home.state);
        Assert.Equal(80, GameObject.Find("FullImage").GetComponent<Image>().sprite.texture.height);

        Program.Call("VGAdsController", "VGAdsController.ClickImageFull", null);
        Engine.Run(0.1f);
        Assert.Null(GameObject.Find("FullScreen"));
        Assert.Equal(Configurations.State.NOTHING, HomeScene.home.state);
    }

    [Fact]
    public void MoreAppsLayOutAnOddCountInTwoColumns()
    {
        Open();
        Engine.Run(0.1f);
        // The state from before showing is kept, to check that hiding restores it rather than
        // forcing one value.
        Configurations.State before = HomeScene.home.state;
        Program.Call("VGAdsController", "VGAdsController.MoreAppShow", null);
        Engine.Run(1f);

        var container = (RectTransform)GameObject.Find("Container").transform;
        Assert.Equal(9, container.childCount);
        // Nine items in two columns take five rows of 295, so the height is 5 × 295 + 10 = 1485
        // and the container's y is -(5 × 295) / 2 - 140 = -877.5.
        Assert.Equal(5 * 295 + 10, container.sizeDelta.y);
        Assert.Equal(-5 * 295 / 2f - 140, container.anchoredPosition.y);
        for (int i = 0; i < 9; i++)
        {
            Transform item = container.GetChild(i);
            Assert.Equal(i % 2 == 0 ? "ItemLeft(Clone)" : "ItemRight(Clone)", item.name);
            // Item i sits in column i % 2 and row i / 2. For example, the ninth item (i = 8) is a
            // left item at y -1180.
            Assert.Equal(-(i / 2) * 295, ((RectTransform)item).anchoredPosition.y);
            Assert.Equal("App" + (i + 1), item.GetComponent<Item>().title.text);
        }
        Assert.Equal(Configurations.State.MOREAPP, HomeScene.home.state);
        // Showing the list stops the music. Hiding it empties the container, restores the state
        // and starts the music again.
        Assert.False(AudioClipManager.instance.music.isPlaying);

        Program.Call("VGAdsController", "VGAdsController.MoreAppHide", null);
        Engine.Run(0.1f);
        Assert.Equal(0, container.childCount);
        Assert.Equal(before, HomeScene.home.state);
        Assert.True(AudioClipManager.instance.music.isPlaying);
    }

    [Fact]
    public void VideoAddsCoinsAndEnablesTheStore()
    {
        // Without promotions no popup gets in the way. At 50 coins the rainbow store button starts
        // non-interactive.
        Open(promotions: false);
        PlayerPrefs.SetInt("coin", 50);
        Engine.Run(0.1f);
        Program.Call("Shop", "CartController.OpenStorePopup", null);
        Assert.False(GameObject.Find("StoreRAINBOW").GetComponent<Button>().interactable);

        // The only test that initialises the ad SDK, whose events outlive the scene.
        Program.Call("VungleController", "VungleController.InitVungle", null);
        Program.Call("VungleController", "VungleController.StartVideo", null);
        // The video adds 20 coins (50 → 70) as it ends, and the store button is enabled at once.
        // The two coin texts show 70 after 3 s.
        Assert.Equal(70, PlayerPrefs.GetInt("coin"));
        Assert.True(GameObject.Find("StoreRAINBOW").GetComponent<Button>().interactable);
        Engine.Run(3f);
        Assert.Equal("70", GameObject.Find("Coins").GetComponent<Text>().text);
        Assert.Equal("70", GameObject.Find("StoreCoins").GetComponent<Text>().text);
    }

    [Fact]
    public void GetCoinButtonsShowOnlyOnline()
    {
        Open(promotions: false);
        Engine.Run(0.1f);
        // Each panel is opened offline and then online. GameObject.Find sees only active objects,
        // so the get-coin button is found only when online. The panel is closed after each pass.
        foreach (var (panel, button) in new[] { ("StorePanel", "StoreGetCoin"), ("NotEnoughCoins", "EnoughGetCoin") })
            foreach (bool online in new[] { false, true })
            {
                Engine.internetReachable = online;
                Program.Call(panel, "GameObject.SetActive", "true");
                Assert.Equal(online, GameObject.Find(button) != null);
                Program.Call(panel, "GameObject.SetActive", "false");
            }
    }
}

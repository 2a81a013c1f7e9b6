/*
 * Backs one day slot of a daily-gift panel and a few timing and coin helpers around it. The slot's
 * day number comes from its GameObject name. SetData switches between the claim button and the
 * completed marker. GetIt records the claim in a saved bool array, grants that day's boosters
 * through AddItem and stores the day in "daygifted". GetSaveTime starts the reward countdown with
 * the seconds left until local midnight, and SaveTimeGift writes a UTC timestamp that LoadTimeGift
 * reads back to measure elapsed seconds.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ItemGift : MonoBehaviour
{
    /// <summary>
    /// One-based day number. GetIt uses id - 1 as the index into the saved gift array, so only
    /// names "1" to "7" grant boosters.
    /// </summary>
    public int id;
    public Text txt_Day;
    private Transform buttonGet;
    private Transform finish;
    public CartController cartcontroller;
    public RewardSystem rewards;
    private int rainbowcount;
    private int superswapcount;
    private int superaimcount;
    private int dragonEggCount;
    public Text[] CoinText;

    private void Start()
    {
        // Convert.ToInt16 throws FormatException if the object's name is not numeric.
        id = Convert.ToInt16(name);
    }

    public void SetData(bool isFinish = false)
    {
        // Children are looked up on each call rather than cached, so SetData works even before
        // Start has run.
        buttonGet = transform.FindChild("btn_Add");
        finish = transform.FindChild("img_Cp");
        // Exactly one of the two children is shown: the button while unclaimed, the marker once
        // claimed.
        buttonGet.gameObject.SetActive(!isFinish);
        finish.gameObject.SetActive(isFinish);
    }

    public void GetSaveTime()
    {
        var hour = 0;
        var min = 0;
        var second = 0;

        var now = DateTime.Now;
        // TimeOfDay.ToString can append fractional seconds, so the first 8 characters keep only
        // hh:mm:ss, e.g. "14:05:09.1234567" becomes "14:05:09".
        var timelocal = now.TimeOfDay.ToString().Substring(0, 8);
        var arrTimeDetail = timelocal.Split(':');
        // If a field fails to parse, that field and the ones after it stay 0.
        try
        {
            hour = int.Parse(arrTimeDetail[0]);
            print(hour);
            min = int.Parse(arrTimeDetail[1]);
            second = int.Parse(arrTimeDetail[2]);
        }
        catch (Exception)
        {
        }

        var totaltimelocal = hour*60*60 + min*60 + second;
        // Seconds left until the next local midnight, e.g. 14:05:09 is 50709 seconds into the day,
        // leaving 86400 - 50709 = 35691.
        var totaltimegmt = 86400 - totaltimelocal;

        rewards.timeRemaining = totaltimegmt;


        // The coroutine runs on this component, so it stops if this GameObject is deactivated or
        // destroyed.
        StartCoroutine(rewards.CountDownTimer());
    }

    public void SaveTimeGift()
    {
        var now = DateTime.UtcNow;
        var da = now.Day;
        var ho = now.Hour;
        var min = now.Minute;
        var se = now.Second;
        // Stores only the day of the month with unpadded fields, e.g. "5:23:0:0", with no month or
        // year.
        var nowtime = da + ":" + ho + ":" + min + ":" + se;
        PlayerPrefs.SetString("start_time", nowtime);
        PlayerPrefs.Save();
    }

    public void LoadTimeGift()
    {
        // With no saved key, the start defaults to day 1 at 00:00:00.
        var starttime = PlayerPrefs.GetString("start_time", string.Empty);
        var starda = 1;
        var starho = 0;
        var starmin = 0;
        var starse = 0;
        if (!starttime.Equals(string.Empty))
        {
            var arrTimeDetail = starttime.Split(':');
            try
            {
                starda = int.Parse(arrTimeDetail[0]);
                starho = int.Parse(arrTimeDetail[1]);
                starmin = int.Parse(arrTimeDetail[2]);
                starse = int.Parse(arrTimeDetail[3]);
            }
            catch (Exception)
            {
            }
        }

        var now = DateTime.UtcNow;
        var da = now.Day;
        // Adds the previous month's length, e.g. a start on day 30 and now day 2 after a 30-day
        // month gives 32, which is two days apart.
        if (da < starda)
            da += DateTime.DaysInMonth(now.AddMonths(-1).Year, now.AddMonths(-1).Month);
        var ho = now.Hour;
        var min = now.Minute;
        var se = now.Second;

        var totaltimestart = starho*60*60 + starmin*60 + starse;
        var totaltimenow = ho*60*60 + min*60 + se;
        // Whole days apart are counted from the day-of-month difference, plus the seconds
        // difference within the day. For example, a start of "5:23:0:0" and a current UTC time of
        // 01:00:00 on day 6 gives 86400 + (3600 - 82800) = 7200. A day below the start's is in
        // the next month.
        var dif = (da - starda)*24*60*60 + (totaltimenow - totaltimestart);

        var day = 24*60*60;

        // Both branches only print dif, and nothing is saved or changed.
        if (dif > day)
            print("thoi gian con lai la " + dif);
        else
            print("Thoi gian con lai la " + dif);
    }

    public void GetIt()
    {
        // The saved array must have at least id entries for the index below.
        var dataltemporary = PlayerPrefsX.GetBoolArray(RewardSystem.key_data_daily_gift);
        // The claim is saved and the slot marked done before the rewards are granted.
        dataltemporary[id - 1] = true;
        PlayerPrefsX.SetBoolArray(RewardSystem.key_data_daily_gift, dataltemporary);
        SetData(true);
        switch (id)
        {
            case 1:
                print("Day 1 done.");
                id = Convert.ToInt16(gameObject.name);
                AddItem(Configurations.BoosterItem.SUPERSWAP);
                VGLib.vgLib.SendEvent("Buy Item Superswap", "Shop", "Buy Item");
                // "daygifted" holds the day number of the latest claim.
                PlayerPrefs.SetInt("daygifted", 1);
                PlayerPrefs.Save();
                break;
            case 2:
                print("Day 2 done.");
                AddItem(Configurations.BoosterItem.RAINBOW);
                PlayerPrefs.SetInt("daygifted", 2);
                PlayerPrefs.Save();
                VGLib.vgLib.SendEvent("Buy Item Rainbow", "Shop", "Buy Item");
                break;
            case 3:
                print("Day 3 done.");
                AddItem(Configurations.BoosterItem.SUPERAIM);
                PlayerPrefs.SetInt("daygifted", 3);
                PlayerPrefs.Save();
                break;
            case 4:
                print("Day 4 done.");
                AddItem(Configurations.BoosterItem.RAINBOW);
                AddItem(Configurations.BoosterItem.SUPERSWAP);
                PlayerPrefs.SetInt("daygifted", 4);
                PlayerPrefs.Save();
                break;
            case 5:
                print("Day 5 done.");
                AddItem(Configurations.BoosterItem.SUPERSWAP);
                AddItem(Configurations.BoosterItem.SUPERAIM);
                PlayerPrefs.SetInt("daygifted", 5);
                PlayerPrefs.Save();
                break;
            case 6:
                print("Day 6 done.");
                AddItem(Configurations.BoosterItem.SUPERAIM);
                AddItem(Configurations.BoosterItem.RAINBOW);
                AddItem(Configurations.BoosterItem.SUPERSWAP);
                PlayerPrefs.SetInt("daygifted", 6);
                PlayerPrefs.Save();
                break;
            case 7:
                print("Day 7 done.");
                AddItem(Configurations.BoosterItem.DRAGONEGG);
                PlayerPrefs.SetInt("daygifted", 7);
                PlayerPrefs.Save();
                break;
        }
    }

    /// <summary>
    /// Each booster is a saved int count under a CoinManager.KEYITEM key: index 0 rainbow, 1 super
    /// aim, 2 super swap, 3 dragon egg. A missing key reads as 0, so the first grant stores 1.
    /// </summary>
    private void AddItem(Configurations.BoosterItem item)
    {
        switch (item)
        {
            case Configurations.BoosterItem.RAINBOW:
                rainbowcount = PlayerPrefs.GetInt(CoinManager.KEYITEM[0]);
                rainbowcount++;
                PlayerPrefs.SetInt(CoinManager.KEYITEM[0], rainbowcount);
                PlayerPrefs.Save();
                break;
            case Configurations.BoosterItem.SUPERSWAP:
                superswapcount = PlayerPrefs.GetInt(CoinManager.KEYITEM[2]);
                superswapcount++;
                PlayerPrefs.SetInt(CoinManager.KEYITEM[2], superswapcount);
                PlayerPrefs.Save();
                print("SUPER WAP");
                break;

            case Configurations.BoosterItem.SUPERAIM:
                superaimcount = PlayerPrefs.GetInt(CoinManager.KEYITEM[1]);
                superaimcount++;
                PlayerPrefs.SetInt(CoinManager.KEYITEM[1], superaimcount);
                // There is no Save here, but GetIt calls PlayerPrefs.Save after its AddItem calls,
                // which writes this count.
                break;

            case Configurations.BoosterItem.DRAGONEGG:
                dragonEggCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[3]);
                dragonEggCount++;
                PlayerPrefs.SetInt(CoinManager.KEYITEM[3], dragonEggCount);
                break;
        }
    }

    public void AddCoin(int coin)
    {
        // The new total is stored at once while the text starts from the old value and counts up,
        // e.g. 100 plus 5 saves 105 and shows 100, then 101 to 105 over about one second.
        var currentcoins = PlayerPrefs.GetInt("coin", 0);
        PlayerPrefs.SetInt("coin", currentcoins + coin);
        foreach (var coin_text in CoinText)
            coin_text.text = currentcoins.ToString();
        StartCoroutine(IEIncCoins(coin, currentcoins));
    }

    private IEnumerator IEIncCoins(int coins, int start)
    {
        yield return new WaitForSeconds(0.5f);
        // With zero or negative coins the loop never runs, so the text stays at the old total even
        // though the stored total has changed.
        for (var i = 0; i < coins; i++)
        {
            start++;
            foreach (var coin_text in CoinText)
                coin_text.text = start.ToString();
            yield return new WaitForSeconds(0.1f);
        }
    }
}

using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The HomeScene as the Unity scene and its prefabs would hold it, wired as the inspector would: the
/// SDK, the daily reward, the promotions (fullscreen, more apps, smart more apps), the rewarded video,
/// the shop with its store and not-enough-coins panels, and the music. Popups sit under Canvas.
/// </summary>
public static class HomeSceneBuilder
{
    public static void Build()
    {
        BeginScene();
        Add<HomeScene>("HomeScene");
        Add<VGLib>("VGLib");
        Audio("HomeMusic");

        Transform canvas = Obj("Canvas", null, typeof(RectTransform)).transform;
        Text[] coins = { Label("Coins", canvas, "0"), null };

        // The shop: the store panel (coins, an entry per booster, the get-coin button) and the not-enough-coins panel.
        var shop = Add<CartController>("Shop", canvas);
        shop.storePopup = Inactive(Panel("StorePanel", canvas, 240, 400, 400, 600).gameObject);
        coins[1] = Label("StoreCoins", shop.storePopup.transform, "0");
        shop.storeItems = StoreEntries(shop.storePopup.transform);
        shop.coinTexts = coins;
        shop.storePopup.AddComponent<SetActiveGetCoinStore>().buttonGetCoin = Press("StoreGetCoin", shop.storePopup.transform).gameObject;
        GameObject notEnough = Inactive(Panel("NotEnoughCoins", canvas, 240, 400, 360, 300).gameObject);
        Label("Message", notEnough.transform, "Not enough coins");
        notEnough.AddComponent<SetActiveGetCoinEnough>().buttonGetCoin = Press("EnoughGetCoin", notEnough.transform).gameObject;

        var vungle = Add<VungleController>("VungleController", canvas);
        vungle.shop = shop;
        vungle.coinAddVL = 20;
        vungle.CoinText = coins;

        // The daily reward: the countdown, and the panel (child 1 its day text) with the seven day buttons.
        var reward = Add<RewardSystem>("RewardSystem", canvas);
        reward.txt_Time = Label("Countdown", reward.transform);
        reward.pn_DailyReward = Inactive(Panel("DailyReward", canvas, 240, 400, 440, 500).gameObject);
        Label("Title", reward.pn_DailyReward.transform, "Daily reward");
        Label("DayText", reward.pn_DailyReward.transform);
        reward.obj_listDay = Obj("ListDay", reward.pn_DailyReward.transform, typeof(RectTransform));
        reward.lstButton = Enumerable.Range(1, 7).Select(day =>
        {
            var gift = Obj(day.ToString(), reward.obj_listDay.transform, typeof(RectTransform)).AddComponent<ItemGift>();
            gift.txt_Day = Label("txt_Day", gift.transform, "Day " + day);
            Inactive(Press("btn_Add", gift.transform).gameObject);
            Inactive(Picture("img_Cp", gift.transform).gameObject);
            gift.cartcontroller = shop;
            gift.rewards = reward;
            gift.CoinText = coins;
            return gift.gameObject;
        }).ToArray();

        // The promotions: the fullscreen ad (child 0 its image), the more-apps list and the smart more-apps popup.
        var ads = Add<VGAdsController>("VGAdsController", canvas);
        ads.FullScreen = Inactive(Panel("FullScreen", canvas, 240, 400, 480, 800).gameObject);
        Picture("FullImage", ads.FullScreen.transform);
        ads.MoreApp = Inactive(Panel("MoreApp", canvas, 240, 400, 480, 800).gameObject);
        var moreApp = ads.MoreApp.AddComponent<MoreApp>();
        moreApp.Container = Panel("Container", ads.MoreApp.transform, 0, 0, 460, 0).gameObject;
        moreApp.ItemPrefab = new[] { MoreAppItem("ItemLeft", -120), MoreAppItem("ItemRight", -120) };
        ads.SmartMoreApp = Inactive(Panel("SmartMoreApp", canvas, 240, 400, 440, 600).gameObject);
        ads.SmartMoreApp.AddComponent<SmartMoreAppsController>().itemList = Enumerable.Range(1, 4).Select(i =>
        {
            var item = Inactive(Obj("SmartItem" + i, ads.SmartMoreApp.transform, typeof(RectTransform))).AddComponent<SmartMoreAppItem>();
            item.imageAds = Picture("Icon", item.transform);
            item.loading = Inactive(Label("Loading", item.transform, "Loading").gameObject);
            item.downloadBtn = Inactive(Press("Download", item.transform).gameObject);
            return item;
        }).ToList();
    }

    /// <summary>A more-apps cell: its title, description, star rating and thumbnail.</summary>
    static GameObject MoreAppItem(string name, float x)
    {
        GameObject prefab = Prefab(name, typeof(RectTransform));
        var rect = (RectTransform)prefab.transform;
        rect.anchoredPosition = new Vector2(x, 0);
        rect.sizeDelta = new Vector2(220, 280);
        var item = prefab.AddComponent<Item>();
        item.title = Label("Title", prefab.transform);
        item.description = Label("Description", prefab.transform);
        item.star = Label("Star", prefab.transform);
        item.thumbnail = Picture("Thumbnail", prefab.transform);
        return prefab;
    }
}

using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class VungleController : MonoBehaviour {

    public CartController shop; 
	public string androidAppID ;
	public string iosAppID ;
	public int coinAddVL;
    public Text[] CoinText;


	/// <summary>
	/// Each call subscribes the handlers again, so calling twice would grant coins twice per ad.
	/// </summary>
	public void InitVungle()
	{
		// Initialize the Vungle plugin
		Vungle.init(androidAppID, iosAppID, "");
		Vungle.onAdStartedEvent += adStarted;
		Vungle.onAdEndedEvent += adFinished;
		Vungle.onAdViewedEvent += videoViewed;
		Vungle.onCachedAdAvailableEvent += onCachedAdAvailable;
	}
	/// <summary>
	/// Starts the video.
	/// </summary>
	public void StartVideo()
	{
		// Check if a Vungle ad is available
		if (Vungle.isAdvertAvailable()) {
				// Play a Vungle ad (parameters are 'enable Sound' as true or false and the ad orientation
				Vungle.playAd(true, "", 6);
		}
	}

	/// <summary>
	/// Raises the show ad event.
	/// </summary>
	public void adStarted()
	{
        string keyTracking = "";
        // Scene index 2 is tracked as the level scene; every other scene counts as free coins.
        if(Application.loadedLevel != 2)
        {
            keyTracking = "Free Coins View Video Vungle";
        }else{
            keyTracking = "Level View Video Vungle";
        }
        VGLib.vgLib.SendEvent(keyTracking, "View Video", "Click");
	}

	/// <summary>
	/// Raises the close ad event.
	/// </summary>
	public void adFinished()
	{
        string KeyTrack = "";
        if(Application.loadedLevel != 2)
        {
            KeyTrack = "Free Coins View Video Vungle OK";
        }else{
            KeyTrack = "Level View Video Vungle OK";
        }
        // AddCoin saves the new total before the read below, so the cart receives the updated
        // amount.
        AddCoin (coinAddVL);	
		int playerCoins = PlayerPrefs.GetInt("coin", 0);
        CartController.cartcontroller.SetcoinNumber(playerCoins);
        CartController.cartcontroller.SetEnableButton();		
        VGLib.vgLib.SendEvent(KeyTrack, "View Video", "Click");
	}

	/// <summary>
	/// Raises the video viewed event.
	/// </summary>
	/// <param name="timeWatched">Time watched.</param>
	/// <param name="totalDuration">Total duration.</param>
	public void videoViewed(double timeWatched, double totalDuration)
	{
	}

	/// <summary>
	/// Raises the cached ad available event.
	/// </summary>
	public void onCachedAdAvailable()
	{
	}

	public void AddCoin(int coin)
	{
		// The saved total updates at once, while the texts start at the old value and count up.
		int startCoin = PlayerPrefs.GetInt("coin", 0);
        PlayerPrefs.SetInt("coin", startCoin + coin);
        foreach(Text coin_text in CoinText)
        {
            coin_text.text = startCoin.ToString();
        }
		StartCoroutine(IEIncCoins(coin, startCoin));
	}
	public void MinusCoin(int coin)
	{
		int currentChip = PlayerPrefs.GetInt("coin", 0);
		currentChip = currentChip - coin;
		PlayerPrefs.SetInt("coin", currentChip);
	}
	
	IEnumerator IEIncCoins(int coins, int start)
	{
		// Animation timing: 0.5 s delay, then one coin per 0.1 s, so 20 coins finish after 2.5 s.
		yield return new WaitForSeconds(0.5f);
		for(int i = 0; i < coins; i ++)
		{
			start ++;
            foreach(Text coin_text in CoinText)
            {
                coin_text.text = start.ToString();
            }
			yield return new WaitForSeconds(0.1f);
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop: the coin texts, the store's entries (each a BoosterItem view), and the popups for buying
/// a booster, adding extra bubbles and the whole store.
/// </summary>
public class CartController : MonoBehaviour
{
    public static CartController cartcontroller;
    public Text[] coinTexts;
    public BoosterItem[] storeItems;
    public GameObject storePopup;
    public GameObject addExtraBubblePopup;
    public GameObject buyBoosterPopup;
    public Image buyBoosterIcon;
    public Text buyBoosterPrice;
    public Text buyBoosterDescription;

    void Awake()
    {
        cartcontroller = this;
    }

    void Start()
    {
        SetcoinNumber(PlayerPrefs.GetInt("coin", 0));
    }

    public static bool IsInternetConnection()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public void SetcoinNumber(int coin)
    {
        foreach (Text coinText in coinTexts)
        {
            coinText.text = coin.ToString();
        }
    }

    /// <summary>Each store entry's button is usable only while the coins cover its price.</summary>
    public void SetEnableButton()
    {
        int coin = PlayerPrefs.GetInt("coin", 0);
        foreach (BoosterItem entry in storeItems)
        {
            entry.GetComponent<Button>().interactable = coin >= CoinManager.BOOSTER_PRICE[(int)entry.item];
        }
    }

    /// <summary>Each store entry shows how many of its booster are owned.</summary>
    public void SetTextItem()
    {
        foreach (BoosterItem entry in storeItems)
        {
            entry.count.text = PlayerPrefs.GetInt(CoinManager.KEYITEM[(int)entry.item], 0).ToString();
        }
    }

    public void ShowBuyBoosterPopup(Configurations.BoosterItem item, int price, Sprite icon, string description)
    {
        buyBoosterIcon.sprite = icon;
        buyBoosterPrice.text = price.ToString();
        buyBoosterDescription.text = description;
        buyBoosterPopup.SetActive(true);
    }

    public void ShowAddExtraBubblePopup()
    {
        addExtraBubblePopup.SetActive(true);
    }

    /// <summary>Opens the store with the counts and buttons as they are now.</summary>
    public void OpenStorePopup()
    {
        SetEnableButton();
        SetTextItem();
        storePopup.SetActive(true);
    }
}

/*
 * Keeps seven booster stocks in PlayerPrefs, using CoinManager.KEYITEM indices 0 to 6, and shows
 * them on seven booster button objects. ShowBooster reloads every count and redraws its button.
 * UseBooster takes a pressed button and picks the booster by the button's name. It reads that
 * booster's stored count again, applies the effect to the gameplay controller or bubble board, and
 * spends one through SetBoosterItemCount, which also refreshes the shop text. With no stock it
 * opens the store instead. UpdateColor dims or restores board bubbles for the super aim display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoosterManager : MonoBehaviour
{

    public GameplayController gamePlayController;
    public Animation anim;
    public GameObject rainBow;
    public GameObject superSwap;
    public GameObject superAim;
    public GameObject dragonBubble;
    public GameObject antiBadboon;
    public GameObject antiDeath;
    public GameObject antiLaternDrain;
    public GameObject barrel;
    /// <summary>
    /// Only sprites[0] is used here: SuperSwap compares the barrel sprite against it and then sets
    /// it.
    /// </summary>
    public Sprite[] sprites;
    public CartController shop;
    public MovingQueue movingQueue;
    /// <summary>
    /// Set in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static BoosterManager booster;
    /// <summary>
    /// Cached copies of the stored counts; UseBooster reads PlayerPrefs again before each use
    /// rather than trusting these.
    /// </summary>
    private int rainBowCount = 0;
    private int superSwapCount = 0;
    private int superAimCount = 0;
    private int dragonEggCount = 0;
    private int antiBadboonCount = 0;
    private int antiDeathCount = 0;
    private int antiLaternDrainCount = 0;

    /// <summary>
    /// Set to true by SuperSwap; nothing in this class sets it back to false.
    /// </summary>
    private bool isBubbleQueue = false;

    public bool IsBubbleQueue()
    {
        return isBubbleQueue;
    }

    /// <summary>
    /// Uses activeSelf, so a shop hidden only by an inactive parent still counts as active.
    /// </summary>
    public bool isActiveShop()
    {
        return shop.gameObject.activeSelf;
    }
    /// <summary>
    /// Every button must have children 1, 2 and 3 as UpdateBoosterItem expects.
    /// </summary>
    public void ShowBooster()
    {
        LoadBooster();
        UpdateBoosterItem(rainBow, rainBowCount);
        UpdateBoosterItem(superAim, superAimCount);
        UpdateBoosterItem(superSwap, superSwapCount);
        UpdateBoosterItem(dragonBubble, dragonEggCount);
        UpdateBoosterItem(antiBadboon, antiBadboonCount);
        UpdateBoosterItem(antiDeath, antiDeathCount);
        UpdateBoosterItem(antiLaternDrain, antiLaternDrainCount);
    }
    /// <summary>
    /// Key order is 0 rainbow, 1 super aim, 2 super swap, 3 dragon egg, 4 to 6 the anti boosters,
    /// and it must match the indices used in UseBooster. A missing key reads as 0.
    /// </summary>
    void LoadBooster()
    {
        rainBowCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[0], 0);
        superAimCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[1], 0);
        superSwapCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[2], 0);
        dragonEggCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[3], 0);
        antiBadboonCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[4], 0);
        antiDeathCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[5], 0);
        antiLaternDrainCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[6], 0);
    }

    public void ShowAddExtraBubblePopup()
    {
        shop.ShowAddExtraBubblePopup();
    }
    /// <summary>
    /// Publishes this instance through the static field and logs the object's name.
    /// </summary>
    void Start()
    {
        booster = this;
        print("OK" + gameObject.name);
    }
    /// <summary>
    /// Each of the values 14, 13 and 64 hides the dragon egg button and shows one anti booster. Any
    /// anti button shown by an earlier call stays visible. Any other value hides all three anti
    /// buttons and brings the dragon egg button back.
    /// </summary>
    public void SetActiveAntiBooster(int type)
    {
        switch (type)
        {
            case 14:
                dragonBubble.SetActive(false);
                antiBadboon.SetActive(true);
                break;
            case 13:
                dragonBubble.SetActive(false);
                antiDeath.SetActive(true);
                break;
            case 64:
                dragonBubble.SetActive(false);
                antiLaternDrain.SetActive(true);
                break;
            default:
                antiBadboon.SetActive(false);
                antiDeath.SetActive(false);
                antiLaternDrain.SetActive(false);
                dragonBubble.SetActive(true);
                break;
        }
    }
    /// <summary>
    /// Applies to all seven buttons at once, so enabling also re-enables an anti booster button
    /// that was switched off after use.
    /// </summary>
    public void SetInteractable(bool enable)
    {
        SetInteractableButton(rainBow, enable);
        SetInteractableButton(superAim, enable);
        SetInteractableButton(superSwap, enable);
        SetInteractableButton(dragonBubble, enable);
        SetInteractableButton(antiBadboon, enable);
        SetInteractableButton(antiDeath, enable);
        SetInteractableButton(antiLaternDrain, enable);
    }
    /// <summary>
    /// The object and its first child must both carry a Button component.
    /// </summary>
    void SetInteractableButton(GameObject button, bool status)
    {
        button.GetComponent<Button>().interactable = status;
        button.transform.GetChild(0).GetComponent<Button>().interactable = status;
    }
    /// <summary>
    /// With a count above zero, child 1 is shown, child 3 gets the number, and child 2 is hidden; 3
    /// shows "3". With zero or a negative count, child 3 is cleared and child 2 shown instead.
    /// </summary>
    public void UpdateBoosterItem(GameObject obj, int itemNumber)
    {
        if (itemNumber > 0)
        {
            obj.transform.GetChild(1).gameObject.SetActive(true);
            obj.transform.GetChild(3).GetComponent<Text>().text = itemNumber.ToString();
            obj.transform.GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            obj.transform.GetChild(1).gameObject.SetActive(false);
            obj.transform.GetChild(3).GetComponent<Text>().text = string.Empty;
            obj.transform.GetChild(2).gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// The booster is chosen by the GameObject's name, so renaming a button in the scene stops it
    /// from working. Each case spends stock only when its effect is actually applied.
    /// </summary>
    public void UseBooster(GameObject booster)
    {
        // No booster can be used once the round has finished or failed, or while a shot is in flight.
        if (gamePlayController.State == GameState.Finished || gamePlayController.State == GameState.Failed || gamePlayController.isShooting)
            return;
        // Starts at -1 and is handed by reference to GetPrefab for both the rainbow and dragon
        // prefabs.
        int colorRandom = -1;

        switch (booster.name)
        {
            case "RainbowBubble":
                // Stock is re-read from PlayerPrefs so purchases made in the shop are seen right
                // away.
                rainBowCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[0], 0);
                if (rainBowCount > 0)
                {
                    // Applying this or the dragon egg sets State to 100, so a second press of
                    // either does nothing while State is 100 or 101.
                    if (gamePlayController.State != 100 && gamePlayController.State != 101)
                    {
                        GameObject rainbowPrefab = BubblePrefabManager.GetPrefab(9, ref colorRandom);
                        gamePlayController._loadedBubble._rainbowPart = Instantiate(rainbowPrefab);
                        gamePlayController._loadedBubble._rainbowPart.transform.position = gamePlayController._loadedBubble.transform.position;
                        // Reparenting with worldPositionStays true changes the local scale to keep
                        // the world size. The next line then restores the prefab's own local scale
                        // so the overlay scales with the bubble.
                        gamePlayController._loadedBubble._rainbowPart.transform.SetParent(gamePlayController._loadedBubble.ShowingPart.transform, true);
                        gamePlayController._loadedBubble._rainbowPart.transform.localScale = rainbowPrefab.transform.localScale;
                        gamePlayController._loadedBubble.effectID = 16;
                        // Hides the bubble's own sprite so only the rainbow overlay is visible.
                        gamePlayController._loadedBubble.ShowingPart.GetComponent<SpriteRenderer>().enabled = false;
                        SetBoosterItemCount(rainBowCount, CoinManager.KEYITEM[0], rainBow);
                        gamePlayController.State = 100;
                        // UpdateColor takes its restoring branch here because effectID is now 16,
                        // so the id and name passed in are not used.
                        if (gamePlayController.IsSuperAim == true)
                        {
                            UpdateColor(gamePlayController._loadedBubble.ID, gamePlayController._loadedBubble.name, gamePlayController._loadedBubble.effectID);
                        }
                    }
                }
                else
                {
                    //Show popup
                    ShowStorePopup();
                }
                break;
            case "SuperAim":
                // Pressing again while super aim is already on neither spends stock nor opens the
                // store.
                superAimCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[1], 0);
                if (superAimCount > 0)
                {
                    if (!gamePlayController.IsSuperAim)
                    {
                        GameplayController.Instance.PowerUp(2);
                        gamePlayController.IsSuperAim = true;
                        // IsSuperAim is set first. The loaded bubble's effectID then decides
                        // whether UpdateColor dims the board around its ID (0) or restores normal
                        // colours (any other value).
                        UpdateColor(gamePlayController._loadedBubble.ID, gamePlayController._loadedBubble.ShowingPart.name, gamePlayController._loadedBubble.effectID);
                        SetBoosterItemCount(superAimCount, CoinManager.KEYITEM[1], superAim);
                    }
                }
                else
                {
                    //Show popup
                    ShowStorePopup();
                }
                break;
            case "SuperSwap":
                superSwapCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[2], 0);
                if (superSwapCount > 0)
                {
                    // Switching the barrel to sprites[0] marks the swap as used. While the sprite
                    // stays sprites[0], further presses do nothing.
                    if (barrel.GetComponent<SpriteRenderer>().sprite != sprites[0])
                    {
                        barrel.GetComponent<SpriteRenderer>().sprite = sprites[0];
                        // The last entry is taken off the returned list and moved to the waiting
                        // position as the post-waiting bubble, with a freshly drawn colour.
                        List<Bubble> bubbleQueue = gamePlayController.GetQueueBubble();
                        if (bubbleQueue.Count > 0)
                        {
                            Bubble lastItem = bubbleQueue[bubbleQueue.Count - 1];
                            bubbleQueue.RemoveAt(bubbleQueue.Count - 1);
                            int color = -1;
                            // Keeps asking the board until GetRandomColor returns something other
                            // than -1.
                            while (color == -1)
                            {
                                color = gamePlayController._bubbleBoard.GetRandomColor();
                            }
                            lastItem.transform.position = gamePlayController.PosWaitingPosition.position;
                            // The scale follows the board's x scale: a board at 0.5 gives half of
                            // BUBBLE_SCALE on x and y, with z at 1.
                            float bubbleBoardScaleX = gamePlayController._bubbleBoard.transform.localScale.x;
                            lastItem.transform.localScale = new Vector3(Bubble.BUBBLE_SCALE * bubbleBoardScaleX, Bubble.BUBBLE_SCALE * bubbleBoardScaleX, 1);
                            lastItem.SetBubbleColor(color);
                            lastItem.UpdateEffectID(color);
                            lastItem.gameObject.SetActive(true);
                            gamePlayController._postWaitingBubble = lastItem;
                        }
                        // Stock is spent and isBubbleQueue set even when the queue list was empty.
                        SetBoosterItemCount(superSwapCount, CoinManager.KEYITEM[2], superSwap);
                        isBubbleQueue = true;
                    }
                }
                else
                {
                    //Show popup
                    ShowStorePopup();
                }
                break;
            case "DragonEgg":
                dragonEggCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[3], 0);
                if (dragonEggCount > 0)
                {
                    if (gamePlayController.State != 100 && gamePlayController.State != 101)
                    {
                        // Same steps as the rainbow case, but with prefab 15 and effectID 15, plus
                        // a bird effect from Effect.instance.
                        GameObject dragonPrefab = BubblePrefabManager.GetPrefab(15, ref colorRandom);
                        gamePlayController._loadedBubble._dragonPart = Instantiate(dragonPrefab);
                        gamePlayController._loadedBubble._dragonPart.transform.position = gamePlayController._loadedBubble.transform.position;
                        gamePlayController._loadedBubble._dragonPart.transform.SetParent(gamePlayController._loadedBubble.ShowingPart.transform, true);
                        gamePlayController._loadedBubble._dragonPart.transform.localScale = dragonPrefab.transform.localScale;
                        gamePlayController._loadedBubble.effectID = 15;
                        gamePlayController._loadedBubble.ShowingPart.GetComponent<SpriteRenderer>().enabled = false;
                        // Needs Effect.instance to be set before this runs.
                        Effect.instance.CreateBird();
                        SetBoosterItemCount(dragonEggCount, CoinManager.KEYITEM[3], dragonBubble);
                        gamePlayController.State = 100;
                        if (gamePlayController.IsSuperAim == true)
                        {
                            UpdateColor(gamePlayController._loadedBubble.ID, gamePlayController._loadedBubble.ShowingPart.name, gamePlayController._loadedBubble.effectID);
                        }
                    }
                }
                else
                {
                    //Show popup
                    ShowStorePopup();
                }
                break;
            case "AntiBadboon":
                antiBadboonCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[4], 0);
                if (antiBadboonCount > 0)
                {
                    // No state check beyond the guard at the top. After spending one and resetting
                    // the board, the button is disabled until SetInteractable(true) runs.
                    SetBoosterItemCount(antiBadboonCount, CoinManager.KEYITEM[4], antiBadboon);
                    GameplayController.Instance._bubbleBoard.ResetBadBubbles(1, 14);
                    SetInteractableButton(antiBadboon, false);
                }
                else
                {
                    ShowStorePopup();
                }
                break;
            case "AntiDeath":
                antiDeathCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[5], 0);
                if (antiDeathCount > 0)
                {
                    SetBoosterItemCount(antiDeathCount, CoinManager.KEYITEM[5], antiDeath);
                    GameplayController.Instance._bubbleBoard.ResetBadBubbles(0, 13);
                    SetInteractableButton(antiDeath, false);
                }
                else
                {
                    ShowStorePopup();
                }
                break;
            case "AntiLanternDrain":
                antiLaternDrainCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[6], 0);
                if (antiLaternDrainCount > 0)
                {
                    SetBoosterItemCount(antiLaternDrainCount, CoinManager.KEYITEM[6], antiLaternDrain);
                    GameplayController.Instance._bubbleBoard.ResetBadBubbles(0, 64);
                    SetInteractableButton(antiLaternDrain, false);
                }
                else
                {
                    ShowStorePopup();
                }
                break;
            // An unknown name is ignored without spending anything.
            default:
                break;
        }
    }
    /// <summary>
    /// Takes the count read just before, subtracts one and stores it, so 1 becomes 0. The matching
    /// field keeps its old value until the next read. At zero the number is cleared and the button
    /// swaps child 1 for child 2, as in UpdateBoosterItem.
    /// </summary>
    void SetBoosterItemCount(int itemCount, string keyItem, GameObject boosterItem)
    {
        itemCount--;
        PlayerPrefs.SetInt(keyItem, itemCount);
        Text itemCountText = boosterItem.transform.GetChild(3).GetComponent<Text>();
        if (itemCount > 0)
        {
            itemCountText.text = itemCount.ToString();
        }
        else
        {
            itemCountText.text = string.Empty;
            boosterItem.transform.GetChild(1).gameObject.SetActive(false);
            boosterItem.transform.GetChild(2).gameObject.SetActive(true);
        }
        // Keeps the shop's item text in step with the new stored count.
        shop.SetTextItem();
    }
    void ShowStorePopup()
    {
        shop.OpenStorePopup();
    }
    /// <summary>
    /// With effectId 0, every bubble whose ID differs from id and whose effectID is 0 is greyed to
    /// RGB 202,205,205 at alpha 150 and flagged IsBlured. Bubbles of that ID stay bright only if
    /// one of their linked bubbles has the same ID. Nothing here clears IsBlured. With any other
    /// effectId, id and name are ignored.
    /// </summary>
    public void UpdateColor(int id, string name, int effectId = 0)
    {
        if (effectId == 0)
        {
            List<Bubble> bubbleList = gamePlayController._bubbleBoard.GetBubbleList();
            for (int i = 0; i < bubbleList.Count; i++)
            {
                Bubble bb = bubbleList[i];
                if (bb.ID != id && bb.effectID == 0)
                {
                    // Chain and lock bubbles are greyed on their last child's sprite rather than
                    // on the ShowingPart itself.
                    if (bb.IsChain())
                    {
                        bb.ShowingPart.transform.GetChild(bb.ShowingPart.transform.childCount - 1).GetComponent<SpriteRenderer>().color = new Color32(202, 205, 205, 150);
                    }
                    else if (bb.IsLock())
                    {
                        // A lock whose last child is named like name stays bright only when it
                        // links to a bubble with ID id.
                        if (bb.ShowingPart.transform.GetChild(bb.ShowingPart.transform.childCount - 1).name == name)
                        {
                            bool foundLinkedMatch = false;
                            for (int j = 0; j < bb.linkedBubbles.Count; j++)
                            {
                                if (bb.linkedBubbles[j].ID == id)
                                {
                                    foundLinkedMatch = true;
                                    break;
                                }
                            }
                            if (!foundLinkedMatch)
                                bb.ShowingPart.transform.GetChild(bb.ShowingPart.transform.childCount - 1).GetComponent<SpriteRenderer>().color = new Color32(202, 205, 205, 150);

                        }
                        else bb.ShowingPart.transform.GetChild(bb.ShowingPart.transform.childCount - 1).GetComponent<SpriteRenderer>().color = new Color32(202, 205, 205, 150);
                    }
                    else
                    {
                        bb.ShowingPart.GetComponent<SpriteRenderer>().color = new Color32(202, 205, 205, 150);
                    }
                    bb.IsBlured = true;
                }
                else
                    if (bb.ID == id)
                {
                    // This branch runs for any bubble with the given ID, whatever its effectID.
                    bool foundLinkedMatch = false;

                    for (int j = 0; j < bb.linkedBubbles.Count; j++)
                    {
                        if (bb.linkedBubbles[j].ID == bb.ID)
                        {
                            foundLinkedMatch = true;
                            break;
                        }
                    }
                    if (foundLinkedMatch)
                        bb.ShowingPart.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
                    else
                    {
                        bb.ShowingPart.GetComponent<SpriteRenderer>().color = new Color32(202, 205, 205, 150);
                        bb.IsBlured = true;
                    }
                }
            }
        }
        else
        {
            List<Bubble> bubbleList = gamePlayController._bubbleBoard.GetBubbleList();
            for (int i = 0; i < bubbleList.Count; i++)
            {
                // Bubbles with IDs 13, 10 and 11, and any bubble with an effect, keep whatever
                // colour they already have.
                if ((bubbleList[i].ID != 13) && (bubbleList[i].ID != 10) && (bubbleList[i].ID != 11) && (bubbleList[i].effectID == 0))
                    bubbleList[i].ShowingPart.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
            }
        }
    }
    public void moveTo(Vector3 destination, float duration, Vector3 manipulate = new Vector3())
    {
        // Stops every coroutine on this component, so only the newest tween keeps running.
        StopAllCoroutines();
        StartCoroutine(tweenTo(destination, duration, manipulate));
    }

    /// <summary>
    /// The inner tween is started from this component, so StopAllCoroutines here stops it as well.
    /// </summary>
    IEnumerator tweenTo(Vector3 destination, float duration, Vector3 manipulate = new Vector3())
    {
        yield return StartCoroutine(movingQueue.tweenTo(destination, duration, manipulate));
    }
    /// <summary>
    /// These accessors only touch the cached fields. They write nothing to PlayerPrefs and change
    /// no button, and the next LoadBooster or UseBooster read overwrites them.
    /// </summary>
    public int _rainbowCount
    {
        get
        {
            return rainBowCount;
        }
        set
        {
            rainBowCount = value;
        }
    }
    public int _superSwapCount
    {
        get
        {
            return superSwapCount;
        }
        set
        {
            superSwapCount = value;
        }
    }
    public int _superAimCount
    {
        get
        {
            return superAimCount;
        }
        set
        {
            superAimCount = value;
        }
    }
    public int _dragonEggCount
    {
        get
        {
            return dragonEggCount;
        }
        set
        {
            dragonEggCount = value;
        }
    }
    public int _antiBadboonCount
    {
        get
        {
            return antiBadboonCount;
        }
        set
        {
            antiBadboonCount = value;
        }
    }
    public int _antiDeathCount
    {
        get
        {
            return antiDeathCount;
        }
        set
        {
            antiDeathCount = value;
        }
    }
    public int _antiLaternDrainCount
    {
        get
        {
            return antiLaternDrainCount;
        }
        set
        {
            antiLaternDrainCount = value;
        }
    }
}

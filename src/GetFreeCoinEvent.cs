/*
 * Two serializable holders of UI Text references, so the inspector can wire up booster count
 * labels and the labels of one free-coin item.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BoosterTextCount{

	public Text rainbowCount;
	public Text superaimCount;
	public Text superswapCount;
	public Text dragoneggCount;
	public Text antiBadboonCount;
	public Text antiDeathCount;
	public Text antiLaternDrainCount;
}

[System.Serializable]
public class GetFreeCoinItem{

	public Text coin;
	public Text name;
	public Text description;
}

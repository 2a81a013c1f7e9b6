/*
 * Links one booster's configuration entry to its price, icon, description and count.
 */
using UnityEngine;
using UnityEngine.UI;
using Configurations;
public class BoosterItem : MonoBehaviour {
    public Configurations.BoosterItem item;
    public Text price;
    public Image icon;
    public string desc;
    public Text count;
}

/*
 * On first enable, fills itemList entries by index from VGLib.vgLib.smartMoreApps, activates each
 * and starts its image load.
 */
using UnityEngine;
using System.Collections.Generic;
public class SmartMoreAppsController : MonoBehaviour
{
	public List<SmartMoreAppItem> itemList;

	/// <summary>
	/// Static, so the flag is shared by every instance; each Awake clears it.
	/// </summary>
	static bool isLoaded = false;
	void Awake()
	{
		isLoaded = false;
	}
	void OnEnable()
	{
		if (!isLoaded)
		{
			LoadItemList();
			isLoaded = true;
		}
	}

	private void AddItemsList()
	{
		
	}

	void LoadItemList()
	{
		// itemList must hold at least as many items as smartMoreApps, or indexing throws.
		for (int i = 0; i < VGLib.vgLib.smartMoreApps.Count; i++)
		{
			SmartMoreAppItem obj = itemList[i];
			obj.appUrl = VGLib.vgLib.smartMoreApps[i].url;
			obj.imageUrl = VGLib.vgLib.smartMoreApps[i].image;
			obj.gameObject.SetActive(true);
			obj.LoadItem();
		}
	}
}

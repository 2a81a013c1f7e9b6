/*
 * Serializable records for advertised apps, listed apps and installable items with a coin amount,
 * built from public fields that Unity's serializer can fill.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class AdvertiseVo {
	public string thumbnailUrl;
	public string appUrl;
}

[Serializable]
public class MoreVo {
	public string appUrl;
	public string description;
	/// <summary>
	/// Held as a string, not a number.
	/// </summary>
	public string star;
	public string thumbnailUrl;
	public string title;
}



[Serializable]
public class InstallItem {
	public int id;
	public string name;
	public string description;
	public string iconUrl;
	public string installUrl;
	public int coin;
}

/*
 * Plain reward and ad records with public fields and no behavior; only RateReward and AdShow are
 * marked Serializable.
 */
using System;

public class DailyReward
{
	public string time;
	public string item;
}

[Serializable]
public class RateReward
{
	public string url = string.Empty;
	public int coin;
}

public class VideoReward
{
	public int coin;
}



[Serializable]
public class AdShow
{
	public string name;
	public long index;

	/// <summary>
	/// Sets both fields at once; with this constructor declared, AdShow has no parameterless one.
	/// </summary>
	public AdShow(string name, long index) {
		this.name = name;
		this.index = index;
	}

}

public class LevelAds
{
	public string url = string.Empty;
	public string image = string.Empty;
}

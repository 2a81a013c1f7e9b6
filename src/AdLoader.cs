using System.Collections.Generic;

public class AdLoader
{
	public static string FullscreenAdURL = "";
	public static string FullscreenAdThumbURL = "";
    public static List<string[]> MoreAppCellsData = new List<string[]>();
	/// <summary>
	/// These initializers read VGLib.vgLib the first time AdLoader is used, so that instance
	/// must already exist then.
	/// </summary>
	public static string RateLinkIOS = VGLib.vgLib.RateURL;
	public static string RateLinkANDROID = "market://details?id=" + VGLib.vgLib.packageName;
}

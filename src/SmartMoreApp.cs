/*
 * Holds one app entry's link and image address, both empty by default.
 */
using UnityEngine;

public class SmartMoreApp
{
	public string url = string.Empty;
	public string image = string.Empty;
}

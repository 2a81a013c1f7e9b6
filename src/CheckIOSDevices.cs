/*
 * Sorts the iOS device generation held in iOSGen into a coarse device type string and writes it to
 * deviceType. A caller must set iOSGen before calling CheckIOSDevice, because the method only
 * reads that field.
 */
using UnityEngine;

public class CheckIOSDevices
{
	/// <summary>
	/// Nothing in this class assigns this field, so if no caller sets it, the enum's default value
	/// is what gets classified.
	/// </summary>
	public static UnityEngine.iOS.DeviceGeneration iOSGen;
	/// <summary>
	/// Starts empty and is written only on a match. A generation in neither list keeps whatever
	/// value an earlier call left here.
	/// </summary>
	public static string deviceType = string.Empty;

	public static void CheckIOSDevice()

	{
		// iPad, iPad Air and iPad mini generations, plus iPadUnknown, count as "iPad".
		if (iOSGen == UnityEngine.iOS.DeviceGeneration.iPad1Gen || iOSGen == UnityEngine.iOS.DeviceGeneration.iPad2Gen || iOSGen == UnityEngine.iOS.DeviceGeneration.iPad3Gen
			|| iOSGen == UnityEngine.iOS.DeviceGeneration.iPad4Gen || iOSGen == UnityEngine.iOS.DeviceGeneration.iPadAir1 || iOSGen == UnityEngine.iOS.DeviceGeneration.iPadAir2 || iOSGen == UnityEngine.iOS.DeviceGeneration.iPadMini1Gen || iOSGen == UnityEngine.iOS.DeviceGeneration.iPadMini2Gen || iOSGen == UnityEngine.iOS.DeviceGeneration.iPadMini3Gen || iOSGen == UnityEngine.iOS.DeviceGeneration.iPadUnknown) {
			deviceType = "iPad";
		} else if (iOSGen == UnityEngine.iOS.DeviceGeneration.iPhone || iOSGen == UnityEngine.iOS.DeviceGeneration.iPhone3G || iOSGen == UnityEngine.iOS.DeviceGeneration.iPhone3GS || iOSGen == UnityEngine.iOS.DeviceGeneration.iPhone4 || iOSGen == UnityEngine.iOS.DeviceGeneration.iPhone4S || iOSGen == UnityEngine.iOS.DeviceGeneration.iPhone5 || iOSGen == UnityEngine.iOS.DeviceGeneration.iPhone5C || iOSGen == UnityEngine.iOS.DeviceGeneration.iPhone5S || iOSGen == UnityEngine.iOS.DeviceGeneration.iPhone6 || iOSGen == UnityEngine.iOS.DeviceGeneration.iPhone6Plus || iOSGen == UnityEngine.iOS.DeviceGeneration.iPhoneUnknown || iOSGen == UnityEngine.iOS.DeviceGeneration.iPodTouch1Gen || iOSGen == UnityEngine.iOS.DeviceGeneration.iPodTouch2Gen || iOSGen == UnityEngine.iOS.DeviceGeneration.iPodTouch3Gen || iOSGen == UnityEngine.iOS.DeviceGeneration.iPodTouch4Gen || iOSGen == UnityEngine.iOS.DeviceGeneration.iPodTouch5Gen
			|| iOSGen == UnityEngine.iOS.DeviceGeneration.iPodTouchUnknown) {
			// iPhones and iPod touch models both land here, spelled in lowercase unlike "iPad", so
			// string comparisons must use this exact casing.
			deviceType = "iphone";
		}

	}
}

// Stand-in for the Unity engine's iOS device list (UnityEngine.iOS.DeviceGeneration) and for the
// engine namespaces the game imports and takes nothing from (SceneManagement, Analytics,
// SocialPlatforms, SocialPlatforms.GameCenter): empty declarations.
namespace UnityEngine.iOS
{
    public enum DeviceGeneration
    {
        Unknown,
        iPhone, iPhone3G, iPhone3GS, iPhone4, iPhone4S, iPhone5, iPhone5C, iPhone5S, iPhone6, iPhone6Plus, iPhoneUnknown,
        iPodTouch1Gen, iPodTouch2Gen, iPodTouch3Gen, iPodTouch4Gen, iPodTouch5Gen, iPodTouchUnknown,
        iPad1Gen, iPad2Gen, iPad3Gen, iPad4Gen, iPadAir1, iPadAir2, iPadMini1Gen, iPadMini2Gen, iPadMini3Gen, iPadUnknown,
    }
}

namespace UnityEngine.SceneManagement { }
namespace UnityEngine.Analytics { }
namespace UnityEngine.SocialPlatforms { }
namespace UnityEngine.SocialPlatforms.GameCenter { }

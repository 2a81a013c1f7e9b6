// Stand-in for the Vungle ad SDK (Vungle): after init an ad is available, and playAd raises the
// started, viewed and ended events at once; no ad is shown.
using System;

public static class Vungle
{
    static bool initialized;

    public static event Action onAdStartedEvent;
    public static event Action onAdEndedEvent;
    public static event Action<double, double> onAdViewedEvent;
    public static event Action onCachedAdAvailableEvent;

    public static void init(string androidAppId, string iosAppId, string windowsAppId)
    {
        initialized = true;
        onCachedAdAvailableEvent?.Invoke();
    }

    public static bool isAdvertAvailable() => initialized;

    public static void playAd(bool isSoundEnabled, string user, int orientation)
    {
        if (!initialized) return;
        Console.WriteLine("Vungle: ad played");
        onAdStartedEvent?.Invoke();
        onAdViewedEvent?.Invoke(15, 15);
        onAdEndedEvent?.Invoke();
    }
}

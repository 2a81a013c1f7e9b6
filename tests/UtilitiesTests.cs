/*
 * Checks small helpers outside any scene: level-file parsing, the error-texture check, iOS device
 * typing, and the rate links read from the promotions SDK object.
 */
using UnityEngine;
using Xunit;

public class UtilitiesTests
{
    [Fact]
    public void ParseFileFillsShortRowsWithZeroAndNonNumbersWithMinusOne()
    {
        // Parses "tiles" into 3 rows. A short row is padded with 0 and a non-number becomes -1, so
        // row 1 reads 4, 5, 0 and row 2 reads 6, -1, 7.
        int[,] tiles = MyUtilities.ParseFile("tiles", 3);
        Assert.Equal(3, tiles.GetLength(0));
        Assert.Equal(new[] { 1, 2, 3 }, new[] { tiles[0, 0], tiles[0, 1], tiles[0, 2] });
        Assert.Equal(new[] { 4, 5, 0 }, new[] { tiles[1, 0], tiles[1, 1], tiles[1, 2] });
        Assert.Equal(new[] { 6, -1, 7 }, new[] { tiles[2, 0], tiles[2, 1], tiles[2, 2] });
    }

    [Fact]
    public void IsErrorImageKnowsOnlyTheUnnamedEightByEightTexture()
    {
        // Only an unnamed 8×8 texture counts; a name, another size or null each give false.
        Assert.True(MyUtilities.isErrorImage(new Texture2D(8, 8)));
        Assert.False(MyUtilities.isErrorImage(new Texture2D(8, 8) { name = "icon" }));
        Assert.False(MyUtilities.isErrorImage(new Texture2D(16, 8)));
        Assert.False(MyUtilities.isErrorImage(null));
    }

    [Fact]
    public void CheckIOSDeviceTellsAnIPadFromAnIPhone()
    {
        // iOSGen is static and each call reads the last value set: an iPad Air 2 gives "iPad" and
        // an iPhone 6 gives "iphone".
        CheckIOSDevices.iOSGen = UnityEngine.iOS.DeviceGeneration.iPadAir2;
        CheckIOSDevices.CheckIOSDevice();
        Assert.Equal("iPad", CheckIOSDevices.deviceType);
        CheckIOSDevices.iOSGen = UnityEngine.iOS.DeviceGeneration.iPhone6;
        CheckIOSDevices.CheckIOSDevice();
        Assert.Equal("iphone", CheckIOSDevices.deviceType);
    }

    [Fact]
    public void AdLoaderTakesTheRateLinksFromTheSdk()
    {
        Engine.Reset();
        VGLib.vgLib = null;
        VGLib.file = "no-such-promotions.json";
        // The VGLib object is built with a missing promotions file. AdLoader takes the iOS link as
        // given and forms the Android link from the market details scheme followed by packageName.
        Engine.Build(() =>
        {
            var sdk = new GameObject("VGLib").AddComponent<VGLib>();
            sdk.RateURL = "https://apps.example.com/rate";
            sdk.packageName = "com.example.bubbles";
        });
        Assert.Equal("https://apps.example.com/rate", AdLoader.RateLinkIOS);
        Assert.Equal("market://details?id=com.example.bubbles", AdLoader.RateLinkANDROID);
    }
}

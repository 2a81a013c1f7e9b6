/// <summary>
/// PlayerPrefs keys of the booster counts and the price of every Configurations.BoosterItem.
/// </summary>
public class CoinManager
{
    // Rainbow, super aim, super swap, dragon egg, anti badboon, anti death, anti lantern drain.
    public static readonly string[] KEYITEM = { "rainbow", "superaim", "superswap", "dragonegg", "antibadboon", "antideath", "antilanterndrain" };

    // Indexed by (int)Configurations.BoosterItem; the last four are the lantern refills.
    public static readonly int[] BOOSTER_PRICE = { 60, 40, 40, 120, 80, 80, 80, 30, 30, 30, 30 };
}

namespace Configurations
{
    /// <summary>
    /// The seven boosters come first, in CoinManager.KEYITEM's order, then the four lantern refills.
    /// (int)item indexes CoinManager.BOOSTER_PRICE, SpriteManager.helps and SpriteManager.descs.
    /// </summary>
    public enum BoosterItem
    {
        RAINBOW,
        SUPERAIM,
        SUPERSWAP,
        DRAGONEGG,
        ANTIBADBOON,
        ANTIDEATH,
        ANTILANTERNDRAIN,
        LANDTERNFILL_RED,
        LANDTERNFILL_BLUE,
        LANDTERNFILL_GREEN,
        LANDTERNFILL_YELLOW
    }
}

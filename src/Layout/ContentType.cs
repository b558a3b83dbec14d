namespace Layout
{
    /// <summary>
    /// Popup contents; ContentManager's contentItems lists one prefab path per value, in this order.
    /// </summary>
    public enum ContentType
    {
        BuyBooster,
        Goal,
        PassiveBoosters,
        OutOfMoves,
        OutOfEnergy,
        ExitLevel,
        NoDiamonds,
        NoConnection,
        WinCoins,
        WinCurrency
    }
}

namespace Dralavel.Skin
{
    /// <summary>
    /// How a shop skin is obtained: given, bought with coins, or by an achievement.
    /// </summary>
    public enum SkinItemType
    {
        Normal,
        Coin,
        Achievement,
    }
}

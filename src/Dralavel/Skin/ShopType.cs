namespace Dralavel.Skin
{
    /// <summary>
    /// Shop of a ShopTable and its tab; the value is the tab number.
    /// </summary>
    public enum ShopType
    {
        Skin,
    }
}

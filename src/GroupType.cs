/// <summary>
/// Skin group of a SkinTable. The garage page of a group is its value, except Special and Skin4,
/// which SkinGroupList swaps (Skin4 is page 3, Special page 4).
/// </summary>
public enum GroupType
{
    Skin,
    Skin2,
    Skin3,
    Special,
    Skin4,
}

// Stand-in for the PreciseLocale plugin: the region is the one of the machine's culture.
using System.Globalization;

public static class PreciseLocale
{
    public static string GetRegion()
    {
        return RegionInfo.CurrentRegion.TwoLetterISORegionName;
    }
}

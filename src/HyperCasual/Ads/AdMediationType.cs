/*
 * Enumerates two ad mediation setups by name.
 */
namespace HyperCasual.Ads
{
    public enum AdMediationType
    {
        MopubWaterfall,
        ApplovinMax,
    }
}

namespace HyperCasual.Ads
{
    /// <summary>
    /// Where on the screen the banner is placed.
    /// </summary>
    public enum AdPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        Centered,
        BottomLeft,
        BottomCenter,
        BottomRight,
    }
}

using HyperCasual.Analytics;

/// <summary>
/// Records items got in the game through analytics.
/// </summary>
public class InGameItemLogger
{
    public static InGameItemLogger Instance { get; } = new InGameItemLogger();

    /// <summary>
    /// One skin (or skin colour) of the given key was got.
    /// </summary>
    public void GetSkin(string skinId)
    {
        AnalyticsManager.Instance.SendEvent(DefaultEventKeys.GetSkinKey, skinId, 1);
    }
}
